using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using USharpShared;

namespace CallMeManager
{
    /// <summary>
    /// The program: log in, choose a site of the account, work on it in the main window, then
    /// choose again; a window closed with Abort (the login is no longer valid) goes back to the
    /// login.
    /// </summary>
    public static class App
    {
        public static readonly Font FONT_ARIAL_16 = new Font("Arial", 16F);
        public static readonly Font FONT_DOSIS_16 = new Font("Dosis", 16F);

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ResidentsWorker.ResourceStringLoader.LoadTranslations();
            Texts.LoadEnglish();

            while (true)
            {
                using (FormLogin login = new FormLogin())
                {
                    if (login.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                }

                while (true)
                {
                    SiteInfo siteInfo;
                    using (FormSiteList siteList = new FormSiteList())
                    {
                        if (siteList.ShowDialog() != DialogResult.OK)
                        {
                            break;
                        }
                        siteInfo = siteList.SelectedSite;
                    }
                    using (FormBrowseIpv browse = new FormBrowseIpv(siteInfo))
                    {
                        if (browse.ShowDialog() == DialogResult.Abort)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// "release" for production, "qac" for pre-production, anything else for development.
        /// </summary>
        public static string getRunLevel()
        {
            return SharedGlobal.SettingsManager.GetAppSetting<string>("runLevel", "release");
        }

        /// <summary>
        /// Whether the avatar apartments and their licences are shown.
        /// </summary>
        public static bool isAvatarEnabled()
        {
            return SharedGlobal.SettingsManager.GetAppSetting<bool>("avatarEnabled", true);
        }

        /// <summary>
        /// True when the file exists and cannot be opened exclusively for writing.
        /// </summary>
        public static bool IsFileInUse(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
                return false;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return true;
            }
        }
    }
}
