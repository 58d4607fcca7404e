/*
 * Each test builds a crafted .docx with Docx.Write and starts the program. It clears
 * bIsDemoVersion on the UI thread and runs Repair, which leaves the unpacked parts under
 * StartupPath\temp to be inspected. Some tests then call the repair object's save methods into a
 * fresh folder. The checks cover a rebuilt [Content_Types].xml, a listed part restored from Sample
 * DocxFiles, the placeholder picture, entries named with "..", a closing tag put back, the RTF
 * output and StopSaving.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace ReadingXMLContent.Tests
{
    /// <summary>
    /// The repair's rules and the saves behind the demo check, reached by turning the check off in
    /// the running program, as only a test may.
    /// </summary>
    public class RepairDocxTests
    {
        /// <summary>
        /// Shared by every test, which works because TestRunner runs each test in a process of its
        /// own.
        /// </summary>
        private static readonly string Temp = Path.Combine(Application.StartupPath, "temp");
        /// <summary>
        /// A paragraph of text and a drawing whose blip refers to rId5; the tests that add
        /// Docx.ImageRels expect that picture at word/media/image1.png.
        /// </summary>
        private static readonly string Text = Docx.Document("<w:p><w:r><w:t>Saved paragraph</w:t></w:r></w:p><w:p><w:r><w:drawing><a:blip r:embed=\"rId5\"/></w:drawing></w:r></w:p>");

        /// <summary>
        /// The flag goes off before Repair, so temp is still there after the run for the test to
        /// read; in the demo the run deletes it, as ProgramTests checks.
        /// </summary>
        private static MainForm RepairInFullVersion(string docx)
        {
            MainForm form = RunningProgram.Start();
            RunningProgram.OnUi(form, () => form.bIsDemoVersion = false);
            RunningProgram.Repair(form, docx);
            return form;
        }

        /// <summary>
        /// A new random folder under the system temp path, so the Single() searches after a save
        /// find only the file that save wrote.
        /// </summary>
        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        /// <summary>
        /// null leaves out the [Content_Types].xml entry, and "&lt;Types" is an unclosed tag that
        /// cannot be parsed as XML.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("<Types")]
        public void ContentTypesMissingOrUnreadableIsRebuiltFromTheUnpackedParts(string contentTypes)
        {
            // These bytes are no real image, since only the extensions matter here: two png parts
            // and one jpg part should give just two Defaults.
            byte[] picture = { 1, 2, 3 };
            (string, object)[] parts = { ("word/document.xml", Text), ("word/header1.xml", Text), ("word/media/image1.png", picture), ("word/media/image2.png", picture), ("word/media/image3.jpg", picture) };
            // With Prepend, the broken content types become the first entry of the package.
            string docx = contentTypes == null
                ? Docx.Write(parts)
                : Docx.Write(parts.Prepend(("[Content_Types].xml", contentTypes)).ToArray());
            MainForm form = RepairInFullVersion(docx);

            XmlDocument types = new XmlDocument();
            types.Load(Path.Combine(Temp, "[Content_Types].xml"));
            XmlNamespaceManager ns = new XmlNamespaceManager(types.NameTable);
            ns.AddNamespace("t", "http://schemas.openxmlformats.org/package/2006/content-types");
            // Override elements are found by PartName, which starts with a slash.
            XmlElement part = (XmlElement)types.SelectSingleNode("//t:Override[@PartName='/word/document.xml']", ns);
            Assert.Equal("application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml", part.GetAttribute("ContentType"));
            XmlElement header = (XmlElement)types.SelectSingleNode("//t:Override[@PartName='/word/header1.xml']", ns);
            Assert.Equal("application/vnd.openxmlformats-officedocument.wordprocessingml.header+xml", header.GetAttribute("ContentType"));
            // One Default for each picture extension, and none of them an Override.
            Assert.Equal(new[] { "jpg image/jpeg", "png image/png" }, types.SelectNodes("//t:Default[@Extension!='rels' and @Extension!='xml']", ns)
                .Cast<XmlElement>().Select(type => type.GetAttribute("Extension") + " " + type.GetAttribute("ContentType")).OrderBy(type => type));
            Assert.Null(types.SelectSingleNode("//t:Override[contains(@PartName, 'media')]", ns));
        }

        [Fact]
        public void ListedPartThatIsMissingIsRestoredFromSampleDocxFiles()
        {
            // styles.xml is listed in the content types but is not in the package.
            string docx = Docx.Write(
                ("[Content_Types].xml", Docx.ContentTypes("/word/document.xml", "/word/styles.xml")),
                ("word/document.xml", Text));
            MainForm form = RepairInFullVersion(docx);

            Assert.Equal(File.ReadAllText(Path.Combine(Application.StartupPath, "Sample DocxFiles", "word", "styles.xml")),
                File.ReadAllText(Path.Combine(Temp, "word", "styles.xml")));
        }

        /// <summary>
        /// false means the rels point at image1.png but no media part exists, and true means the
        /// part exists but its three bytes are no image; both cases should end with the bytes of
        /// Images/MissingImage.PNG.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ImageMissingOrUnreadableBecomesThePlaceholder(bool unreadable)
        {
            string docx = unreadable
                ? Docx.Write(("[Content_Types].xml", Docx.ContentTypes("/word/document.xml")), ("word/document.xml", Text),
                    ("word/_rels/document.xml.rels", Docx.ImageRels), ("word/media/image1.png", new byte[] { 1, 2, 3 }))
                : Docx.Write(("[Content_Types].xml", Docx.ContentTypes("/word/document.xml")), ("word/document.xml", Text),
                    ("word/_rels/document.xml.rels", Docx.ImageRels));
            MainForm form = RepairInFullVersion(docx);

            Assert.Equal(File.ReadAllBytes(Path.Combine(Application.StartupPath, "Images", "MissingImage.PNG")),
                File.ReadAllBytes(Path.Combine(Temp, "word", "media", "image1.png")));
        }

        [Fact]
        public void EntryNamedWithDotDotWritesNothingOutsideTemp()
        {
            string outside = Path.Combine(Application.StartupPath, "outside.txt");
            // The backslash name would resolve one level above temp, to StartupPath\outside.txt,
            // and the package has no content types.
            string docx = Docx.Write(("..\\outside.txt", "escaped"), ("word/document.xml", Text));
            MainForm form = RepairInFullVersion(docx);

            Assert.False(File.Exists(outside));
            // The other entry is still unpacked, so only the ".." entry is kept out.
            Assert.True(File.Exists(Path.Combine(Temp, "word", "document.xml")));
        }

        [Fact]
        public void SaveAsDocxPutsBackTheMissingClosingTag()
        {
            // The w:r element is opened but never closed before </w:p>.
            string docx = Docx.Write(
                ("[Content_Types].xml", Docx.ContentTypes("/word/document.xml")),
                ("word/document.xml", Docx.Document("<w:p><w:r><w:t>Mended</w:t></w:p>")));
            string folder = NewFolder();
            MainForm form = RepairInFullVersion(docx);

            form.objRepairDocx.saveAsDocxFile(folder);

            // The search covers every subfolder, and Single() requires exactly one .docx to have
            // been written.
            using (ZipArchive saved = ZipFile.OpenRead(Directory.GetFiles(folder, "*.docx", SearchOption.AllDirectories).Single()))
            {
                Assert.Contains("[Content_Types].xml", saved.Entries.Select(entry => entry.FullName));
                XmlDocument document = new XmlDocument();
                // Load throws if the closing tag was not put back; the next two lines then check
                // the nesting w:p > w:r > w:t.
                document.Load(saved.GetEntry("word/document.xml").Open());
                Assert.Equal("w:r", document.GetElementsByTagName("w:t")[0].ParentNode.Name);
                Assert.Equal("w:p", document.GetElementsByTagName("w:r")[0].ParentNode.Name);
            }
        }

        [Fact]
        public void SaveAsRtfWritesTheTextAndTheStoredPicture()
        {
            // An 8 by 6 bitmap stands in for the picture, and its size should show in the RTF as
            // picw8 and pich6.
            string docx = Docx.Write(
                ("[Content_Types].xml", Docx.ContentTypes("/word/document.xml")), ("word/document.xml", Text),
                ("word/_rels/document.xml.rels", Docx.ImageRels), ("word/media/image1.png", new System.Drawing.Bitmap(8, 6)));
            string folder = NewFolder();
            MainForm form = RepairInFullVersion(docx);

            form.objRepairDocx.createRTFDocument(folder);

            string rtf = File.ReadAllText(Directory.GetFiles(folder, "*.rtf", SearchOption.AllDirectories).Single());
            Assert.Contains("Saved paragraph", rtf);
            Assert.Contains("{\\pict\\pngblip\\picw8\\pich6", rtf);
            // The stored picture is also written once as image1.png somewhere under the target
            // folder.
            Assert.Single(Directory.GetFiles(folder, "image1.png", SearchOption.AllDirectories));
        }

        [Fact]
        public void StopSavingEndsTheRtfSaveAndTheNextSaveStartsFresh()
        {
            string docx = Docx.Write(("[Content_Types].xml", Docx.ContentTypes("/word/document.xml")), ("word/document.xml", Text));
            string stopped = NewFolder();
            string next = NewFolder();
            MainForm form = RepairInFullVersion(docx);

            // StopSaving is called before any save, so the first RTF lacks the paragraph while the
            // second has it, which shows the stop does not carry over to the next save.
            form.objRepairDocx.StopSaving();
            form.objRepairDocx.createRTFDocument(stopped);
            form.objRepairDocx.createRTFDocument(next);

            Assert.DoesNotContain("Saved paragraph", File.ReadAllText(Directory.GetFiles(stopped, "*.rtf", SearchOption.AllDirectories).Single()));
            Assert.Contains("Saved paragraph", File.ReadAllText(Directory.GetFiles(next, "*.rtf", SearchOption.AllDirectories).Single()));
        }
    }
}
