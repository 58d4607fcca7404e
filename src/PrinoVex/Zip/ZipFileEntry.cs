/*
 * Groups one zip entry's name, local and central headers and its raw data.
 */
namespace PrinoVex.Zip
{
	public class ZipFileEntry
	{
		public string FileName;
		public ZipLocalHeader Header;
		public ZipCentralHeader CentralHeader;
		public byte[] FileData;
		public float CompressRatio;
		public bool FileTooLarge;
	}
}
