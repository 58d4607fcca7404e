/*
 * Reads a ZIP archive by walking its local file headers in order, keeping each entry's header,
 * name and raw compressed bytes in FileEntries keyed by name. On request it inflates one entry
 * through a native uncompress routine. Read opens the file and hands the stream to
 * readLocalHeaderFiles, which stops at the first non-local signature or at a name already seen.
 * Each entry's data length is found by scanning forward to the next local or central signature,
 * not taken from its header. Other private methods parse central directory records, slide byte by
 * byte past damaged regions, and re-read entries at central-directory offsets with central sizes.
 * ReadAndWrite copies every local entry verbatim into a new file, then appends a freshly built
 * central directory and end record.
 */
namespace PrinoVex.Zip
{
	using System;
	using System.Text;
	using System.IO;
	using System.Collections;
	using System.Collections.Specialized;
	using log4net;
	using System.Runtime.InteropServices;

	public class ZipFile
	{

		/// <summary>
		/// Maps the UTF-8-decoded entry name to its ZipFileEntry. readLocalHeaderFiles clears and
		/// refills it, so each Read replaces the previous contents, and GetFileContents looks
		/// entries up here.
		/// </summary>
		public ListDictionary FileEntries;
		public string FileName;
		/// <summary>
		/// Set to true only by skipCorruptPortion and never reset by this class.
		/// </summary>
		public bool IsCorrupted = false;

		public ZipFile(string fileName)
		{
			FileName = fileName;
			FileEntries = new ListDictionary();
		}

		public OnFileRead FileRead;
		/// <summary>
		/// Receives whole-number progress computed as 1 - remaining/length, truncated. For example,
		/// Length 1000 and Position 250 give 1 - 750/1000 = 0.25, reported as 25.
		/// </summary>
		public OnPercentCompleted PercentDone;
		public OnFileCorrupt FileCorrupt;

		public OnCompletion Completed;

		/// <summary>
		/// Static, so every instance logs through the same log4net logger.
		/// </summary>
		public static ILog m_objLogFile = LogManager.GetLogger("ZipFile class");

		/// <summary>
		/// The code treats a return of 0 as a full success. destLen goes in as the output capacity
		/// and is passed by ref, so the routine can report back a length, which the trimming loop
		/// in GetFileContents then starts from.
		/// </summary>
		[DllImport("PrinoVexZipLib.dll", ExactSpelling = true)]
		public static extern int uncompress(byte[] dest, ref int destLen, byte[] source, int sourceLen);

		/// <summary>
		/// Returns null when the name is not in FileEntries or when any exception occurs. Otherwise
		/// it returns either the stored bytes or a freshly allocated inflate buffer.
		/// </summary>
		public byte[] GetFileContents(String fileName)
		{
			ZipFileEntry fileEntry = FileEntries[fileName] as ZipFileEntry;

			byte[] outBuffer = null;
			int inBufferLength = 0;
			int outBufferLength = 0;

			if (fileEntry != null)
			{
				try
				{
					// Equal sizes are taken to mean the data was stored uncompressed, so the
					// collected bytes are returned as they are.
					if (fileEntry.Header.CompressedSize == fileEntry.Header.UncompressedSize)
						return fileEntry.FileData;

					if (fileEntry.Header != null)
					{
						outBuffer = new byte[fileEntry.Header.UncompressedSize];
						// The input length is the number of bytes initZipData actually collected
						// by its signature scan, not the header's CompressedSize.
						inBufferLength = fileEntry.FileData.Length;
						outBufferLength = fileEntry.Header.UncompressedSize;
					}
					else
					{
						// Falls back to the central header's sizes when no local header is
						// attached.
						outBuffer = new byte[fileEntry.CentralHeader.UncompressedSize];
						outBufferLength = fileEntry.CentralHeader.UncompressedSize;
						inBufferLength = fileEntry.CentralHeader.CompressedSize;
					}

					//A whole inflate is handed back as it is; only the output of damaged data is cut after its last '>'
					if (uncompress(outBuffer, ref outBufferLength, fileEntry.FileData, inBufferLength) == 0)
						return outBuffer;

					// Walks back from the last reported byte, zeroing each one until a '>' is met;
					// index 0 is never examined. For example, "<a>xy" with length 5 zeroes indices
					// 4 and 3, then stops at 2, leaving "<a>" followed by two zero bytes. The
					// array length is unchanged.
					for (int iCount = outBufferLength - 1; iCount > 0; iCount--)
					{
						if (outBuffer[iCount] == '>')
							break;
						outBuffer[iCount] = 0;
					}
				}
				catch (Exception ex)
				{
					// Any partial output is dropped, and the caller gets null.
					outBuffer = null;
					m_objLogFile.Error("ZipHelper class GetFileContents()" + ex.Message);
					m_objLogFile.Error(ex.StackTrace);
				}

				return outBuffer;
			}
			return null;
		}

