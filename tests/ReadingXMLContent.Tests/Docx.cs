/*
 * Builds small .docx zip packages for tests out of XML strings, byte arrays and pictures. Document
 * wraps body markup in a w:document that declares the w, a and r prefixes. ContentTypes lists
 * override parts, and ImageRels points relationship rId5 at media/image1.png. Write zips name and
 * content pairs into a new file, so a package holds only the parts the caller passes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace ReadingXMLContent.Tests
{
    /// <summary>
    /// Builds the .docx files that the tests repair.
    /// </summary>
    static class Docx
    {
        public const string Declaration = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>";

        /// <summary>
        /// Useful only when the body markup refers to rId5 and the package also holds the target
        /// picture.
        /// </summary>
        public const string ImageRels = Declaration + "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId5\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/image\" Target=\"media/image1.png\"/></Relationships>";

        public static string Document(string body)
        {
            return Declaration + "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><w:body>" + body + "</w:body></w:document>";
        }

        /// <summary>
        /// Every named part gets application/xml. Names are inserted without XML escaping, so they
        /// must hold no quote or ampersand; ContentTypes("/word/document.xml") yields one Override.
        /// </summary>
        public static string ContentTypes(params string[] partNames)
        {
            StringBuilder types = new StringBuilder(Declaration + "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"xml\" ContentType=\"application/xml\"/>");
            foreach (string partName in partNames)
            {
                types.Append("<Override PartName=\"" + partName + "\" ContentType=\"application/xml\"/>");
            }
            return types.Append("</Types>").ToString();
        }

        /// <summary>
        /// The picture in PNG.
        /// </summary>
        private static byte[] Png(Image picture)
        {
            using (MemoryStream png = new MemoryStream())
            {
                picture.Save(png, ImageFormat.Png);
                return png.ToArray();
            }
        }

        /// <summary>
        /// Writes the parts into a new .docx and returns its path: text parts and pictures (in PNG)
        /// deflated, as Word writes them, byte parts stored uncompressed.
        /// </summary>
        public static string Write(params (string Name, object Content)[] parts)
        {
            // A fresh GUID name keeps tests from clashing; this method never deletes the file, so
            // the caller owns it.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            // Disposing the stream finishes the archive, writing its central directory, and closes
            // the file, so the path is complete only after this block.
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(path)))
            {
                foreach ((string Name, object Content) part in parts)
                {
                    // Image is tested first, then byte[]; anything else is cast to string, so
                    // another type throws InvalidCastException and null content fails in GetBytes.
                    byte[] data = part.Content is Image picture ? Png(picture) : part.Content as byte[] ?? Encoding.UTF8.GetBytes((string)part.Content);
                    ZipEntry entry = new ZipEntry(part.Name);
                    // Byte parts are stored as given; pictures and strings keep the default,
                    // deflate.
                    if (part.Content is byte[])
                    {
                        entry.CompressionMethod = CompressionMethod.Stored;
                    }
                    // Each entry must be started before its data is written, and data goes to the
                    // entry opened last.
                    zip.PutNextEntry(entry);
                    zip.Write(data, 0, data.Length);
                }
            }
            return path;
        }
    }
}
