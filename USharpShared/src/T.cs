using System;
using System.Collections.Concurrent;
using System.Globalization;

namespace USharpShared
{
    /// <summary>
    /// Process-wide translation table keyed by language tag and STR_ key. A text is looked up in
    /// the application language (full tag, then its two-letter tag), then in English; a key with
    /// no text anywhere comes back as the key itself.
    /// </summary>
    public static class T
    {
        private static readonly ConcurrentDictionary<string, string> texts = new ConcurrentDictionary<string, string>();

        private static string entry(string languageTag, string key)
        {
            return languageTag.ToLowerInvariant() + "|" + key;
        }

        /// <summary>
        /// Adding the same tag and key again replaces the text.
        /// </summary>
        public static void addTranslation(string languageTag, string key, string text)
        {
            texts[entry(languageTag, key)] = text;
        }

        public static string getText(string key, params string[] args)
        {
            CultureInfo culture = SharedGlobal.getApplicationLanguage().cultureInfo;
            string text;
            if (!texts.TryGetValue(entry(culture.Name, key), out text) &&
                !texts.TryGetValue(entry(culture.TwoLetterISOLanguageName, key), out text) &&
                !texts.TryGetValue(entry("en", key), out text))
            {
                text = key;
            }
            if (args == null || args.Length == 0)
            {
                return text;
            }
            try
            {
                return String.Format(culture, text, args);
            }
            catch (FormatException)
            {
                // A text whose placeholders do not match its arguments is shown unformatted.
                return text;
            }
        }
    }
}