		/// <summary>
		/// Never throws. If opening fails, the error is logged and the null stream then makes
		/// readLocalHeaderFiles fail after it has cleared FileEntries, so FileEntries ends up
		/// empty.
		/// </summary>
		public void Read()
		{
			FileStream _zipFile = null;
			BinaryReader zipFileReader = null;

			try
			{
				try
				{
					_zipFile = new FileStream(FileName, FileMode.Open);
				}
				catch (Exception ex)
				{
					m_objLogFile.Error("ZipHelper class, Read()" + ex.Message);
					m_objLogFile.Error(ex.StackTrace);
				}

				// zipFileReader is still null here; every entry read wraps the stream in its own
				// BinaryReader.
				this.readLocalHeaderFiles(_zipFile, zipFileReader);
			}
			catch (Exception ex)
			{
				m_objLogFile.Error("ZIPFile Class Read()" + ex.Message);
			}
			finally
			{
				if (zipFileReader != null)
					zipFileReader.Close();
				if (_zipFile != null)
					_zipFile.Close();
			}
		}

		//
		//Reads the central directory for a compressed file entry
		private ZipFileEntry readFromCentralDirectory(FileStream zipFile, BinaryReader zipFileReader, ArrayList centralHeader)
		{
			ZipFileEntry zipFileEntry = null;
			// Loops only while more than four bytes remain, so the 4-byte signature read cannot
			// start past the end. Each pass parses one central record.
			while (zipFile.Position + 4 < zipFile.Length)
			{
				ZipCentralHeader zipCentral = readCentralHeader(zipFile, zipFileReader);

				// A signature that is not a central record ends the directory; its four bytes stay
				// consumed.
				if (zipCentral == null)
				{
					break;
				}

				// A header that already carries a name is attached to the entry of that name, if
				// there is one.
				if (zipCentral.FileName != null)
				{
					zipFileEntry = (ZipFileEntry)FileEntries[zipCentral.FileName];

					if (zipFileEntry != null)
						zipFileEntry.CentralHeader=zipCentral;
				}
				
					// Otherwise the name is read from the FileNameLength bytes that follow the
					// fixed 46-byte record. The entry is added unless an entry of that name
					// already exists, in which case that entry receives the central header
					// instead.
					if (zipCentral.FileName == null || zipFileEntry == null)
					{
						zipFileEntry = new ZipFileEntry();
						zipFileEntry.CentralHeader = zipCentral;
						this.initZipFileName(zipFileEntry, zipFileEntry.CentralHeader.FileNameLength, zipFileReader);
						zipCentral.FileName = zipFileEntry.FileName;
						zipFileEntry.CentralHeader.FileName = zipFileEntry.FileName;
						// This is the percentage saved. Compressed 25 and uncompressed 100 give (1
						// - 0.25) * 100 = 75. An uncompressed size of 0 yields float infinity or
						// NaN rather than an exception.
						zipFileEntry.CompressRatio = (1 - ((float)zipFileEntry.CentralHeader.CompressedSize / (float)zipFileEntry.CentralHeader.UncompressedSize)) * 100;
						if (FileEntries[zipFileEntry.FileName] == null)
							FileEntries.Add(zipFileEntry.FileName, zipFileEntry);
						else
						{
							zipFileEntry = (ZipFileEntry)FileEntries[zipCentral.FileName];
							zipFileEntry.CentralHeader = zipCentral;
						}
					}
				
				// Every parsed header goes into the caller's list in directory order, which
				// readCorruptFiles walks by index.
				centralHeader.Add(zipCentral);

				float percent = 1 - ((float)(zipFile.Length - zipFile.Position) / zipFile.Length);
				long percentDone = (long)(percent * 100);
				if (PercentDone != null)
				{
					PercentDone(percentDone);
				}
			}

			// Returns the last entry touched, or null if no record was parsed.
			return zipFileEntry;
		}

