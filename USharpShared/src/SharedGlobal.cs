using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("SharedLibraries.Tests")]

namespace USharpShared
{
    public class ApplicationLanguage
    {
        public readonly CultureInfo cultureInfo;

        internal ApplicationLanguage(CultureInfo cultureInfo)
        {
            this.cultureInfo = cultureInfo;
        }
    }

    public static class SharedGlobal
    {
        internal static readonly string ApplicationName = (Assembly.GetEntryAssembly() ?? typeof(SharedGlobal).Assembly).GetName().Name;

        /// <summary>
        /// Per-user folder of the application's settings and log (on Linux under
        /// $XDG_CONFIG_HOME, by default ~/.config).
        /// </summary>
        internal static readonly string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ApplicationName);

        public static readonly AppSettingsManager SettingsManager = new AppSettingsManager(Path.Combine(DataFolder, "settings.xml"));

        /// <summary>
        /// The language of the user interface: the UI culture of the process, made specific
        /// (it becomes it-IT); the invariant culture (LANG=C) counts as en-US, because file names
        /// such as the letter templates are built from the culture name.
        /// </summary>
        public static ApplicationLanguage getApplicationLanguage()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            if (culture.Name.Length == 0)
            {
                culture = new CultureInfo("en-US");
            }
            else if (culture.IsNeutralCulture)
            {
                culture = CultureInfo.CreateSpecificCulture(culture.Name);
            }
            return new ApplicationLanguage(culture);
        }
    }
}
