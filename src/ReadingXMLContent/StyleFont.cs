namespace ReadingXMLContent
{
    /// <summary>
    /// Font properties of one named style, as addFontProperties collects them. Empty strings mean
    /// the style does not set that property.
    /// </summary>
    public class StyleFont
    {
        public string foFontSize;
        public string foFontWeight;
        public string foFontStyle;
        public string foFontName;
        public string foTextAlign;
        public string txtUnderline;
        public string strListStyle;

        public StyleFont(string p_strBreakFontSize, string p_strFontSize, string p_strFontWeight, string p_strFontStyle, string p_strFontName, string p_strTextAlign, string p_strUnderline, string p_strHorzPosition, string p_strListStyle)
        {
            foFontSize = p_strFontSize;
            foFontWeight = p_strFontWeight;
            foFontStyle = p_strFontStyle;
            foFontName = p_strFontName;
            foTextAlign = p_strTextAlign;
            txtUnderline = p_strUnderline;
            strListStyle = p_strListStyle;
        }
    }
}