		/// <summary>
		/// Slides forward one byte per step: it reads four bytes, then the next pass steps back
		/// three. It stops when the four bytes equal the central directory signature or fewer than
		/// five bytes remain.
		/// </summary>
		private void skipCorruptPortion(FileStream zipFile, BinaryReader zipFileReader, ref long filePosition, ref int firstByte)
		{

			IsCorrupted = true;
			while (zipFile.Position + 4 < zipFile.Length && firstByte != 0x02014b50)
			{
				zipFile.Seek(-3, SeekOrigin.Current);
				firstByte = zipFileReader.ReadInt32();

				float percent = 1 - ((float)(zipFile.Length - zipFile.Position) / zipFile.Length);
				long percentDone = (long)(percent * 100);
				if (PercentDone != null)
				{
					PercentDone(percentDone);
				}

			}
			// filePosition becomes the start of the last 4-byte window read. If the signature was
			// found, the stream is rewound onto it so a central header read can begin there. For
			// example, with a signature at 600, Position is 604, filePosition becomes 600, and the
			// seek returns to 600.
			filePosition = zipFile.Position - 4;
			if (zipFile.Position + 4 < zipFile.Length && firstByte == 0x02014b50)
				zipFile.Seek(-4, SeekOrigin.Current);

		}

		private void readLocalHeaderFiles(FileStream zipFile, BinaryReader zipFileReader)
		{
			try
			{
				
					ZipFileEntry fileEntry = null;

					// Clearing first keeps entries from an earlier Read from mixing with this one.
					FileEntries.Clear();

					while (zipFile.Position < zipFile.Length)
					{
						fileEntry = readZipFileEntry(zipFile, zipFileReader);

						// Stops at the first non-local signature, where readZipFileEntry has
						// already rewound the stream onto it, or at a repeated name. In the
						// repeated-name case the stream is left past that entry's data.
						if ((fileEntry == null) || FileEntries.Contains(fileEntry.FileName))
							break;

						FileEntries.Add(fileEntry.FileName, fileEntry);

						float percent = 1 - ((float)(zipFile.Length - zipFile.Position) / zipFile.Length);
						long percentDone = (long)(percent * 100);
						if (PercentDone != null)
						{
							PercentDone(percentDone);
						}
					}
				

			}
			catch (Exception ex)
			{
				// Exceptions are logged and swallowed, so the entries added before the failure
				// stay in FileEntries.
				m_objLogFile.Error("ZipFile class readLocalHeaderFiles() : " + ex.Message);
			}
		}


