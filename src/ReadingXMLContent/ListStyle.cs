namespace ReadingXMLContent
{
    /// <summary>
    /// The text style named by a list style's bullet or number level.
    /// </summary>
    public class ListStyle
    {
        public string strListType;

        public ListStyle(string p_strListType)
        {
            strListType = p_strListType;
        }
    }
}
