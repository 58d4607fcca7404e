namespace PrinoVex.Zip
{
	//
	//Where a damaged entry was listed and where its data was really found
	public class CorruptZip
	{
		public string FileName;
		public int OrgOffset;
		public int OrgSize;
		public int RealOffset;
		public int RealSize;
		public int Crc;
		public int UnCompressedSize;
	}
}