		private void readCorruptFiles(FileStream zipFile, long filePosition, ArrayList centralHeaderArr, BinaryReader zipFileReader)
		{
			int failCount = 0;
			// Re-reads every entry at the offset recorded in its central header, using the central
			// CRC and sizes in place of the local ones. Each success overwrites FileEntries under
			// the central header's name.
			for (int index = 0; index < centralHeaderArr.Count; index++)
			{
				ZipCentralHeader zipCentralHdr = centralHeaderArr[index] as ZipCentralHeader;

				// OffSetLocalHeader is used as an absolute position from the start of the file.
				zipFile.Seek(zipCentralHdr.OffSetLocalHeader, SeekOrigin.Begin);

				ZipFileEntry fileEntry = readZipFileEntry(zipFile, zipCentralHdr.Crc, zipCentralHdr.CompressedSize,
				zipCentralHdr.UncompressedSize);
				if (fileEntry == null)
				{
					failCount++;
				}
				else
				{
					this.FileEntries[zipCentralHdr.FileName] = fileEntry;
				}
			}
			failCount = 0;
			ArrayList listCorruptFile = new ArrayList();
			if (failCount > 0)
			{
				zipFile.Seek(0, SeekOrigin.Begin);
				this.FileEntries.Clear();
				int indexOfCentralHdr = 0;
				int currentOffSet = 0;
				ZipFileEntry fileEntry = null;
				try
				{
					int hdrEntry = zipFileReader.ReadInt32();
					zipFile.Seek(-4, SeekOrigin.Current);
					while ((hdrEntry != 0x02014b50) && zipFile.Position + 4 < zipFile.Length)
					{
						hdrEntry = zipFileReader.ReadInt32();
						if (hdrEntry == 0x04034b50)
						{
							if (currentOffSet != 0)
							{

								ZipCentralHeader zendHdr = (ZipCentralHeader)centralHeaderArr[indexOfCentralHdr];
								int localHdrStartSizeRange = zendHdr.FileNameLength + zendHdr.ExtraFieldLength + 30;
								CorruptZip corruptStream = new CorruptZip();
								corruptStream.FileName = zendHdr.FileName;
								corruptStream.OrgOffset = zendHdr.OffSetLocalHeader;
								corruptStream.OrgSize = zendHdr.CompressedSize;
								corruptStream.RealOffset = (currentOffSet) - 4;
								corruptStream.Crc = zendHdr.Crc;

								corruptStream.UnCompressedSize = zendHdr.UncompressedSize;

								if (zendHdr.GenPurposeBitFlag == 8)
									corruptStream.RealSize = (int)((zipFile.Position - 20) - ((currentOffSet - 4) + localHdrStartSizeRange));
								else
									corruptStream.RealSize = (int)((zipFile.Position - 4) - ((currentOffSet - 4) + localHdrStartSizeRange));

								listCorruptFile.Add(corruptStream);
								indexOfCentralHdr++;
							}

							currentOffSet = (int)zipFile.Position;

						}
						else
						{
							zipFile.Seek(zipFile.Position - 3, SeekOrigin.Begin);
						}
					}

					if (hdrEntry == 0x02014b50)
					{
						if (currentOffSet != 0)
						{

							ZipCentralHeader zendHdr = (ZipCentralHeader)centralHeaderArr[indexOfCentralHdr];
							int localHdrStartSizeRange = zendHdr.FileNameLength + zendHdr.ExtraFieldLength + 30;
							CorruptZip corruptStream = new CorruptZip();
							corruptStream.FileName = zendHdr.FileName;
							corruptStream.OrgOffset = zendHdr.OffSetLocalHeader;
							corruptStream.OrgSize = zendHdr.CompressedSize;
							corruptStream.RealOffset = (currentOffSet) - 4;
							corruptStream.Crc = zendHdr.Crc;

							corruptStream.UnCompressedSize = zendHdr.UncompressedSize;

							if (zendHdr.GenPurposeBitFlag == 8)
								corruptStream.RealSize = (int)((zipFile.Position - 20) - ((currentOffSet - 4) + localHdrStartSizeRange));
							else
								corruptStream.RealSize = (int)((zipFile.Position - 4) - ((currentOffSet - 4) + localHdrStartSizeRange));

							listCorruptFile.Add(corruptStream);

						}
					}
				}
				catch
				{
				}
				this.FileEntries.Clear();
				zipFile.Seek(0, SeekOrigin.Begin);
				foreach (CorruptZip corruptPart in listCorruptFile)
				{
					if (corruptPart.OrgSize == corruptPart.RealSize)
					{
						zipFile.Seek(corruptPart.RealOffset, SeekOrigin.Begin);
						fileEntry = readZipFileEntry(zipFile, corruptPart.Crc, corruptPart.OrgSize, corruptPart.UnCompressedSize);
						if (fileEntry != null)
						{
							this.FileEntries[corruptPart.FileName] = fileEntry;
						}
					}
				}
			}
		}

		//
		//Reads a single cenral directory entry
		private ZipCentralHeader readCentralHeader(FileStream zipFile, BinaryReader zipFileReader)
		{
			ZipCentralHeader zipCentral = null;
			// These four bytes are consumed whether or not they match.
			int signature = zipFileReader.ReadInt32();
			// Reads the remaining 42 bytes of the fixed record in ZIP field order. The name, extra
			// field and comment are left unread for the caller.
			if (signature == 0x02014b50)
			{
				zipCentral = new ZipCentralHeader();

				zipCentral.Signature = signature;
				zipCentral.VersionMade = zipFileReader.ReadInt16();
				zipCentral.VersionExtract = zipFileReader.ReadInt16();
				zipCentral.GenPurposeBitFlag = zipFileReader.ReadInt16();
				zipCentral.CompressionMethod = zipFileReader.ReadInt16();
				zipCentral.LastModFileTime = zipFileReader.ReadInt16();
				zipCentral.LastModFileDate = zipFileReader.ReadInt16();
				zipCentral.Crc = zipFileReader.ReadInt32();
				zipCentral.CompressedSize = zipFileReader.ReadInt32();
				zipCentral.UncompressedSize = zipFileReader.ReadInt32();
				zipCentral.FileNameLength = zipFileReader.ReadInt16();
				zipCentral.ExtraFieldLength = zipFileReader.ReadInt16();
				zipCentral.FileCommentLength = zipFileReader.ReadInt16();
				zipCentral.StartDiskNumber = zipFileReader.ReadInt16();
				zipCentral.InternalFileAttribute = zipFileReader.ReadInt16();
				zipCentral.ExternalFileAttribute = zipFileReader.ReadInt32();
				zipCentral.OffSetLocalHeader = zipFileReader.ReadInt32();

				return zipCentral;
			}

			// Returns null with the stream four bytes past where it started.
			return null;
		}

