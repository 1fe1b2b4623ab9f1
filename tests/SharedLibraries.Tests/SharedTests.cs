/*
 * Checks the shared utilities that other parts rely on. T.getText looks up a text by the full
 * culture, then the language, then English, then returns the key, and fills placeholders only when
 * enough arguments are given. AppSettingsManager persists typed and encrypted values to an XML
 * file that a second instance reads back. StringCipher gives a different ciphertext each call that
 * only the same pass phrase can decrypt.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using USharpShared;
using USharpShared.SharedUtils;
using Xunit;

// The Windows Forms tests share one display; they must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SharedLibraries.Tests
{
    public class SharedTests
    {
        [Fact]
        public void TextsComeInTheCurrentLanguageThenEnglishThenTheKey()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                T.addTranslation("en", "STR_T_A", "English {0} of {1}");
                T.addTranslation("it", "STR_T_A", "Italiano {0} di {1}");
                T.addTranslation("it-CH", "STR_T_A", "Svizzero");
                T.addTranslation("en", "STR_T_B", "Only English {0}");
                // Adding the same key again replaces the earlier English text.
                T.addTranslation("en", "STR_T_B", "Only English, replaced {0}");
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("it-IT");
                // "it-IT" has no entry of its own, so the "it" text is used.
                Assert.Equal("Italiano 1 di 3", T.getText("STR_T_A", new string[] { "1", "3" }));
                // No Italian text exists for this key, so the English one is used.
                Assert.Equal("Only English, replaced x", T.getText("STR_T_B", "x"));
                // An unknown key returns the key itself.
                Assert.Equal("STR_T_NONE", T.getText("STR_T_NONE"));
                // Too few arguments for the placeholders: the text, not an exception.
                Assert.Equal("Italiano {0} di {1}", T.getText("STR_T_A", "1"));
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("it-CH");
                // The exact "it-CH" entry wins over the "it" one.
                Assert.Equal("Svizzero", T.getText("STR_T_A"));
                // LANG=C gives the invariant culture; file names need a real one.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                // The invariant culture maps to en-US as the application language, so English
                // texts are used.
                Assert.Equal("en-US", SharedGlobal.getApplicationLanguage().cultureInfo.Name);
                Assert.Equal("English 1 of 3", T.getText("STR_T_A", "1", "3"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void SettingsSurviveARestartAndMissingOnesKeepTheirDefaults()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string file = Path.Combine(dir, "settings.xml");
            try
            {
                // The folder does not exist yet; the later reads show that the writes create the
                // file, and reads before any write return the defaults.
                var before = new AppSettingsManager(file);
                Assert.False(before.GetAppSetting("printAllLettersInASingleFile", false));
                Assert.Equal("release", before.GetAppSetting<string>("runLevel", "release"));
                // A missing encrypted setting reads as an empty string.
                Assert.Equal("", before.GetEncryptedAppSetting("password"));
                before.SetAppSetting<bool>("printAllLettersInASingleFile", true);
                before.SetAppSetting("cloudRegion", 1);
                // A text is stored under runLevel so the int read below can show the default being
                // used.
                before.SetAppSetting("runLevel", "not a number");
                before.SetEncryptedAppSetting("password", "s3cret pass");

                // A second manager on the same file reads what the first one wrote.
                var after = new AppSettingsManager(file);
                Assert.True(after.GetAppSetting<bool>("printAllLettersInASingleFile", false));
                Assert.Equal(1, after.GetAppSetting<int>("cloudRegion", 0));
                Assert.Equal("s3cret pass", after.GetEncryptedAppSetting("password"));
                Assert.False(after.GetAppSetting("showNonEmptyApartmentsOnly", false));
                // A value that does not parse as the asked type reads as the default.
                Assert.Equal(7, after.GetAppSetting<int>("runLevel", 7));
                // The encrypted value never appears in the file as plain text.
                Assert.DoesNotContain("s3cret", File.ReadAllText(file));
            }
            finally
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CipherTextDecryptsWithTheSamePassPhraseOnly()
        {
            string xml = "<site name=\"Via Roma 1 – Torino\"><admin pwd=\"1234\"/></site>";
            string first = StringCipher.ForkEncrypt(xml, "<CIPHER_KEY>");
            // Two encryptions of the same text differ, so each call varies its output.
            Assert.NotEqual(first, StringCipher.ForkEncrypt(xml, "<CIPHER_KEY>"));
            Assert.DoesNotContain("site", first);
            Assert.Equal(xml, StringCipher.ForkDecrypt(first, "<CIPHER_KEY>"));
            // A different pass phrase fails with CryptographicException rather than returning
            // wrong text.
            Assert.Throws<CryptographicException>(() => StringCipher.ForkDecrypt(first, "<KXML_CIPHER_KEY>"));
        }
    }
}
