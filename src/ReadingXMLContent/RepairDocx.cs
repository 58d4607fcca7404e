using System;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml;
using System.Diagnostics;
using System.Drawing;
using Net.Sgoliver.NRtfTree.Util;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksums;
using System.Collections;
using log4net;

namespace ReadingXMLContent
{
    public partial class RepairDocx
    {
        /// <summary>
        /// Name and full path of the repaired .docx. loadRecoveredDocxFile builds both from a fixed
        /// prefix and the current time, passed through validateFileName.
        /// </summary>
        private string strRecoverdFileName;
        private string strRecoveredFilePath;
        /// <summary>
        /// Name and full path of the last RTF written by createRTFDocument or createRTFDocument1.
        /// saveAsRtfFile copies from this path, so one of those writers has to run first.
        /// </summary>
        private string strRecoveredRtfName;
        private string strRecoveredRtfPath;
        /// <summary>
        /// Text of document.xml after AddClosingTags, set by createNRecoverContentXmlFile whether
        /// or not it then parses. The salvage loops scan it one character at a time, and
        /// DisplayTextInRichTxtBox1 and createRTFDocument1 parse it. It holds the empty string
        /// until the first save, so those loops do nothing before then.
        /// </summary>
        private string strRepairedXml;
        /// <summary>
        /// Path of the .docx being repaired, stored by loadDocxFile at the start of each load.
        /// </summary>
        private string strSourceFilePath;
        /// <summary>
        /// Full path of the extracted temp\word\document.xml. loadDocxFile sets it only after
        /// finding that part, and the preview, RTF and repair steps all read from it.
        /// </summary>
        private string strContentFilePath;
        private XmlDocument objXmlDoc;
        /// <summary>
        /// Form that owns RecoveryThread and the rich text box rtxtContentXml. Only the
        /// three-argument constructor sets it, and every UI change from the worker goes through its
        /// Invoke.
        /// </summary>
        private MainForm objMainForm;
        private ProgressReport objProgReport;
        /// <summary>
        /// Receives page and image counts as strings from readMetaXmlFile.
        /// </summary>
        private ProgressState objUserState;
        /// <summary>
        /// Stack of open tag names used by AddClosingTags, such as "&lt;w:p&gt;". It is static, so
        /// all instances share it, and each three-argument constructor replaces it with a new one.
        /// </summary>
        private static Stack objElementStack;
        /// <summary>
        /// Maps an OpenDocument style name to the StyleFont built for it by addFontProperties.
        /// DisplayTextInRichTxtBox1 and createRTFDocument1 overlay these values onto a run's font.
        /// </summary>
        public Hashtable objHashStyleFont;
        /// <summary>
        /// Maps a relationship Id to its Target with '/' turned into '\'. readWord_relsXmlFile adds
        /// only targets containing "media", for example "rId5" to "media\image1.png".
        /// </summary>
        public Hashtable objHashImageList;
        /// <summary>
        /// Maps an OpenDocument list-style name to a ListStyle holding the text style of its bullet
        /// or number level.
        /// </summary>
        public Hashtable objHashListStyle;
        /// <summary>
        /// When true, each preview method deletes the RTF and temp folders after it finishes, so
        /// nothing extracted is left for a later save.
        /// </summary>
        bool bIsDemoVersion;
        /// <summary>
        /// Set by createNRecoverContentXmlFile. When true, zipRecoveredFile packs word/document.xml
        /// from RTF\document.xml instead of the copy in temp.
        /// </summary>
        bool bAddNewFile;
        bool bIsCorruptData;

        /// <summary>
        /// Extraction root, &lt;start-up path&gt;\temp, set in loadDocxFile. Every part read or
        /// rewritten later is looked up below this folder.
        /// </summary>
        string tempFilePath;
        /// <summary>
        /// &lt;start-up path&gt;\RTF. loadDocxFile empties and recreates it, and it later receives
        /// the repaired document.xml.
        /// </summary>
        string strRtfFilePath;
        /// <summary>
        /// Counters for the current file. iMissingImageCnt counts each placeholder copy, iPageCount
        /// starts at 1 and grows with each text:soft-page-break seen by addFontProperties, and
        /// loadDocxFile resets all three.
        /// </summary>
        int iMissingImageCnt;
        int iPageCount;
        int iImageCnt;

        /// <summary>
        /// Zip reader opened on the source file by loadDocxFile. Its FileEntries table is keyed by
        /// entry name.
        /// </summary>
        public PrinoVex.Zip.ZipFile file;
        /// <summary>
        /// RTF document being written and the single format object reused for every run. The RTF
        /// writers create both and set them to null when they finish, so addTextToRtf,
        /// addImageToRtfFile and addDefaultFontToRTF only reach a file while a writer is running.
        /// </summary>
        public RtfDocument objRtfDoc;
        public RtfTextFormat objRtfFormat;
        

        /// <summary>
        /// Zip stream for the repaired .docx. loadRecoveredDocxFile opens it before
        /// zipRecoveredFile writes entries into it, and finishes it afterwards.
        /// </summary>
        ZipOutputStream zOutputStrm;
        /// <summary>
        /// Writer for a rebuilt [Content_Types].xml and the list of image extensions that already
        /// have a Default entry. Both are fields because the recursive writeContentTypesXml writes
        /// through them.
        /// </summary>
        XmlTextWriter objManifestWriter;
        ArrayList alManifestExtensions;

        private SaveProgressForm m_objSavePrgFrm;
        /// <summary>
        /// Stop request for createRTFDocument. StopSaving sets it, and the writer clears it again
        /// when it stops.
        /// </summary>
        public bool m_blStopFlag = false;

        /// <summary>
        /// Logger shared by all instances. Almost every method catches its own exceptions and only
        /// logs them here, so callers see no exception and get back null, false or partial output.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("RecoverOdt class");
        public byte[] picBuffer;

        //Event Handlers.
        public event StopDisplayInRTB m_evtStopDisplayInRTB;
        


        #region user defined functions

        /// <summary>
        /// Sets the paths to empty strings and creates the save form only. objMainForm,
        /// objUserState and the other collaborators stay unset, so the form-driven steps need the
        /// three-argument constructor.
        /// </summary>
        public RepairDocx()
        {
            this.strRecoverdFileName = "";
            this.strRecoveredFilePath = "";
            this.strRecoveredRtfName = "";
            this.strRecoveredRtfPath = "";
            this.strRepairedXml = "";
            this.strSourceFilePath = "";
            this.tempFilePath = "";
            this.strRtfFilePath = "";
            this.m_objSavePrgFrm = new SaveProgressForm();
        }

        /// <summary>
        /// Does not stop anything itself. createRTFDocument polls the flag between nodes and clears
        /// it when it stops. If no writer is running, the flag stays set, and the next
        /// createRTFDocument returns right after creating its folder and empty RTF file.
        /// </summary>
        public void StopSaving()
        {

            this.m_blStopFlag = true;

        }

        /// <summary>
        /// Besides clearing the paths, this constructor configures log4net from the application
        /// configuration, keeps the form, progress report and demo flag, and replaces the shared
        /// tag stack.
        /// </summary>
        public RepairDocx(MainForm p_objMainForm, ProgressReport p_objProgressReport, bool p_IsDemoVersion)
        {
            this.strRecoverdFileName = "";
            this.strRecoveredFilePath = "";
            this.strRecoveredRtfName = "";
            this.strRecoveredRtfPath = "";
            this.strRepairedXml = "";
            this.strSourceFilePath = "";
            this.tempFilePath = "";
            this.strRtfFilePath = "";
            this.m_objSavePrgFrm = new SaveProgressForm();
            // Runs on every construction, so each new instance reapplies the logging
            // configuration.
            log4net.Config.XmlConfigurator.Configure();
            m_objLogFile.Debug("--------------------------- RecoverOdt Class -----------------------------");
            objUserState = new ProgressState();
            objMainForm = p_objMainForm;
            // Capacity 100 is only a starting size, and the stack grows as needed. Because the
            // field is static, an AddClosingTags already running on another instance would switch
            // over to this new stack.
            objElementStack = new Stack(100);
            objProgReport = p_objProgressReport;
            bIsDemoVersion = p_IsDemoVersion;
        }



