/*
 * Checks PDFMaster.createPDFLetters against a one-page blank A4 template built in the constructor
 * and reads the results with PdfPig. With the last flag false the output is a folder with one file
 * per token. Each file is named with a three-digit index and the apartment name, or the resident
 * name when the apartment is empty, minus characters such as < > and /. With the flag true the
 * output is a single file with one page per token. Every page holds the greeting, the name and a
 * comma, plus three images.
 */
using System;
using System.IO;
using System.Linq;
using BelbedexCustomControlsLib;
using PdfQrGenerator;
using UglyToad.PdfPig;
using Xunit;

namespace SharedLibraries.Tests
{
    public class PdfTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test, removed in Dispose.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string template;
        private const string PLAY = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";
        private const string APPLE = "https://apps.apple.com/it/app/callme/idYOUR_APPLE_APP_ID";

        public PdfTests()
        {
            Directory.CreateDirectory(dir);
            template = Path.Combine(dir, "Letter-it-IT.pdf");
            using (var doc = new PdfSharp.Pdf.PdfDocument())
            {
                doc.AddPage().Size = PdfSharp.PageSize.A4;
                doc.Save(template);
            }
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static string token(int n)
        {
            // The index n makes each token differ, so each letter is built from its own token.
            return "{ \"d\":1,\"m\":\"1722\",\"token\":\"tok" + n + "\",\"from\":\"Ada Rossi\",\"role\":\"admin\"}";
        }

        [Fact]
        public void OneFilePerApartmentNamedAfterTheApartmentOrTheResident()
        {
            bool ok = new PDFMaster().createPDFLetters(template, PLAY, APPLE, new[] { token(1), token(2) }, dir,
                new[] { "Client", "Rossi Mario" }, new[] { "Apartment <007>", "" }, "Dear ", false);

            Assert.True(ok);
            // "Apartment <007>" at index 0 gives "000-Apartment 007.pdf", while the page text
            // keeps the brackets.
            using (var letter = PdfDocument.Open(Path.Combine(dir, "000-Apartment 007.pdf")))
            {
                Assert.Equal(1, letter.NumberOfPages);
                Assert.Contains("Dear Client,", letter.GetPage(1).Text);
                Assert.Contains("Apartment <007>", letter.GetPage(1).Text);
                Assert.Equal(3, letter.GetPage(1).GetImages().Count());
            }
            // The second apartment is empty, so the file is named after the resident.
            using (var letter = PdfDocument.Open(Path.Combine(dir, "001-Rossi Mario.pdf")))
            {
                Assert.Contains("Dear Rossi Mario,", letter.GetPage(1).Text);
            }
            // A save that fails stops with false.
            Assert.False(new PDFMaster().createPDFLetters(template, PLAY, APPLE, new[] { token(1) }, Path.Combine(dir, "missing"),
                new[] { "Client" }, new[] { "" }, "Dear ", false));
        }

        [Fact]
        public void ANameWithASlashKeepsItsLetterInTheFolder_AndNoTokenInOneFileIsFalse()
        {
            Assert.True(new PDFMaster().createPDFLetters(template, PLAY, APPLE, new[] { token(1) }, dir,
                new[] { "Rossi/Bianchi" }, new[] { "" }, "Dear ", false));
            // Dropping the slash keeps the letter inside the folder instead of a subfolder.
            Assert.True(File.Exists(Path.Combine(dir, "000-RossiBianchi.pdf")));
            // No tokens with the single-file flag gives false.
            Assert.False(new PDFMaster().createPDFLetters(template, PLAY, APPLE, new string[0], Path.Combine(dir, "none.pdf"),
                new string[0], new string[0], "Dear ", true));
        }

        [Fact]
        public void AllLettersInOneFileFromTheWaitWindowWorker()
        {
            string output = Path.Combine(dir, "letters.pdf");
            // As CallMeManager's GeneratingPrintLettersWorker calls it; no viewer can be opened
            // here, which must not turn the saved file into a failure.
            object ok = WaitWindow.Show((sender, e) =>
            {
                // The WaitWindowGUI sender and a text are passed so the generation can report its
                // progress on the open window.
                e.Result = new PDFMaster().createPDFLetters(template, PLAY, APPLE, new[] { token(1), token(2), token(3) }, output,
                    new[] { "Bianchi", "Новиков", "Client" }, new[] { "", "", "Apartment <012>" }, "Dear ", true,
                    (WaitWindowGUI)sender, "Generating letters");
            }, "Generating letters", false);

            Assert.Equal(true, ok);
            using (var letters = PdfDocument.Open(output))
            {
                Assert.Equal(3, letters.NumberOfPages);
                // Page 2 comes from the second token, and its Cyrillic name appears unchanged.
                Assert.Contains("Dear Новиков,", letters.GetPage(2).Text);
                Assert.All(letters.GetPages(), p => Assert.Equal(3, p.GetImages().Count()));
            }
        }
    }
}