		//
		//Reads a full file entry off the zip file
		private ZipFileEntry readZipFileEntry(FileStream zipFile, BinaryReader zipFileReader)
		{
			ZipFileEntry zipEntry = null;
			// Each call wraps the shared stream in a new reader, so the reader passed in is
			// replaced. The reader is never disposed, because disposing a BinaryReader closes its
			// FileStream.
			zipFileReader = new BinaryReader(zipFile);

			int signature = zipFileReader.ReadInt32();

			// Checks for the local file header signature; the fixed fields, name and data follow
			// in that order.
			if (signature == 0x04034b50)
			{
				zipEntry = new ZipFileEntry();

				initZipLocalHeader(zipEntry, zipFileReader);

				initZipFileName(zipEntry, zipEntry.Header.FileNameLength, zipFileReader);
				zipEntry.CompressRatio = (1 - ((float)zipEntry.Header.CompressedSize / (float)zipEntry.Header.UncompressedSize)) * 100;

				// Entries whose local compressed size is zero keep FileData unset.
				if ((zipEntry.Header.CompressedSize > 0))
					initZipData(zipEntry, zipFile, zipFileReader);
                return zipEntry;
            }

			// Rewinds so the stream sits on the unrecognised signature for the next reader.
			zipFile.Seek(-4, SeekOrigin.Current);
			return null;
		}

		//
		//Reads a full file entry off the zip file
		private ZipFileEntry readZipFileEntry(FileStream zipFile, int Crc, int CompressedSize, int UncompressedSize)
		{
			ZipFileEntry zipEntry = null;
			BinaryReader zipFileReader = new BinaryReader(zipFile);

			int signature = zipFileReader.ReadInt32();

			if (signature == 0x04034b50)
			{
				zipEntry = new ZipFileEntry();

				initZipLocalHeader(zipEntry, zipFileReader);

				initZipFileName(zipEntry, zipEntry.Header.FileNameLength, zipFileReader);

				// The caller's values, taken from the central header, replace the local header's
				// CRC and sizes before the ratio is computed.
				zipEntry.Header.Crc = Crc;
				zipEntry.Header.CompressedSize = CompressedSize;
				zipEntry.Header.UncompressedSize = UncompressedSize;

				zipEntry.CompressRatio = (1 - ((float)zipEntry.Header.CompressedSize / (float)zipEntry.Header.UncompressedSize)) * 100;

				if (zipEntry.Header.CompressedSize > 0)
					initZipData(zipEntry, zipFile, zipFileReader);
                return zipEntry;
            }

			// Unlike the other overload, a mismatched signature is not rewound.
			return null;
		}
		//
		//Inits File Data
		private void initZipData(ZipFileEntry zipEntry, FileStream zipFile, BinaryReader zipFileReader)
		{
			// Skips the extra field so the scan below starts at the first data byte.
			if (zipEntry.Header.ExtraFieldLength > 0)
			{
				zipFileReader.ReadBytes(zipEntry.Header.ExtraFieldLength);
			}

			try
			{
				// Remembers the data start so the stream can return there once the length is
				// known.
				int filePos = (int)zipFile.Position;

				if ((zipFile.Position + 4) < zipFile.Length)
				{
					int intCache = zipFileReader.ReadInt32();

					int compressSize = 0;
					// A signature right at the data start means the entry has no data; the stream
					// is rewound onto that signature.
					if (intCache != 0x04034b50 && intCache != 0x02014b50)
					{
						// Each pass moves the 4-byte window one byte forward. For example, with
						// data starting at 200 and the next local header at 350, the loop ends on
						// the window at 350 with compressSize 150.
						do
						{
							compressSize++;
							zipFile.Seek(-3, SeekOrigin.Current);

							if ((zipFile.Position + 4) < zipFile.Length)
								intCache = zipFileReader.ReadInt32();
							else
							{
								// Near the end, the remaining bytes are counted too, so the data
								// runs to the end of the file: compressSize becomes Length -
								// filePos.
								compressSize += (int)(zipFile.Length - zipFile.Position);
								break;
							}
						} while (intCache != 0x04034b50 && intCache != 0x02014b50);

						//Recover compress Data Size to file entry
						zipFile.Seek(filePos, SeekOrigin.Begin);

						// After this read, the stream sits exactly on the next signature, ready
						// for the next entry.
						zipEntry.FileData = zipFileReader.ReadBytes(compressSize);
					}
					else
					{
						zipFile.Seek(-4, SeekOrigin.Current);
					}
				}
			}
			catch (System.OutOfMemoryException outOfMemoryEx)
			{
				// Marks the entry and skips ahead by the header's CompressedSize, measured from
				// wherever the stream currently is.
				zipEntry.FileTooLarge = true;
				zipFileReader.BaseStream.Position += zipEntry.Header.CompressedSize;

				m_objLogFile.Error("ZipHelper class, initZipData " + outOfMemoryEx.Message);
				m_objLogFile.Error(outOfMemoryEx.StackTrace);
			}
			catch (Exception ex)
			{
				m_objLogFile.Error(ex.Message);
			}
		}

