/*
 * Holds one central directory record of a zip archive as plain fields, plus the decoded entry
 * name.
 */
namespace PrinoVex.Zip
{
	//
	//Central directory entry, fields as ZipFile reads them
	public class ZipCentralHeader
	{
		public int Signature;
		public short VersionMade;
		public short VersionExtract;
		public short GenPurposeBitFlag;
		public short CompressionMethod;
		public short LastModFileTime;
		public short LastModFileDate;
		public int Crc;
		public int CompressedSize;
		public int UncompressedSize;
		/// <summary>
		/// Byte count of the name stored after the fixed fields; FileName holds that name decoded.
		/// </summary>
		public short FileNameLength;
		public short ExtraFieldLength;
		public short FileCommentLength;
		public short StartDiskNumber;
		public short InternalFileAttribute;
		public int ExternalFileAttribute;
		/// <summary>
		/// Byte offset of this entry's local file header from the start of the archive.
		/// </summary>
		public int OffSetLocalHeader;
		public string FileName;
	}
}
