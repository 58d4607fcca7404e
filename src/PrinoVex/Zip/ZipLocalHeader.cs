namespace PrinoVex.Zip
{
	//
	//Local file header of one zip entry, fields as ZipFile reads and writes them
	public class ZipLocalHeader
	{
		public int Signature;
		public short Version;
		public short GenPurposeFlag;
		public short CompressionMethod;
		public short LastModFileTime;
		public short LastModFileDate;
		public int Crc;
		public int CompressedSize;
		public int UncompressedSize;
		public short FileNameLength;
		public short ExtraFieldLength;
	}
}
