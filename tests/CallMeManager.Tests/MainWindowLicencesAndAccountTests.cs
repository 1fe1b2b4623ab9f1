/*
 * Drives the FormBrowseIpv window end to end by calling its private handlers and workers through
 * reflection, against a CloudServer that the constructor starts on a temporary copy of seed.json
 * with two sites added. A WinForms timer polls every 50 ms for a newly opened modal form. A plain
 * message box has its label text recorded in boxes and is answered from answers, while any other
 * dialog is handed to the next action in dialogs. Each test therefore queues its answers and
 * dialog actions before calling the handler that opens them, and uses Pump to keep the message
 * loop running while asynchronous work finishes. Dispose closes the window, stops the server and
 * restores the cloud address setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelbedexCloud;
using BelbedexCustomControlsLib;
using CallMeManager;
using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using FendaTia.XMLElements;
using Newtonsoft.Json.Linq;
using PdfSharp.Pdf.IO;
using USharpShared;
using USharpShared.SharedUtils;
using Xunit;

/// <summary>
/// The main window's licences, letters, hand-over, account, errors and help through its handlers and workers,
/// against the cloud stand-in: classic site 1001 (2V1083A001: Rossi, Bianchi, unnamed) and Ipercom site 1002 in
/// cloud KXML (ROSSI, an avatar, and BIANCHI). Message boxes are answered; other dialogs go to the queued actions.
/// </summary>
public class MainWindowLicencesAndAccountTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder, so the CSV, PDFs and script written here never
    /// clash, and Dispose deletes the folder recursively.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "cmm13-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Field initialisers run before the constructor body, so oldCloud holds the setting from
    /// before the constructor overwrites it and Dispose can put it back.
    /// </summary>
    readonly string dataFile, oldCloud = SharedGlobal.SettingsManager.GetAppSetting("cloudAddress", "");
    readonly CloudServer server = new CloudServer();
    /// <summary>
    /// Holds the label text of every message box in the order shown; tests compare whole lists, so
    /// an unexpected extra box fails them.
    /// </summary>
    readonly List<string> boxes = new List<string>();
    /// <summary>
    /// Holds button texts to click; with none queued, or none matching, the timer clicks the form's
    /// first button.
    /// </summary>
    readonly Queue<string> answers = new Queue<string>();
    /// <summary>
    /// Actions for dialogs other than message boxes, consumed in the order those dialogs appear; an
    /// action may queue further actions for dialogs it opens itself.
    /// </summary>
    readonly Queue<Action<Form>> dialogs = new Queue<Action<Form>>();
    /// <summary>
    /// A form stays in seen while open, so a dialog still showing beneath a nested one (such as a
    /// save dialog) is not handled twice.
    /// </summary>
    readonly HashSet<Form> seen = new HashSet<Form>();
    /// <summary>
    /// A WinForms timer ticks on the UI thread, so it also fires inside the modal loops of
    /// ShowDialog and during Pump's DoEvents calls.
    /// </summary>
    readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
    FormBrowseIpv window;

    public MainWindowLicencesAndAccountTests()
    {
        Directory.CreateDirectory(dir);
        Texts.LoadEnglish();
        var data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
        // One apartment channel is flagged as an avatar and the other is not; the licence, letter
        // and icon tests rely on this split.
        string kxml = "<buildingStructure><site name='Via Roma 2' system='IPERCOM' ipercom_uid='123456789' system_id='4242' family='3.6.0' installer_config_blobs='CallMeManagerIPV-1'>" +
            "<block name='Block A' code='1'><stair name='Stair 1' code='11'><floor name='Floor 0'>" +
            "<apt name='Apt 1'><channel channel_number='1' name='ROSSI' mac='02:00:00:00:10:02' verified='1' uptk_type='1' is_avatar='1' topology='1.1.0.1'/></apt>" +
            "<apt name='Apt 2'><channel channel_number='2' name='BIANCHI' mac='02:00:00:00:10:03' verified='1' uptk_type='1' is_avatar='0' topology='1.1.0.2'/></apt>" +
            "</floor></stair></block></site></buildingStructure>";
        ((JArray)data["sites"]).Add(new JObject { ["site_id"] = 1001, ["owner"] = "installer@example.com", ["name"] = "Via Po 1", ["description"] = "classic" });
        ((JArray)data["sites"]).Add(new JObject { ["site_id"] = 1002, ["owner"] = "installer@example.com", ["name"] = "Via Roma 2", ["description"] = "ipercom",
            ["ipercom_uid"] = "123456789", ["kxml"] = StringCipher.ForkEncrypt(kxml, "<KXML_CIPHER_SEED>") });
        // Ties device 2V1083A001 to site 1001 so the classic site has a device to print letters
        // for; First throws if the seed lacks that device.
        data["devices"].First(d => (string)d["device_uid"] == "2V1083A001")["site_id"] = 1001;
        dataFile = Path.Combine(dir, "cloud.json");
        File.WriteAllText(dataFile, data.ToString());
        // Port 0 lets the server choose a free port, which is then read back from server.Port for
        // the cloud address.
        server.Start(0, dataFile);
        SharedGlobal.SettingsManager.SetAppSetting("cloudAddress", "http://127.0.0.1:" + server.Port + "/");
        BelbedexHttpClient.setBelbedexHttpClientBase(new[] { "eu.cloud.example", "cn.cloud.example" }, 0, "");
        // The session is logged in before any window opens; the constructor itself fails the test
        // if the login does not return OK.
        Assert.Equal(HttpStatusCode.OK, BelbedexCloudAuth.UserLogin("installer@example.com", "Installer-2024").GetAwaiter().GetResult());
        timer.Tick += (s, e) =>
        {
            // LastOrDefault picks the most recently opened modal form; wait windows are skipped
            // because the workers close them themselves.
            Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && x.Modal && !(x is WaitWindowGUI) && !seen.Contains(x));
            // A form of exactly type Form is treated as a message box and always handled; a
            // derived dialog is left unmarked until a test queues an action, so a later tick picks
            // it up.
            if (f == null || (f.GetType() != typeof(Form) && dialogs.Count == 0)) return;
            seen.Add(f);
            Action<Form> act = f.GetType() != typeof(Form) ? dialogs.Dequeue() : null;
            if (act != null) { f.BeginInvoke((MethodInvoker)(() => act(f))); return; } // out of Tick, which does not fire again while it runs
            // Labels are found depth first and joined with spaces, so a box with one label records
            // just that label's text.
            boxes.Add(string.Join(" ", All(f).OfType<Label>().Select(l => l.Text)));
            // No queued answer gives null, which matches no button and falls back to the first
            // one.
            string answer = answers.Count > 0 ? answers.Dequeue() : null;
            (All(f).OfType<Button>().FirstOrDefault(b => b.Text == answer) ?? All(f).OfType<Button>().First()).PerformClick();
        };
        timer.Start();
    }

    public void Dispose()
    {
        // The timer goes first so no tick touches forms during teardown.
        timer.Dispose();
        if (window != null && !window.IsDisposed) window.Close();
        window?.Dispose();
        server.Stop();
        SharedGlobal.SettingsManager.SetAppSetting("cloudAddress", oldCloud);
        // Also removes the xdg-open script and every file a test wrote.
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Yields each descendant depth first, with a parent before its own children.
    /// </summary>
    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    static T Find<T>(Control c, string name) where T : Control => All(c).OfType<T>().First(x => x.Name == name);

    /// <summary>
    /// Reads a private instance field of the window by name; an unknown name gives a null field and
    /// a NullReferenceException.
    /// </summary>
    T Get<T>(string name) => (T)typeof(FormBrowseIpv).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);

    object Call(string name, params object[] args)
    {
        MethodInfo m = typeof(FormBrowseIpv).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        // A two-parameter handler called with no arguments gets (null, EventArgs.Empty), so
        // Call("btnX_Click") suffices; unwrapping TargetInvocationException lets a test see the
        // handler's own exception.
        try { return m.Invoke(window, m.GetParameters().Length == 2 && args.Length == 0 ? new object[] { null, EventArgs.Empty } : args); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }

    /// <summary>Runs a window worker under its wait window, as the handlers do.</summary>
    object Work(string worker, params object[] args) => WaitWindow.Show((EventHandler<WaitWindowEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<WaitWindowEventArgs>), window,
        typeof(FormBrowseIpv).GetMethod(worker, BindingFlags.NonPublic | BindingFlags.Instance)), "", true, args);

    static void Pump(Func<bool> until)
    {
        // Pump does not fail on timeout; the assertion after it does, so a stalled condition costs
        // at most 30 seconds.
        var end = DateTime.Now.AddSeconds(30);
        do { Application.DoEvents(); Thread.Sleep(20); } while (!until() && DateTime.Now < end);
    }

    TreeView Tree => Get<TreeView>("treeViewSites");

    static IEnumerable<TreeNode> Nodes(TreeNodeCollection c) => c.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

    /// <summary>
    /// Searches depth first, so with duplicate texts the earliest node wins; no match throws.
    /// </summary>
    TreeNode Node(string text) => Nodes(Tree.Nodes).First(n => n.Text == text);

    void Open(int siteId)
    {
        // 1001 opens as a two-voice site, every other id as an IperVoice site.
        window = new FormBrowseIpv(new SiteInfo(siteId.ToString(), siteId == 1001 ? BelbedexCloudShare.eSiteType.TWOVOICE : BelbedexCloudShare.eSiteType.IPERVOICE));
        window.Show();
        // The tree is filled asynchronously; a root with children means the site has loaded.
        Pump(() => Tree.Nodes.Count > 0 && Tree.Nodes[0].Nodes.Count > 0);
    }

    void Select(TreeNode node)
    {
        Tree.SelectedNode = node;
        // AfterSelect is not raised by setting SelectedNode from code here, so the handler is
        // called directly as if clicked.
        Call("treeViewSites_AfterSelect", Tree, new TreeViewEventArgs(node, TreeViewAction.ByMouse));
        Application.DoEvents();
    }

    /// <summary>Answers Mono's save dialog with the file.</summary>
    static void SaveAs(Form save, string file)
    {
        // The file name goes into the visible editable combo box of the save dialog, then Save is
        // clicked.
        All(save).OfType<ComboBox>().First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
        All(save).OfType<Button>().First(b => b.Text == "Save").PerformClick();
    }

    [Fact]
    public void Licences_PoolIsEmpty_ScratchCodesRefused_NoneToAssignOrRemove_InfoAndCsv()
    {
        Open(1002);
        Select(Tree.Nodes[0]);
        Call("btnWrapperWallet_Click");
        // The wallet button switches to the licences tab, and with an empty pool the grid shows no
        // rows.
        Assert.Same(Get<TabPage>("tabPageIpvLicenses"), Get<TabControl>("tabControl").SelectedTab);
        Assert.Equal(0, Get<DataGridView>("dgvLicenses").Rows.Count);
        Get<TextBox>("txtScratchCode").Text = "ABCD-EFGH-1234";
        Call("btnValidateCode_Click");
        Call("btnUnlock_Click");
        // Validating and unlocking each refuse the code with one box of their own.
        Assert.Equal(new[] { "The scratch code is not valid.", "The scratch code is not valid." }, boxes);
        Call("btnBack_Click");
        Assert.Same(Get<TabPage>("tabPageWrapper"), Get<TabControl>("tabControl").SelectedTab);

        string csv = Path.Combine(dir, "licences.csv");
        Select(Node("Via Roma 2"));
        dialogs.Enqueue(f =>
        {
            // Only the avatar channel is listed, and Run stays disabled because nothing can be
            // assigned.
            Assert.Equal(new[] { "ROSSI" }, Find<ListView>(f, "listViewApartments").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
            Assert.False(Find<Button>(f, "runButton").Enabled);
            // The save action is queued before CSV is clicked, so it is waiting when the save
            // dialog opens.
            dialogs.Enqueue(save => SaveAs(save, csv));
            Find<Button>(f, "buttonCSV").PerformClick();
            Find<Button>(f, "cancelButton").PerformClick();
        });
        Call("btnLicenses_Click");
        Assert.Empty(dialogs);
        // The CSV is semicolon separated; the avatar's row carries the localized "no" as its
        // licence state.
        Assert.Contains(";ROSSI;" + T.getText("STR_NO") + ";", File.ReadAllText(csv));

        Select(Node("ROSSI"));
        string info = null;
        // The info dialog closes itself after its labels are captured, joined with "|".
        dialogs.Enqueue(f => { info = string.Join("|", All(f).OfType<Label>().Select(l => l.Text)); f.Close(); });
        Call("buttonLicenseInfo_Click");
        Assert.Contains(T.getText("STR_NO_LICENSE_ASSIGNED"), info);
        Call("btnUnAssignLicense_Click");
        Assert.Equal(T.getText("STR_UNASSIGN_IMPOSSIBLE"), boxes.Last());
        var channels = new List<JSONChannel> { ((XmlChannel)Tree.SelectedNode.Tag).toJSONElement() };
        var device = ((XmlChannel)Tree.SelectedNode.Tag).getXmlDevice().toJSONElement();
        // The worker returns a string array whose element 2 carries the error; with no licences in
        // the pool it reports the assign error.
        Assert.Equal(T.getText("STR_ERROR_ASSIGN_LICENSES"), ((string[])Work("assignBulkLicenseWorker", "", channels, device))[2]);
    }

    /// <summary>Prints from the program's folder (the templates' paths are relative), one file or one per letter.</summary>
    static void Printing(bool singleFile, Action print)
    {
        string cwd = Environment.CurrentDirectory;
        // The current setting is saved so the finally block can restore it after printing.
        bool single = SharedGlobal.SettingsManager.GetAppSetting("printAllLettersInASingleFile", false);
        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        SharedGlobal.SettingsManager.SetAppSetting("printAllLettersInASingleFile", singleFile);
        try { print(); }
        finally
        {
            Environment.CurrentDirectory = cwd;
            SharedGlobal.SettingsManager.SetAppSetting("printAllLettersInASingleFile", single);
        }
    }

    [Fact]
    public void Letters_OfA2VoiceStairAndOfAnXmlSite_GetTheirTokensAndGoToOneFile()
    {
        string stairLetters = Path.Combine(dir, "stair.pdf"), siteLetters = Path.Combine(dir, "site.pdf");
        Printing(true, () =>
        {
            Open(1001);
            // The site node's first child is a stair, as the cast to JSONStair below relies on.
            Select(Node("Via Po 1").Nodes[0]);
            dialogs.Enqueue(f => Find<Button>(f, "printButton").PerformClick());
            dialogs.Enqueue(save => SaveAs(save, stairLetters));
            Call("printButton_Click");
            // All three letters land in one file because single-file printing is on: one page per
            // letter.
            Assert.Equal(3, PdfReader.Open(stairLetters, PdfDocumentOpenMode.Import).PageCount);
            // Printing letters gives every channel of the stair's first device a sharing token.
            Assert.All(((JSONStair)Tree.SelectedNode.Tag).getDevices()[0].channels, c => Assert.NotNull(c.sharing_token));
            window.Close();

            Open(1002);
            Select(Node("Via Roma 2"));
            dialogs.Enqueue(f => Find<Button>(f, "printButton").PerformClick());
            dialogs.Enqueue(save => SaveAs(save, siteLetters));
            Call("printButton_Click");
        });
        Assert.Equal(1, PdfReader.Open(siteLetters, PdfDocumentOpenMode.Import).PageCount); // BIANCHI: ROSSI is an avatar without a licence
        // Each print run ends with one completion box.
        Assert.Equal(new[] { T.getText("STR_OPERATION_COMPLETED"), T.getText("STR_OPERATION_COMPLETED") }, boxes);
    }

    [Fact]
    public void OwnerAndInstaller_TransferAndCancel_AllowAndDenyAccess_ReplaceTheInstallerAndCancel()
    {
        Open(1002);
        Select(Node("Via Roma 2"));
        Func<string> owner = () => Get<Label>("labelSiteTransferStatus").Text, installer = () => Get<Label>("lblInstallerTransferStatus").Text;
        // The owner status fills in asynchronously after selection, so the test waits for it
        // first.
        Pump(() => owner().Contains("installer@example.com"));
        Assert.Equal(T.getText("STR_SITE_OWNED_BY", "Ivo Installer (installer@example.com)") + ". " + T.getText("STR_SITE_CAN_BE_TRANSFERRED"), owner());
        Assert.Equal(T.getText("STR_NONE") + " " + T.getText("STR_NO"), Get<Label>("lblCurrentInstaller").Text + " " + Get<Label>("lblInstallerEnabled").Text);
        // Queues an action for the email dialog; null leaves the field untouched, as the cancel
        // confirmations need.
        Action<string> send = email => dialogs.Enqueue(f =>
        {
            if (email != null) Find<TextBox>(f, "textBoxEmail").Text = email;
            Find<Button>(f, "buttonSend").PerformClick();
        });

        send("new.owner@example.com");
        Call("tabIpvSite_transferButton_Click");
        Pump(() => owner().Contains("new.owner@example.com"));
        Assert.True(Get<Button>("tabIpvSite_cancelSiteTransfer").Visible);
        send(null);
        Call("tabIpvSite_cancelSiteTransfer_Click");
        Pump(() => !owner().Contains("new.owner@example.com"));
        Assert.EndsWith(T.getText("STR_SITE_CAN_BE_TRANSFERRED"), owner());

        Call("buttonEnableInstallerAccess_Click");
        Pump(() => Get<Label>("lblInstallerEnabled").Text == T.getText("STR_YES"));
        Call("buttonDisableInstallerAccess_Click");
        Pump(() => Get<Label>("lblInstallerEnabled").Text == T.getText("STR_NO"));
        Assert.Equal(new[] { T.getText("STR_INSTALLER_ACCESS_ENABLED"), T.getText("STR_INSTALLER_ACCESS_DISABLED") }, boxes);

        send("fitter@example.com");
        Call("buttonReplaceInstaller_Click");
        Pump(() => installer().Contains("fitter@example.com"));
        // The replacement is written to the server's data file with the blob named in the site's
        // installer_config_blobs attribute.
        Assert.Equal("CallMeManagerIPV-1", (string)JObject.Parse(File.ReadAllText(dataFile))["sites"].First(s => (int)s["site_id"] == 1002)["installer_blobs"][0]);
        send(null);
        Call("buttonCancelReplaceInstaller_Click");
        Pump(() => installer() == T.getText("STR_NO_TRANSFER_IN_PROGRESS"));
        Assert.True(Get<Button>("buttonReplaceInstaller").Visible);
    }

    [Fact]
    public void Account_PrivacyReviewedAgainAfterAMandatoryRefusal_ProfileEdited_SavedPasswordChanged()
    {
        string oldPassword = SharedGlobal.SettingsManager.GetAppSetting("password", "");
        Open(1001);
        Select(Tree.Nodes[0]);
        // Ticks two radio buttons by their index in depth-first control order, then confirms.
        Action<int, int> answer = (first, second) => dialogs.Enqueue(f =>
        {
            var radios = All(f).OfType<RadioButton>().ToList();
            radios[first].Checked = radios[second].Checked = true;
            Find<Button>(f, "buttonOk").PerformClick();
        });
        answer(1, 2); // privacy refused
        // Answering the refusal box with "review again" opens the privacy dialog a second time.
        answers.Enqueue(T.getText("STR_GDPR_REVIEW_AGAIN"));
        answer(0, 3);
        Call("btnWrapperGdpr_Click");
        // Only the refusal box is recorded; the second privacy dialog is handled by its queued
        // action.
        Assert.Equal(new[] { T.getText("STR_GPRD_CANNOT_CONTINUE") }, boxes);
        List<Dictionary<string, string>> statements;
        Assert.False(FormGpdr.checkForGpdrUpdates(out statements, null));
        // The two statements come back with is_applyed values 1 and -1, matching the second set of
        // answers.
        Assert.Equal(new[] { "1", "-1" }, statements.Select(s => s["is_applyed"]));

        dialogs.Enqueue(f => { Find<TextBox>(f, "textBoxSurname").Text = "Rossi"; Find<Button>(f, "buttonSave").PerformClick(); });
        Call("btnWrapperUserProfile_Click");
        Assert.Equal("Rossi", Get<JSONAdministrator>("mUser").surname);
        Assert.Equal("Rossi", BelbedexCloudAuth.GetUserProfile().GetAwaiter().GetResult().surname);

        // A saved password makes the change also update the stored setting, which is checked next.
        SharedGlobal.SettingsManager.SetEncryptedAppSetting("password", "Installer-2024");
        try
        {
            dialogs.Enqueue(f =>
            {
                Find<TextBox>(f, "textBoxCurrent").Text = "Installer-2024";
                Find<TextBox>(f, "textBoxNew").Text = Find<TextBox>(f, "textBoxConfirm").Text = "Fitter-2025";
                Find<Button>(f, "buttonOk").PerformClick();
            });
            Call("btnChangePwd_Click");
            Assert.Equal("Fitter-2025", SharedGlobal.SettingsManager.GetEncryptedAppSetting("password"));
        }
        finally
        {
            SharedGlobal.SettingsManager.SetAppSetting("password", oldPassword);
        }
    }

    [Fact]
    public void Errors_ARefusalShowsItsResultCodesMessage_AnUnreachableCloudClosesTheWindow()
    {
        Open(1002);
        Select(Node("Via Roma 2"));
        // Waits for the site status to load so the update handler acts on a loaded site.
        Pump(() => Get<Label>("labelSiteTransferStatus").Text.Contains("installer@"));
        // Deleting the site on the server makes the window's next update fail with the
        // unknown-site result code.
        Assert.True(BelbedexCloudApis.DeleteSite(new JSONSite { site_id = "1002" }).GetAwaiter().GetResult().isSuccess());
        Get<TextBox>("tabIpvSite_textBoxSiteName").Text = "Via Roma 3";
        Call("tabIpvSite_buttonUpdate_Click");
        Assert.Equal(new[] { T.getText("STR_RESULTCODE_UNKNOWNSITE") }, boxes);
        // On refusal the name field reverts to the stored name.
        Assert.Equal("Via Roma 2", Get<TextBox>("tabIpvSite_textBoxSiteName").Text);

        server.Stop();
        Call("tabIpvSite_buttonUpdate_Click");
        Assert.Equal(T.getText("STR_NO_INTERNET_TEXT"), boxes.Last());
        // When the cloud cannot be reached the handler shows the no-internet box and aborts the
        // window.
        Assert.Equal(DialogResult.Abort, window.DialogResult);
    }

    [Fact]
    public void Help_OpensTheManualWithXdgOpen_TenCtrlAltClicksOpenTheCredits()
    {
        string path = Environment.GetEnvironmentVariable("PATH"), opened = Path.Combine(dir, "opened"), manuals = SharedGlobal.SettingsManager.GetAppSetting("manualsAddress", "https://downloads.example/OTATools/CallMeManager/Manuals/");
        // The script writes its first argument to the file "opened", so the test learns what was
        // asked to open.
        File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + opened + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
        // Putting the test folder first on PATH makes this script win over any system xdg-open.
        Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
        // Points manuals at the local Manuals folder, so the opened path is a local PDF the test
        // can read.
        SharedGlobal.SettingsManager.SetAppSetting("manualsAddress", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Manuals") + "/");
        window = new FormBrowseIpv(new SiteInfo("1001", BelbedexCloudShare.eSiteType.TWOVOICE));
        try
        {
            Call("btnInfo_Click");
            Pump(() => File.Exists(opened));
            string manual = File.ReadAllText(opened).Trim();
            Assert.EndsWith("/Manuals/LBT20787.pdf", manual);
            Assert.StartsWith("%PDF", File.ReadAllText(manual));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
            SharedGlobal.SettingsManager.SetAppSetting("manualsAddress", manuals);
        }

        // Mono's X11 keyboard state says which modifiers are held
        var keys = (byte[])typeof(Control).Assembly.GetType("System.Windows.Forms.X11Keyboard").GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        // Both entries are set to 0x80 so the handler reads those modifiers as held.
        keys[0x11] = keys[0x12] = 0x80;
        Form credits = null;
        try
        {
            // Nine clicks with the modifiers held open nothing; only the tenth opens the credits
            // form.
            for (int i = 0; i < 9; i++) Call("btnInfo_Click");
            dialogs.Enqueue(f => { credits = f; f.Close(); });
            Call("btnInfo_Click");
        }
        finally
        {
            // Reset in finally so later tests do not see the modifiers held.
            keys[0x11] = keys[0x12] = 0;
        }
        Assert.IsType<EEForm>(credits);
    }

    [Fact]
    public void AnApartmentsIconTellsItsLicenceState()
    {
        // An in-memory document with one site, one apartment and one avatar channel is enough for
        // the icon logic.
        var doc = new XmlIpvDocument();
        var site = (XmlSite)doc.CreateElement(XmlGlobals.NODE_SITE);
        doc.appendSite(site);
        var apt = (XmlIpvElement)site.AppendChild(doc.CreateElement(XmlGlobals.NODE_APT));
        var avatar = (XmlIpvElement)apt.AppendChild(doc.CreateElement(XmlGlobals.NODE_CHANNEL));
        avatar.SetAttribute(XmlGlobals.ATTR_CHAN_IS_AVATAR, "1");
        window = new FormBrowseIpv(new SiteInfo("1002", BelbedexCloudShare.eSiteType.IPERVOICE));
        var node = new TreeNode();
        // Refreshes the bare node for the element and reports its image and selected-image indexes
        // as "image/selected".
        Func<XmlIpvElement, string> icon = e => { Call("refreshTreeViewStatusChildren", node, e); return node.ImageIndex + "/" + node.SelectedImageIndex; };
        Assert.Equal("24/25", icon(avatar));
        site.SetAttribute(XmlGlobals.ATTR_IPERCOM_FAMILY, "4.0.0"); // a family that does not serve avatars as such
        Assert.Equal("47/47", icon(avatar));
        apt.AppendChild(doc.CreateElement(XmlGlobals.NODE_CHANNEL)); // an avatar beside a wired apartment
        Assert.Equal("46/46", icon(avatar));
        Assert.Equal("28/28", icon(site));
        // Marking the avatar removed switches it to a separate icon pair.
        avatar.SetAttribute(XmlGlobals.ATTR_REMOVED, "1");
        Assert.Equal("50/50", icon(avatar));
    }

    [Fact]
    public void TheLicenceIconsOfTheWholeTreeAreRefreshedWhenItIsScrolled()
    {
        Open(1002);
        Select(Node("Via Roma 2"));
        TreeNode rossi = Node("ROSSI");
        // The sentinel 99 reveals whether the refresh rewrote this node's icon.
        rossi.ImageIndex = 99;
        // A 40-pixel tree must scroll to show the last node at the top, leaving the first nodes
        // out of view.
        Tree.Height = 40;
        Tree.TopNode = Nodes(Tree.Nodes).Last();
        Assert.NotSame(Tree.Nodes[0], Tree.TopNode);
        Call("refreshTreeviewAvatarStatus");
        // The refresh covers the whole tree, not only the visible nodes, so the node scrolled out
        // of view is rewritten.
        Assert.NotEqual(99, rossi.ImageIndex);
    }

    [Fact]
    public void PerApartmentLettersAreNamedByTheirOrderAndApartmentOrResident()
    {
        window = new FormBrowseIpv(new SiteInfo("1001", BelbedexCloudShare.eSiteType.TWOVOICE));
        // With single-file printing off, each letter gets its own file.
        Printing(false, () => Assert.True((bool)Work("GeneratingPrintLettersWorker", new[] { "{\"token\":\"t1\"}", "{\"token\":\"t2\"}" }, dir,
            new[] { "Rossi", T.getText("STR_CLIENT") }, "Dear ", new[] { "", T.getText("STR_APARTMENT") + " <003>" }, "en", FormBrowseIpv.BelbedexSystemType.TWOVOICE)));
        // Names are the zero-padded index, then the apartment label if it is given, else the
        // resident name. An empty label gives "000-Rossi.pdf", and "Apartment <003>" loses its
        // angle brackets to give "001-Apartment 003.pdf".
        Assert.Equal(new[] { "000-Rossi.pdf", "001-Apartment 003.pdf" }, Directory.GetFiles(dir, "*.pdf").Select(Path.GetFileName).OrderBy(n => n));
    }
}
