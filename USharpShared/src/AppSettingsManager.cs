using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using USharpShared.SharedUtils;

namespace USharpShared
{
    /// <summary>
    /// The user's application settings, kept as key/value pairs in one XML file per user. A key
    /// never written reads as the default the caller passes; every write is saved at once.
    /// </summary>
    public class AppSettingsManager
    {
        private const string CIPHER_KEY = "<SETTINGS_CIPHER_KEY>";

        private readonly string mFilePath;
        private readonly object sync = new object();
        private Dictionary<string, string> mValues;

        internal AppSettingsManager(string filePath)
        {
            mFilePath = filePath;
        }

        public TValue GetAppSetting<TValue>(string key, TValue defaultValue)
        {
            string text = read(key);
            if (text == null)
            {
                return defaultValue;
            }
            try
            {
                return (TValue)Convert.ChangeType(text, typeof(TValue), CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return defaultValue;
            }
        }

        public void SetAppSetting<TValue>(string key, TValue value)
        {
            write(key, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns the plain text of a value stored encrypted, or an empty string when there is
        /// none or it cannot be decrypted.
        /// </summary>
        public string GetEncryptedAppSetting(string key)
        {
            string text = read(key);
            if (String.IsNullOrEmpty(text))
            {
                return "";
            }
            try
            {
                return StringCipher.ForkDecrypt(text, CIPHER_KEY);
            }
            catch (Exception ex) when (ex is FormatException || ex is System.Security.Cryptography.CryptographicException)
            {
                return "";
            }
        }

        public void SetEncryptedAppSetting(string key, string value)
        {
            write(key, StringCipher.ForkEncrypt(value ?? "", CIPHER_KEY));
        }

        private string read(string key)
        {
            lock (sync)
            {
                string text;
                return load().TryGetValue(key, out text) ? text : null;
            }
        }

        private void write(string key, string text)
        {
            lock (sync)
            {
                load()[key] = text;
                Directory.CreateDirectory(Path.GetDirectoryName(mFilePath));
                new XDocument(new XElement("settings", mValues.Select(v => new XElement("setting", new XAttribute("key", v.Key), new XAttribute("value", v.Value)))))
                    .Save(mFilePath);
            }
        }

        private Dictionary<string, string> load()
        {
            if (mValues == null)
            {
                mValues = new Dictionary<string, string>();
                try
                {
                    foreach (XElement e in XDocument.Load(mFilePath).Root.Elements("setting"))
                    {
                        mValues[(string)e.Attribute("key")] = (string)e.Attribute("value");
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is XmlException || ex is UnauthorizedAccessException)
                {
                    // No file yet (or an unreadable one): every key reads as its default.
                }
            }
            return mValues;
        }
    }
}
