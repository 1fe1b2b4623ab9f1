/*
 * Shows a login dialog prefilled from the saved settings and, on login, runs loginWorker under a
 * wait window with the trimmed user name and the password. loginWorker points the cloud client at
 * the host pair for the run level and region, logs in, and checks that the profile can be read.
 * Only an OK status stores the credentials in the static properties and settings and closes the
 * dialog with OK. A failure or exception shows an error and leaves the dialog open for another
 * try.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using BelbedexCustomControlsLib;
using FendaTia.BelbedexHttp;
using USharpShared;

namespace CallMeManager
{
    /// <summary>
    /// Logs the user in to the cloud of the run level and region the settings name. User name and
    /// password are kept for the next start (the password encrypted, as the change-password
    /// button stores it); the credentials of the last login are handed to ResidentsWorker.
    /// </summary>
    public class FormLogin : LocalizableForm
    {
        /// <summary>
        /// Cloud hosts of the run levels "release", "qac" and any other, each [EU, CN] as the
        /// setting cloudRegion picks; the setting cloudAddress points the client elsewhere.
        /// </summary>
        private static readonly string[][] CLOUDS =
        {
            new string[] { "www.cloud.vendor.example", "www.cloud.vendor-cn.example" },
            new string[] { "ucloud-preprod.vendor.example", "cloud-preprod.vendor-cn.example" },
            new string[] { "ucloud-dev.vendor.example", "ucloud-dev.vendor-cn.example" }
        };

        /// <summary>
        /// Static, so shared across every FormLogin. It stays null until the first successful
        /// login, because it is only set after an OK status.
        /// </summary>
        public static string LastUsedUserName { get; private set; }

        public static string LastUsedPassword { get; private set; }

        private readonly StyledTextBox1 textBoxUserName = new StyledTextBox1 { Dock = DockStyle.Fill };
        private readonly StyledTextBox1 textBoxPassword = new StyledTextBox1 { Dock = DockStyle.Fill, UseSystemPasswordChar = true };

        public FormLogin() : base(false, null, true)
        {
            StyledButton1 buttonLogin = new StyledButton1 { Text = T.getText("STR_LOGIN"), Dock = DockStyle.Fill };
            // Cancel closes through its DialogResult alone. Login has no DialogResult, so only its
            // click handler decides whether the dialog closes.
            StyledButton1 buttonCancel = new StyledButton1 { Text = T.getText("STR_CANCEL"), Dock = DockStyle.Fill, DialogResult = DialogResult.Cancel };
            buttonLogin.Click += buttonLogin_Click;

            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3, Padding = new Padding(12) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 65F));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
            layout.Controls.Add(new StyledLabel1 { Text = T.getText("STR_USER_NAME"), Anchor = AnchorStyles.Left, AutoSize = true }, 0, 0);
            layout.Controls.Add(textBoxUserName, 1, 0);
            layout.Controls.Add(new StyledLabel1 { Text = T.getText("STR_PASSWORD"), Anchor = AnchorStyles.Left, AutoSize = true }, 0, 1);
            layout.Controls.Add(textBoxPassword, 1, 1);
            layout.Controls.Add(buttonCancel, 0, 2);
            layout.Controls.Add(buttonLogin, 1, 2);
            Controls.Add(layout);

            Text = "CallMeManager - " + T.getText("STR_USER_LOGIN");
            Font = new Font("Dosis", 11F);
            // The height matches the layout: rows of 40 + 40 + 48 = 128 plus 12 px padding top and
            // bottom gives 152.
            ClientSize = new Size(460, 152);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            // Enter triggers the login click, and Escape triggers cancel.
            AcceptButton = buttonLogin;
            CancelButton = buttonCancel;

            textBoxUserName.Text = SharedGlobal.SettingsManager.GetAppSetting<string>("username", "");
            // The password comes back decrypted from the same encrypted setting that a successful
            // login writes.
            textBoxPassword.Text = SharedGlobal.SettingsManager.GetEncryptedAppSetting("password");
        }

        private void buttonLogin_Click(object sender, EventArgs e)
        {
            // Only the user name is trimmed; leading or trailing spaces in the password are sent
            // as typed.
            string userName = textBoxUserName.Text.Trim();
            string password = textBoxPassword.Text;
            try
            {
                // Any status other than OK counts as a failed login, including the Unauthorized
                // that loginWorker substitutes when the profile is null.
                if (HttpStatusCode.OK != (HttpStatusCode)WaitWindow.Show(loginWorker, T.getText("STR_CONNECTING"), true, userName, password))
                {
                    FFMessageBox.Show(this, T.getText("STR_LOGIN_FAILED"), T.getText("STR_USER_LOGIN"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Connection errors get the no-internet text, and every other exception gets the
                // cloud API error.
                FFMessageBox.Show(this, T.getText(ErrorHandler.isConnectionError(ex) ? "STR_NO_INTERNET_TEXT" : "STR_ERROR_API_CLOUD"), T.getText("STR_USER_LOGIN"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Nothing is saved until the login has succeeded, so a failed attempt keeps the
            // previous stored credentials.
            LastUsedUserName = userName;
            LastUsedPassword = password;
            SharedGlobal.SettingsManager.SetAppSetting("username", userName);
            SharedGlobal.SettingsManager.SetEncryptedAppSetting("password", password);
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Arguments: user name, password. The result is OK only when the login was accepted and
        /// the user's profile can be read with it.
        /// </summary>
        private void loginWorker(object sender, WaitWindowEventArgs e)
        {
            string runLevel = App.getRunLevel();
            // Maps the run level to a host pair: "release" gives row 0, "qac" gives row 1, and any
            // other value (for example "dev") gives row 2.
            string[] hosts = CLOUDS[runLevel == "release" ? 0 : (runLevel == "qac" ? 1 : 2)];
            BelbedexHttpClient.setBelbedexHttpClientBase(hosts, SharedGlobal.SettingsManager.GetAppSetting<int>("cloudRegion", 0), "");

            // GetAwaiter().GetResult() blocks until the login finishes and rethrows its exception
            // unwrapped, so the catch in buttonLogin_Click sees the original error.
            HttpStatusCode status = BelbedexCloudAuth.UserLogin((string)e.Arguments[0], (string)e.Arguments[1]).GetAwaiter().GetResult();
            // The profile is read only after an OK login. A null profile downgrades the result to
            // Unauthorized, which the caller reports as a failed login.
            if (status == HttpStatusCode.OK && BelbedexCloudAuth.GetUserProfile().GetAwaiter().GetResult() == null)
            {
                status = HttpStatusCode.Unauthorized;
            }
            e.Result = status;
        }
    }
}
