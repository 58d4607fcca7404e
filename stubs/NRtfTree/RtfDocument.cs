// Stand-in for the NRtfTree library's RtfDocument (not served by NuGet): only the members that
// RepairDocx calls. It writes a real RTF file: a font table, text runs with font, size, bold,
// italic and underline, \par for new lines, and PNG or JPEG pictures.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Net.Sgoliver.NRtfTree.Util
{
    public class RtfDocument
    {
        private readonly string path;
        private readonly List<string> fonts = new List<string> { "Arial" };
        private readonly StringBuilder body = new StringBuilder();

        public RtfDocument(string path) : this(path, Encoding.Default)
        {
        }

        /// <summary>
        /// Non-ASCII characters are written as \u escapes, so the file itself stays 7-bit
        /// whichever encoding is named.
        /// </summary>
        public RtfDocument(string path, Encoding encoding)
        {
            this.path = path;
        }

        public void AddText(string text)
        {
            AddText(text, new RtfTextFormat());
        }

        public void AddText(string text, RtfTextFormat format)
        {
            string font = string.IsNullOrEmpty(format.font) ? fonts[0] : format.font;
            if (!fonts.Contains(font))
            {
                fonts.Add(font);
            }
            body.Append("{\\f").Append(fonts.IndexOf(font)).Append("\\fs").Append(format.size * 2);
            if (format.bold) body.Append("\\b");
            if (format.italic) body.Append("\\i");
            if (format.underline) body.Append("\\ul");
            body.Append(' ');
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                    body.Append('\\').Append(c);
                else if (c > 127)
                    body.Append("\\u").Append((short)c).Append('?');
                else
                    body.Append(c);
            }
            body.Append('}');
        }

        public void AddNewLine()
        {
            body.Append("\\par").AppendLine();
        }

        /// <summary>
        /// Embeds the file's bytes, shown at width x height pixels. A picture that is neither
        /// PNG nor JPEG is converted to PNG first.
        /// </summary>
        public void AddImage(string path, int width, int height)
        {
            byte[] data = File.ReadAllBytes(path);
            string blip = "\\pngblip";
            if (data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8)
            {
                blip = "\\jpegblip";
            }
            else if (!(data.Length > 3 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G'))
            {
                using (Image image = Image.FromStream(new MemoryStream(data)))
                using (MemoryStream png = new MemoryStream())
                {
                    image.Save(png, ImageFormat.Png);
                    data = png.ToArray();
                }
            }
            body.Append("{\\pict").Append(blip)
                .Append("\\picw").Append(width).Append("\\pich").Append(height)
                .Append("\\picwgoal").Append(width * 15).Append("\\pichgoal").Append(height * 15)
                .AppendLine();
            for (int i = 0; i < data.Length; i++)
            {
                body.Append(data[i].ToString("x2"));
                if (i % 64 == 63) body.AppendLine();
            }
            body.Append('}');
        }

        public void Close()
        {
            StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl");
            for (int i = 0; i < fonts.Count; i++)
            {
                rtf.Append("{\\f").Append(i).Append("\\fnil ").Append(fonts[i]).Append(";}");
            }
            rtf.Append('}').AppendLine().Append(body).Append('}');
            File.WriteAllText(path, rtf.ToString(), Encoding.ASCII);
        }
    }
}