		//
		//Inits the file name;
		private void initZipFileName(ZipFileEntry zipEntry, int fileLength, BinaryReader zipFileReader)
		{
			Byte[] nameBuffer = zipFileReader.ReadBytes(fileLength);

			// Always decoded as UTF-8, whatever the general purpose flag says.
			zipEntry.FileName = Encoding.UTF8.GetString(nameBuffer);
		}

		//
		//Inits the LocalHeader
		private void initZipLocalHeader(ZipFileEntry zipEntry, BinaryReader zipFileReader)
		{
			//Now read the Header fields
			ZipLocalHeader zipHeader = new ZipLocalHeader();

			// The caller has already consumed the signature, so the constant is stored. The 26
			// bytes that follow are read in local header order.
			zipHeader.Signature = 0x04034b50;
			zipHeader.Version = zipFileReader.ReadInt16();
			zipHeader.GenPurposeFlag = zipFileReader.ReadInt16();
			zipHeader.CompressionMethod = zipFileReader.ReadInt16();
			zipHeader.LastModFileTime = zipFileReader.ReadInt16();
			zipHeader.LastModFileDate = zipFileReader.ReadInt16();
			zipHeader.Crc = zipFileReader.ReadInt32();
			zipHeader.CompressedSize = zipFileReader.ReadInt32();
			zipHeader.UncompressedSize = zipFileReader.ReadInt32();
			zipHeader.FileNameLength = zipFileReader.ReadInt16();
			zipHeader.ExtraFieldLength = zipFileReader.ReadInt16();

			zipEntry.Header = zipHeader;
		}

		//
		//Reads the zip file and writes the files into the dest file;
		internal void WriteToZipFile(string fileName)
		{
			// Thin wrapper that exposes ReadAndWrite to the assembly.
			ReadAndWrite(fileName);
		}

		public void ReadAndWrite(string destFileName)
		{
			FileStream _zipFile = null;
			BinaryWriter zipFileWriter = null;
			BinaryReader zipFileReader = null;

			ArrayList fileEntries = null;

			try
			{
				_zipFile = new FileStream(this.FileName, FileMode.Open);
				// FileMode.Create truncates any existing destination file.
				zipFileWriter = new BinaryWriter(new FileStream(destFileName, FileMode.Create));

				fileEntries = readLocalHeaderFilesAndWrite(_zipFile, zipFileReader, zipFileWriter);

				//Each local entry was copied whole: header, name, extra field and data
				int offSet = 0;
				foreach (ZipFileEntry fileEntry in fileEntries)
				{
					readAndWriteCentralHeader(zipFileWriter, fileEntry, offSet);
					// Works because each local entry was copied in full. For example, "a.txt" (5
					// bytes) with no extra field and 100 compressed bytes takes 30 + 5 + 0 + 100 =
					// 135 bytes, so the next entry's offset is 135. After the loop, offSet is
					// where the central directory starts.
					offSet += 30 + fileEntry.Header.FileNameLength + fileEntry.Header.ExtraFieldLength + fileEntry.Header.CompressedSize;
				}

				//End of central directory record
				int centralSize = (int)zipFileWriter.BaseStream.Position - offSet;
				// The 22-byte end record holds disk numbers 0 and 0, the entry count twice (cut to
				// short), the directory size, its offset and a zero comment length.
				zipFileWriter.Write(0x06054b50);
				zipFileWriter.Write((short)0);
				zipFileWriter.Write((short)0);
				zipFileWriter.Write((short)fileEntries.Count);
				zipFileWriter.Write((short)fileEntries.Count);
				zipFileWriter.Write(centralSize);
				zipFileWriter.Write(offSet);
				zipFileWriter.Write((short)0);

				// Closing the FileStream flushes its buffered output to disk.
				zipFileWriter.BaseStream.Close();
				_zipFile.Close();
			}
			catch (Exception ex)
			{
				// Closes both streams and rethrows; the destination may be left holding partial
				// output.
				if (zipFileWriter != null)
					zipFileWriter.BaseStream.Close();
				if (_zipFile != null)
					_zipFile.Close();
				throw ex;
			}
		}