        #region Zip Folder
        /// <summary>
        /// Runs the load steps in order and reports progress 1 to 4 through RecoveryThread: unpack,
        /// check for word/document.xml, repair [Content_Types].xml, fill missing parts, build the
        /// image map, clear the preview. Any exception is logged and ends the load, and callers get
        /// no signal apart from the progress values already sent.
        /// </summary>
        public void loadDocxFile(string p_docxFilePath)
        {

            try
            {

                bool bIsWordXml = false;
                bool bIsContentXmlPresent = false;
                bool bIsCorruptContent = false;
                string strContentTypesXmlPath = null;
                string strWord_relsPath = null;


                strSourceFilePath = p_docxFilePath;


                // Counters restart for each source file, and iPageCount starts at 1 because the
                // first page has no break before it.
                iMissingImageCnt = 0;
                iPageCount = 1;
                iImageCnt = 0;

                objMainForm.RecoveryThread.ReportProgress(1, "First");

                // Read loads the zip directory, so FileEntries is filled before the loop below.
                file = new PrinoVex.Zip.ZipFile(p_docxFilePath);
                file.Read();

                tempFilePath = Path.Combine(Application.StartupPath, "temp");
                strRtfFilePath = Path.Combine(Application.StartupPath, "RTF");


                DirectoryInfo objTempDir = new DirectoryInfo(tempFilePath);
                DirectoryInfo objRtfDir = new DirectoryInfo(strRtfFilePath);

                // Both work folders are deleted with all their contents and recreated empty, so
                // output left from an earlier file cannot leak into this one.
                if (Directory.Exists(strRtfFilePath))
                {
                    Directory.Delete(strRtfFilePath, true);
                }
                objRtfDir.Create();
                if (Directory.Exists(tempFilePath))
                {
                    Directory.Delete(tempFilePath, true);
                }
                objTempDir.Create();

                PrinoVex.Zip.ZipFileEntry fileEntry = null;
                foreach (string strEntry in file.FileEntries.Keys)
                {
                    fileEntry = (file.FileEntries[strEntry] as PrinoVex.Zip.ZipFileEntry);
                    // The document.xml test ignores case, while the [Content_Types].xml test below
                    // is case-sensitive.
                    if (fileEntry.FileName.Equals("word/document.xml", StringComparison.OrdinalIgnoreCase))
                    {
                        bIsWordXml = true;
                    }

                    if (fileEntry.FileName.Equals("[Content_Types].xml"))
                    {
                        bIsContentXmlPresent = true;
                    }


                    // Names containing '/' are rebuilt one segment at a time: a segment containing
                    // '.' is treated as the file, others as folders. "word/media/image1.png"
                    // creates temp\word and temp\word\media, then writes image1.png. For
                    // "a.b/c.xml" both segments contain a dot, so the entry's bytes go to temp\a.b
                    // and again to temp\c.xml.
                    if (fileEntry.FileName.Contains("/"))
                    {
                        string strFolderPath = tempFilePath;
                        string[] strNameParts = fileEntry.FileName.Split('/');
                        foreach (string strNamePart in strNameParts)
                        {

                            if (strNamePart.Contains("."))
                            {
                                string strOutFile = Path.Combine(strFolderPath, strNamePart);
                                // Each output path is resolved and must stay under temp, so
                                // segments such as ".." or rooted parts cannot put a file outside
                                // the extraction folder.
                                if (IsPathInsideFolder(tempFilePath, strOutFile))
                                {
                                    byte[] fileContents = null;
                                    // The whole entry comes back as one byte array. A null result
                                    // still creates the file, only empty.
                                    fileContents = file.GetFileContents(fileEntry.FileName);
                                    // FileMode.Create overwrites, so when two entries map to the
                                    // same path, the later one wins.
                                    FileStream fs = new FileStream(strOutFile, FileMode.Create);
                                    if (fileContents != null)
                                    {
                                        fs.Write(fileContents, 0, fileContents.Length);
                                    }
                                    fs.Close();
                                }
                            }
                            else if (strNamePart != "")
                            {
                                strFolderPath = Path.Combine(strFolderPath, strNamePart);
                                // A folder segment that would leave temp stops this entry's walk,
                                // and nothing further of it is written.
                                if (!IsPathInsideFolder(tempFilePath, strFolderPath))
                                {
                                    break;
                                }
                                DirectoryInfo objSubDir = new DirectoryInfo(strFolderPath);
                                objSubDir.Create();
                            }
                        }
                    }
                    else
                    {
                        // Entries with no '/' sit at the package root, such as
                        // [Content_Types].xml.
                        string strOutFile = Path.Combine(tempFilePath, fileEntry.FileName);
                        if (IsPathInsideFolder(tempFilePath, strOutFile))
                        {
                            byte[] fileContents = null;
                            fileContents = file.GetFileContents(fileEntry.FileName);
                            FileStream fs = new FileStream(strOutFile, FileMode.Create);
                            if (fileContents != null)
                            {
                                fs.Write(fileContents, 0, fileContents.Length);
                            }
                            fs.Close();
                        }
                    }
                }

                fileEntry = null;

                // Without word/document.xml the worker is asked to cancel and nothing else runs.
                // strContentFilePath then keeps whatever value it had before, null on the first
                // load.
                if (!bIsWordXml)
                {
                    objMainForm.RecoveryThread.CancelAsync();
                    return;
                }

                // The paths use backslashes and match the folder layout built by the extraction
                // loop above.
                strContentTypesXmlPath = Path.Combine(tempFilePath, "[Content_Types].xml");
                strWord_relsPath = Path.Combine(tempFilePath, @"word\_rels\document.xml.rels");
                strContentFilePath = Path.Combine(tempFilePath, @"word\document.xml");

                if (!bIsContentXmlPresent)
                {
                    // A missing [Content_Types].xml is rebuilt from the files actually extracted.
                    createContent_TypesXmlFile();
                }

                // A freshly built file goes through this check as well. If even that one fails to
                // load, it is deleted and built a second time.
                bIsCorruptContent = IsCorruptXml(strContentTypesXmlPath);

                if (bIsCorruptContent)
                {
                    FileInfo objFileInfo = new FileInfo(strContentTypesXmlPath);
                    objFileInfo.Delete();
                    createContent_TypesXmlFile();
                }

                objMainForm.RecoveryThread.ReportProgress(2, "Second");
                // The content-types step runs first because it copies absent parts from the sample
                // folder. Only after that does the relationships step map Ids to images and put
                // placeholders in place.
                readContent_TypesXml(strContentTypesXmlPath);
                readWord_relsXmlFile(strWord_relsPath);

                objMainForm.RecoveryThread.ReportProgress(3, "Third");
                // This step only clears the preview box. The text itself is drawn by
                // DisplayTextInRichTxtBox.
                readContentXmlFile(strContentFilePath);
                objMainForm.RecoveryThread.ReportProgress(4, "Fourth");
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RepairDocx class loadDocxFile() : " + ex.Message);
                m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes a minimal [Content_Types].xml into temp: a Types root with the package namespace,
        /// Default entries for "rels" and "xml", then the entries writeContentTypesXml finds by
        /// walking the extracted files.
        /// </summary>
        private void createContent_TypesXmlFile()
        {

            try
            {
                objManifestWriter = new XmlTextWriter(Path.Combine(tempFilePath, "[Content_Types].xml"), System.Text.Encoding.UTF8);
                // Passing true writes standalone="yes" into the XML declaration.
                objManifestWriter.WriteStartDocument(true);
                objManifestWriter.WriteStartElement("Types");
                // Writing an attribute named "xmlns" declares the default namespace for Types and
                // all its children.
                objManifestWriter.WriteAttributeString("xmlns", "http://schemas.openxmlformats.org/package/2006/content-types");

                objManifestWriter.WriteStartElement("Default");
                objManifestWriter.WriteAttributeString("Extension", "rels");
                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-package.relationships+xml");

                objManifestWriter.WriteEndElement();

                objManifestWriter.WriteStartElement("Default");
                objManifestWriter.WriteAttributeString("Extension", "xml");
                objManifestWriter.WriteAttributeString("ContentType", "application/xml");
                objManifestWriter.WriteEndElement();

                // A new list for each rebuild, so extensions recorded by an earlier rebuild do not
                // suppress this one's Default entries.
                alManifestExtensions = new ArrayList();
                DirectoryInfo obj_TempDirInfo = new DirectoryInfo(tempFilePath);
                writeContentTypesXml(obj_TempDirInfo);

                // XmlTextWriter.Close ends any elements still open, which writes the closing Types
                // tag.
                objManifestWriter.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class createContent_TypesXmlFile() : " + ex.Message);
            }
        }
        /// <summary>
        /// Walks the extracted tree depth first. Image files get one Default entry for each
        /// extension. Other files get an Override whose PartName is the path relative to
        /// temp. Folders named "_rels" are skipped because relationship parts are already covered
        /// by the "rels" Default.
        /// </summary>
        private void writeContentTypesXml(DirectoryInfo objDir)
        {
            try
            {
                string strPartName = null;
                foreach (FileInfo fileInfo in objDir.GetFiles())
                {
                    // The image test looks for the text anywhere in the name, so "png" inside a
                    // longer name also counts. An extension that already has its Default entry
                    // gets no second one.
                    if (fileInfo.Name.Contains("gif") || fileInfo.Name.Contains("jpeg") || fileInfo.Name.Contains("jpg") || fileInfo.Name.Contains("emf") || fileInfo.Name.Contains("bmp") || fileInfo.Name.Contains("png"))
                    {
                        // Maps the extension to a content type: "jpg" gives image/jpeg, "emf"
                        // gives image/x-emf, and any other, such as "png", gives
                        // image/<extension>.
                        string strExtenion = null;
                        strExtenion = getExtensionValue(fileInfo.FullName);
                        if (alManifestExtensions.Contains(strExtenion))
                        {
                            continue;
                        }
                        alManifestExtensions.Add(strExtenion);
                        objManifestWriter.WriteStartElement("Default");
                        objManifestWriter.WriteAttributeString("Extension", strExtenion);
                        objManifestWriter.WriteAttributeString("ContentType", "image/" + (strExtenion == "jpg" ? "jpeg" : strExtenion == "emf" ? "x-emf" : strExtenion));
                        objManifestWriter.WriteEndElement();
                    }
                    else
                    {
                        // These three names get no entry at all: the manifest itself, item1.xml
                        // and Thumbs.db.
                        if (fileInfo.Name != "[Content_Types].xml" && fileInfo.Name != "item1.xml" && fileInfo.Name != "Thumbs.db")
                        {
                            // getFileEntry keeps the leading '/', so "...\temp\word\styles.xml"
                            // becomes "/word/styles.xml", the absolute part name an Override uses.
                            strPartName = getFileEntry(fileInfo.FullName);
                            objManifestWriter.WriteStartElement("Override");
                            objManifestWriter.WriteAttributeString("PartName", strPartName);
                            // These are case-sensitive substring tests, not exact matches.
                            // "webSettings.xml" does not contain "settings.xml", as its 'S' is upper
                            // case. A part that matches none of them gets an Override with no
                            // ContentType.
                            if (strPartName.Contains("document.xml"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml");
                            }
                            if (strPartName.Contains("styles.xml"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml");
                            }
                            if (strPartName.Contains("app.xml"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.extended-properties+xml");
                            }
                            if (strPartName.Contains("core.xml"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-package.core-properties+xml");
                            }
                            if (strPartName.Contains("settings.xml"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.settings+xml");
                            }
                            if (strPartName.Contains("fontTable.xml"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.fontTable+xml");
                            }
                            if (strPartName.Contains("webSettings.xml"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.webSettings+xml");
                            }
                            if (strPartName.Contains("theme1.xml"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.theme+xml");
                            }
                            if (strPartName.Contains("numbering.xml"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.numbering+xml");
                            }
                            if (strPartName.Contains("footnotes.xml"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.footnotes+xml");
                            }
                            if (strPartName.Contains("endnotes.xml"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.endnotes+xml");
                            }
                            if (strPartName.Contains("itemProps1.xml"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.customXmlProperties+xml");
                            }
                            if (strPartName.Contains("header"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.header+xml");
                            }
                            if (strPartName.Contains("footer"))
                            {
                                objManifestWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.footer+xml");
                            }
                            
                            objManifestWriter.WriteEndElement();
                        }
                    }
                }

                // Subfolders are walked after this folder's files, and "_rels" is skipped at every
                // depth.
                foreach (DirectoryInfo objInDir in objDir.GetDirectories())
                {
                    if (objInDir.Name != "_rels")
                    {
                        writeContentTypesXml(objInDir);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class writeContentTypesXml() : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the file's extension without its dot. Example:
        /// "C:\my.tool\temp\word\media\image1.png" gives "png". With no extension, Substring(1) is
        /// out of range, a message box is shown, and null is returned.
        /// </summary>
        private string getExtensionValue(string p_strPathVal)
        {
            string strExtenstion = null;
            try
            {
                strExtenstion = Path.GetExtension(p_strPathVal).Substring(1);
            }
            catch (Exception ex)
            {
                MessageBox.Show("getExtensionValue()" + ex.Message);
            }
            return strExtenstion;
        }

        /// <summary>
        /// Returns true only when p_strPath resolves to somewhere below p_strBaseFolder. The base
        /// is given exactly one trailing separator, so with base C:\app\temp,
        /// "C:\app\temp\word\a.xml" passes, while "C:\app\temp2\x" and the base folder itself do
        /// not. The comparison ignores case, as Windows paths do.
        /// </summary>
        private bool IsPathInsideFolder(string p_strBaseFolder, string p_strPath)
        {
            string strBase = Path.GetFullPath(p_strBaseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string strFull = Path.GetFullPath(p_strPath);
            return strFull.StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Maps a path to a manifest media type by substring tests run in order, where a later
        /// match replaces an earlier one. ".xml" gives text/xml and ".gif" gives image/gif.
        /// "Configurations2/" first gets the configuration type, but the last test matches any path
        /// containing Configurations2 or Thumbnails and sets the empty string. A path matching
        /// nothing returns null.
        /// </summary>
        private string getMediaTypeValue(string p_strFullPathVal)
        {
            string strMediaTypeVal = null;
            try
            {
                if (p_strFullPathVal.Contains(".xml"))
                {
                    strMediaTypeVal = "text/xml";
                }
                if (p_strFullPathVal.Contains(".gif"))
                {
                    strMediaTypeVal = "image/gif";
                }

                if (p_strFullPathVal.Equals("Configurations2/"))
                {
                    strMediaTypeVal = "application/vnd.sun.xml.ui.configuration";
                }
                if (p_strFullPathVal.Contains("Configurations2") || p_strFullPathVal.Contains("Thumbnails"))
                {
                    strMediaTypeVal = "";
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class getMediaTypeValue() : " + ex.Message);
            }
            return strMediaTypeVal;
        }

        /// <summary>
        /// Returns true when XPathDocument cannot load the file, so true means unreadable. A
        /// missing file also returns true.
        /// </summary>
        private bool loadXmlDoc(string strFilePath)
        {
            bool bIsCorruptXml = false;
            try
            {
                XPathDocument doc = new XPathDocument(strFilePath);
                bIsCorruptXml = false;
            }
            catch (Exception ex)
            {
                bIsCorruptXml = true;
            }
            return bIsCorruptXml;
        }

        /// <summary>
        /// Clears the preview box on the UI thread. Invoke blocks the worker until the form has
        /// done it.
        /// </summary>
        private void readContentXmlFile(string p_strContentFilePath)
        {

            try
            {
                objMainForm.Invoke(new UpdateRichTextBox(resetRichTxtBox));
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("DocxRepair class readContentXmlFile() : " + ex.Message);
            }
        }
        /// <summary>
        /// Deletes every file below the folder but keeps the folders. The try wraps both loops, so
        /// the first failure ends the pass for this folder and its remaining subfolders, and is
        /// only logged.
        /// </summary>
        private void EmptyFolder(DirectoryInfo objDirInfo)
        {
            try
            {
                foreach (FileInfo file in objDirInfo.GetFiles())
                {
                    file.Delete();
                }
                foreach (DirectoryInfo subDirectory in objDirInfo.GetDirectories())
                {
                    EmptyFolder(subDirectory);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class EmptyFolder() : " + ex.Message);
            }
        }
        /// <summary>
        /// Returns true when a file with exactly this name, compared case-sensitively, sits
        /// directly in the folder. Subfolders are not searched.
        /// </summary>
        private bool searchCorruptFolder(DirectoryInfo directoryInfo, string p_strFileToSearch)
        {
            bool isfileFound = false;
            try
            {
                foreach (FileInfo file in directoryInfo.GetFiles())
                {
                    string fileName = file.Name;
                    if (fileName == p_strFileToSearch)
                    {
                        isfileFound = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class searchCorruptFolder() : " + ex.Message);
            }
            return isfileFound;
        }

        /// <summary>
        /// Makes sure temp\Pictures exists, then looks for the exact file name in a direct
        /// subfolder named Pictures. A file that is found but cannot be loaded as an image is
        /// overwritten with MissingImage.PNG from the start-up Images folder and counted. The
        /// result is true whenever the name is found, damaged or not.
        /// </summary>
        private bool searchForImages(DirectoryInfo p_objTempDir, string p_strImgToSearch)
        {
            bool bIsImgFound = false;
            bool bIsCorruptImage = false;
            string strCorruptImgSavePath = null;
            try
            {
                if (!Directory.Exists(Path.Combine(tempFilePath, "Pictures")))
                {
                    Directory.CreateDirectory(Path.Combine(tempFilePath, "Pictures"));
                }
                foreach (DirectoryInfo objInDir in p_objTempDir.GetDirectories())
                {
                    if (objInDir.Name == "Pictures")
                    {
                        foreach (FileInfo objInFile in objInDir.GetFiles())
                        {
                            if (objInFile.Name == p_strImgToSearch)
                            {
                                bIsCorruptImage = verifyCorruptImage(objInFile.FullName);
                                if (bIsCorruptImage)
                                {
                                    strCorruptImgSavePath = Path.Combine(Application.StartupPath, @"Images\MissingImage.PNG");
                                    FileInfo objFileProp = new FileInfo(strCorruptImgSavePath);
                                    objFileProp.CopyTo(Path.Combine(tempFilePath, @"Pictures\" + objInFile.Name), true);
                                    iMissingImageCnt++;
                                }
                                bIsImgFound = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class searchForImages() : " + ex.Message);
            }
            return bIsImgFound;

        }

        /// <summary>
        /// Returns true when a direct subfolder has exactly this name.
        /// </summary>
        private bool searchForSubFolders(DirectoryInfo p_objTempDir, string p_strFolderName)
        {
            bool isFolderExists = false;
            try
            {
                foreach (DirectoryInfo objInDir in p_objTempDir.GetDirectories())
                {
                    if (objInDir.Name == p_strFolderName)
                    {
                        isFolderExists = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class searchForSubFolders() : " + ex.Message);
            }
            return isFolderExists;
        }

        /// <summary>
        /// Copies the file with this name from the sample folder's top level into the temp root.
        /// CopyTo does not overwrite, so an existing file makes it throw, and that is logged.
        /// </summary>
        private void copyFromSampleFiles(DirectoryInfo p_objSampleDir, string p_strFileToCopy)
        {
            try
            {
                foreach (FileInfo objInFile in p_objSampleDir.GetFiles())
                {
                    if (objInFile.Name == p_strFileToCopy)
                    {
                        objInFile.CopyTo(Path.Combine(tempFilePath, p_strFileToCopy));
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class copyFromSampleFiles() : " + ex.Message);
            }
        }

        /// <summary>
        /// Copies the sample subfolder with this name, with its whole tree, to the same name under
        /// temp.
        /// </summary>
        private void copyFromSampleFolder(DirectoryInfo p_objSampleDir, string p_strFolderName)
        {
            try
            {
                foreach (DirectoryInfo objInDir in p_objSampleDir.GetDirectories())
                {
                    if (objInDir.Name == p_strFolderName)
                    {
                        copyFolder(objInDir.FullName, Path.Combine(tempFilePath, objInDir.Name));
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class copyFromSampleFolder() : " + ex.Message);
            }
        }

        /// <summary>
        /// Recursive copy that creates the target folder first. File.Copy does not overwrite, so
        /// one existing file throws, and that ends the copy of this folder's remaining files and
        /// subfolders.
        /// </summary>
        private void copyFolder(string p_strSamplePath, string p_strTempPath)
        {
            try
            {
                if (!Directory.Exists(p_strTempPath))
                {
                    Directory.CreateDirectory(p_strTempPath);
                }
                string[] filePaths = Directory.GetFiles(p_strSamplePath);
                foreach (string filePath in filePaths)
                {
                    string filename = Path.GetFileName(filePath);
                    string destFilePath = Path.Combine(p_strTempPath, filename);
                    File.Copy(filePath, destFilePath);
                }

                string[] folderPath = Directory.GetDirectories(p_strSamplePath);
                foreach (string folder in folderPath)
                {
                    string filename = Path.GetFileName(folder);
                    string destFilePath = Path.Combine(p_strTempPath, filename);
                    copyFolder(folder, destFilePath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class copyFolder() : " + ex.Message);
            }
        }

        /// <summary>
        /// Turns a full path under temp into a zip entry name. Backslashes become '/', and
        /// "&lt;start-up&gt;/temp/" is removed with its trailing separator.
        /// "C:\app\temp\word\document.xml" becomes "word/document.xml", with no leading slash,
        /// which is the exact name zipRecoveredFile tests for.
        /// </summary>
        private string getZipFileEntry(string p_strZipFileName)
        {
            string strFileNameVal = null;
            try
            {
                strFileNameVal = p_strZipFileName;
                strFileNameVal = strFileNameVal.Replace('\\', '/').Replace(Path.Combine(Application.StartupPath, @"temp\").Replace('\\', '/'), "");
                strFileNameVal = strFileNameVal.Replace('\\', '/');
                strFileNameVal.Trim();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class getZipFileEntry() : " + ex.Message);
            }
            return strFileNameVal;
        }
        /// <summary>
        /// Like getZipFileEntry, but it removes "&lt;start-up&gt;\temp" without the trailing
        /// separator, so the result keeps a leading '/', as in "/word/document.xml".
        /// </summary>
        private string getFileEntry(string p_strFileName)
        {
            string strFileNameVal = null;
            try
            {
                strFileNameVal = p_strFileName;
                strFileNameVal = strFileNameVal.Replace(Path.Combine(Application.StartupPath, @"temp"), "");
                strFileNameVal = strFileNameVal.Replace('\\', '/');
                strFileNameVal.Trim();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class getZipFileEntry() : " + ex.Message);
            }
            return strFileNameVal;
        }
        /// <summary>
        /// Reads page and image counts from an OpenDocument meta file. If several statistic
        /// elements appear, the last one wins. A missing attribute gives Convert.ToInt32(null),
        /// which is 0. The counts are stored as strings on objUserState, so this needs the
        /// three-argument constructor.
        /// </summary>
        private void readMetaXmlFile(string p_strMetaFilePath)
        {
            try
            {
                int imgCount = 0;
                int pageCount = 0;
                XmlTextReader objXmlTxtReader = new XmlTextReader(p_strMetaFilePath);
                while (objXmlTxtReader.Read())
                {
                    if (objXmlTxtReader.Name == "meta:document-statistic")
                    {
                        pageCount = Convert.ToInt32(objXmlTxtReader.GetAttribute("meta:page-count"));
                        imgCount = Convert.ToInt32(objXmlTxtReader.GetAttribute("meta:image-count"));

                    }
                }
                objXmlTxtReader.Close();
                objUserState.strPageCount = pageCount.ToString();
                objUserState.strImgCount = imgCount.ToString();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt readMetaXmlFile() :(Meta File is missing or corrupt)) " + ex.Message);
            }
        }
        /// <summary>
        /// Makes sure the parts named in [Content_Types].xml exist. Every Override PartName except
        /// the main document loses its leading '/' and has '/' turned into '\': "/word/styles.xml"
        /// becomes "word\styles.xml". Five standard folders are then created, and each listed part
        /// missing from temp is copied from the same relative path under "Sample DocxFiles" when it
        /// exists there. Parts missing from both places stay missing.
        /// </summary>
        private void readContent_TypesXml(string p_strContentTypesXmlPath)
        {
            try
            {
                ArrayList alFileEntry = new ArrayList();
                ArrayList alFolderEntries = new ArrayList();
                DirectoryInfo objTempDirInfo = new DirectoryInfo(tempFilePath);
                string strSampleDir = Path.Combine(Application.StartupPath, "Sample DocxFiles");
                DirectoryInfo objSamplDirInfo = new DirectoryInfo(strSampleDir);
                XmlTextReader xmlTxtReader = new XmlTextReader(p_strContentTypesXmlPath);
                // With no resolver, the reader fetches no external DTDs or entities named in the
                // file.
                xmlTxtReader.XmlResolver = null;
                string strEntryVal = string.Empty;
                while (xmlTxtReader.Read())
                {
                    if (xmlTxtReader.Name == "Override")
                    {
                        strEntryVal = xmlTxtReader.GetAttribute("PartName");
                        if (strEntryVal != "/word/document.xml")
                        {
                            // Substring(1) assumes the leading '/'. An Override without a PartName
                            // makes this throw, which ends the method before any folder is created
                            // or file copied.
                            strEntryVal = strEntryVal.Substring(1);
                            strEntryVal = strEntryVal.Replace("/", "\\");
                            alFileEntry.Add(strEntryVal);
                        }
                    }
                }
                xmlTxtReader.Close();

                alFolderEntries.Add("_rels");
                alFolderEntries.Add("docProps");
                alFolderEntries.Add("word\\_rels");
                alFolderEntries.Add("word\\theme");
                alFolderEntries.Add("word\\media");

                string strFolderEntry = null;
                foreach (string strFilderVal in alFolderEntries)
                {
                    strFolderEntry = null;
                    strFolderEntry = Path.Combine(tempFilePath, strFilderVal);
                    if (!Directory.Exists(strFolderEntry))
                    {
                        Directory.CreateDirectory(strFolderEntry);
                    }
                }
                string strTempEntry = null;

                //Copy files from Sample Directory
                string strCopyEntry = null;
                foreach (string strFileEntry in alFileEntry)
                {
                    strTempEntry = Path.Combine(tempFilePath, strFileEntry);
                    // Part names that resolve outside temp are skipped.
                    if (!IsPathInsideFolder(tempFilePath, strTempEntry))
                    {
                        continue;
                    }

                    FileInfo objTempFileInfo = new FileInfo(strTempEntry);
                    if (!objTempFileInfo.Exists)
                    {
                        strCopyEntry = Path.Combine(objSamplDirInfo.FullName, strFileEntry);
                        FileInfo objSampleFileInfo = new FileInfo(strCopyEntry);
                        if (objSampleFileInfo.Exists)
                        {
                            objSampleFileInfo.CopyTo(strTempEntry, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("readContent_TypesXml() : " + ex.Message);
            }
        }

        /// <summary>
        /// Builds objHashImageList from word\_rels\document.xml.rels, then checks each mapped image
        /// under temp\word. A missing image, or one that will not load, is replaced with
        /// MissingImage.PNG and counted. A duplicate Id makes Hashtable.Add throw, which ends both
        /// the reading and the image check.
        /// </summary>
        private void readWord_relsXmlFile(string p_strWord_relsPath)
        {
            try
            {
                // A new map for each load, so Ids from the previous document do not remain.
                objHashImageList = new Hashtable();
                DirectoryInfo objTempDirInfo = new DirectoryInfo(tempFilePath);
                XmlTextReader xmlTxtReader = new XmlTextReader(p_strWord_relsPath);
                xmlTxtReader.XmlResolver = null;
                string strEntryVal = string.Empty;
                string strIdVal = string.Empty;
                while (xmlTxtReader.Read())
                {
                    if (xmlTxtReader.Name == "Relationship")
                    {
                        strIdVal = xmlTxtReader.GetAttribute("Id");
                        strEntryVal = xmlTxtReader.GetAttribute("Target");
                        strEntryVal = strEntryVal.Replace("/", "\\");
                        // The test looks for "media" anywhere in the Target, so headers, styles
                        // and other relationships are left out of the map.
                        if (strEntryVal.Contains("media"))
                        {
                            objHashImageList.Add(strIdVal, strEntryVal);
                        }
                    }
                }
                xmlTxtReader.Close();

                bool bIsCorruptImage = false;
                string strImagePath = null;
                string strImagePlaceHolder = null;
                //Search for Image file
                foreach (string strImgName in objHashImageList.Values)
                {
                    // Targets are relative to the word folder: "media\image1.png" resolves to
                    // temp\word\media\image1.png.
                    strImagePath = Path.Combine(tempFilePath, "word\\" + strImgName);
                    if (!IsPathInsideFolder(tempFilePath, strImagePath))
                    {
                        continue;
                    }
                    FileInfo objFileInfo = new FileInfo(strImagePath);
                    if (!objFileInfo.Exists)
                    {
                        strImagePlaceHolder = null;
                        strImagePlaceHolder = Path.Combine(Application.StartupPath, @"Images\MissingImage.PNG");
                        iMissingImageCnt++;
                        FileInfo objMissingImg = new FileInfo(strImagePlaceHolder);
                        // The doubled separator in "word//" resolves to the same file that was
                        // just checked, so the placeholder takes the image's own name.
                        objMissingImg.CopyTo(Path.Combine(tempFilePath, @"word//" + strImgName), true);
                    }
                    else
                    {
                        bIsCorruptImage = verifyCorruptImage(objFileInfo.FullName);
                        if (bIsCorruptImage)
                        {
                            strImagePlaceHolder = null;
                            strImagePlaceHolder = Path.Combine(Application.StartupPath, @"Images\MissingImage.PNG");
                            iMissingImageCnt++;
                            FileInfo objMissingImg = new FileInfo(strImagePlaceHolder);
                            objMissingImg.CopyTo(Path.Combine(tempFilePath, @"word//" + strImgName), true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("readWord_relsXmlFile() : " + ex.Message);
            }
        }


        /// <summary>
        /// Repairs an OpenDocument manifest layout. Entries typed text/xml must exist by that name
        /// directly in the temp root, or they are copied from the sample root. GIF entries, with
        /// "Pictures/" removed, get MissingImage.PNG written into temp\Pictures when
        /// searchForImages cannot find them. Configurations2 and Thumbnails are copied from the
        /// sample folder when absent.
        /// </summary>
        private void readManifestXmlFile(string p_strManifestFilePath)
        {
            try
            {
                bool bIsCorruptFile = false;
                ArrayList alManifestEntries = new ArrayList();
                ArrayList alImageSources = new ArrayList();
                ArrayList alFolderEntries = new ArrayList();
                XmlTextReader objXmlTxtReader = new XmlTextReader(p_strManifestFilePath);
                DirectoryInfo objTempDirInfo = new DirectoryInfo(tempFilePath);
                string strSampleDir = Path.Combine(Application.StartupPath, "Sample DocxFiles");
                DirectoryInfo objSamplDirInfo = new DirectoryInfo(strSampleDir);

                while (objXmlTxtReader.Read())
                {
                    if (objXmlTxtReader.Name == "manifest:file-entry")
                    {
                        if (objXmlTxtReader.GetAttribute("manifest:media-type") == "text/xml")
                        {
                            alManifestEntries.Add(objXmlTxtReader.GetAttribute("manifest:full-path"));
                        }
                        if (objXmlTxtReader.GetAttribute("manifest:media-type") == "image/gif")
                        {
                            string strMoveImg = null;
                            strMoveImg = objXmlTxtReader.GetAttribute("manifest:full-path");
                            strMoveImg = strMoveImg.Replace("Pictures/", "");
                            alImageSources.Add(strMoveImg);
                        }
                    }
                }
                objXmlTxtReader.Close();

                foreach (string strFileEntry in alManifestEntries)
                {
                    bIsCorruptFile = searchCorruptFolder(objTempDirInfo, strFileEntry);
                    if (!bIsCorruptFile)
                    {
                        copyFromSampleFiles(objSamplDirInfo, strFileEntry);
                    }
                }

                //Search for images.
                foreach (string strImgName in alImageSources)
                {
                    bIsCorruptFile = searchForImages(objTempDirInfo, strImgName);
                    if (!bIsCorruptFile)
                    {
                        string strImagePlaceHolder = null;
                        strImagePlaceHolder = Path.Combine(Application.StartupPath, @"Images\MissingImage.PNG");
                        iMissingImageCnt++;
                        FileInfo objMissingImg = new FileInfo(strImagePlaceHolder);
                        objMissingImg.CopyTo(Path.Combine(tempFilePath, @"Pictures//" + strImgName), true);
                    }
                }
                //Copy any folders from sample directory
                alFolderEntries.Add("Configurations2");
                alFolderEntries.Add("Thumbnails");
                foreach (string strSubFolders in alFolderEntries)
                {
                    bIsCorruptFile = searchForSubFolders(objTempDirInfo, strSubFolders);
                    if (!bIsCorruptFile)
                    {
                        copyFromSampleFolder(objSamplDirInfo, strSubFolders);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class readManifestXmlFile() : " + ex.Message);
            }
        }

        /// <summary>
        /// Reads document.xml as UTF-8, closes unmatched tags through AddClosingTags, and keeps the
        /// result in strRepairedXml in both branches. Only when the result parses is it written to
        /// RTF\document.xml, with bAddNewFile set so the zip uses it. Otherwise the zip keeps the
        /// original document.xml from temp.
        /// </summary>
        private void createNRecoverContentXmlFile(string p_strContentFilePath)
        {

            try
            {
                bool bIsCorruptFile = false;
                string strRepairContentXml = null;
                string strBrokenContentXml = null;
                StreamReader objStreamReader = new StreamReader(p_strContentFilePath, System.Text.Encoding.UTF8);
                strBrokenContentXml = objStreamReader.ReadToEnd();
                objStreamReader.Close();
                strRepairContentXml = AddClosingTags(strBrokenContentXml);

                bIsCorruptFile = verifyContentXml(strRepairContentXml);

                if (!bIsCorruptFile)
                {
                    bAddNewFile = true;
                    byte[] b = System.Text.Encoding.UTF8.GetBytes(strRepairContentXml);
                    // loadDocxFile recreates the RTF folder empty, so on the first save of a file
                    // this creates RTF\document.xml. The doubled separator resolves to the same
                    // folder.
                    FileStream fs = new FileStream(Path.Combine(Application.StartupPath, "RTF//document.xml"), FileMode.OpenOrCreate);
                    fs.Write(b, 0, b.Length);
                    fs.Close();
                    strRepairedXml = strRepairContentXml;
                    bIsCorruptData = false;
                }
                else
                {
                    bIsCorruptData = true;
                    bAddNewFile = false;
                    strRepairedXml = strRepairContentXml;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class createNRecoverContentXmlFile() : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true when the text will not parse. It is encoded as ASCII first, so non-ASCII
        /// characters become '?' and only the structure is tested. ASCII bytes are also valid
        /// UTF-8, so the declared encoding does not get in the way.
        /// </summary>
        private bool verifyContentXml(string p_strContentXml)
        {

            bool bIsCorruptContent = false;
            try
            {
                byte[] b = System.Text.ASCIIEncoding.ASCII.GetBytes(p_strContentXml);
                MemoryStream mstrm = new MemoryStream(b);
                XPathDocument doc = new XPathDocument(mstrm);
                mstrm.Close();
                bIsCorruptContent = false;

            }
            catch
            {
                bIsCorruptContent = true;
            }
            return bIsCorruptContent;
        }

        /// <summary>
        /// Returns true on any load failure, including a missing file. External resources are not
        /// resolved while loading.
        /// </summary>
        private bool IsCorruptXml(string p_strManifestFilePath)
        {
            bool bIsXmlCorrupt = false;

            try
            {
                XmlDocument objXmlDoc = new XmlDocument();
                objXmlDoc.XmlResolver = null;
                objXmlDoc.Load(p_strManifestFilePath);


                bIsXmlCorrupt = false;
            }
            catch
            {
                bIsXmlCorrupt = true;

            }
            return bIsXmlCorrupt;
        }

        /// <summary>
        /// Finds the part that relationship p_strId points to, such as a header, and types its text
        /// into the current page header through Word's Selection. Size, bold, italic, underline and
        /// font settings are applied as they appear. They stay on the Selection and are never
        /// reset, so once bold is seen, everything typed after it stays bold.
        /// </summary>
        private void ReadHeaderFileForDocx(Microsoft.Office.Interop.Word.Application p_objWordApp, Microsoft.Office.Interop.Word.Document p_objDoc, string p_strId)
        {
            try
            {
                string strWord_relsPath = Path.Combine(Application.StartupPath, @"temp\word\_rels\document.xml.rels");
                if (File.Exists(strWord_relsPath))
                {
                    StreamReader objReader = new StreamReader(strWord_relsPath, System.Text.Encoding.UTF8);
                    try
                    {
                        string strWord_relsText = objReader.ReadToEnd();
                        objReader.Close();
                        // An empty result means no Relationship carried that Id, and nothing is
                        // typed.
                        string strDestFile = GetTargetFileFrmRels(strWord_relsText, p_strId);
                        if (strDestFile != string.Empty)
                        {
                            string strDestFilePath = Path.Combine(Application.StartupPath, @"temp\word\" + strDestFile);
                            if (File.Exists(strDestFilePath))
                            {
                                StreamReader objrdr = new StreamReader(strDestFilePath, System.Text.Encoding.UTF8);
                                string strData = objrdr.ReadToEnd();
                                objrdr.Close();
                                StringReader objStrRdr = new StringReader(strData);
                                System.Xml.XmlTextReader xmltxtRdr = new XmlTextReader(objStrRdr);
                                // The header must be the active view before typing, or TypeText
                                // would go into the body.
                                p_objDoc.Content.Application.ActiveWindow.ActivePane.View.SeekView = Microsoft.Office.Interop.Word.WdSeekView.wdSeekCurrentPageHeader;
                                try
                                {
                                    while (xmltxtRdr.Read())
                                    {
                                        System.Xml.XmlNodeType type = xmltxtRdr.NodeType;

                                        if (type != System.Xml.XmlNodeType.EndElement)
                                        {
                                            if (xmltxtRdr.Name == "w:sz")
                                            {
                                                if (xmltxtRdr.HasAttributes)
                                                {
                                                    float fSize = 0;
                                                    // w:sz counts half-points, so "24" gives 12. The
                                                    // value is cut to a whole number before halving, and
                                                    // the integer division turns "25" into 12.
                                                    fSize = float.Parse(xmltxtRdr.GetAttribute("w:val"));
                                                    fSize = ((int)fSize) / 2;
                                                    p_objDoc.Content.Application.Selection.Font.Size = fSize;
                                                }

                                            }
                                            if (xmltxtRdr.Name == "w:b")
                                            {
                                                p_objDoc.Content.Application.Selection.Font.Bold = 1;
                                            }
                                            if (xmltxtRdr.Name == "w:i")
                                            {
                                                p_objDoc.Content.Application.Selection.Font.Italic = 1;
                                            }
                                            if (xmltxtRdr.Name == "w:u")
                                            {
                                                if (xmltxtRdr.HasAttributes)
                                                {
                                                    string strVal = xmltxtRdr.GetAttribute("w:val");
                                                    p_objDoc.Content.Application.Selection.Font.Underline = strVal == "none" ? Microsoft.Office.Interop.Word.WdUnderline.wdUnderlineNone : Microsoft.Office.Interop.Word.WdUnderline.wdUnderlineSingle;
                                                }
                                            }
                                            if (xmltxtRdr.Name == "w:rFonts")
                                            {
                                                if (xmltxtRdr.HasAttributes)
                                                {
                                                    string strVal = xmltxtRdr.GetAttribute("w:ascii");
                                                    p_objDoc.Content.Application.Selection.Font.Name = strVal;
                                                }
                                            }
                                            // The start element w:t has an empty Value and types
                                            // nothing. The Text node inside it supplies the words.
                                            if (xmltxtRdr.Name == "w:t" || type == System.Xml.XmlNodeType.Text)
                                            {
                                                p_objDoc.Content.Application.Selection.TypeText(xmltxtRdr.Value);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    objStrRdr.Close();
                                    xmltxtRdr.Close();
                                    objStrRdr.Close();
                                    m_objLogFile.Error("RepairDocx class ReadHeaderFileForDocx" + ex.Message);
                                }
                                // The main view comes back even after a parse error, because the
                                // inner catch falls through to this line.
                                p_objDoc.Content.Application.ActiveWindow.ActivePane.View.SeekView = Microsoft.Office.Interop.Word.WdSeekView.wdSeekMainDocument;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        objReader.Close();
                        m_objLogFile.Error("RepairDocx class ReadHeaderFileForDocx()" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RepairDocx class ReadHeaderFileForDocx()" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the Target of the first Relationship whose Id matches, exactly as written with
        /// forward slashes, or the empty string when none matches.
        /// </summary>
        private string GetTargetFileFrmRels(string p_strRelsText, string p_strId)
        {
            string strRetTargetFile = string.Empty;
            StringReader objStrRdr = new StringReader(p_strRelsText);
            System.Xml.XmlTextReader xmltxtRdr = new XmlTextReader(objStrRdr);
            try
            {
                while (xmltxtRdr.Read())
                {
                    if ((xmltxtRdr.Name == "Relationship") && (xmltxtRdr.GetAttribute("Id") == p_strId))
                    {

                        strRetTargetFile = xmltxtRdr.GetAttribute("Target");
                        objStrRdr.Close();
                        xmltxtRdr.Close();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                objStrRdr.Close();
                xmltxtRdr.Close();
                m_objLogFile.Error("RepairDocx class GetTargetFileFrmRels()" + ex.Message);
            }
            return strRetTargetFile;
        }

        /// <summary>
        /// Maps a paragraph style Id, compared case-sensitively as w:pStyle writes it, to Word's
        /// built-in style constant, boxed as object. Any other Id, including null, gives Normal.
        /// </summary>
        private object GetStyle(string p_strStyle)
        {
            switch (p_strStyle)
            {
                case "Heading1":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleHeading1;
                    }
                case "Heading2":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleHeading2;
                    }
                case "Heading3":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleHeading3;
                    }
                case "Heading4":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleHeading4;
                    }
                case "Heading5":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleHeading5;
                    }
                case "Heading6":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleHeading6;
                    }
                case "Heading7":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleHeading7;
                    }
                case "Heading8":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleHeading8;
                    }
                case "Heading9":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleHeading9;
                    }
                case "Title":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleTitle;
                    }
                case "Subtitle":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleSubtitle;
                    }
                case "SubtleEmphasis":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleSubtleEmphasis;
                    }
                case "Emphasis":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleEmphasis;
                    }
                case "IntenseEmphasis":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleIntenseEmphasis;
                    }
                case "Strong":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleStrong;
                    }
                case "IntenseQuote":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleIntenseQuote;
                    }
                case "SubtleReference":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleSubtleReference;
                    }
                case "IntenseReference":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleIntenseReference;
                    }
                case "BookTitle":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleBookTitle;
                    }
                case "ListParagraph":
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleListParagraph;
                    }
                default:
                    {
                        return Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStyleNormal;
                    }
            }

        }


        /// <summary>
        /// Copies every file directly in temp\word\media into &lt;p_strDest&gt;\Images\, creating
        /// that folder only when there is something to copy. CopyTo does not overwrite, so one
        /// existing name throws and stops the remaining copies, and that is only logged.
        /// </summary>
        private void SaveImagesToDestination(string p_strDest)
        {
            try
            {
                string strOnlyImgDir = Path.Combine(Application.StartupPath, @"temp\word\media");
                string strTargetPath = Path.Combine(p_strDest, "Images\\");
                DirectoryInfo objImgDir = new DirectoryInfo(strOnlyImgDir);
                if (objImgDir.Exists)
                {
                    FileInfo[] objFileImg = objImgDir.GetFiles();
                    if (objFileImg.Length > 0)
                    {
                        //copying all image files to Images directory
                        DirectoryInfo objImageDir = new DirectoryInfo(strTargetPath);
                        if (!objImageDir.Exists)
                        {
                            objImageDir.Create();
                        }
                        foreach (FileInfo objImgFile in objFileImg)
                        {
                            objImgFile.CopyTo(strTargetPath + objImgFile.Name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class SaveImagesToDestination() : " + ex.Message);
            }
        }

        /// <summary>
        /// Creates a new subfolder named from a fixed prefix and the current time, then zips the
        /// whole temp tree into a .docx inside it. SaveImagesToDestination sits outside the try, so
        /// the images are copied even when zipping failed.
        /// </summary>
        private void loadRecoveredDocxFile(string p_strDestnPath)
        {
            try
            {
                // The time's text form depends on the culture. validateFileName replaces only '/',
                // ' ' and ':', which the usual formats contain.
                string strRandomizer = "PrinoVex_" + DateTime.Now;
                strRandomizer = validateFileName(strRandomizer);
                p_strDestnPath = p_strDestnPath + "\\" + strRandomizer;
                DirectoryInfo objDestDocxRepDir = new DirectoryInfo(p_strDestnPath);
                objDestDocxRepDir.Create();

                string strTempPath = Path.Combine(Application.StartupPath, "temp");
                strRecoverdFileName = "PrinoVex_Repaired_" + DateTime.Now + ".docx";
                strRecoverdFileName = validateFileName(strRecoverdFileName);
                strRecoveredFilePath = Path.Combine(p_strDestnPath, strRecoverdFileName);
                DirectoryInfo objTempDir = new DirectoryInfo(strTempPath);
                // File.Create overwrites an existing file of the same name.
                zOutputStrm = new ZipOutputStream(File.Create(strRecoveredFilePath));
                zipRecoveredFile(objTempDir);
                // Finish writes the zip directory, and Close then releases the output file.
                // Without Finish the archive would be incomplete.
                zOutputStrm.Finish();
                zOutputStrm.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class loadRecoveredOdtFile() : " + ex.Message);
            }
            //Save images to destination.
            SaveImagesToDestination(p_strDestnPath);
        }

        /// <summary>
        /// Depth first: each folder's files are written before its subfolders. Every file under
        /// temp becomes an entry, including a rebuilt [Content_Types].xml and any placeholder
        /// images. word/document.xml is taken from RTF\document.xml when bAddNewFile is set.
        /// </summary>
        private void zipRecoveredFile(DirectoryInfo directoryInfo)
        {

            try
            {
                string zipEntryName = null;
                string strDocXmlPath = null;
                foreach (FileInfo fileInfo in directoryInfo.GetFiles())
                {
                    zipEntryName = getZipFileEntry(fileInfo.FullName);
                    ZipEntry entry = new ZipEntry(zipEntryName);
                    zOutputStrm.PutNextEntry(entry);
                    if (zipEntryName == "word/document.xml")
                    {
                        if (bAddNewFile)
                        {
                            strDocXmlPath = Path.Combine(Application.StartupPath, @"RTF\document.xml");
                            FileStream objNFileStrm = new FileStream(strDocXmlPath, FileMode.Open, FileAccess.Read);
                            // Copies in chunks of up to 100000 bytes until Read returns 0.
                            byte[] buffer = new byte[100000];
                            int netBytesRead = objNFileStrm.Read(buffer, 0, buffer.Length);
                            while (netBytesRead != 0)
                            {
                                zOutputStrm.Write(buffer, 0, netBytesRead);
                                netBytesRead = objNFileStrm.Read(buffer, 0, buffer.Length);
                            }
                            objNFileStrm.Close();
                        }
                        else
                        {
                            FileStream objNFileStrm = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
                            byte[] buffer = new byte[100000];
                            int netBytesRead = objNFileStrm.Read(buffer, 0, buffer.Length);
                            while (netBytesRead != 0)
                            {
                                zOutputStrm.Write(buffer, 0, netBytesRead);
                                netBytesRead = objNFileStrm.Read(buffer, 0, buffer.Length);
                            }
                            objNFileStrm.Close();

                        }
                    }
                    else
                    {
                        FileStream objFileStrm = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
                        // Other parts are read whole into one array sized to the file.
                        Byte[] byArry = new Byte[objFileStrm.Length];
                        objFileStrm.Read(byArry, 0, byArry.Length);
                        objFileStrm.Close();
                        zOutputStrm.Write(byArry, 0, byArry.Length);
                    }
                }

                foreach (DirectoryInfo objInDir in directoryInfo.GetDirectories())
                {
                    zipRecoveredFile(objInDir);
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class zipRecoveredFile() : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the text after the last backslash: "C:\docs\a.docx" gives "a.docx". With no
        /// backslash, LastIndexOf returns -1 and the whole string comes back.
        /// </summary>
        private string splitFileName(string p_strSourceFilePath)
        {
            string strFileName = "";
            try
            {
                int i = 0;
                i = p_strSourceFilePath.LastIndexOf('\\');
                strFileName = p_strSourceFilePath.Substring(i + 1, p_strSourceFilePath.Length - (i + 1));
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class splitFileName() : " + ex.Message);
            }
            return strFileName;
        }

        /// <summary>
        /// Closes tags left open between matching pairs. Each tag from '&lt;' to '&gt;' is
        /// collected. An opening tag that is not self-closing is pushed as its name plus '&gt;', so
        /// "&lt;w:p w:rsidR=...&gt;" pushes "&lt;w:p&gt;". A closing tag is compared with the top
        /// of the stack, and a mismatch inserts the top's closing tag in front of it:
        /// "&lt;a&gt;&lt;b&gt;&lt;/a&gt;" becomes "&lt;a&gt;&lt;b&gt;&lt;/b&gt;&lt;/a&gt;". An end
        /// tag with nothing open makes Peek throw, and the text repaired up to that point is
        /// returned.
        /// </summary>
        private string AddClosingTags(string xmlDataToreplace)
        {
            try
            {
                int start = 0;
                string s = null;
                objElementStack.Clear();
                for (int i = 0; i < xmlDataToreplace.Length; i++)
                {

                    if (xmlDataToreplace[i] == '<')
                    {
                        start = i;
                        s = "";
                    }
                    s += xmlDataToreplace[i];

                    if (xmlDataToreplace[i] == '>' && xmlDataToreplace[i - 1] != '/')
                    {
                        // Splitting on spaces leaves the name with any '<' and, when there are no
                        // attributes, the '>': "<w:t" or "<w:p>". Both become "<w:t>" or "<w:p>"
                        // below.
                        string[] strData = s.Split(' ');
                        if (s[1] == '/')
                        {
                            string elem = objElementStack.Peek().ToString();
                            string elemCompare = "";

                            if (strData[0].Contains(">"))
                            {
                                elemCompare = strData[0];
                            }
                            else
                            {
                                elemCompare = strData[0] + ">";
                            }
                            // Removing every '/' turns "</w:p>" into "<w:p>", the form the stack
                            // holds.
                            elemCompare = elemCompare.Replace("/", "");
                            if (elem == elemCompare)
                            {
                                objElementStack.Pop();
                            }
                            else
                            {
                                string strClosingTag = elem.Insert(1, "/");
                                xmlDataToreplace = xmlDataToreplace.Insert(start, strClosingTag);
                                // strClosingTag.Length - 1 puts i on the last character of the
                                // inserted tag. The loop increment then moves to the original
                                // closing tag so it is checked again against the new top.
                                i = start + (strClosingTag.Length - 1);
                                objElementStack.Pop();
                            }
                        }
                        else if (s != "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>")
                        {
                            string element = "";
                            if (strData[0].Contains(">"))
                            {
                                element = strData[0];
                            }
                            else
                            {
                                element = strData[0] + ">";
                            }
                            objElementStack.Push(element);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class AddClosingTags() : " + ex.Message + ex.StackTrace);

            }
            return xmlDataToreplace;
        }

        /// <summary>
        /// Shows the first page of strRepairedXml in the preview without parsing it, so it also
        /// works on text that is still malformed. The current tag builds up in strNode. Characters
        /// after an exact "&lt;w:t&gt;" or "&lt;w:t xml:space=\"preserve\"&gt;" collect until
        /// "&lt;/w:t&gt;", whose own characters are then removed. Each run goes out with default
        /// fonts, Arial 10 left and regular, and entities such as &amp;amp; stay as written.
        /// </summary>
        private void salvageRecovery()
        {
            try
            {
                string strNode = null;
                string strOnly_w_t_Data = null;

                string strFontSize = null;
                string strTextAlign = null;
                string strFontWeight = null;
                string strFontStyle = null;
                string strFontName = null;
                string strUnderline = null;

                bool bIsTextNode = false;
                bool bIsTextAdded = false;

                // fetch text;
                for (int r = 0; r < strRepairedXml.Length; r++)
                {
                    if (strRepairedXml[r] == '<')
                    {
                        strNode = "";
                    }

                    strNode = strNode + strRepairedXml[r];

                    if (bIsTextNode)
                    {
                        strOnly_w_t_Data = strOnly_w_t_Data + strRepairedXml[r];
                    }

                    if (strRepairedXml[r] == '>')
                    {
                        // Each paragraph end starts a new line in the box.
                        if (strNode == "</w:p>")
                        {
                            objMainForm.Invoke(new AppendNewLine(appendNewLine));
                        }
                        if (strNode == "</w:t>")
                        {
                            bIsTextNode = false;
                            strOnly_w_t_Data = strOnly_w_t_Data.Replace("</w:t>", "");
                            // bIsTextAdded is never set here, so it stays false and the run goes
                            // to the preview box, not to the RTF.
                            initializeDefaultFontValues(bIsTextAdded, strOnly_w_t_Data, strFontSize, strFontName, strFontWeight, strFontStyle, strTextAlign, strUnderline, null);
                            strOnly_w_t_Data = "";
                        }
                        if (strNode == "<w:t>" || strNode == "<w:t xml:space=\"preserve\">")
                        {
                            bIsTextNode = true;
                            strOnly_w_t_Data = "";
                        }

                        // The first rendered page break ends the scan, so only the first page is
                        // shown before the marker line.
                        if (strNode == "<w:lastRenderedPageBreak/>")
                        {
                            break;
                        }
                    }
                }

                objMainForm.Invoke(new AddEndOfFirstPageToRTB(addEndOfFirstPageToRTB));
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class salvageRecovery() : " + ex.Message);
            }
        }

        /// <summary>
        /// Appends every text node below node, depth first, each with a leading tab and two line
        /// breaks. It writes the control directly, so it must run on the UI thread, and each call
        /// rebuilds the whole Text.
        /// </summary>
        private void PopulateInputs(XmlNode node)
        {
            if (node.Name == "#text")
            {
                objMainForm.rtxtContentXml.Text = objMainForm.rtxtContentXml.Text + "\t" + node.Value + "\n\n";
            }

            foreach (XmlNode n in node.ChildNodes)
            {
                PopulateInputs(n);
            }
        }

        /// <summary>
        /// Builds the OpenDocument style tables. An opening style:style resets its values, the
        /// attributes of its text, paragraph and graphic property children fill them in, and the
        /// closing style:style stores a StyleFont under style:name. A self-closing style:style has
        /// no EndElement and is not stored. A duplicate name makes Add throw, which ends parsing
        /// with the tables filled only so far.
        /// </summary>
        private void addFontProperties(string strVerifiedXml)
        {
            try
            {
                objMainForm.RecoveryThread.ReportProgress(3, "Third");
                string strStyleName = null;

                string strListName = null;

                string strFobreatFontSize = null;
                string strFoFontSize = null;
                string strFoFontWeight = null;
                string strFoFontStyle = null;
                string strStyleFontName = null;
                string strFoTextAlign = null;
                string strTextUnderline = null;
                string strFoHorzPosition = null;
                string strListStyleName = null;
                string strListStyle = null;
                objHashStyleFont = new Hashtable();
                objHashListStyle = new Hashtable();

                StringReader objStrRdr = new StringReader(strVerifiedXml);
                System.Xml.XmlTextReader xmltxtRdr = new XmlTextReader(objStrRdr);
                while (xmltxtRdr.Read())
                {
                    System.Xml.XmlNodeType type = xmltxtRdr.NodeType;
                    // Each soft page break adds one to iPageCount, which starts at 1 for the first
                    // page.
                    if (xmltxtRdr.Name == "text:soft-page-break")
                    {
                        iPageCount++;
                    }

                    if (xmltxtRdr.Name == "style:style" && type == System.Xml.XmlNodeType.Element)
                    {
                        strStyleName = xmltxtRdr.GetAttribute("style:name");
                        strListStyleName = xmltxtRdr.GetAttribute("style:list-style-name");
                        if (strListStyleName == null)
                        {
                            strListStyleName = "";
                        }
                        strFobreatFontSize = "";
                        strFoFontSize = "";
                        strFoFontWeight = "";
                        strFoFontStyle = "";
                        strStyleFontName = "";
                        strFoTextAlign = "";
                        strTextUnderline = "";
                        strFoHorzPosition = "";
                    }
                    if (xmltxtRdr.Name == "style:style" && type == System.Xml.XmlNodeType.EndElement)
                    {
                        StyleFont objStlFnt = new StyleFont(strFobreatFontSize, strFoFontSize, strFoFontWeight, strFoFontStyle, strStyleFontName, strFoTextAlign, strTextUnderline, strFoHorzPosition, strListStyleName);
                        objHashStyleFont.Add(strStyleName, objStlFnt);
                    }
                    if (xmltxtRdr.Name == "style:text-properties" || xmltxtRdr.Name == "style:paragraph-properties" || xmltxtRdr.Name == "style:graphic-properties")
                    {
                        if (xmltxtRdr.HasAttributes)
                        {
                            for (int i = 0; i < xmltxtRdr.AttributeCount; i++)
                            {
                                // After MoveToAttribute, Name and Value describe the attribute.
                                // MoveToElement below returns to the element, so the later Name
                                // checks see the element again.
                                xmltxtRdr.MoveToAttribute(i);
                                switch (xmltxtRdr.Name)
                                {
                                    case "fo:text-align":
                                        {
                                            strFoTextAlign = xmltxtRdr.Value;
                                            break;
                                        }
                                    case "fo:font-size":
                                        {
                                            strFoFontSize = xmltxtRdr.Value;
                                            break;
                                        }
                                    case "style:font-name":
                                        {
                                            strStyleFontName = xmltxtRdr.Value;
                                            break;
                                        }
                                    case "fo:font-style":
                                        {
                                            strFoFontStyle = xmltxtRdr.Value;
                                            break;
                                        }
                                    case "fo:font-weight":
                                        {
                                            strFoFontWeight = xmltxtRdr.Value;
                                            break;
                                        }
                                    case "style:text-underline-style":
                                        {
                                            strTextUnderline = xmltxtRdr.Value;
                                            break;
                                        }
                                    case "style:horizontal-pos":
                                        {
                                            strFoHorzPosition = xmltxtRdr.Value;
                                            break;
                                        }
                                    default:
                                        break;
                                }
                            }
                            xmltxtRdr.MoveToElement();
                        }
                    }
                    // A list style keeps the text style of its last bullet or number level, as
                    // strListStyle is overwritten at each level.
                    if (xmltxtRdr.Name == "text:list-style" && type == System.Xml.XmlNodeType.Element)
                    {
                        strListName = xmltxtRdr.GetAttribute("style:name");
                        strListStyle = "";
                    }
                    if (xmltxtRdr.Name == "text:list-style" && type == System.Xml.XmlNodeType.EndElement)
                    {
                        ListStyle objListStyle = new ListStyle(strListStyle);
                        objHashListStyle.Add(strListName, objListStyle);
                    }
                    if (xmltxtRdr.Name == "text:list-level-style-bullet" || xmltxtRdr.Name == "text:list-level-style-number")
                    {
                        if (xmltxtRdr.HasAttributes)
                        {
                            strListStyle = xmltxtRdr.GetAttribute("text:style-name");
                        }
                    }
                }
                xmltxtRdr.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class addFontProperties() : " + ex.Message);
            }

        }

        /// <summary>
        /// Streams word/document.xml into the preview box, one call per paragraph break, tab, image
        /// and text node. Run properties persist until the next w:p or w:rPr resets them. Every
        /// check of m_evtStopDisplayInRTB lets the preview end quietly once all its handlers are
        /// removed. All UI changes go through Invoke because this runs on the worker.
        /// </summary>
        public void DisplayTextInRichTxtBox()
        {
            try
            {
                string strFontSize = null;
                
                string strFontWeight = null;
                
                string strFontStyle = null;
                
                string strFontName = null;
                
                string strTextAlign = null;
                string strTextStyle = null;
                
                string strUnderline = null;
                bool bIsAddCompleted = false;
         
                string strImageStyleName = null;

                XmlNodeType type;
                XmlTextReader xmltxtRdr = new XmlTextReader(strContentFilePath);
                xmltxtRdr.XmlResolver = null;
                try
                {
                    while (xmltxtRdr.Read())
                    {
                        // When m_evtStopDisplayInRTB is null, no one is subscribed, and the reader
                        // is closed before returning so the file is not held open.
                        if (m_evtStopDisplayInRTB == null)
                        {
                            xmltxtRdr.Close();
                            return;
                        }
                        type = xmltxtRdr.NodeType;

                        // End elements are skipped, so each element acts once, on its start tag.
                        if (type != System.Xml.XmlNodeType.EndElement)
                        {
                            // Name must equal "w:p" exactly, so w:pPr does not match. A new
                            // paragraph clears both paragraph and run settings and starts a new
                            // line.
                            if (xmltxtRdr.Name == "w:p")
                            {
                                strTextStyle = null;
                                strFontSize = null;
                                strFontWeight = null;
                                strFontStyle = null;
                                strFontName = null;
                                strTextAlign = null;
                                strUnderline = null;
                                strTextStyle = null;
                                objMainForm.Invoke(new AppendNewLine(appendNewLine));
                            }
                            if (m_evtStopDisplayInRTB == null)
                            {
                                xmltxtRdr.Close();
                                return;
                            }
                            // Run properties clear only the run values. Alignment and paragraph
                            // style carry on through the paragraph.
                            if (xmltxtRdr.Name == "w:rPr")
                            {
                                strFontSize = null;
                                strFontWeight = null;
                                strFontStyle = null;
                                strFontName = null;
                                strUnderline = null;
                            }
                            if (m_evtStopDisplayInRTB == null)
                            {
                                xmltxtRdr.Close();
                                return;
                            }
                            if (xmltxtRdr.Name == "w:tab")
                            {
                                objMainForm.Invoke(new AppendTabSpace(appendTabSpace));
                            }
                            if (m_evtStopDisplayInRTB == null)
                            {
                                xmltxtRdr.Close();
                                return;
                            }
                            
                            // The paragraph style goes out as the list type, so "ListParagraph"
                            // turns bullets on in setFontStyleForText.
                            if (xmltxtRdr.Name == "w:pStyle")
                            {
                                if (xmltxtRdr.HasAttributes)
                                {
                                    strTextStyle = null;
                                    strTextStyle = xmltxtRdr.GetAttribute("w:val");
                                }
                            }
                            if (m_evtStopDisplayInRTB == null)
                            {
                                xmltxtRdr.Close();
                                return;
                            }
                            if (xmltxtRdr.Name == "w:jc")
                            {
                                if (xmltxtRdr.HasAttributes)
                                {
                                    strTextAlign = xmltxtRdr.GetAttribute("w:val");
                                }
                            }
                            if (xmltxtRdr.Name == "w:rFonts")
                            {
                                if (xmltxtRdr.HasAttributes)
                                {
                                    strFontName = xmltxtRdr.GetAttribute("w:ascii");
                                }
                            }
                            if (m_evtStopDisplayInRTB == null)
                            {
                                xmltxtRdr.Close();
                                return;
                            }
                            // Half-points with integer division: "21" gives 10 and "24" gives 12.
                            // A non-numeric value throws, which ends the preview through the catch
                            // below.
                            if (xmltxtRdr.Name == "w:sz")
                            {
                                if (xmltxtRdr.HasAttributes)
                                {
                                    int iFontSize = 0;
                                    iFontSize = int.Parse(xmltxtRdr.GetAttribute("w:val"));
                                    iFontSize = iFontSize / 2;
                                    strFontSize = iFontSize.ToString();
                                }
                            }
                            if (xmltxtRdr.Name == "w:b")
                            {
                                strFontWeight = "bold";
                            }
                            if (xmltxtRdr.Name == "w:i")
                            {
                                strFontStyle = "italic";
                            }
                            if (xmltxtRdr.Name == "w:u")
                            {
                                if (xmltxtRdr.HasAttributes)
                                {
                                    strUnderline = xmltxtRdr.GetAttribute("w:val");
                                }
                            }
                            if (m_evtStopDisplayInRTB == null)
                            {
                                xmltxtRdr.Close();
                                return;
                            }
                            // The Id is looked up in objHashImageList. An unknown Id gives a null
                            // name, which makes the path temp\word\, a folder, so File.Exists is
                            // false and the placeholder is shown.
                            if (xmltxtRdr.Name == "a:blip" || xmltxtRdr.Name == "v:imagedata")
                            {
                                if (xmltxtRdr.HasAttributes)
                                {
                                    bool bIsCorruptImage = false;
                                    string strImgPath = "";
                                    String strImgId = null;
                                    if (xmltxtRdr.Name == "a:blip")
                                    {
                                        strImgId = xmltxtRdr.GetAttribute("r:embed");
                                    }
                                    if (xmltxtRdr.Name == "v:imagedata")
                                    {
                                        strImgId = xmltxtRdr.GetAttribute("r:id");
                                    }
                                    strImageStyleName = getImageNameFrmImageList(strImgId);
                                    strImgPath = Path.Combine(tempFilePath, @"word\" + strImageStyleName);
                                    if (!File.Exists(strImgPath))
                                    {
                                        strImgPath = "";
                                        strImgPath = Path.Combine(Application.StartupPath, @"Images\MissingImage.PNG");
                                    }
                                    // The placeholder, too, goes through the load check before it
                                    // is pasted.
                                    bIsCorruptImage = verifyCorruptImage(strImgPath);
                                    if (bIsCorruptImage)
                                    {
                                        strImgPath = "";
                                        strImgPath = Path.Combine(Application.StartupPath, @"Images\MissingImage.PNG");
                                    }
                                    objMainForm.Invoke(new AddImageToRichTxtBox(addImageToRichTextBox), strImageStyleName, strImgPath);
                                }
                            }

                            if (m_evtStopDisplayInRTB == null)
                            {
                                xmltxtRdr.Close();
                                return;
                            }
                            // A w:t holding only spaces inside xml:space="preserve" arrives as
                            // SignificantWhitespace rather than Text, so it does not reach this
                            // branch.
                            if (xmltxtRdr.Name == "w:t" || type == System.Xml.XmlNodeType.Text)
                            {
                                if (xmltxtRdr.HasValue)
                                {
                                    // bIsAddCompleted is false here, so the run is styled in the
                                    // preview box rather than written to the RTF.
                                    initializeDefaultFontValues(bIsAddCompleted, xmltxtRdr.Value, strFontSize, strFontName, strFontWeight, strFontStyle, strTextAlign, strUnderline, strTextStyle);
                                }
                            }

                            if (m_evtStopDisplayInRTB == null)
                            {
                                xmltxtRdr.Close();
                                return;
                            }
                        }
                        if (m_evtStopDisplayInRTB == null)
                        {
                            xmltxtRdr.Close();
                            return;
                        }
                    }
                    xmltxtRdr.Close();
                }
                catch (Exception ex)
                {
                    xmltxtRdr.Close();
                    m_objLogFile.Error("RecoverOdt class DisplayTextInRichTxtBox() : " + ex.Message);
                }
                // In demo mode the extracted files are removed as soon as the preview is done.
                if (bIsDemoVersion)
                {
                    Directory.Delete(strRtfFilePath, true);
                    Directory.Delete(tempFilePath, true);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class DisplayTextInRichTxtBox() : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the image path mapped to this relationship Id, or null. A null Id makes
        /// ContainsKey throw, and a map never built makes the lookup fail. Both are caught and give
        /// null.
        /// </summary>
        public string getImageNameFrmImageList(string p_strRId)
        {
            string strImgName = null;
            try
            {
                if (objHashImageList.ContainsKey(p_strRId))
                {
                    strImgName = objHashImageList[p_strRId].ToString();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class getImageNameFrmImageList() : " + ex.Message);
            }
            return strImgName;
        }

        /// <summary>
        /// Returns the second dot-separated piece, with "jpg" changed to "jpeg" and "bmp" to "png":
        /// "image1.jpg" gives "jpeg". "my.pic.png" gives "pic". A name with no dot throws on the
        /// index and returns null.
        /// </summary>
        public string splitImageName(string p_strImageName)
        {
            string strImageName = null;
            try
            {
                string[] imgName = p_strImageName.Split('.');
                strImageName = imgName[1];
                if (strImageName.Equals("jpg", StringComparison.OrdinalIgnoreCase))
                {
                    strImageName = "jpeg";
                }
                if (strImageName.Equals("bmp", StringComparison.OrdinalIgnoreCase))
                {
                    strImageName = "png";
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class splitImageName() : " + ex.Message);
            }
            return strImageName;
        }

        /// <summary>
        /// OpenDocument-style preview of strRepairedXml. Paragraph and heading ends start new
        /// lines, and list items clear bullets before a new line. Style names gathered from the
        /// paragraph and its spans are overlaid from objHashStyleFont, so addFontProperties must
        /// have filled that table before any named style is met. Text with no known style uses the
        /// default font.
        /// </summary>
        public void DisplayTextInRichTxtBox1()
        {
            try
            {
                string strFontSize = null;
                
                string strFontWeight = null;
                
                string strFontStyle = null;
                
                string strFontName = null;
                
                string strTextAlign = null;
                string strTextStyle = null;
                
                string strUnderline = null;
                string strStyleVal = null;
                string strTextValue = null;
                string strListStyle = null;
                
                bool bIsDefaultFont = false;
                string strListValue = null;

                int iSptCompCnt = 0;
                ArrayList alStyleNames = new ArrayList();
                StringReader objStrRdr = new StringReader(strRepairedXml);
                System.Xml.XmlTextReader xmltxtRdr = new XmlTextReader(objStrRdr);
                while (xmltxtRdr.Read())
                {
                    System.Xml.XmlNodeType type = xmltxtRdr.NodeType;
                    if (xmltxtRdr.Name == "text:p" && type == System.Xml.XmlNodeType.EndElement)
                    {
                        objMainForm.Invoke(new AppendNewLine(appendNewLine));
                    }
                    if (xmltxtRdr.Name == "text:h" && type == System.Xml.XmlNodeType.EndElement)
                    {
                        objMainForm.Invoke(new AppendNewLine(appendNewLine));
                    }
                    if (type != System.Xml.XmlNodeType.EndElement)
                    {
                        if (xmltxtRdr.Name == "text:soft-page-break")
                        {
                            // Reading stops at the first soft page break, so on normal completion
                            // the count is 0 or 1 and the end-of-first-page marker is added.
                            iSptCompCnt++;
                            break;
                        }
                        if (xmltxtRdr.Name == "text:list-item" && type == System.Xml.XmlNodeType.Element)
                        {
                            objMainForm.Invoke(new DisableBullets(removeBullet));
                            objMainForm.Invoke(new AppendNewLine(appendNewLine));
                        }

                        if (xmltxtRdr.Name == "text:tab" && xmltxtRdr.IsEmptyElement)
                        {
                            objMainForm.Invoke(new AppendTabSpace(appendTabSpace));
                        }
                        if (xmltxtRdr.Name == "text:s" && xmltxtRdr.IsEmptyElement)
                        {
                            objMainForm.Invoke(new AppendWhiteSpace(appendWhiteSpace));
                        }
                        // As in createRTFDocument1, the paragraph, span and frame elements bring
                        // their style names and images, and the text nodes their values.
                        if (xmltxtRdr.Name == "w:t" || xmltxtRdr.Name == "text:p" || xmltxtRdr.Name == "text:h" || xmltxtRdr.Name == "text:span" || xmltxtRdr.Name == "draw:frame" || xmltxtRdr.Name == "draw:image" || type == System.Xml.XmlNodeType.Text)
                        {
                            if (xmltxtRdr.Name == "text:p" && xmltxtRdr.IsEmptyElement)
                            {
                                objMainForm.Invoke(new DisableBullets(removeBullet));
                                objMainForm.Invoke(new AppendNewLine(appendNewLine));
                            }

                            // A new paragraph or heading drops the collected style names and every
                            // font value, so settings do not cross paragraphs.
                            if (xmltxtRdr.Name == "text:p" || xmltxtRdr.Name == "text:h")
                            {
                                strStyleVal = null;
                                alStyleNames.Clear();
                                strFontSize = null;
                                strFontWeight = null;
                                strFontStyle = null;
                                strFontName = null;
                                strTextAlign = null;
                                strUnderline = null;
                                strListStyle = null;
                                strListValue = null;
                            }

                            if (xmltxtRdr.HasAttributes)
                            {
                                // Style names add up in document order. A span's name follows its
                                // paragraph's, so the span's non-empty values win. They are never
                                // cleared when the span ends, and later text in the same paragraph
                                // keeps them.
                                strStyleVal = xmltxtRdr.GetAttribute("text:style-name");

                                if (xmltxtRdr.Name == "draw:frame")
                                {
                                    strTextStyle = xmltxtRdr.GetAttribute("draw:style-name");
                                }
                                if (strStyleVal != null)
                                {
                                    alStyleNames.Add(strStyleVal);
                                }

                                if (xmltxtRdr.Name == "draw:image")
                                {
                                    bool bIsCorruptImage = false;
                                    string strImgPath = "";
                                    strTextValue = xmltxtRdr.GetAttribute("xlink:href");

                                    // xlink:href is relative to the package root, for example
                                    // "Pictures/x.png" under temp.
                                    strImgPath = Path.Combine(tempFilePath, strTextValue);
                                    if (!File.Exists(strImgPath))
                                    {
                                        strImgPath = "";
                                        strImgPath = Path.Combine(Application.StartupPath, @"Images\MissingImage.PNG");
                                    }
                                    bIsCorruptImage = verifyCorruptImage(strImgPath);
                                    if (bIsCorruptImage)
                                    {
                                        strImgPath = "";
                                        strImgPath = Path.Combine(Application.StartupPath, @"Images\MissingImage.PNG");
                                    }
                                    objMainForm.Invoke(new AddImageToRichTxtBox(addImageToRichTextBox), strTextStyle, strImgPath);
                                }
                            }
                            if (xmltxtRdr.HasValue)
                            {
                                bool bValidateStyleName = true;
                                foreach (string strStyleName in alStyleNames)
                                {
                                    if (objHashStyleFont.ContainsKey(strStyleName))
                                    {
                                        bValidateStyleName = false;
                                        StyleFont objStlFont = (StyleFont)objHashStyleFont[strStyleName];
                                        if (objStlFont.foFontSize != "")
                                        {
                                            strFontSize = objStlFont.foFontSize;
                                        }
                                        if (objStlFont.foFontWeight != "")
                                        {
                                            strFontWeight = objStlFont.foFontWeight;
                                        }
                                        if (objStlFont.foFontStyle != "")
                                        {
                                            strFontStyle = objStlFont.foFontStyle;
                                        }
                                        if (objStlFont.foFontName != "")
                                        {
                                            strFontName = objStlFont.foFontName;
                                        }
                                        if (objStlFont.foTextAlign != "")
                                        {
                                            strTextAlign = objStlFont.foTextAlign;
                                        }
                                        if (objStlFont.txtUnderline != "")
                                        {
                                            strUnderline = objStlFont.txtUnderline;
                                        }
                                        if (objStlFont.strListStyle != "")
                                        {
                                            strListStyle = objStlFont.strListStyle;
                                        }

                                    }
                                }

                                // When no collected name is in the table, the text goes in with
                                // the default Arial 10 font.
                                if (bValidateStyleName)
                                {
                                    objMainForm.Invoke(new AddDefaultFont(addDefaultFontToRTB), new object[] { xmltxtRdr.Value });
                                }
                                else
                                {
                                    if (strListStyle != null)
                                    {
                                        // The list style name turns into the ListStyle's text
                                        // style, which is passed on as the list type.
                                        if (objHashListStyle.Contains(strListStyle))
                                        {
                                            ListStyle objListStyle = (ListStyle)objHashListStyle[strListStyle];
                                            strListValue = objListStyle.strListType;
                                        }
                                    }
                                    initializeDefaultFontValues(bIsDefaultFont, xmltxtRdr.Value, strFontSize, strFontName, strFontWeight, strFontStyle, strTextAlign, strUnderline, strListValue);
                                }
                            }
                        }
                    }
                }
                xmltxtRdr.Close();
                if (iSptCompCnt == 0 || iSptCompCnt == 1)
                {
                    objMainForm.Invoke(new AddEndOfFirstPageToRTB(addEndOfFirstPageToRTB));
                }
                if (bIsDemoVersion)
                {
                    Directory.Delete(strRtfFilePath, true);
                    Directory.Delete(tempFilePath, true);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class displayTextWithFont() : " + ex.Message);
                m_objLogFile.Error(" Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes an RTF from document.xml in temp into a new timestamped subfolder, with the same
        /// node rules as DisplayTextInRichTxtBox. Each paragraph adds two line breaks and each tab
        /// four spaces. A stop request closes the writer and reader, clears the flag and returns,
        /// leaving a partial file and skipping the image copy. The name and path it sets are the
        /// ones saveAsRtfFile copies.
        /// </summary>
        public void createRTFDocument(string strRTFPathToSave)
        {
            try
            {
                string strFontSize = null;
                
                string strFontWeight = null;
                
                string strFontStyle = null;
                
                string strFontName = null;
                
                string strTextAlign = null;
                string strTextStyle = null;
                
                string strUnderline = null;
                string strListStyle = null;
                
                bool bIsAddCompleted = true;

                ArrayList alStyleNames = new ArrayList();

                string strRandomizer = "PrinoVex_" + DateTime.Now;
                strRandomizer = validateFileName(strRandomizer);
                strRTFPathToSave = strRTFPathToSave + "\\" + strRandomizer;
                DirectoryInfo objDestDocxRepDir = new DirectoryInfo(strRTFPathToSave);
                objDestDocxRepDir.Create();
                strRecoveredRtfName = "PrinoVex_" + DateTime.Now + ".rtf";
                strRecoveredRtfName = validateFileName(strRecoveredRtfName);
                strRecoveredRtfPath = Path.Combine(strRTFPathToSave, strRecoveredRtfName);
                objRtfDoc = new RtfDocument(strRecoveredRtfPath, System.Text.Encoding.Unicode);
                objRtfFormat = new RtfTextFormat();
                XmlTextReader xmltxtRdr = new XmlTextReader(strContentFilePath);
                xmltxtRdr.XmlResolver = null;
                try
                {
                    // Checked once before the first read as well, so a stop requested earlier ends
                    // the run at once.
                    if (m_blStopFlag == true)
                    {
                        m_blStopFlag = false;

                        objRtfDoc.Close();
                        xmltxtRdr.Close();
                        objRtfDoc = null;
                        objRtfFormat = null;
                        return;

                    }
                    while (xmltxtRdr.Read())
                    {
                        if (m_blStopFlag == true)
                        {
                            m_blStopFlag = false;

                            objRtfDoc.Close();
                            xmltxtRdr.Close();
                            objRtfDoc = null;
                            objRtfFormat = null;
                            return;

                        }
                        XmlNodeType type = xmltxtRdr.NodeType;

                        if (type != System.Xml.XmlNodeType.EndElement)
                        {
                            if (m_blStopFlag == true)
                            {
                                m_blStopFlag = false;

                                objRtfDoc.Close();
                                xmltxtRdr.Close();
                                objRtfDoc = null;
                                objRtfFormat = null;
                                return;

                            }
                            // A new paragraph resets every setting and adds two line breaks, one
                            // to end the previous paragraph and one blank line between them.
                            if (xmltxtRdr.Name == "w:p")
                            {
                                strTextStyle = null;
                                strFontSize = null;
                                strFontWeight = null;
                                strFontStyle = null;
                                strFontName = null;
                                strTextAlign = null;
                                strUnderline = null;
                                strListStyle = null;
                                objRtfDoc.AddNewLine();
                                objRtfDoc.AddNewLine();
                            }

                            if (m_blStopFlag == true)
                            {
                                m_blStopFlag = false;

                                objRtfDoc.Close();
                                xmltxtRdr.Close();
                                objRtfDoc = null;
                                objRtfFormat = null;
                                return;

                            }
                            if (xmltxtRdr.Name == "w:rPr")
                            {
                                strFontSize = null;
                                strFontWeight = null;
                                strFontStyle = null;
                                strFontName = null;
                                strUnderline = null;
                            }
                            if (xmltxtRdr.Name == "w:tab")
                            {
                                objRtfDoc.AddText("    ");
                            }
                            
                            // Here the paragraph style is kept as the list type handed to
                            // addTextToRtf.
                            if (xmltxtRdr.Name == "w:pStyle")
                            {
                                if (xmltxtRdr.HasAttributes)
                                {
                                    strListStyle = null;
                                    strListStyle = xmltxtRdr.GetAttribute("w:val");
                                }
                            }
                            if (m_blStopFlag == true)
                            {
                                m_blStopFlag = false;

                                objRtfDoc.Close();
                                xmltxtRdr.Close();
                                objRtfDoc = null;
                                objRtfFormat = null;
                                return;

                            }
                            if (xmltxtRdr.Name == "w:jc")
                            {
                                if (xmltxtRdr.HasAttributes)
                                {
                                    strTextAlign = xmltxtRdr.GetAttribute("w:val");
                                }
                            }
                            if (xmltxtRdr.Name == "w:rFonts")
                            {
                                if (xmltxtRdr.HasAttributes)
                                {
                                    strFontName = xmltxtRdr.GetAttribute("w:ascii");
                                }
                            }
                            if (xmltxtRdr.Name == "w:sz")
                            {
                                if (xmltxtRdr.HasAttributes)
                                {
                                    int iFontSize = 0;
                                    iFontSize = int.Parse(xmltxtRdr.GetAttribute("w:val"));
                                    iFontSize = iFontSize / 2;
                                    strFontSize = iFontSize.ToString();
                                }
                            }
                            if (xmltxtRdr.Name == "w:b")
                            {
                                strFontWeight = "bold";
                            }
                            if (xmltxtRdr.Name == "w:i")
                            {
                                strFontStyle = "italic";
                            }
                            if (xmltxtRdr.Name == "w:u")
                            {
                                if (xmltxtRdr.HasAttributes)
                                {
                                    strUnderline = xmltxtRdr.GetAttribute("w:val");
                                }
                            }
                            if (m_blStopFlag == true)
                            {
                                m_blStopFlag = false;

                                objRtfDoc.Close();
                                xmltxtRdr.Close();
                                objRtfDoc = null;
                                objRtfFormat = null;
                                return;

                            }
                            if (xmltxtRdr.Name == "a:blip" || xmltxtRdr.Name == "v:imagedata")
                            {
                                if (xmltxtRdr.HasAttributes)
                                {
                                    bool bIsCorruptImage = false;
                                    string strImagePath = "";
                                    String strImgId = null;
                                    if (xmltxtRdr.Name == "a:blip")
                                    {
                                        strImgId = xmltxtRdr.GetAttribute("r:embed");
                                    }
                                    if (xmltxtRdr.Name == "v:imagedata")
                                    {
                                        strImgId = xmltxtRdr.GetAttribute("r:id");
                                    }
                                    // The image name is kept in strTextStyle until the next
                                    // paragraph resets it. A missing or unloadable image is
                                    // replaced with the placeholder.
                                    strTextStyle = getImageNameFrmImageList(strImgId);
                                    strImagePath = Path.Combine(tempFilePath, @"word\" + strTextStyle);
                                    if (!File.Exists(strImagePath))
                                    {
                                        strImagePath = "";
                                        strImagePath = Path.Combine(Application.StartupPath, @"Images\MissingImage.PNG");
                                    }
                                    bIsCorruptImage = verifyCorruptImage(strImagePath);
                                    if (bIsCorruptImage)
                                    {
                                        strImagePath = "";
                                        strImagePath = Path.Combine(Application.StartupPath, @"Images\MissingImage.PNG");
                                    }
                                    addImageToRtfFile(strImagePath);
                                }
                            }
                            
                            if (m_blStopFlag == true)
                            {
                                m_blStopFlag = false;
                                objRtfDoc.Close();
                                xmltxtRdr.Close();
                                objRtfDoc = null;
                                objRtfFormat = null;
                                return;

                            }
                            if (xmltxtRdr.Name == "w:t" || type == System.Xml.XmlNodeType.Text)
                            {
                                if (xmltxtRdr.HasValue)
                                {
                                    bool bIsDefaultFont = false;
                                    if (bIsDefaultFont)
                                    {
                                        addDefaultFontToRTF(xmltxtRdr.Value);
                                        xmltxtRdr.Value.Remove(0);
                                    }
                                    else
                                    {
                                        // bIsAddCompleted is true, so initializeDefaultFontValues
                                        // writes the run into the RTF instead of the preview box.
                                        initializeDefaultFontValues(bIsAddCompleted, xmltxtRdr.Value, strFontSize, strFontName, strFontWeight, strFontStyle, strTextAlign, strUnderline, strListStyle);
                                        xmltxtRdr.Value.Remove(0);
                                    }
                                }
                            }
                            
                            if (m_blStopFlag == true)
                            {
                                m_blStopFlag = false;

                                objRtfDoc.Close();
                                xmltxtRdr.Close();
                                objRtfDoc = null;
                                objRtfFormat = null;
                                return;

                            }
                        }
                        if (m_blStopFlag == true)
                        {
                            m_blStopFlag = false;

                            objRtfDoc.Close();
                            xmltxtRdr.Close();
                            objRtfDoc = null;
                            objRtfFormat = null;
                            return;

                        }
                    }
                    xmltxtRdr.Close();
                    objRtfDoc.Close();
                    objRtfDoc = null;
                    objRtfFormat = null;
                }
                catch (Exception ex)
                {
                    // On a read or write error the reader and document are closed and the fields
                    // cleared, and the image copy after the outer try still runs.
                    m_objLogFile.Error("RecoverOdt class createRTFDocument() : " + ex.Message);
                    xmltxtRdr.Close();
                    objRtfDoc.Close();
                    objRtfDoc = null;
                    objRtfFormat = null;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class createRTFDocument() : " + ex.Message);
            }
            // Reached after a normal end or an error, but not after a stop, since those paths
            // return early.
            SaveImagesToDestination(strRTFPathToSave);
        }

        /// <summary>
        /// Writes every w:t run of strRepairedXml into objRtfDoc with default fonts, using the same
        /// character scan as salvageRecovery but without stopping at page breaks. It needs an RTF
        /// document created and not yet closed. Otherwise the first write fails and is logged.
        /// </summary>
        public void insertSalvageInRtf()
        {
            try
            {
                string strNode = null;
                string strOnly_w_t_Data = null;

                string strFontSize = null;
                string strTextAlign = null;
                string strFontWeight = null;
                string strFontStyle = null;
                string strFontName = null;
                string strUnderline = null;

                bool bIsTextNode = false;
                bool bIsTextAdded = false;

                // fetch text;
                for (int r = 0; r < strRepairedXml.Length; r++)
                {
                    if (strRepairedXml[r] == '<')
                    {
                        strNode = "";
                    }

                    strNode = strNode + strRepairedXml[r];

                    if (bIsTextNode)
                    {
                        strOnly_w_t_Data = strOnly_w_t_Data + strRepairedXml[r];
                    }

                    if (strRepairedXml[r] == '>')
                    {
                        if (strNode == "</w:p>")
                        {
                            objRtfDoc.AddNewLine();
                        }
                        if (strNode == "</w:t>")
                        {
                            bIsTextNode = false;
                            // Setting this to true sends each run into the RTF rather than the
                            // preview box.
                            bIsTextAdded = true;
                            strOnly_w_t_Data = strOnly_w_t_Data.Replace("</w:t>", "");
                            initializeDefaultFontValues(bIsTextAdded, strOnly_w_t_Data, strFontSize, strFontName, strFontWeight, strFontStyle, strTextAlign, strUnderline, null);
                            strOnly_w_t_Data = "";
                        }
                        if (strNode == "<w:t>" || strNode == "<w:t xml:space=\"preserve\">")
                        {
                            bIsTextNode = true;
                            strOnly_w_t_Data = "";
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class insertSalvageInRtf() : " + ex.Message);
            }
        }

        /// <summary>
        /// OpenDocument-style RTF writer over strRepairedXml, with the same style overlay as
        /// DisplayTextInRichTxtBox1. It does not stop at soft page breaks and writes the file
        /// straight into strRTFPathToSave, with no timestamped subfolder. It also needs
        /// addFontProperties to have filled the style tables first.
        /// </summary>
        public void createRTFDocument1(string strRTFPathToSave)
        {
            try
            {
                string strFontSize = null;
                
                string strFontWeight = null;
                
                string strFontStyle = null;
                
                string strFontName = null;
                
                string strTextAlign = null;
                string strTextStyle = null;
                
                string strUnderline = null;
                string strStyleVal = null;
                string strTextValue = null;
                string strListStyle = null;
                string strListValue = null;
                bool bIsAddCompleted = true;
                ArrayList alStyleNames = new ArrayList();

                StringReader objStrRdr = new StringReader(strRepairedXml);
                System.Xml.XmlTextReader xmltxtRdr = new XmlTextReader(objStrRdr);
                strRecoveredRtfName = "PrinoVex_" + DateTime.Now + ".rtf";
                strRecoveredRtfName = validateFileName(strRecoveredRtfName);
                strRecoveredRtfPath = Path.Combine(strRTFPathToSave, strRecoveredRtfName);
                objRtfDoc = new RtfDocument(strRecoveredRtfPath);
                objRtfFormat = new RtfTextFormat();
                while (xmltxtRdr.Read())
                {
                    System.Xml.XmlNodeType type = xmltxtRdr.NodeType;
                    if (xmltxtRdr.Name == "text:p" && type == System.Xml.XmlNodeType.EndElement)
                    {
                        objRtfDoc.AddNewLine();
                    }
                    if (xmltxtRdr.Name == "text:h" && type == System.Xml.XmlNodeType.EndElement)
                    {
                        objRtfDoc.AddNewLine();
                    }

                    if (type != System.Xml.XmlNodeType.EndElement)
                    {
                        if (xmltxtRdr.Name == "text:list-item" && type == System.Xml.XmlNodeType.Element)
                        {
                            objRtfDoc.AddNewLine();
                        }

                        if (xmltxtRdr.Name == "text:tab" && xmltxtRdr.IsEmptyElement)
                        {
                            objRtfDoc.AddText("    ");
                        }
                        if (xmltxtRdr.Name == "text:s" && xmltxtRdr.IsEmptyElement)
                        {
                            objRtfDoc.AddText(" ");
                        }
                        // Unlike the preview, w:t is not in this list, so text arrives only
                        // through Text nodes.
                        if (xmltxtRdr.Name == "text:p" || xmltxtRdr.Name == "text:h" || xmltxtRdr.Name == "text:span" || xmltxtRdr.Name == "draw:frame" || xmltxtRdr.Name == "draw:image" || type == System.Xml.XmlNodeType.Text)
                        {
                            if (xmltxtRdr.Name == "text:p" && xmltxtRdr.IsEmptyElement)
                            {
                                objRtfDoc.AddNewLine();
                            }

                            if (xmltxtRdr.Name == "text:p" || xmltxtRdr.Name == "text:h")
                            {
                                alStyleNames.Clear();
                                strStyleVal = null;
                                strTextStyle = null;
                                strFontSize = null;
                                strFontWeight = null;
                                strFontStyle = null;
                                strFontName = null;
                                strTextAlign = null;
                                strUnderline = null;
                                strListStyle = null;
                                strListValue = null;
                            }

                            if (xmltxtRdr.HasAttributes)
                            {
                                strStyleVal = xmltxtRdr.GetAttribute("text:style-name");

                                if (xmltxtRdr.Name == "draw:frame")
                                {
                                    strTextStyle = xmltxtRdr.GetAttribute("draw:style-name");
                                }
                                if (strStyleVal != null)
                                {
                                    alStyleNames.Add(strStyleVal);
                                }

                                if (xmltxtRdr.Name == "draw:image")
                                {
                                    bool bIsCorruptImage = false;
                                    string strImagePath = "";
                                    strTextValue = xmltxtRdr.GetAttribute("xlink:href");

                                    strImagePath = Path.Combine(tempFilePath, strTextValue);
                                    if (!File.Exists(strImagePath))
                                    {
                                        strImagePath = "";
                                        strImagePath = Path.Combine(Application.StartupPath, @"Images\MissingImage.PNG");
                                    }
                                    bIsCorruptImage = verifyCorruptImage(strImagePath);
                                    if (bIsCorruptImage)
                                    {
                                        strImagePath = "";
                                        strImagePath = Path.Combine(Application.StartupPath, @"Images\MissingImage.PNG");
                                    }
                                    addImageToRtfFile(strImagePath);
                                }
                            }
                            if (xmltxtRdr.HasValue)
                            {
                                bool bValidateStyleName = true;
                                foreach (string strStyleName in alStyleNames)
                                {
                                    if (objHashStyleFont.ContainsKey(strStyleName))
                                    {
                                        bValidateStyleName = false;
                                        StyleFont objStlFont = (StyleFont)objHashStyleFont[strStyleName];
                                        if (objStlFont.foFontSize != "")
                                        {
                                            strFontSize = objStlFont.foFontSize;
                                        }
                                        if (objStlFont.foFontWeight != "")
                                        {
                                            strFontWeight = objStlFont.foFontWeight;
                                        }
                                        if (objStlFont.foFontStyle != "")
                                        {
                                            strFontStyle = objStlFont.foFontStyle;
                                        }
                                        if (objStlFont.foFontName != "")
                                        {
                                            strFontName = objStlFont.foFontName;
                                        }
                                        if (objStlFont.foTextAlign != "")
                                        {
                                            strTextAlign = objStlFont.foTextAlign;
                                        }
                                        if (objStlFont.txtUnderline != "")
                                        {
                                            strUnderline = objStlFont.txtUnderline;
                                        }
                                        if (objStlFont.strListStyle != "")
                                        {
                                            strListStyle = objStlFont.strListStyle;
                                        }

                                    }
                                }

                                if (bValidateStyleName)
                                {
                                    addDefaultFontToRTF(xmltxtRdr.Value);
                                }
                                else
                                {
                                    if (strListStyle != null)
                                    {
                                        if (objHashListStyle.Contains(strListStyle))
                                        {
                                            ListStyle objListStyle = (ListStyle)objHashListStyle[strListStyle];
                                            strListValue = objListStyle.strListType;
                                        }
                                    }
                                    initializeDefaultFontValues(bIsAddCompleted, xmltxtRdr.Value, strFontSize, strFontName, strFontWeight, strFontStyle, strTextAlign, strUnderline, strListValue);
                                }
                            }
                        }
                    }
                }
                xmltxtRdr.Close();
                objRtfDoc.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class createRTFDocument() : " + ex.Message);
            }
        }

        /// <summary>
        /// Fills defaults and sends one run to either target. A null size becomes 10, a null
        /// alignment "Left", a null style "regular" and a null font "Arial", while the weight stays
        /// as given. "pt" is removed and the rest parsed with the invariant culture: "11.5pt" gives
        /// 11.5. A size such as "150%" fails to parse, and the run is dropped and logged.
        /// </summary>
        private void initializeDefaultFontValues(bool p_bIsRTFDoc, string p_strTxtValue, string p_strFontSize, string p_strFontName, string p_strFontWeight, string p_strFontStyle, string p_strTextAlign, string p_strUnderline, string p_strListType)
        {
            try
            {
                float fFontSize = 0;
                if (p_strFontSize == null)
                {
                    p_strFontSize = "10pt";
                    p_strFontSize = p_strFontSize.Replace("pt", "");
                    fFontSize = float.Parse(p_strFontSize);
                }
                else
                {
                    p_strFontSize = p_strFontSize.Replace("pt", "");
                    fFontSize = float.Parse(p_strFontSize, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (p_strTextAlign == null)
                {
                    p_strTextAlign = "Left";
                }
                if (p_strFontStyle == null)
                {
                    p_strFontStyle = "regular";
                }
                if (p_strFontName == null)
                {
                    p_strFontName = "Arial";
                }
                // Underline "single" replaces the style, so italic with underline becomes
                // underline only, while bold survives through the weight. Other underline values
                // such as "double" change nothing.
                if (p_strUnderline == "single")
                {
                    p_strFontStyle = "Underline";
                }
                // false goes to the preview box through Invoke on the UI thread, and true writes
                // straight into the RTF on the calling thread.
                if (!p_bIsRTFDoc)
                {
                    objMainForm.Invoke(new SetFontStyleForText(setFontStyleForText), new object[] { p_strTxtValue, fFontSize, p_strFontName, p_strFontWeight, p_strFontStyle, p_strTextAlign, p_strListType });
                }
                if (p_bIsRTFDoc)
                {
                    addTextToRtf(p_strTxtValue, fFontSize, p_strFontName, p_strFontWeight, p_strFontStyle, p_strTextAlign, p_strListType);
                }
                p_strTxtValue.Remove(0);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class initializeDefaultFontValues() : " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. It sets Arial 10 regular, left alignment and no
        /// bullet on the selection before inserting the text.
        /// </summary>
        private void addDefaultFontToRTB(string p_strTextVal)
        {
            try
            {
                objMainForm.rtxtContentXml.SelectionAlignment = HorizontalAlignment.Left;
                objMainForm.rtxtContentXml.SelectionFont = new Font("Arial", 10, FontStyle.Regular);
                objMainForm.rtxtContentXml.SelectionBullet = false;
                objMainForm.rtxtContentXml.SelectedText = p_strTextVal;
                objMainForm.rtxtContentXml.AppendText(objMainForm.rtxtContentXml.SelectedText + Environment.NewLine);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class addDefaultFontToRTB() : " + ex.Message);
            }
        }

        /// <summary>
        /// Resets the shared format to Arial 10 with no bold, italic or underline before adding the
        /// text, so nothing from the previous run carries over.
        /// </summary>
        private void addDefaultFontToRTF(string p_strTextVal)
        {
            try
            {
                objRtfFormat.font = "Arial";
                objRtfFormat.size = 10;
                objRtfFormat.bold = false;
                objRtfFormat.italic = false;
                objRtfFormat.underline = false;
                objRtfDoc.AddText(p_strTextVal, objRtfFormat);
                p_strTextVal.Remove(0);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class addDefaultFontToRTF() : " + ex.Message);
            }
        }

        /// <summary>
        /// Loads the image only to read its pixel width and height, then disposes it to release the
        /// file before the RTF library reads it again. A line break follows each image.
        /// </summary>
        private void addImageToRtfFile(string p_strImagePath)
        {
            try
            {
                int iHeight = 0;
                int iWidth = 0;

                objRtfFormat.underline = false;
                objRtfFormat.italic = false;
                objRtfFormat.bold = false;
                Image img = Image.FromFile(Path.GetFullPath(p_strImagePath));
                iHeight = img.Height;
                iWidth = img.Width;
                img.Dispose();
                objRtfDoc.AddImage(p_strImagePath, iWidth, iHeight);
                objRtfDoc.AddNewLine();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class addImageToRtfFile() : " + ex.Message);
            }
        }

        /// <summary>
        /// Pastes the image at the caret through the clipboard and then clears it, so whatever the
        /// clipboard held before is lost. strAlignment is null here, so the last branch sets left
        /// alignment. Clipboard calls need the UI thread, which Invoke provides.
        /// </summary>
        private void addImageToRichTextBox(string p_strImgStyle, string p_strImagePath)
        {
            try
            {
                Image img = Image.FromFile(Path.GetFullPath(p_strImagePath));
                string strAlignment;
                strAlignment = null;
                Clipboard.SetImage(img);
                if (strAlignment == "center")
                {
                    objMainForm.rtxtContentXml.SelectionAlignment = HorizontalAlignment.Center;
                }
                else if (strAlignment == "right")
                {
                    objMainForm.rtxtContentXml.SelectionAlignment = HorizontalAlignment.Right;
                }
                else if (strAlignment == "left")
                {
                    objMainForm.rtxtContentXml.SelectionAlignment = HorizontalAlignment.Left;
                }
                else
                {
                    objMainForm.rtxtContentXml.SelectionAlignment = HorizontalAlignment.Left;
                }
                objMainForm.rtxtContentXml.Paste();
                Clipboard.Clear();
                objMainForm.rtxtContentXml.AppendText(Environment.NewLine);
                img.Dispose();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class addImageToRichTextBox() : " + ex.Message);
            }
        }

        /// <summary>
        /// Turns bullets off first so the marker line is not drawn as a list item.
        /// </summary>
        private void addEndOfFirstPageToRTB()
        {
            try
            {
                objMainForm.rtxtContentXml.SelectionBullet = false;
                objMainForm.rtxtContentXml.AppendText(Environment.NewLine);
                objMainForm.rtxtContentXml.AppendText("---------------------------------------------------- End of first page ----------------------------------------------------");
                objMainForm.rtxtContentXml.AppendText(Environment.NewLine);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class addEndOfFirstPageToRTB() : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true when GDI+ cannot load the file, and also for a missing file. Disposing
        /// releases the file lock, so a damaged image can then be overwritten with the placeholder.
        /// </summary>
        private bool verifyCorruptImage(string p_strImgPath)
        {
            bool bIsCorruptImg = false;
            try
            {
                Image img = Image.FromFile(Path.GetFullPath(p_strImgPath));
                bIsCorruptImg = false;
                img.Dispose();
            }
            catch
            {
                bIsCorruptImg = true;
            }
            return bIsCorruptImg;
        }

        /// <summary>
        /// Applies alignment, bullets and one font-style combination, then inserts the text.
        /// Alignment takes "center" and "left" as the document writes them, and the "Left" default.
        /// "Right" is matched capitalised only, so "right" and values such as "both" leave the
        /// current alignment. Only p_strListType "ListParagraph" turns bullets on. Combinations
        /// not covered by a branch insert nothing.
        /// </summary>
        private void setFontStyleForText(string p_strTextData, float p_fFontSize, string p_strFontName, string p_strFontWeight, string p_strFontStyle, string p_strTextAlign, string p_strListType)
        {
            try
            {
                if (p_strTextAlign == "center")
                {
                    objMainForm.rtxtContentXml.SelectionAlignment = HorizontalAlignment.Center;
                }
                if (p_strTextAlign == "Right")
                {
                    objMainForm.rtxtContentXml.SelectionAlignment = HorizontalAlignment.Right;
                }
                if (p_strTextAlign == "Left" || p_strTextAlign == "left")
                {
                    objMainForm.rtxtContentXml.SelectionAlignment = HorizontalAlignment.Left;
                }
                if (p_strListType == "ListParagraph")
                {
                    // BulletIndent is in pixels and applies to this selection along with the
                    // bullet.
                    objMainForm.rtxtContentXml.BulletIndent = 30;
                    objMainForm.rtxtContentXml.SelectionBullet = true;
                }
                else
                {
                    objMainForm.rtxtContentXml.SelectionBullet = false;
                }

                // The bold combinations are tested first. Bold with a style other than regular,
                // italic or Underline falls through to the style-only tests, and the bold is lost.
                if (p_strFontWeight == "bold" && p_strFontStyle == "regular")
                {
                    objMainForm.rtxtContentXml.SelectionFont = new Font(p_strFontName, p_fFontSize, FontStyle.Bold);
                    objMainForm.rtxtContentXml.SelectedText = p_strTextData;
                    objMainForm.rtxtContentXml.AppendText(objMainForm.rtxtContentXml.SelectedText);
                }
                else if (p_strFontWeight == "bold" && p_strFontStyle == "italic")
                {
                    objMainForm.rtxtContentXml.SelectionFont = new Font(p_strFontName, p_fFontSize, FontStyle.Bold | FontStyle.Italic);
                    objMainForm.rtxtContentXml.SelectedText = p_strTextData;
                    objMainForm.rtxtContentXml.AppendText(objMainForm.rtxtContentXml.SelectedText);
                }
                else if (p_strFontWeight == "bold" && p_strFontStyle == "Underline")
                {
                    objMainForm.rtxtContentXml.SelectionFont = new Font(p_strFontName, p_fFontSize, FontStyle.Bold | FontStyle.Underline);
                    objMainForm.rtxtContentXml.SelectedText = p_strTextData;
                    objMainForm.rtxtContentXml.AppendText(objMainForm.rtxtContentXml.SelectedText);
                }
                else if (p_strFontStyle == "italic")
                {
                    objMainForm.rtxtContentXml.SelectionFont = new Font(p_strFontName, p_fFontSize, FontStyle.Italic);
                    objMainForm.rtxtContentXml.SelectedText = p_strTextData;
                    objMainForm.rtxtContentXml.AppendText(objMainForm.rtxtContentXml.SelectedText);
                }
                else if (p_strFontStyle == "regular")
                {
                    objMainForm.rtxtContentXml.SelectionFont = new Font(p_strFontName, p_fFontSize, FontStyle.Regular);
                    objMainForm.rtxtContentXml.SelectedText = p_strTextData;
                    objMainForm.rtxtContentXml.AppendText(objMainForm.rtxtContentXml.SelectedText);
                }
                else if (p_strFontStyle == "Underline")
                {
                    objMainForm.rtxtContentXml.SelectionFont = new Font(p_strFontName, p_fFontSize, FontStyle.Underline);
                    objMainForm.rtxtContentXml.SelectedText = p_strTextData;
                    objMainForm.rtxtContentXml.AppendText(objMainForm.rtxtContentXml.SelectedText);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class setFontStyleForText() : " + ex.Message);
            }

        }

        /// <summary>
        /// Sets font and size, truncating the size to whole points (10.5 becomes 10), then the
        /// style flags, then writes the text. The flags live on the shared objRtfFormat and are
        /// cleared first, so no run's style carries over into the next.
        /// </summary>
        public void addTextToRtf(string p_strTextData, float p_fFontSize, string p_strFontName, string p_strFontWeight, string p_strFontStyle, string p_strTextAlign, string p_strListType)
        {
            try
            {
                objRtfFormat.font = p_strFontName;
                objRtfFormat.size = (int)p_fFontSize;
                objRtfFormat.bold = false;
                objRtfFormat.italic = false;
                objRtfFormat.underline = false;
                // Bold is set only alongside the style values "regular", "italic" or "Underline".
                // An OpenDocument fo:font-style of "normal" matches no branch, so even a bold run
                // is written plain.
                if (p_strFontWeight == "bold" && p_strFontStyle == "regular")
                {
                    objRtfFormat.bold = true;
                }
                else if (p_strFontWeight == "bold" && p_strFontStyle == "italic")
                {
                    objRtfFormat.bold = true;
                    objRtfFormat.italic = true;
                }
                else if (p_strFontWeight == "bold" && p_strFontStyle == "Underline")
                {
                    objRtfFormat.bold = true;
                    objRtfFormat.underline = true;
                }
                else if (p_strFontStyle == "italic")
                {
                    objRtfFormat.italic = true;
                }
                else if (p_strFontStyle == "regular")
                {
                    objRtfFormat.bold = false;
                    objRtfFormat.italic = false;
                    objRtfFormat.underline = false;
                }
                else if (p_strFontStyle == "Underline")
                {
                    objRtfFormat.underline = true;
                }
                objRtfDoc.AddText(p_strTextData, objRtfFormat);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class addTextToRtf() : " + ex.Message);
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Repairs document.xml into RTF\document.xml, then zips the temp tree with it into a
        /// new .docx under p_strDestPath.
        /// </summary>
        private void createDocxDocument(string p_strDestPath)
        {
            createNRecoverContentXmlFile(strContentFilePath);
            loadRecoveredDocxFile(p_strDestPath);
        }

        /// <summary>
        /// Entry point for saving as .docx. Any failure is only logged.
        /// </summary>
        public void saveAsDocxFile(string destPath)
        {
            try
            {
                createDocxDocument(destPath);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class saveAsOdtFile() : " + ex.Message);
            }
        }


        /// <summary>
        /// Copies the RTF last written to destPath under the same name, overwriting any file there.
        /// Before any RTF has been written the source path is empty, so File.Copy throws and that
        /// is logged.
        /// </summary>
        public void saveAsRtfFile(string destPath)
        {
            try
            {
                File.Copy(strRecoveredRtfPath, Path.Combine(destPath, strRecoveredRtfName), true);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RecoverOdt class saveAsRtfFile() : " + ex.Message);
            }
        }

        /// <summary>
        /// Makes a timestamp usable in a file name: "a/b c:d" gives "a-b_c-d". Characters other
        /// than '/', ' ' and ':' pass through unchanged.
        /// </summary>
        public string validateFileName(string p_strFileName)
        {
            try
            {
                p_strFileName = p_strFileName.Replace("/", "-");
                p_strFileName = p_strFileName.Replace(" ", "_");
                p_strFileName = p_strFileName.Replace(":", "-");
            }
            catch (Exception ex)
            {

                m_objLogFile.Error("RecoverOdt class validateFileName() : " + ex.Message);
            }
            return p_strFileName;
        }


        /// <summary>
        /// Both helpers touch the form directly, so they must run on the UI thread.
        /// </summary>
        public void DisableMainForm()
        {
            objMainForm.Enabled = false;
        }

        public void enableMainForm()
        {
            objMainForm.Enabled = true;
        }

        /// <summary>
        /// Runs on the UI thread through Invoke from readContentXmlFile.
        /// </summary>
        public void resetRichTxtBox()
        {
            objMainForm.rtxtContentXml.Text = "";
        }

        /// <summary>
        /// Bullets go off after the break, so the next paragraph starts plain unless
        /// setFontStyleForText turns them back on.
        /// </summary>
        public void appendNewLine()
        {
            objMainForm.rtxtContentXml.AppendText(Environment.NewLine);
            objMainForm.rtxtContentXml.SelectionBullet = false;
        }

        public void appendTabSpace()
        {
            objMainForm.rtxtContentXml.AppendText("    ");
        }

        public void appendWhiteSpace()
        {
            objMainForm.rtxtContentXml.AppendText(" ");
        }

        public void removeBullet()
        {
            objMainForm.rtxtContentXml.SelectionBullet = false;
        }

        public void addPageMarkToRTB()
        {
            objMainForm.rtxtContentXml.AppendText(Environment.NewLine);
            objMainForm.rtxtContentXml.AppendText("---------------------------------------------------------------- Page 1 ------------------------------------------------------------" + Environment.NewLine);
            objMainForm.rtxtContentXml.AppendText(Environment.NewLine);
        }

        /// <summary>
        /// The RTF option is checked as the docx option is disabled, so no disabled choice is left
        /// selected.
        /// </summary>
        public void disableDocxRbtn()
        {
            objMainForm.rbtnDocxFile.Enabled = false;
            objMainForm.rbtnRtfFile.Checked = true;
        }

        public void enableDocxRbtn()
        {
            objMainForm.rbtnDocxFile.Enabled = true;
        }

        #endregion
        #region Delegate Functions
        /// <summary>
        /// Signatures for the UI helpers above, so the worker can pass them to Invoke. Invoke runs
        /// them on the UI thread and waits for them to finish.
        /// </summary>
        public delegate void UpdateMainForm();
        public delegate void EnableMainForm();
        public delegate void UpdateRichTextBox();
        public delegate void AppendNewLine();
        public delegate void AppendTabSpace();
        public delegate void AppendWhiteSpace();
        public delegate void DisableDocxOption();
        public delegate void AddDefaultFont(string strTextVal);
        public delegate void AddImageToRichTxtBox(string strImgStyle, string strImagePath);
        public delegate void AddEndOfFirstPageToRTB();
        public delegate void SetFontStyleForText(string strTextData, float fFontSize, string strFontName, string strFontWeight, string strFontStyle, string strTextAlign, string strListType);
        public delegate void AddPageMark();
        public delegate void DisableBullets();
        /// <summary>
        /// Type of m_evtStopDisplayInRTB. The preview checks only whether the event has subscribers
        /// and never raises it.
        /// </summary>
        public delegate void StopDisplayInRTB();

        #endregion
        #endregion
    }
}
