/*
 * Builds letter PDFs from a template: each sharing token gets one page copied from the template's
 * first page. Each page is overprinted with the resident's name, the apartment, two store QR codes
 * shared by all letters, and a QR code for that token. LayoutHelper holds the graphics context for
 * the current page and a vertical cursor. createPDFLetters points the helper at each newly added
 * page and draws at fixed coordinates, chosen by which culture tag appears in the template file
 * name. The store images live in fields between calls and are released by Dispose and the
 * finalizer. Output is either one combined PDF that is then opened in the default viewer, or one
 * PDF per token in a folder.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Text;
using System.Linq;
using System.IO;
using System.Diagnostics;
using QRCoder;
using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Fonts;
using PdfSharp.Pdf.IO;
using BelbedexCustomControlsLib;

namespace PdfQrGenerator
{
    /// <summary>
    /// Holds the store QR images and the QR generator, which createPDFLetters reuses for every code
    /// it makes in a call.
    /// </summary>
    public class PDFMaster
    {
        /// <summary>
        /// Tracks a vertical cursor in points on the current page. GetLinePosition hands out rows
        /// from the cursor and starts a fresh A4 page when a row would pass the bottom margin.
        /// </summary>
        public class LayoutHelper
        {
            public enum eTextAlignment
            {
                ALIGN_LEFT,
                ALIGN_RIGHT,
                ALIGN_CENTER
            };

            /// <summary>
            /// Fixed left margin of 2.5 cm, about 70.87 pt. DrawString uses it as x, and DrawImage
            /// uses it as the base for left and centred images.
            /// </summary>
            XUnit left = XUnit.FromCentimeter(2.5);
            private readonly PdfDocument _document;
            private readonly XUnit _topPosition;
            private readonly XUnit _bottomMargin;

            private XUnit _currentPosition;
            private const int headerFontSize = 14;
            private const int normalFontSize = 12;
            private const int captionFontSize = 8;

            /// <summary>
            /// Default text fonts; the constructor replaces all three when usesCalibriFont is true.
            /// </summary>
            private XFont fontHeader = new XFont("Bariol Regular", headerFontSize, XFontStyleEx.Bold);
            private XFont fontNormal = new XFont("Bariol Regular", normalFontSize, XFontStyleEx.Regular);
            private XFont fontCaption = new XFont("Bariol Regular", captionFontSize, XFontStyleEx.Italic);

            /// <summary>
            /// Used only when forceUnicodeFont is set; the constructor flag leaves these two
            /// unchanged.
            /// </summary>
            private XFont forcedFontHeader = new XFont("Arial Unicode MS", headerFontSize, XFontStyleEx.Bold);
            private XFont forcedfontNormal = new XFont("Arial Unicode MS", normalFontSize, XFontStyleEx.Regular);

            public LayoutHelper(PdfDocument document, XUnit topPosition, XUnit bottomMargin, bool usesCalibriFont)
            {
                _document = document;
                _topPosition = topPosition;
                _bottomMargin = bottomMargin;

                // Starts the cursor far below the bottom margin, so the first GetLinePosition call
                // runs CreatePage. setPage resets the cursor instead.
                _currentPosition = bottomMargin + 10000;

                if (usesCalibriFont)
                {
                    fontHeader = new XFont("Calibri", headerFontSize, XFontStyleEx.Bold);
                    fontNormal = new XFont("Calibri", normalFontSize, XFontStyleEx.Regular);
                    fontCaption = new XFont("Calibri", captionFontSize, XFontStyleEx.Italic);
                }
            }

            /// <summary>
            /// Passing -1 means no separate required height, so the row must fit only its own
            /// advance.
            /// </summary>
            public XUnit GetLinePosition(XUnit requestedHeight)
            {
                return GetLinePosition(requestedHeight, -1);
            }

            public XUnit GetLinePosition(XUnit requestedHeight, XUnit requiredHeight)
            {
                // requiredHeight lets a row demand more free space than it uses. Example: top 2.5
                // cm ≈ 70.87 pt, bottom 27.2 cm ≈ 771.02 pt, and a header asks for 19 with 31
                // required. At a cursor of 745, 745 + 31 = 776 > 771.02, so a page is added, 70.87
                // is returned and the cursor moves to 89.87.
                XUnit toCheck = requiredHeight == -1 ? requestedHeight : requiredHeight;
                if (_currentPosition + toCheck > _bottomMargin)
                {
                    CreatePage();
                }
                var result = _currentPosition;
                _currentPosition += requestedHeight;
                return result;
            }

            public XGraphics Gfx { get; private set; }

            public PdfPage Page { get; private set; }

            /// <summary>
            /// Adds a blank A4 page, draws on it from then on and puts the cursor back at the top
            /// margin.
            /// </summary>
            public void CreatePage()
            {
                Page = _document.AddPage();
                Page.Size = PdfSharp.PageSize.A4;
                Gfx = XGraphics.FromPdfPage(Page);
                _currentPosition = _topPosition;
            }

            /// <summary>
            /// Draws on an existing page, such as an imported template page, without adding one.
            /// Only Gfx and the cursor change; Page still holds whatever CreatePage last set, if
            /// anything.
            /// </summary>
            public void setPage(PdfPage p)
            {
                Gfx = XGraphics.FromPdfPage(p);
                _currentPosition = _topPosition;
            }

            /// <summary>
            /// Text is anchored top-left at the left margin and the cursor's row. Normal text
            /// advances 14 pt and needs 12 pt free; a header advances 19 pt and needs 31 pt.
            /// </summary>
            public void DrawString(string text, bool isHeader, bool forceUnicodeFont = false)
            {
                if (forceUnicodeFont)
                {
                    var position = GetLinePosition(
                            isHeader ? 19 : headerFontSize,
                            isHeader ? 31 : normalFontSize);
                    Gfx.DrawString(text, isHeader ? forcedFontHeader : forcedfontNormal, XBrushes.Black, left, position, XStringFormats.TopLeft);
                    return;
                }

                {
                    var position = GetLinePosition(
                            isHeader ? 19 : headerFontSize,
                            isHeader ? 31 : normalFontSize);
                    Gfx.DrawString(text, isHeader ? fontHeader : fontNormal, XBrushes.Black, left, position, XStringFormats.TopLeft);
                }
            }

            /// <summary>
            /// Places the text top-left at the given x and y in points, not at the cursor row.
            /// </summary>
            public void DrawStringAbs(string text, bool isHeader, int x, int y, bool forceUnicodeFont = false)
            {
                if (forceUnicodeFont)
                {
                    var position = GetLinePosition(
                            isHeader ? 19 : headerFontSize,
                            isHeader ? 31 : normalFontSize);
                    Gfx.DrawString(text, isHeader ? forcedFontHeader : forcedfontNormal, XBrushes.Black, x, y, XStringFormats.TopLeft);
                    return;
                }

                {
                    var position = GetLinePosition(
                            isHeader ? 19 : headerFontSize,
                            isHeader ? 31 : normalFontSize);
                    Gfx.DrawString(text, isHeader ? fontHeader : fontNormal, XBrushes.Black, x, y, XStringFormats.TopLeft);
                }
            }

            /// <summary>
            /// x comes from the alignment; y, width and height are absolute points. Left gives
            /// 70.87 + xoffset; right gives 18.5 cm (≈524.41) − width − xoffset; centre centres
            /// within the 16 cm text width. A non-empty caption is drawn directly under the image,
            /// so pass an empty string for none, not null.
            /// </summary>
            public void DrawImage(XImage image, eTextAlignment align, int y, int width, int height, string caption, int xoffset=0)
            {
                XUnit xpos;
                switch (align)
                {
                    case eTextAlignment.ALIGN_LEFT:
                        xpos = left + xoffset;
                        break;
                    case eTextAlignment.ALIGN_RIGHT:
                        xpos = XUnit.FromCentimeter(18.5) - width - xoffset;
                        break;
                    case eTextAlignment.ALIGN_CENTER:
                    default:
                        // Example: width 120 gives 70.87 + (453.54 − 120) / 2 ≈ 237.64 pt.
                        xpos = left + (XUnit.FromCentimeter(16.0) - width) / 2;
                        break;
                }
                
                Gfx.DrawImage(image, xpos, y, width, height);
                if (caption.Length > 0)
                {
                    Gfx.DrawString(caption, fontCaption, XBrushes.Black, xpos, y + height, XStringFormats.TopLeft);
                }
            }
        }

        /// <summary>
        /// The store images live between calls, so generateFixedQRCodes and Dispose must release
        /// them.
        /// </summary>
        private PdfSharp.Drawing.XImage qrCodePlayStore;
        private PdfSharp.Drawing.XImage qrCodeAppleStore;
        private QRCodeGenerator qrGenerator;


        /// <summary>
        /// The store QR codes are generated once per call and shared by every letter; scale 20 sets
        /// the pixels per module of the bitmap. The store images of an earlier call are released.
        /// </summary>
        protected void generateFixedQRCodes(string PlayStoreLink, string AppleStoreLink)
        {
            byte[] buffer = null;
            Dispose();
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(PlayStoreLink, QRCodeGenerator.ECCLevel.Q, false);
            BitmapByteQRCode qrCodeBitmap = new BitmapByteQRCode(qrCodeData);
            buffer = qrCodeBitmap.GetGraphic(20);
            qrCodePlayStore = XImage.FromStream(new MemoryStream(buffer));
            qrCodeBitmap.Dispose();
            qrCodeData.Dispose();

            qrCodeData = qrGenerator.CreateQrCode(AppleStoreLink, QRCodeGenerator.ECCLevel.Q, false);
            qrCodeBitmap = new BitmapByteQRCode(qrCodeData);
            buffer = qrCodeBitmap.GetGraphic(20);
            qrCodeAppleStore = XImage.FromStream(new MemoryStream(buffer));
            qrCodeBitmap.Dispose();
            qrCodeData.Dispose();
        }

        /// <summary>
        /// residents and apartments are read in step with sharingTokens and need at least as many
        /// entries. outputFileName is the target file in single-file mode and the target folder
        /// otherwise. Returns false when a save fails.
        /// </summary>
        public bool createPDFLetters(string templateFileName, string playStore, string appleStore, string[] sharingTokens, string outputFileName,
                                     string[] residents, string[] apartments, string prefix, bool singleFile, WaitWindowGUI waitWindow = null, string baseMessage = null)
        {
            bool retCode = true;
            QRCodeData qrCodeData;
            BitmapByteQRCode qrCodeBitmap;
            byte[] buffer;

            generateFixedQRCodes(playStore, appleStore);

            XPdfFontOptions options = new XPdfFontOptions(PdfFontEncoding.Unicode);

            int page = 1;
            PdfDocument outputSingleFile = null;
            PDFMaster.LayoutHelper doc = null;

            // The layout variant comes from a substring of the template path. Russian and Czech
            // templates also switch the helper to the alternate font set.
            bool isRU_ru = templateFileName.Contains("ru-RU");
            bool isPL_pl = templateFileName.Contains("pl-PL");
            bool isCS_cz = templateFileName.Contains("cs-CZ"); //Czech

            int index = 0;

            // The template's first page is read once, in Import mode, so that it can be added to
            // other documents. Every letter receives a copy of it.
            PdfPage page1 = PdfSharp.Pdf.IO.PdfReader.Open(templateFileName, PdfDocumentOpenMode.Import).Pages[0];

            foreach (string token in sharingTokens)
            {
                // Progress is reported before each token is processed. Token 3 of 10 shows 30 and
                // " 3/10", so 100 is never reached inside the loop.
                waitWindow?.SetProgress((int)(((double)index / sharingTokens.Length) * 100.0));
                waitWindow?.SetMessage(baseMessage + String.Format(" {0}/{1}", index, sharingTokens.Length));
                // Separate files get a fresh document and helper for every token; single-file mode
                // creates them once, on the first token.
                if (!singleFile || index == 0)
                {
                    outputSingleFile = new PdfDocument();
                    doc = new LayoutHelper(outputSingleFile, XUnit.FromCentimeter(2.50), XUnit.FromCentimeter(27.20), (isRU_ru | isCS_cz));
                }
                outputSingleFile.AddPage(page1);
                if (singleFile)
                {
                    // In single-file mode the newly appended page is number page, at index page −
                    // 1. Each separate file holds only one page, at index 0.
                    doc.setPage(outputSingleFile.Pages[page - 1]);
                } else
                {
                    doc.setPage(outputSingleFile.Pages[0]);
                }

                // y offsets are in points from the top of the page; Russian templates put the name
                // line at 137.
                int yOffset = 140;
                if (isRU_ru)
                {
                    yOffset -= 3;
                }

                // The cap at the end of the loop keeps page − 1 equal to index for every token, so
                // this reads the resident paired with the current token.
                doc.DrawStringAbs(prefix + residents[page - 1] + ",", false, 51, yOffset, true);
                if (apartments[page - 1].Length > 0)
                {
                    doc.DrawStringAbs(apartments[page - 1], false, 465, 790, true);
                }

                //QR code: target stores
                if (isRU_ru)
                {
                    // Store codes are 80 × 80 pt. Offsets 65 and 72 put them at x ≈ 135.87 and ≈
                    // 372.41; only their y changes by culture.
                    doc.DrawImage(qrCodePlayStore, LayoutHelper.eTextAlignment.ALIGN_LEFT, 322, 80, 80, "", 65);
                    doc.DrawImage(qrCodeAppleStore, LayoutHelper.eTextAlignment.ALIGN_RIGHT, 322, 80, 80, "", 72);
                } else
                {
                    if (isPL_pl)
                    {
                        doc.DrawImage(qrCodePlayStore, LayoutHelper.eTextAlignment.ALIGN_LEFT, 335, 80, 80, "", 65);
                        doc.DrawImage(qrCodeAppleStore, LayoutHelper.eTextAlignment.ALIGN_RIGHT, 335, 80, 80, "", 72);
                    } else
                    {
                        doc.DrawImage(qrCodePlayStore, LayoutHelper.eTextAlignment.ALIGN_LEFT, 325, 80, 80, "", 65);
                        doc.DrawImage(qrCodeAppleStore, LayoutHelper.eTextAlignment.ALIGN_RIGHT, 325, 80, 80, "", 72);
                    }
                }

                //QR code: generation of sharing code
                // Unlike the store links, the sharing token is encoded with forceUtf8 true.
                qrCodeData = qrGenerator.CreateQrCode(token, QRCodeGenerator.ECCLevel.Q, true);
                // The token image is made fresh for each letter and released right after it is
                // drawn.
                qrCodeBitmap = new BitmapByteQRCode(qrCodeData);
                buffer = qrCodeBitmap.GetGraphic(20);
                PdfSharp.Drawing.XImage qrCodeImage = XImage.FromStream(new MemoryStream(buffer));
                if (isPL_pl)
                {
                    // The token code is 120 × 120 pt and centred at x ≈ 237.64.
                    doc.DrawImage(qrCodeImage, LayoutHelper.eTextAlignment.ALIGN_CENTER, 585, 120, 120, "", 0);
                } else
                {
                    if (isCS_cz)
                    {
                        doc.DrawImage(qrCodeImage, LayoutHelper.eTextAlignment.ALIGN_CENTER, 555, 120, 120, "", 0);
                    } else
                    {
                        doc.DrawImage(qrCodeImage, LayoutHelper.eTextAlignment.ALIGN_CENTER, 565, 120, 120, "", 0);
                    }
                }
                qrCodeBitmap.Dispose();
                qrCodeData.Dispose();
                qrCodeImage.Dispose();
                qrCodeImage = null;

                if (singleFile == false)
                {
                    // Pads the zero-based index to three digits so the files sort in order: 7
                    // becomes "007", 42 becomes "042", and 123 or more stays unchanged.
                    string tmpString = index.ToString();
                    if (tmpString.Length == 1)
                    {
                        tmpString = "00" + tmpString;
                    } else
                    {
                        if (tmpString.Length == 2)
                        {
                            tmpString = "0" + tmpString;
                        }
                    }
                    // The file is named after the apartment when one is given, with angle brackets
                    // removed, otherwise after the resident; characters a file name cannot hold
                    // are removed, so the letter stays in the output folder.
                    string pdfFilename = residents[page - 1];
                    if (apartments[page - 1].Length > 0)
                    {
                        pdfFilename = apartments[page - 1];
                        pdfFilename = pdfFilename.Replace("<", "");
                        pdfFilename = pdfFilename.Replace(">", "");
                    }
                    pdfFilename = string.Concat(pdfFilename.Split(System.IO.Path.GetInvalidFileNameChars()));
                    // Example: index 7 with apartment "<A 12>" gives "007-A 12.pdf" inside the
                    // folder.
                    tmpString = System.IO.Path.Combine(outputFileName, tmpString + "-" + pdfFilename + ".pdf");
                    try
                    {
                        // A failed save stops the loop and makes the result false. Files already
                        // written stay on disk.
                        outputSingleFile.Save(tmpString);
                    }
                    catch
                    {
                        retCode = false;
                        outputSingleFile.Dispose();
                        break;
                    }
                    // Each per-letter document is released as soon as it is saved.
                    outputSingleFile.Dispose();
                }
                // For 3 tokens, page runs 1, 2, 3 and then stays at 3 after the last one.
                if (page < sharingTokens.Length) page++;
                index++;
            }

            // An empty sharingTokens array leaves outputSingleFile null, so the single-file save
            // throws and is caught here, giving false, and there is no document to dispose.
            try
            {
                if (singleFile)
                {
                    // Saving happens once, after every page has been drawn. Opening the file
                    // afterwards cannot fail the call, because OpenWithDefaultProgram swallows its
                    // errors.
                    outputSingleFile.Save(outputFileName);
                    OpenWithDefaultProgram(outputFileName);
                    retCode = true;
                }
            } catch
            {
                retCode = false;
            }
            // Per-file mode has already released each document inside the loop.
            if (singleFile)
            {
                outputSingleFile?.Dispose();
                outputSingleFile = null;
            }

            return retCode;
        }

        public PDFMaster()
        {
            // Registers the code-page encodings so that Encoding.GetEncoding can return them on
            // .NET Core and later.
            Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            // The letter fonts come from LetterFontResolver; it must be set before the first XFont.
            if (GlobalFontSettings.FontResolver == null)
            {
                // An existing resolver is kept, so the check runs only for the first instance that
                // finds none set.
                GlobalFontSettings.FontResolver = new LetterFontResolver();
            }
            qrGenerator = new QRCodeGenerator();
        }

        /// <summary>
        /// Opens the file with explorer on Windows and xdg-open elsewhere. The path is quoted so
        /// that paths with spaces reach the opener as one argument. Opening is best effort: the
        /// PDF is already saved, so a missing viewer must not turn the result into a failure.
        /// </summary>
        private void OpenWithDefaultProgram(string path)
        {
            try
            {
                using (Process fileopener = new Process())
                {
                    fileopener.StartInfo.FileName = Environment.OSVersion.Platform == PlatformID.Unix ? "xdg-open" : "explorer";
                    fileopener.StartInfo.Arguments = "\"" + path + "\"";
                    fileopener.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Releases only the store images and nulls them, so a second call does nothing more. The
        /// generator stays, so the object can still run createPDFLetters again.
        /// </summary>
        public void Dispose()
        {
            if (qrCodeAppleStore != null)
            {
                qrCodeAppleStore.Dispose();
            }
            qrCodeAppleStore = null;
            if (qrCodePlayStore != null)
            {
                qrCodePlayStore.Dispose();
            }
            qrCodePlayStore = null;
        }

        /// <summary>
        /// The finalizer also releases the QR generator, which Dispose keeps.
        /// </summary>
        ~PDFMaster()
        {
            Dispose();
            if (qrGenerator != null)
            {
                qrGenerator.Dispose();
            }
            qrGenerator = null;
        }
    }
}