		private void readAndWriteCentralHeader(BinaryWriter zipWriter, ZipFileEntry fileEntry, int offSetLocalHeader)
		{
			// Writes a 46-byte central record followed by the name. The local Version serves as
			// both "made by" and "needed to extract".
			zipWriter.Write(0x02014b50);
			zipWriter.Write(fileEntry.Header.Version);
			zipWriter.Write(fileEntry.Header.Version);
			zipWriter.Write(fileEntry.Header.GenPurposeFlag);
			zipWriter.Write(fileEntry.Header.CompressionMethod);
			zipWriter.Write(fileEntry.Header.LastModFileTime);
			zipWriter.Write(fileEntry.Header.LastModFileDate);
			zipWriter.Write(fileEntry.Header.Crc);
			zipWriter.Write(fileEntry.Header.CompressedSize);
			zipWriter.Write(fileEntry.Header.UncompressedSize);
			zipWriter.Write(fileEntry.Header.FileNameLength);
			//No extra field or comment, start disk and attributes 0, then where the local header starts and the name
			zipWriter.Write((short)0);
			zipWriter.Write((short)0);
			zipWriter.Write((short)0);
			zipWriter.Write((short)0);
			zipWriter.Write(0);
			zipWriter.Write(offSetLocalHeader);
			// The name is re-encoded from the decoded string, while the length field written above
			// comes from the local header.
			zipWriter.Write(Encoding.UTF8.GetBytes(fileEntry.FileName));
		}

		private ArrayList readLocalHeaderFilesAndWrite(FileStream zipFile, BinaryReader zipFileReader, BinaryWriter zipWriter)
		{
			// Copies entries until the first non-local signature, so the source's central
			// directory and anything after it are not copied. Unlike readLocalHeaderFiles, there
			// is no duplicate-name check.
			ArrayList fileEntries = new ArrayList();
			ZipFileEntry fileEntry = null;
			while (zipFile.Position < zipFile.Length)
			{
				fileEntry = readZipFileEntryAndWrite(zipFile, zipFileReader, zipWriter);
				if (fileEntry == null)
					break;
				fileEntries.Add(fileEntry);
			}
			return fileEntries;
		}

		private ZipFileEntry readZipFileEntryAndWrite(FileStream zipFile, BinaryReader zipFileReader, BinaryWriter zipWriter)
		{
			ZipFileEntry zipEntry = null;

			int compressSize = 0;

			// A fresh reader over the shared stream each call, as in readZipFileEntry.
			zipFileReader = new BinaryReader(zipFile);

			int signature = zipFileReader.ReadInt32();

			if (signature == 0x04034b50)
			{
				int filenamelength = 0;
				zipEntry = new ZipFileEntry();

				// Copies in the exact local layout (header, name, extra field, data), which the
				// offset sum in ReadAndWrite relies on.
				initZipLocalHeaderAndWrite(zipEntry, zipFileReader, zipWriter, out compressSize, out  filenamelength);

				initZipFileNameAndWrite(zipEntry, filenamelength, zipFileReader, zipWriter);
				// The extra field bytes are copied verbatim.
				zipWriter.Write(zipFileReader.ReadBytes(zipEntry.Header.ExtraFieldLength));

				initZipDataAndWrite(zipEntry, zipFileReader, zipWriter, compressSize);

				return zipEntry;
			}

			return null;
		}

		//
		//Reads a full file entry off the zip file
		private ZipFileEntry readZipFileEntryAndWrite(FileStream zipFile, int Crc, int CompressedSize, int UncompressedSize)
		{
			// Writes nothing. It parses exactly like the readZipFileEntry overload that takes a
			// CRC and sizes.
			ZipFileEntry zipEntry = null;
			BinaryReader zipFileReader = new BinaryReader(zipFile);

			int signature = zipFileReader.ReadInt32();

			if (signature == 0x04034b50)
			{
				zipEntry = new ZipFileEntry();

				initZipLocalHeader(zipEntry, zipFileReader);

				initZipFileName(zipEntry, zipEntry.Header.FileNameLength, zipFileReader);

				zipEntry.Header.Crc = Crc;
				zipEntry.Header.CompressedSize = CompressedSize;
				zipEntry.Header.UncompressedSize = UncompressedSize;

				zipEntry.CompressRatio = (1 - ((float)zipEntry.Header.CompressedSize / (float)zipEntry.Header.UncompressedSize)) * 100;

				if (zipEntry.Header.CompressedSize > 0)
					initZipData(zipEntry, zipFile, zipFileReader);
                return zipEntry;
            }

			return null;
		}

