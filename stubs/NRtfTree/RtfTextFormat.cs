// Stand-in for the NRtfTree library's RtfTextFormat: the run format that RtfDocument.AddText
// writes. Size is in points.
namespace Net.Sgoliver.NRtfTree.Util
{
    public class RtfTextFormat
    {
        public string font = "Arial";
        public int size = 10;
        public bool bold;
        public bool italic;
        public bool underline;
    }
}
