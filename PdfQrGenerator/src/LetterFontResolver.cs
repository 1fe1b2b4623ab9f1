using System;
using System.IO;
using PdfSharp.Fonts;

namespace PdfQrGenerator
{
    /// <summary>
    /// Serves the font families the letters ask for ("Bariol Regular", "Calibri" and
    /// "Arial Unicode MS", in regular, bold and italic) from font files that are present: Arial
    /// from the Windows font folder, else DejaVu Sans (Debian fonts-dejavu-core), which covers
    /// Latin, Cyrillic, Greek and Hebrew.
    /// </summary>
    public class LetterFontResolver : IFontResolver
    {
        private static readonly string[] faceNames = { "Regular", "Bold", "Italic", "BoldItalic" };

        private static readonly string[][] fontFiles =
        {
            new[] { "arial.ttf", "DejaVuSans.ttf" },
            new[] { "arialbd.ttf", "DejaVuSans-Bold.ttf" },
            new[] { "ariali.ttf", "DejaVuSans-Oblique.ttf" },
            new[] { "arialbi.ttf", "DejaVuSans-BoldOblique.ttf" },
        };

        private static readonly string[] fontFolders =
        {
            Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
            "/usr/share/fonts/truetype/dejavu",
        };

        /// <summary>
        /// Every family gets the same faces: the letters only need one sans-serif font.
        /// </summary>
        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(faceNames[(isBold ? 1 : 0) + (isItalic ? 2 : 0)]);
        }

        public byte[] GetFont(string faceName)
        {
            foreach (string file in fontFiles[Array.IndexOf(faceNames, faceName)])
            {
                foreach (string folder in fontFolders)
                {
                    if (folder.Length > 0 && File.Exists(Path.Combine(folder, file)))
                    {
                        return File.ReadAllBytes(Path.Combine(folder, file));
                    }
                }
            }
            throw new FileNotFoundException("No font file found for the letter font " + faceName + " (install fonts-dejavu-core).");
        }
    }
}
