/*
 * Holds four public strings, named for a file name and three counts, with no logic.
 */
namespace ReadingXMLContent
{
    public class ProgressState
    {
        public string strODTFileName;
        public string strImgCount;
        public string strMissingImgCnt;
        public string strPageCount;
    }
}
