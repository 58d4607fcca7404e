/*
 * Drives the shipped program through RunningProgram. Each test starts it from its entry point on a
 * UI thread of its own, reads and sets controls through Invoke, and answers message boxes by the
 * text on their buttons. The tests cover the window's title and demo flag, the confirmation asked
 * before closing, a repair's preview followed by the demo's cleanup and refused save, and a
 * package that has no word/document.xml.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ReadingXMLContent.Tests
{
    /// <summary>
    /// The jobs as a user does them in the running program, which is the demo as shipped.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void StartShowsTheWindowTitledFromTheConfiguration()
        {
            MainForm form = RunningProgram.Start();

            // The read runs on the UI thread through Invoke, and the demo flag is expected to be
            // on as shipped.
            Assert.Equal("Word Docx Repair", RunningProgram.OnUi(form, () => form.Text));
            Assert.True(RunningProgram.OnUi(form, () => form.bIsDemoVersion));
        }

        [Fact]
        public void CloseAsksFirstAndOnlyYesClosesTheWindow()
        {
            MainForm form = RunningProgram.Start();

            // BeginInvoke is used because Close shows a modal confirmation box, and Invoke would
            // block the test thread, the only one that answers it.
            form.BeginInvoke((System.Action)form.Close);
            Assert.Equal("Word Docx Repair", RunningProgram.Answer("No"));
            Assert.True(RunningProgram.OnUi(form, () => form.Visible));

            form.BeginInvoke((System.Action)form.Close);
            RunningProgram.Answer("Yes");
            // WaitFor polls 300 times at 100 ms and throws TimeoutException if the window has
            // still not been disposed after about 30 seconds.
            RunningProgram.WaitFor(() => form.IsDisposed ? form : null);
        }

        [Fact]
        public void RepairPreviewsTheTextThenTheDemoDeletesItsFoldersAndWillNotSave()
        {
            // A bold run of size 28, then a run whose two texts are split by a w:tab.
            string docx = Docx.Write(
                ("[Content_Types].xml", Docx.ContentTypes("/word/document.xml")),
                ("word/document.xml", Docx.Document("<w:p><w:r><w:rPr><w:b/><w:sz w:val=\"28\"/></w:rPr><w:t>Recovered heading</w:t></w:r></w:p><w:p><w:r><w:t>First</w:t><w:tab/><w:t>second</w:t></w:r></w:p>")));
            MainForm form = RunningProgram.Start();

            RunningProgram.Repair(form, docx);

            string preview = RunningProgram.OnUi(form, () => form.rtxtContentXml.Text);
            Assert.Contains("Recovered heading", preview);
            // The tab is expected to come out in the preview as four spaces.
            Assert.Contains("First    second", preview);
            Assert.False(Directory.Exists(Path.Combine(Application.StartupPath, "temp")));
            Assert.False(Directory.Exists(Path.Combine(Application.StartupPath, "RTF")));

            // In the demo, Save only shows a box with an OK button, and answering it is the whole
            // check.
            form.BeginInvoke((System.Action)form.btnSave.PerformClick);
            RunningProgram.Answer("OK");
        }

        [Fact]
        public void FileWithoutDocumentXmlIsCancelledAndTheUserIsTold()
        {
            // The content types list /word/document.xml, but the package does not hold that part.
            string docx = Docx.Write(("[Content_Types].xml", Docx.ContentTypes("/word/document.xml")));
            MainForm form = RunningProgram.Start();

            RunningProgram.Repair(form, docx);

            Assert.Equal("Word Docx Repair", RunningProgram.Answer("OK"));
            Assert.Equal("", RunningProgram.OnUi(form, () => form.rtxtContentXml.Text));
        }
    }
}