		private void initZipDataAndWrite(ZipFileEntry zipEntry, BinaryReader zipFileReader, BinaryWriter zipWriter, int compressSize)
		{
			int curpos = 0;
			// Copies in chunks of at most 1 MiB, so large entries are never read whole. For
			// example, 2,621,440 bytes go as 1,048,576, 1,048,576 and then 524,288. A size of 0
			// skips the loop.
			int size = 1024 * 1024; //1MB
			if (size > compressSize)
				size = compressSize;
			try
			{
				while (curpos < compressSize)
				{
					Byte[] dataBuffer = zipFileReader.ReadBytes(size);
					zipWriter.Write(dataBuffer);
					curpos += size;
					// Shrinks the last chunk so the total copied equals compressSize exactly.
					if (curpos + size > compressSize)
						size = compressSize - curpos;
				}
			}
			catch (OutOfMemoryException)
			{
				// Marks the entry and skips ahead by the header's CompressedSize from the current
				// position.
				zipEntry.FileTooLarge = true;
				zipFileReader.BaseStream.Position += zipEntry.Header.CompressedSize;
			}
		}

		private void initZipFileNameAndWrite(ZipFileEntry zipEntry, int fileLength, BinaryReader zipFileReader, BinaryWriter zipWriter)
		{
			Byte[] nameBuffer = zipFileReader.ReadBytes(fileLength);
			zipEntry.FileName = Encoding.UTF8.GetString(nameBuffer);
			// Writes the original bytes rather than a re-encoding, so the copied local name is
			// byte-identical to the source.
			zipWriter.Write(nameBuffer);
		}

		//
		//Inits the LocalHeader
		private void initZipLocalHeaderAndWrite(ZipFileEntry zipEntry, BinaryReader zipFileReader, BinaryWriter zipWriter,
			out int compressSize, out int filenamelength)
		{
			//Now read the Header fields
			ZipLocalHeader zipHeader = new ZipLocalHeader();

			zipHeader.Signature = 0x04034b50;
			zipHeader.Version = zipFileReader.ReadInt16();
			zipHeader.GenPurposeFlag = zipFileReader.ReadInt16();
			zipHeader.CompressionMethod = zipFileReader.ReadInt16();
			zipHeader.LastModFileTime = zipFileReader.ReadInt16();
			zipHeader.LastModFileDate = zipFileReader.ReadInt16();
			zipHeader.Crc = zipFileReader.ReadInt32();
			zipHeader.CompressedSize = zipFileReader.ReadInt32();
			zipHeader.UncompressedSize = zipFileReader.ReadInt32();
			zipHeader.FileNameLength = zipFileReader.ReadInt16();
			zipHeader.ExtraFieldLength = zipFileReader.ReadInt16();

			zipEntry.Header = zipHeader;
			// Returned through out parameters so the caller can size the name read and the data
			// copy.
			compressSize = zipHeader.CompressedSize;
			filenamelength = zipHeader.FileNameLength;

			// Writes the fields back in the order they were read, reproducing the 30-byte local
			// header.
			zipWriter.Write(zipHeader.Signature);
			zipWriter.Write(zipHeader.Version);
			zipWriter.Write(zipHeader.GenPurposeFlag);
			zipWriter.Write(zipHeader.CompressionMethod);
			zipWriter.Write(zipHeader.LastModFileTime);
			zipWriter.Write(zipHeader.LastModFileDate);
			zipWriter.Write(zipHeader.Crc);
			zipWriter.Write(zipHeader.CompressedSize);
			zipWriter.Write(zipHeader.UncompressedSize);
			zipWriter.Write(zipHeader.FileNameLength);
			zipWriter.Write(zipHeader.ExtraFieldLength);
		}


		/// <summary>
		/// Handler signatures for the public delegate fields declared near the top of the class.
		/// </summary>
		public delegate void OnFileRead(ZipFileEntry fileEntry);
		public delegate void OnPercentCompleted(long percentDone);
		public delegate void OnFileCorrupt();

		public delegate void OnCompletion();

	}
}
