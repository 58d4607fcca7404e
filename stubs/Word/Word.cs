// Plain stand-in for the Word program's automation types (Microsoft.Office.Interop.Word), so that
// RepairDocx.ReadHeaderFileForDocx and GetStyle compile. Nothing here runs Word, and nothing in the
// program calls those two methods.
namespace Microsoft.Office.Interop.Word
{
    public interface Application
    {
        Window ActiveWindow { get; }
        Selection Selection { get; }
    }

    public interface Document
    {
        Range Content { get; }
    }

    public interface Range
    {
        Application Application { get; }
    }

    public interface Window
    {
        Pane ActivePane { get; }
    }

    public interface Pane
    {
        View View { get; }
    }

    public interface View
    {
        WdSeekView SeekView { get; set; }
    }

    public interface Selection
    {
        Font Font { get; }
        void TypeText(string Text);
    }

    public interface Font
    {
        float Size { get; set; }
        int Bold { get; set; }
        int Italic { get; set; }
        WdUnderline Underline { get; set; }
        string Name { get; set; }
    }

    public enum WdSeekView
    {
        wdSeekMainDocument,
        /// <summary>
        /// This stub gives this member the value 1 by declaration order; in Word's own enum
        /// wdSeekCurrentPageHeader is 9.
        /// </summary>
        wdSeekCurrentPageHeader
    }

    public enum WdUnderline
    {
        wdUnderlineNone,
        wdUnderlineSingle
    }

    public enum WdBuiltinStyle
    {
        /// <summary>
        /// Members here number up from 0; Word's built-in style constants are negative, with
        /// wdStyleNormal being -1.
        /// </summary>
        wdStyleNormal,
        wdStyleHeading1,
        wdStyleHeading2,
        wdStyleHeading3,
        wdStyleHeading4,
        wdStyleHeading5,
        wdStyleHeading6,
        wdStyleHeading7,
        wdStyleHeading8,
        wdStyleHeading9,
        wdStyleTitle,
        wdStyleSubtitle,
        wdStyleSubtleEmphasis,
        wdStyleEmphasis,
        wdStyleIntenseEmphasis,
        wdStyleStrong,
        wdStyleIntenseQuote,
        wdStyleSubtleReference,
        wdStyleIntenseReference,
        wdStyleBookTitle,
        wdStyleListParagraph
    }
}
