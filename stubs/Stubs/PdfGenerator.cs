// Stand-in for HtmlRenderer.PdfSharp's PdfGenerator, which is not served here. Written for this
// project: it does not render HTML, it lays the text of the HTML out line by line, with PdfSharpCore,
// on pages of the given size. Table cells are separated by " | ", and each row gets its own line.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace TheArtOfDev.HtmlRenderer.PdfSharp
{
    public static class PdfGenerator
    {
        private const double Margin = 40;

        public static PdfDocument GeneratePdf(string html, PageSize pageSize)
        {
            var document = new PdfDocument();
            var font = new XFont("Arial", 9);
            XGraphics gfx = null;
            double y = 0;
            foreach (string line in TextLines(html))
            {
                string current = "";
                foreach (string word in line.Split(' ').Concat(new string[] { null }))
                {
                    if (gfx == null)
                    {
                        gfx = NewPage(document, pageSize);
                        y = Margin;
                    }

                    string longer = current == "" ? word : current + " " + word;
                    // The line is drawn when it ends, or when the next word would not fit.
                    if (word != null && (current == "" || gfx.MeasureString(longer, font).Width <= gfx.PageSize.Width - 2 * Margin))
                    {
                        current = longer;
                        continue;
                    }

                    if (y + font.Height > gfx.PageSize.Height - Margin)
                    {
                        gfx = NewPage(document, pageSize);
                        y = Margin;
                    }
                    gfx.DrawString(current, font, XBrushes.Black, Margin, y, XStringFormats.TopLeft);
                    y += font.Height;
                    current = word;
                }
            }

            if (document.PageCount == 0)
            {
                NewPage(document, pageSize);
            }
            return document;
        }

        private static XGraphics NewPage(PdfDocument document, PageSize pageSize)
        {
            PdfPage page = document.AddPage();
            page.Size = pageSize;
            return XGraphics.FromPdfPage(page);
        }

        private static IEnumerable<string> TextLines(string html)
        {
            string text = Regex.Replace(html, @"<(head|style|script)\b[\s\S]*?</\1>", "", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</t[dh]>", " | ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<br\s*/?>|</(tr|p|div|h\d|li|table)>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            return text.Split('\n').Select(l => Regex.Replace(l, @"\s+", " ").Trim()).Where(l => l != "");
        }
    }
}
