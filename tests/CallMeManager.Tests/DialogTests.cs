/*
 * Drives the main window's dialogs through their own code in the same process. Each test builds
 * its inputs (an XML file, channel lists, a licence), shows a form, sets controls found by name or
 * by translated caption, clicks buttons, and asserts on the form's public results and on the app
 * settings. Modal dialogs opened from inside a click are handled by WhenShown, a timer that polls
 * the open forms on the UI thread while the modal loop runs. Tests that need the cloud call LogIn
 * first. Dispose stops the server LogIn started and deletes the per-test directory. Test
 * parallelization is disabled for the whole assembly because the tests share static state: app
 * settings, the logged-in HTTP client and Application.OpenForms.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using BelbedexCloud;
using CallMeManager;
using CallMeManager.Utils;
using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using FendaTia.XMLElements;
using USharpShared;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The dialogs of the main window, driven through their own code with data made here; the cloud
/// jobs against the stand-in started in-process on a free loopback port.
/// </summary>
public class DialogTests : IDisposable
{
    /// <summary>
    /// Set only by LogIn. It stays null for tests that never touch the cloud, so Dispose stops it
    /// with the null-conditional operator.
    /// </summary>
    CloudServer server;
    /// <summary>
    /// Path of this test's copy of seed.json, which is handed to the server.
    /// </summary>
    string dataFile;
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own directory and the
    /// files written by different tests never collide.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "cmm-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Runs before every test. English texts are loaded so that T.getText returns the exact strings
    /// the tests compare against captions, labels and CSV headers.
    /// </summary>
    public DialogTests()
    {
        Directory.CreateDirectory(dir);
        Texts.LoadEnglish();
    }

    public void Dispose()
    {
        // Stops the server only if LogIn started one. The directory is then deleted recursively,
        // together with everything the test wrote into it.
        server?.Stop();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Blocks until the task ends. GetAwaiter().GetResult() rethrows a failure as its own exception
    /// instead of wrapping it in an AggregateException.
    /// </summary>
    static T Run<T>(Task<T> task) => task.GetAwaiter().GetResult();

    /// <summary>
    /// A fresh stand-in holding the seed account, logged in.
    /// </summary>
    JSONAdministrator LogIn()
    {
        // A fixed file name is enough because dir is already unique per test. File.Copy throws if
        // the target exists, so LogIn can run only once per test.
        dataFile = Path.Combine(dir, "cloud.json");
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json"), dataFile);
        server = new CloudServer();
        // Port 0 lets the server choose a free port, which is then read back through server.Port.
        server.Start(0, dataFile);
        // Points the app's cloud address setting at the local server before the client base is
        // configured and the login is sent.
        SharedGlobal.SettingsManager.SetAppSetting("cloudAddress", "http://127.0.0.1:" + server.Port + "/");
        BelbedexHttpClient.setBelbedexHttpClientBase(new[] { "eu.cloud.example", "cn.cloud.example" }, 0, "");
        // The login must return 200, because the profile request below uses the session it opens.
        Assert.Equal(HttpStatusCode.OK, Run(BelbedexCloudAuth.UserLogin("installer@example.com", "Installer-2024")));
        return Run(BelbedexCloudAuth.GetUserProfile());
    }

    /// <summary>
    /// Depth-first walk that yields every descendant control, each one before its own children. The
    /// starting control itself is not included.
    /// </summary>
    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    /// <summary>
    /// Single throws when the name matches no control or more than one, so a renamed or duplicated
    /// control fails the test at once.
    /// </summary>
    static T Find<T>(Control c, string name) where T : Control => All(c).OfType<T>().Single(x => x.Name == name);

    /// <summary>
    /// Matches on the visible caption in the loaded language. This is used for dialogs whose
    /// buttons are looked up by text rather than by name.
    /// </summary>
    static Button Button(Control c, string textKey) => All(c).OfType<Button>().Single(b => b.Text == T.getText(textKey));

    /// <summary>
    /// Acts once on the next form shown that matches (e.g. a modal dialog the code under test opens).
    /// </summary>
    static void WhenShown(Func<Form, bool> match, Action<Form> act)
    {
        // A WinForms timer ticks on the UI thread and keeps ticking inside a modal ShowDialog
        // loop. That lets the callback act on the dialog while the test's own call is still
        // blocked.
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // Picks the most recently opened matching form. Invisible forms are skipped so that a
            // form not yet shown, or already hidden, is not acted on.
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
            if (form == null) return;
            // The timer is stopped and disposed before act runs. The action then fires only once,
            // even if act opens another modal loop in which the timer would tick again.
            timer.Stop();
            timer.Dispose();
            act(form);
        };
        timer.Start();
    }

    /// <summary>
    /// Rebuilds a message box's text by joining the text of all its labels with spaces.
    /// </summary>
    static string MessageText(Form box) => string.Join(" ", All(box).OfType<Label>().Select(l => l.Text));

    /// <summary>
    /// Shows the form modelessly and pumps messages once. Load handlers and layout have then run
    /// before the test reads or sets any control.
    /// </summary>
    static T Shown<T>(T form) where T : Form
    {
        form.Show();
        Application.DoEvents();
        return form;
    }

    [Fact]
    public void ChooseSiteGivesTheKindChosenOrCancel()
    {
        // The three site kinds must be distinct from each other and from Cancel. Otherwise the
        // returned result could not show which button was clicked.
        Assert.Equal(3, new[] { FormChooseSite.SITE_2VOICE, FormChooseSite.SITE_IPERVOICE, FormChooseSite.SITE_2VOICE_EXT }.Distinct().Count(r => r != DialogResult.Cancel));
        foreach (var choice in new[] { ("STR_SITE_2VOICE_EXT", FormChooseSite.SITE_2VOICE_EXT), ("STR_SITE_IPERVOICE", FormChooseSite.SITE_IPERVOICE), ("STR_CANCEL", DialogResult.Cancel) })
        {
            using (var dialog = new FormChooseSite())
            {
                // Registered before ShowDialog, which blocks. The timer clicks the button by its
                // translated caption, and the value ShowDialog returns is then compared.
                WhenShown(f => f == dialog, f => Button(f, choice.Item1).PerformClick());
                Assert.Equal(choice.Item2, dialog.ShowDialog());
            }
        }
    }

    [Fact]
    public void LoadApartmentsReadsTheFileOfTheDeviceTypeAndReturnsThePicked_AWrongTypeIsReported()
    {
        // A model 1083/13 file in the other configurator's format with two users. The test expects
        // them listed as apartments 5 and 6 with their names.
        string file = Path.Combine(dir, "sinthesi.xml");
        File.WriteAllText(file, "<config devicemodel=\"1083/13\"><users><user><username>ROSSI</username><logiccode>101</logiccode><physiccode>1005</physiccode></user>" +
            "<user><username>BIANCHI</username><logiccode>102</logiccode><physiccode>1006</physiccode></user></users></config>");
        using (var dialog = Shown(new FormLoadApartments()))
        {
            // The device type is left as the dialog opens it, and with it the file is expected to
            // load.
            Find<TextBox>(dialog, "textBoxFile").Text = file;
            List<string> listed = null;
            // The apartments list opens modally from the Load click. The action records the rows
            // shown, unticks the first and confirms, so only the second apartment should come
            // back.
            WhenShown(f => f is FormApartmentsList, list =>
            {
                var items = Find<ListView>(list, "listViewApartments").Items.Cast<ListViewItem>().ToList();
                listed = items.Select(i => i.SubItems[1].Text + " " + i.SubItems[2].Text).ToList();
                items[0].Checked = false;
                Find<Button>(list, "buttonOk").PerformClick();
            });
            // Returns only after the list dialog has closed, because that dialog is shown modally
            // from inside this click.
            Find<Button>(dialog, "buttonLoad").PerformClick();
            Assert.Equal(new[] { "5 ROSSI", "6 BIANCHI" }, listed);
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            // selectedApts holds only the ticked rows.
            Assert.Equal("6 BIANCHI", string.Join(",", dialog.selectedApts.Select(a => a.aptNumber + " " + a.aptName)));
        }
        using (var dialog = Shown(new FormLoadApartments()))
        {
            Find<TextBox>(dialog, "textBoxFile").Text = file;
            // A device type other than the file's own model makes the file invalid for this load.
            Find<ComboBox>(dialog, "comboBoxDeviceType").SelectedItem = "1083/15";
            string message = null;
            // The error box is found by its translated title. Its text is kept, then the box is
            // closed.
            WhenShown(f => f.Text == T.getText("STR_ERROR"), box => { message = MessageText(box); box.Close(); });
            Find<Button>(dialog, "buttonLoad").PerformClick();
            Assert.Equal(T.getText("STR_INVALID_CONFIGURATION_FILE"), message);
            // When the load fails, selectedApts stays null.
            Assert.Null(dialog.selectedApts);
        }
    }

    /// <summary>
    /// One letter per name, all on device D1. The first JSONChannel argument and the last
    /// ChannelPrintInfo argument both count from 1; the remaining channel fields are empty or "0".
    /// </summary>
    static List<ChannelPrintInfo> Letters(params string[] names) =>
        names.Select((n, i) => new ChannelPrintInfo(new JSONChannel(i + 1, n, "", "0", "0"), new JSONDevice { device_uid = "D1" }, i + 1)).ToList();

    [Fact]
    public void TwoVoicePrintGivesAllOrTheTickedApartments_AndKeepsTheSingleFileChoice()
    {
        var letters = Letters("Rossi", "Bianchi", "Verdi");
        using (var dialog = Shown(new TwoVoicePrint(letters)))
        {
            // With the default choice the dialog returns the very list it was given.
            Find<Button>(dialog, "printButton").PerformClick();
            Assert.Equal(letters, dialog.selectedChannelsInfo);
        }
        using (var dialog = Shown(new TwoVoicePrint(letters)))
        {
            // Switches to ticked apartments, ticks only the second row and asks for a single file.
            Find<RadioButton>(dialog, "radioButtonSelectApartments").Checked = true;
            Find<ListView>(dialog, "listViewApartments").Items[1].Checked = true;
            Find<CheckBox>(dialog, "checkBoxPrintSingleFile").Checked = true;
            Find<Button>(dialog, "printButton").PerformClick();
            Assert.Equal("Bianchi", dialog.selectedChannelsInfo.Single().jChannel.channel_name);
            // The default of false in this read shows that printing stored the single-file choice
            // as true.
            Assert.True(SharedGlobal.SettingsManager.GetAppSetting("printAllLettersInASingleFile", false));
        }
        using (var dialog = Shown(new TwoVoicePrint(letters)))
        {
            // A new dialog starts from the stored choice. Unticking it and then cancelling leaves
            // the setting true, so only printing saves it.
            Assert.True(Find<CheckBox>(dialog, "checkBoxPrintSingleFile").Checked);
            Find<CheckBox>(dialog, "checkBoxPrintSingleFile").Checked = false;
            Find<Button>(dialog, "cancelButton").PerformClick();
            Assert.True(SharedGlobal.SettingsManager.GetAppSetting("printAllLettersInASingleFile", false));
        }
    }

    [Fact]
    public void IpvPrintShowsTheFloorOf2VoiceExtendedAndGivesTheTickedApartments()
    {
        var letters = Letters("Rossi", "Bianchi");
        using (var dialog = Shown(new IpvPrint(letters, FormBrowseIpv.BelbedexSystemType.TWOVOICE_XML)))
        {
            var list = Find<ListView>(dialog, "listViewApartments");
            // For a 2Voice XML system each row has three columns. The IPERCOM case below has two.
            Assert.Equal(new[] { "1 1 Rossi", "2 2 Bianchi" }, list.Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text))));
            Find<RadioButton>(dialog, "radioButtonSelectApartments").Checked = true;
            // Print stays disabled in ticked-apartments mode until a row is ticked.
            Assert.False(Find<Button>(dialog, "printButton").Enabled);
            list.Items[0].Checked = true;
            Find<CheckBox>(dialog, "checkBoxPrintSingleFile").Checked = false;
            Find<Button>(dialog, "printButton").PerformClick();
            Assert.Equal(new[] { letters[0] }, dialog.selectedChannelsInfo);
            // The default of true in this read shows that printing stored false.
            Assert.False(SharedGlobal.SettingsManager.GetAppSetting("printAllLettersInASingleFile", true));
        }
        using (var dialog = Shown(new IpvPrint(letters, FormBrowseIpv.BelbedexSystemType.IPERCOM)))
        {
            Assert.Equal(2, Find<ListView>(dialog, "listViewApartments").Columns.Count);
            Find<Button>(dialog, "printButton").PerformClick();
            // Printing with the default choice returns every letter.
            Assert.Equal(letters, dialog.selectedChannelsInfo);
        }
    }

    [Fact]
    public void AssignLicencesOffersTheOperationsChannels_AndTheCsvHasEveryColumn()
    {
        // Two channels of one device, the second with no name. Their topologies contain
        // semicolons, which is the CSV separator, so the quoting below matters.
        JSONChannel a = new JSONChannel(1, "Rossi", "", "1", "0") { topology = "B1;A1" }, b = new JSONChannel(2, null, "", "1", "0") { topology = "B1;A2" };
        var device = new JSONDevice { device_uid = "IPC1" };
        // Each call opens a fresh dialog on the same lists. The third list holds b alone, and b
        // alone is what the remove operation returns below.
        Func<IpvFormAssignLicenses> open = () => Shown(new IpvFormAssignLicenses(device, new List<JSONChannel> { a, b }, new List<JSONChannel>(), new List<JSONChannel> { b }, new List<JSONChannel> { a, b }, "Via Po"));
        using (var dialog = open())
        {
            Assert.Equal(2, Find<ListView>(dialog, "listViewApartments").Items.Count);
            Assert.False(Find<Button>(dialog, "runButton").Enabled); // the licence pool is empty
            // Removing needs no licences, so the run button works here. The dialog closes with OK
            // and reports the operation and the channels it applies to.
            Find<RadioButton>(dialog, "radioButtonRemove").Checked = true;
            Find<Button>(dialog, "runButton").PerformClick();
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            Assert.Equal(IpvFormAssignLicenses.OPERATION_REMOVE, dialog.selectedOP);
            Assert.Equal(new[] { b }, dialog.selectedChannels);
        }
        using (var dialog = open())
        {
            string csv = Path.Combine(dir, "licences.csv");
            // A file already exists at the target, so saving has to pass through the overwrite
            // question.
            File.WriteAllText(csv, new string('x', 2000));
            // Mono's save dialog, then its overwrite question
            WhenShown(f => f.Text == "Save As", save =>
            {
                // The save dialog's file-name box is a combo box whose proposed name begins with
                // the prefix and the site address. It is replaced by the full path of the test's
                // file.
                All(save).OfType<ComboBox>().Single(c => c.Text.StartsWith("Licenses-Via Po-")).Text = csv;
                // The overwrite question opens modally from the Save click, so its handler is
                // registered first and confirms with OK.
                WhenShown(f => f.Text == "Save", ask => All(ask).OfType<Button>().First(x => x.Text == "OK").PerformClick());
                All(save).OfType<Button>().Single(x => x.Text == "Save").PerformClick();
            });
            // Returns once the save dialog has closed and the CSV has been written.
            Find<Button>(dialog, "buttonCSV").PerformClick();
            // Expected rows are a header of translated column names joined by semicolons, then one
            // row per channel. Topologies are quoted because they contain the separator, the
            // nameless channel gives an empty field, and a channel without a licence shows No with
            // dashes in the last five columns.
            Assert.Equal(new[] {
                string.Join(";", new[] { "STR_TOPOLOGIC", "STR_APARTMENT", "STR_LICENSE_ASSIGNED_CSV", "STR_LICENSE_TYPE", "STR_LICENSE_STATUS", "STR_LICENSE_ASSIGNMENT_DATE", "STR_LICENSE_EXPIRY_DATE", "STR_DAYS_TO_EXPIRATION" }.Select(k => T.getText(k))),
                "\"B1;A1\";Rossi;" + T.getText("STR_NO") + ";---;---;---;---;---", "\"B1;A2\";;" + T.getText("STR_NO") + ";---;---;---;---;---" }, File.ReadAllLines(csv));
        }
    }

    [Fact]
    public void LicenseInfoShowsTheApartmentsLicenceOrThatItHasNone()
    {
        // The expiry is set ten days from now, so the dialog should show 10 days to expiration.
        var license = new JSONLicense { LIC_STATUS = "ASSIGNED", LIC_TYPE_NAME = "Avatar 1 year", LIC_ASSIGNMENT_DATE = "2024-01-10", LIC_EXPIRATION_DATE = DateTime.Now.AddDays(10).ToString("yyyy-MM-ddTHH:mm:ss") };
        using (var dialog = new FormShowLicenseInfo(license))
        {
            // Labels are joined with "|" in control order. Contains then checks that type, status
            // caption and status are adjacent, and EndsWith checks that the day count comes last.
            string text = string.Join("|", All(dialog).OfType<Label>().Select(l => l.Text));
            Assert.Contains("Avatar 1 year|" + T.getText("STR_LICENSE_STATUS") + "|ASSIGNED|", text);
            Assert.EndsWith(T.getText("STR_DAYS_TO_EXPIRATION") + "|10", text);
        }
        // A null licence is accepted and shows the no-licence text instead.
        using (var dialog = new FormShowLicenseInfo(null))
        {
            Assert.Contains(T.getText("STR_NO_LICENSE_ASSIGNED"), All(dialog).OfType<Label>().Select(l => l.Text));
        }
    }

    [Fact]
    public void PrivacyStatementsAreReadFromTheCloudAndAnsweredInOrder()
    {
        LogIn();
        List<Dictionary<string, string>> statements;
        // True here because the seeded account has statements not yet answered. The statements are
        // returned as dictionaries of string fields.
        Assert.True(FormGpdr.checkForGpdrUpdates(out statements, null));
        Assert.Equal(new[] { "Privacy policy", "Marketing" }, statements.Select(s => s["title"]));
        using (var dialog = Shown(new FormGpdr(statements, "en", false)))
        {
            // OK stays disabled until every statement has an answer.
            Assert.False(Find<Button>(dialog, "buttonOk").Enabled);
            var radios = All(dialog).OfType<RadioButton>().ToList();
            // The radios come in pairs, one pair per statement. Index 0 accepts the first
            // statement and index 3 declines the second, as the applied list below shows.
            radios[0].Checked = true;
            radios[3].Checked = true;
            Find<Button>(dialog, "buttonOk").PerformClick();
            // Each entry reads answer/mandatory. The first statement is accepted (1) and
            // mandatory, the second declined (-1) and optional.
            Assert.Equal(new[] { "1/1", "-1/0" }, dialog.StmAppliedList.Select(a => a.is_applyed + "/" + a.Mandatory));
            // The answers are sent the way the app sends them, tagged with the client's origin.
            var update = new JSONGPDR_Update { origin = BelbedexHttpClient.getBelbedexHttpClientOrigin(), stm_list = dialog.StmAppliedList };
            Assert.Equal(HttpStatusCode.OK, Run(BelbedexCloudGpdr.UpdateGpdrStatus(update)).StatusCode);
        }
        // After the update nothing is pending, and the statements read back carry the stored
        // answers.
        Assert.False(FormGpdr.checkForGpdrUpdates(out statements, null));
        Assert.Equal(new[] { "1", "-1" }, statements.Select(s => s["is_applyed"]));
    }

    [Fact]
    public void UserProfileIsSavedInTheCloud()
    {
        JSONAdministrator user = LogIn();
        // Opened on the logged-in profile. Only the surname and the language are changed.
        using (var dialog = Shown(new FormUserProfile(user, true, null, true)))
        {
            Find<TextBox>(dialog, "textBoxSurname").Text = "Rossi";
            Find<ComboBox>(dialog, "comboBoxLanguage").SelectedItem = "it";
            Find<Button>(dialog, "buttonSave").PerformClick();
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            // getUserData returns the edited profile. The first name still comes from the seed
            // account.
            Assert.Equal("Ivo Rossi it", dialog.getUserData().name + " " + dialog.getUserData().surname + " " + dialog.getUserData().language);
        }
        JSONAdministrator stored = Run(BelbedexCloudAuth.GetUserProfile());
        // Reading the profile again from the cloud shows the save went through, with the email
        // unchanged.
        Assert.Equal("installer@example.com Rossi it", stored.email + " " + stored.surname + " " + stored.language);
    }

    [Fact]
    public void ChangePasswordNeedsTheCurrentOneAndTheNewOneTwiceAlike()
    {
        // The dialog receives the current password to check against.
        using (var dialog = Shown(new FormChangePassword("old-Pw1")))
        {
            // Fills all three boxes and clicks OK, as a user retrying would.
            Action<string, string, string> submit = (current, pw, confirm) =>
            {
                Find<TextBox>(dialog, "textBoxCurrent").Text = current;
                Find<TextBox>(dialog, "textBoxNew").Text = pw;
                Find<TextBox>(dialog, "textBoxConfirm").Text = confirm;
                Find<Button>(dialog, "buttonOk").PerformClick();
            };
            submit("wrong", "new-Pw2", "new-Pw2");
            Assert.Equal(T.getText("STR_WRONG_CURRENT_PASSWORD"), Find<Label>(dialog, "labelError").Text);
            submit("old-Pw1", "new-Pw2", "new-Pw3");
            Assert.Equal(T.getText("STR_PASSWORDS_DO_NOT_MATCH"), Find<Label>(dialog, "labelError").Text);
            // Failed attempts leave NewPassword null and no OK result. The error label names the
            // check that failed.
            Assert.Null(dialog.NewPassword);
            Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
            submit("old-Pw1", "new-Pw2", "new-Pw2");
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            // Only a correct current password with two equal new ones closes the dialog with OK
            // and exposes the new password.
            Assert.Equal("new-Pw2", dialog.NewPassword);
        }
    }

    [Fact]
    public void SiteAndInstallerHandOversGoToTheCloudAndArePulledBack_ARefusalIsShown()
    {
        JSONAdministrator user = LogIn();
        // Sets up sharing for one site UID and address. getInstance is read only after Create has
        // finished.
        BelbedexCloudShare.Create(user, "IPC-T1", "Via Po 1").GetAwaiter().GetResult();
        BelbedexCloudShare share = BelbedexCloudShare.getInstance();
        // Shows a hand-over form and returns its result. For forms with an email box it first
        // checks that an invalid address disables Send; forms without one are passed null.
        Func<Form, string, DialogResult> send = (form, email) =>
        {
            using (Shown(form))
            {
                if (email != null)
                {
                    Find<TextBox>(form, "textBoxEmail").Text = "not an e-mail";
                    Assert.False(Find<Button>(form, "buttonSend").Enabled);
                    Find<TextBox>(form, "textBoxEmail").Text = email;
                }
                Find<Button>(form, "buttonSend").PerformClick();
                return form.DialogResult;
            }
        };
        // Each hand-over and its cancellation is checked against the status the cloud reports
        // next: in transfer to the proposed owner, then no owner. The installer hand-over follows
        // the same pattern.
        Assert.Equal(DialogResult.OK, send(share.ShowTransferForm(), "new.owner@example.com"));
        Assert.Equal("IN_TRANSFER new.owner@example.com", share.CanSiteBetransferred().status + " " + share.CanSiteBetransferred().proposedOwner);
        Assert.Equal(DialogResult.OK, send(share.ShowCancelSharingForm(), null));
        Assert.Equal(BelbedexCloudShare.TransferStatus.eTransferStatus.NO_OWNER, share.CanSiteBetransferred().status);
        Assert.Equal(DialogResult.OK, send(share.ShowTransferInstallerForm(new List<string> { "CallMeManagerIPV-1" }), "fitter@example.com"));
        Assert.Equal("IN_TRANSFER fitter@example.com", share.CanInstallerMakeChangesEx("IPC-T1").status + " " + share.CanInstallerMakeChangesEx("IPC-T1").proposedInstaller);
        Assert.Equal(DialogResult.OK, send(share.ShowCancelInstallerTransferForm(), null));
        Assert.Equal(BelbedexCloudShare.InstallerTransferStatus.eInstallerTransferStatus.NONE, share.CanInstallerMakeChangesEx("IPC-T1").status);

        // After the share is pointed at a site UID the account does not own, the next transfer is
        // refused, and the error box shows the unknown-site text.
        share.SetQuanoRenComUID("IPC-NOT-MINE", "Elsewhere", null).GetAwaiter().GetResult();
        string message = null;
        WhenShown(f => f.Text == T.getText("STR_ERROR"), box => { message = MessageText(box); box.Close(); });
        // The refusal keeps the form from closing with OK.
        Assert.NotEqual(DialogResult.OK, send(share.ShowTransferForm(), "new.owner@example.com"));
        Assert.Equal(T.getText("STR_RESULTCODE_UNKNOWNSITE"), message);
    }

    [Fact]
    public void DiagnosticsGatherTheSitesDevicesChannelsAndCalls()
    {
        LogIn();
        // Empty UIDs make this a plain site. AddSite fills site_id, which is used below.
        var site = new JSONSite { name = "Via Diag 1", description = "d", ipercom_uid = "", system_id = "" };
        Assert.True(Run(BelbedexCloudApis.AddSite(site)).isSuccess());
        Assert.True(Run(BelbedexCloudDevice.addNewDevice(site, new JSONDevice { device_uid = "2V1083A001", device_model = "1083/83", device_name = "Gate" })).isSuccess());
        DiagnosticInfo.GetInstance().addSite(site, 1);
        DiagnosticInfo.GetInstance().ShowDebugForm(site.site_id);
        // The debug form is the most recently opened form. It is closed in finally so that a
        // failed assertion does not leave it open for later tests.
        Form form = Application.OpenForms.Cast<Form>().Last();
        try
        {
            Assert.Equal(new[] { "2V1083A001" }, Find<ListView>(form, "listViewDevices").Items.Cast<ListViewItem>().Select(i => i.Text));
            var channels = Find<ListView>(form, "listViewChannels").Items.Cast<ListViewItem>().ToList();
            // The channel names and users are those seed.json holds for this device UID; the third
            // channel has no name.
            Assert.Equal(new[] { "Rossi", "Bianchi", "" }, channels.Select(i => i.SubItems[2].Text));
            Assert.Equal("mario.rossi@example.com *, anna.rossi@example.com", channels[0].SubItems[5].Text);
            var calls = Find<ListView>(form, "listViewCalls").Items.Cast<ListViewItem>().ToList();
            // Five cloud calls were logged while gathering, all with status 200. The first is the
            // request for the site's devices.
            Assert.Equal(5, calls.Count);
            Assert.All(calls, c => Assert.Equal("200", c.SubItems[3].Text));
            Assert.Contains("get_site_devices/" + site.site_id, calls[0].SubItems[2].Text);
        }
        finally
        {
            form.Close();
        }
    }

    [Fact]
    public void EasterEggRainsCharactersAndAClickClosesIt()
    {
        var form = new EEForm();
        form.Show();
        Control rain = Find<Control>(form, "wordRain");
        var watch = Stopwatch.StartNew();
        // Pumps messages for 1.5 s so the form's animation has time to draw characters.
        while (watch.ElapsedMilliseconds < 1500)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        using (var bitmap = new Bitmap(rain.Width, rain.Height))
        {
            rain.DrawToBitmap(bitmap, new Rectangle(0, 0, rain.Width, rain.Height));
            bool green = false;
            // Samples every second pixel in both directions and stops at the first whose green
            // component is above 120.
            for (int x = 0; x < bitmap.Width && !green; x += 2)
                for (int y = 0; y < bitmap.Height && !green; y += 2)
                    green = bitmap.GetPixel(x, y).G > 120;
            Assert.True(green);
        }
        // OnClick is protected, so it is invoked through reflection to raise Click as a real click
        // would. The form is expected to dispose itself.
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rain, new object[] { EventArgs.Empty });
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void CustomNamesAreKeptPerSiteAndRoundTripThroughXml()
    {
        // Resets the shared manager for a version string. With this one customizations are
        // supported; with the one used below they are not.
        CMMCustomDataManager.CreateOrReset("3.3.9");
        CMMCustomDataManager m = CMMCustomDataManager.getInstance();
        Assert.True(m.SiteSupportsCustomizations);
        // Names are kept only for a site that was added first. The name given for site 8 is
        // dropped, and its XML is empty.
        m.AddCustomization("7", "");
        m.setCustomNameForTopologic("7", "B1;S1;A12", "Rossi & Figli");
        m.setCustomNameForTopologic("7", "B1;S1;A13", "Bianchi \"2\"");
        m.setCustomNameForTopologic("8", "x", "ignored for an unknown site");
        // The XML has to carry the ampersand and the double quotes escaped so that they read back
        // unchanged.
        string xml = m.getXML("7");
        Assert.Equal("", m.getXML("8"));
        CMMCustomDataManager.CreateOrReset("3.4.0");
        Assert.False(CMMCustomDataManager.getInstance().SiteSupportsCustomizations);
        // Even with customizations unsupported, AddCustomization loads names from the XML, so they
        // read back.
        CMMCustomDataManager.getInstance().AddCustomization("7", xml);
        Assert.Equal("Rossi & Figli", CMMCustomDataManager.getInstance().getCustomNameForTopologic("7", "B1;S1;A12"));
        Assert.Equal("Bianchi \"2\"", CMMCustomDataManager.getInstance().getCustomNameForTopologic("7", "B1;S1;A13"));
        // An unknown topology gives an empty string, not null.
        Assert.Equal("", CMMCustomDataManager.getInstance().getCustomNameForTopologic("7", "B1;S1;A14"));
    }

    [Fact]
    public void TreeSorterPutsChannelsFirstByApartmentOrChannelNumber()
    {
        // A minimal 2Voice site in memory: one stair and two apartments, each apartment holding a
        // channel. The tree node's Tag is that channel.
        var doc = new XmlIpvDocument();
        XmlSite site = (XmlSite)doc.CreateElement(XmlGlobals.NODE_SITE);
        site.SetAttribute(XmlGlobals.ATTR_SYSTEM, XmlGlobals.VALUE_2VOICE);
        doc.appendSite(site);
        Func<string, TreeNode> channelAt = address =>
        {
            var apt = doc.CreateElement(XmlGlobals.NODE_APT);
            apt.SetAttribute(XmlGlobals.ATTR_ADDRESS, address);
            site.AppendChild(apt);
            return new TreeNode("apt " + address) { Tag = apt.AppendChild(doc.CreateElement(XmlGlobals.NODE_CHANNEL)) };
        };
        var nodes = new[] { new TreeNode("a stair") { Tag = site.AppendChild(doc.CreateElement(XmlGlobals.NODE_STAIR)) }, channelAt("12"), channelAt("3") };
        var sorter = new TreeViewNodeSorter();
        // Channel nodes sort ahead of the stair. On a 2Voice site they are ordered by apartment
        // address as a number, so 3 comes before 12.
        Array.Sort(nodes, sorter.Compare);
        Assert.Equal(new[] { "apt 3", "apt 12", "a stair" }, nodes.Select(n => n.Text));

        // On an IPERCOM site the apartment code is compared instead. A10 sorts before B02, which
        // reverses the order even though the addresses are unchanged.
        site.SetAttribute(XmlGlobals.ATTR_SYSTEM, XmlGlobals.VALUE_IPERCOM);
        ((XmlElement)((XmlNode)nodes[0].Tag).ParentNode).SetAttribute(XmlGlobals.ATTR_CODE, "B02");
        ((XmlElement)((XmlNode)nodes[1].Tag).ParentNode).SetAttribute(XmlGlobals.ATTR_CODE, "A10");
        Array.Sort(nodes, sorter.Compare);
        Assert.Equal(new[] { "apt 12", "apt 3", "a stair" }, nodes.Select(n => n.Text));

        // Cloud channels sort by channel number, so 2 comes before 10.
        var cloud = new[] { new TreeNode("x") { Tag = new JSONChannel(10, "", "", "0", "0") }, new TreeNode("y") { Tag = new JSONChannel(2, "", "", "0", "0") } };
        Array.Sort(cloud, sorter.Compare);
        Assert.Equal(new[] { "y", "x" }, cloud.Select(n => n.Text));
        // Nodes without tags fall back to comparing their text, so b sorts after a.
        Assert.True(sorter.Compare(new TreeNode("b"), new TreeNode("a")) > 0);
    }
}
