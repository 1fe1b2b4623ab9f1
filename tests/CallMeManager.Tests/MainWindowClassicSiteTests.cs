/*
 * Opens FormBrowseIpv on 2Voice classic sites and drives it by invoking its private handlers and
 * reading its private fields through reflection. The server's data is seed.json plus two extra
 * devices. A timer polls the open forms every 30 ms: it first runs one pending action registered
 * with When, and otherwise records and answers one message box. Tests assert on the last recorded
 * message and re-read sites, blobs and devices from the cloud through Run, which keeps those calls
 * off the UI thread. Dispose restores the cloud address read at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using BelbedexCloud;
using CallMeManager;
using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using Newtonsoft.Json.Linq;
using USharpShared;
using Xunit;

/// <summary>
/// The main window on 2Voice classic sites: its handlers and workers called on a window opened against the
/// cloud stand-in, started in-process on data made here; every message box is answered and its text kept.
/// </summary>
public class MainWindowClassicSiteTests : IDisposable
{
    /// <summary>
    /// Unique per test instance. It holds the cloud data file and any files a test writes, and is
    /// deleted in Dispose.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "cmm10-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Read at construction, before the setting is pointed at this test's server, and written back
    /// in Dispose.
    /// </summary>
    readonly string oldCloud = SharedGlobal.SettingsManager.GetAppSetting("cloudAddress", "");
    /// <summary>
    /// Text of every message box answered, in order. Last reads the newest.
    /// </summary>
    readonly List<string> messages = new List<string>();
    /// <summary>
    /// Consumed one per box. When the queue is empty every box is answered Yes.
    /// </summary>
    readonly Queue<DialogResult> answers = new Queue<DialogResult>();
    /// <summary>
    /// This is the WinForms timer, so it ticks on the UI thread, including inside modal loops.
    /// </summary>
    readonly Timer boxes = new Timer { Interval = 30 };
    CloudServer server;
    FormBrowseIpv window;

    public MainWindowClassicSiteTests()
    {
        Directory.CreateDirectory(dir);
        Texts.LoadEnglish();
        var data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
        // Builds a device of model 1083/83 with channels 1 to 6 and no names.
        Func<string, string, int, JObject> dev = (uid, id, site) => new JObject { ["device_uid"] = uid, ["device_id"] = id, ["device_model"] = "1083/83", ["status"] = 0, ["site_id"] = site,
            ["channels"] = new JArray(Enumerable.Range(1, 6).Select(n => new JObject { ["channel_number"] = n })) };
        // The tests add 2V1083S101 to their sites. Adding 2V1083F200, stored with site 900, is
        // refused with permission denied.
        var stock = dev("2V1083S101", "101", 0);
        stock["channels"][0]["channel_name"] = "Rossi";
        // Channel 1 gets three users, the first marked Owner and the third disabled. The user
        // tests depend on this order.
        stock["channels"][0]["users"] = JArray.Parse("[{userId:'u1',email:'mario@example.com',name:'Mario',surname:'Rossi',enabled:1,Owner:true}," +
            "{userId:'u2',email:'anna@example.com',name:'Anna',surname:'Rossi',enabled:1},{userId:'u3',email:'ugo@example.com',name:'Ugo',surname:'Rossi',enabled:0}]");
        ((JArray)data["devices"]).Add(stock);
        ((JArray)data["devices"]).Add(dev("2V1083F200", "200", 900));
        string dataFile = Path.Combine(dir, "cloud.json");
        File.WriteAllText(dataFile, data.ToString());
        server = new CloudServer();
        server.Start(0, dataFile);
        SharedGlobal.SettingsManager.SetAppSetting("cloudAddress", "http://127.0.0.1:" + server.Port + "/");
        BelbedexHttpClient.setBelbedexHttpClientBase(new[] { "eu.cloud.example", "cn.cloud.example" }, 0, "");
        Assert.Equal(HttpStatusCode.OK, Run(() => BelbedexCloudAuth.UserLogin("installer@example.com", "Installer-2024")));
        // Pending actions take priority over message boxes, and only one form is handled per tick.
        boxes.Tick += (s, e) =>
        {
            foreach (var p in pending.ToList())
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && p.Item1(f));
                if (form == null) continue;
                pending.Remove(p);
                // posted: a dialog the action opens must see the timer tick again
                form.BeginInvoke(new Action(() => p.Item2(form)));
                return;
            }
            // Message boxes are recognized as forms of exactly type Form, so dialogs of the app's
            // own Form subclasses are never answered here.
            Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType() == typeof(Form));
            if (box == null) return;
            messages.Add(string.Join(" ", All(box).OfType<Label>().Select(l => l.Text)));
            DialogResult answer = answers.Count > 0 ? answers.Dequeue() : DialogResult.Yes;
            // Falls back to the first button when none has the wanted DialogResult, for example a
            // box offering only OK when Yes is the default answer.
            Button b = All(box).OfType<Button>().FirstOrDefault(x => x.DialogResult == answer) ?? All(box).OfType<Button>().First();
            b.PerformClick();
        };
        boxes.Start();
    }

    public void Dispose()
    {
        boxes.Dispose();
        // The window may already be closed, since deleting a site closes it, hence the IsDisposed
        // check.
        if (window != null && !window.IsDisposed) window.Close();
        window?.Dispose();
        server.Stop();
        SharedGlobal.SettingsManager.SetAppSetting("cloudAddress", oldCloud);
        Directory.Delete(dir, true);
    }

    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    /// <summary>
    /// Reads a private instance field of the window by name. If the field is missing, GetField
    /// returns null and the call throws.
    /// </summary>
    T Get<T>(string name) => (T)typeof(FormBrowseIpv).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);

    object Call(string name, params object[] args)
    {
        MethodInfo m = typeof(FormBrowseIpv).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        // A two-parameter handler called with no arguments receives null and EventArgs.Empty as
        // sender and e. Any other call passes the arguments as given.
        return m.Invoke(window, m.GetParameters().Length == 2 && args.Length == 0 ? new object[] { null, EventArgs.Empty } : args);
    }

    void Click(string handler) => Call(handler);

    TreeView Tree => Get<TreeView>("treeViewSites");

    FormBrowseIpv Open(string siteId)
    {
        // NewSite opens the window with site id "0" to create a site.
        window = new FormBrowseIpv(new SiteInfo(siteId, BelbedexCloudShare.eSiteType.TWOVOICE));
        window.Show();
        // One message pump so the window's Load has run before any field is read.
        Application.DoEvents();
        return window;
    }

    /// <summary>
    /// The timer drains these in registration order. An action may register further ones for the
    /// dialogs it opens.
    /// </summary>
    readonly List<Tuple<Func<Form, bool>, Action<Form>>> pending = new List<Tuple<Func<Form, bool>, Action<Form>>>();

    /// <summary>
    /// Acts once on the next dialog shown that matches.
    /// </summary>
    void When(Func<Form, bool> match, Action<Form> act) => pending.Add(Tuple.Create(match, act));

    string Last() => messages.Count == 0 ? null : messages[messages.Count - 1];

    /// <summary>
    /// A new window creating a site, saved under that name.
    /// </summary>
    JSONSite NewSite(string name)
    {
        Open("0");
        Get<TextBox>("tabSite_textBoxSiteName").Text = name;
        Get<TextBox>("tabSite_textBoxSiteDescr").Text = "classic";
        Click("tabPageSite_Save_Click");
        // After a save the window selects the new site's node, whose Tag is the site record.
        return (JSONSite)Tree.SelectedNode.Tag;
    }

    /// <summary>
    /// Matches the node by reference equality of its Tag. First throws if no node has that tag.
    /// </summary>
    TreeNode Node(JSONElement tag) => Nodes(Tree.Nodes).First(n => n.Tag == tag);

    static IEnumerable<TreeNode> Nodes(TreeNodeCollection c) => c.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

    /// <summary>
    /// Selects the node as the user does (the save prompt of the apartment page included).
    /// </summary>
    void Select(TreeNode node)
    {
        Tree.SelectedNode = node;
        // The handler is invoked with a ByMouse action so the window reacts as after a user's
        // click.
        Call("treeViewSites_AfterSelect", Tree, new TreeViewEventArgs(node, TreeViewAction.ByMouse));
    }

    JSONStair AddStair(JSONSite site)
    {
        Select(Node(site));
        // With a site node selected, the add button creates a stair and selects it.
        Click("addNewButton_Click");
        return (JSONStair)Tree.SelectedNode.Tag;
    }

    void AddDevice(JSONStair stair, string uid)
    {
        Select(Node(stair));
        Click("btnDeviceAdd_Click");
        // The device is typed in by its UID and looked up in the cloud when saved.
        Get<TextBox>("tabDevice_textBoxDeviceId").Text = uid;
        Click("tabPageDevice_buttonSave_Click");
    }

    /// <summary>
    /// A site with a stair holding the stock device 2V1083S101 (channels 1-6, channel 1 with three users).
    /// </summary>
    JSONStair StairWithDevice()
    {
        JSONStair stair = AddStair(NewSite("Via Po 20"));
        AddDevice(stair, "2V1083S101");
        return stair;
    }

    /// <summary>
    /// A cloud call off the window's thread (the client's awaits come back to the thread they started on).
    /// </summary>
    static T Run<T>(Func<Task<T>> call) => Task.Run(call).GetAwaiter().GetResult();

    /// <summary>
    /// Reads the site's stored JSON blob under the key the app derives for that site.
    /// </summary>
    static string Blob(JSONSite site) => Run(() => BelbedexCloudBlob.getBlobAsStringAsync(BelbedexCloudBlob.getBlobKeyFor(site)));

    static List<JSONSite> Sites()
    {
        var sites = new List<JSONSite>();
        Run(() => BelbedexCloudApis.GetSites(sites));
        return sites;
    }

    static JSONDevice CloudDevice(string uid)
    {
        var dev = new JSONDevice { device_uid = uid };
        Run(() => BelbedexCloudDevice.GetDeviceData(dev));
        return dev;
    }

    /// <summary>
    /// Sender for handlers that take their device from the clicked button's Tag.
    /// </summary>
    static Button Tagged(object tag) => new Button { Tag = tag };

    [Fact]
    public void CreateASiteFromTheSiteChoiceOrTheAdministratorNode_CancelDropsTheNewOne()
    {
        JSONSite site = NewSite("Via Po 10");
        Assert.Equal(T.getText("STR_SITE_ADD_OK"), Last());
        Assert.Equal("Via Po 10", Tree.SelectedNode.Text);
        TreeNode admin = Tree.Nodes[0];
        Func<Form, bool> choose = f => f is FormChooseSite;
        // Creates a site from the administrator node twice, cancelling the first time and saving
        // the second. Only the saved site should reach the cloud and the tree.
        foreach (string handler in new[] { "tabPageSite_Cancel_Click", "tabPageSite_Save_Click" })
        {
            Select(admin);
            // The site-kind dialog opens modally from the add button, and the pending action picks
            // classic 2Voice.
            When(choose, f => All(f).OfType<Button>().Single(b => b.Text == T.getText("STR_SITE_2VOICE")).PerformClick());
            Click("addNewButton_Click");
            Assert.Equal(T.getText("STR_NEW_SITE"), Tree.SelectedNode.Text);
            Get<TextBox>("tabSite_textBoxSiteName").Text = "Via Po 11";
            Get<TextBox>("tabSite_textBoxSiteDescr").Text = "second";
            Click(handler);
            Application.DoEvents();
        }
        // Only sites with ids of 1000 or more are compared. Exactly the two saved names appear, so
        // the cancelled site was never created.
        Assert.Equal(new[] { "Via Po 10", "Via Po 11" }, Sites().Where(s => int.Parse(s.site_id) >= 1000).Select(s => s.name).OrderBy(n => n));
        Assert.Equal(new[] { "Via Po 10", "Via Po 11" }, admin.Nodes.Cast<TreeNode>().Select(n => n.Text));
        // the page of the saved site offers the new stair at once
        Assert.NotEqual(0, Get<Button>("addNewButton").Width);
    }

    [Fact]
    public void RenameAndDescribeASite_DeleteItWithoutStairsClosesTheWindow()
    {
        JSONSite site = NewSite("Via Po 12");
        Select(Node(site));
        Get<TextBox>("tabSite_textBoxSiteName").Text = "Via Po 12A";
        Get<TextBox>("tabSite_textBoxSiteDescr").Text = "renamed";
        Click("tabPageSite_buttonUpdate_Click");
        Assert.Equal(T.getText("STR_SITE_UPDATE_SUCCESS"), Last());
        Assert.Contains(Sites(), s => s.site_id == site.site_id && s.name == "Via Po 12A" && s.description == "renamed");
        Assert.Equal("Via Po 12A", Node(site).Text);

        // Deleting a site that has no stairs is allowed, and it closes the window.
        Click("deleteIpvButton_Click");
        Assert.Equal(T.getText("STR_SITE_DELETED_SUCCESSFULLY"), Last());
        Assert.True(window.IsDisposed || !window.Visible);
        Assert.DoesNotContain(Sites(), s => s.site_id == site.site_id);
    }

    [Fact]
    public void AddAStairSavedAtOnce_RenameItRevertAnEdit_DeleteAStairWithoutDevice()
    {
        JSONStair stair = StairWithDevice();
        JSONSite site = stair.parentSite;
        Select(Node(stair));
        var name = Get<TextBox>("tabStair_textBoxName");
        name.Text = "Scala A";
        Get<TextBox>("tabStair_textBoxDescription").Text = "north";
        Click("tabPageStair_updateButton_Click");
        Assert.Equal(T.getText("STR_STAIR_UPDATE_SUCCESS"), Last());
        Assert.Equal("Scala A", Node(stair).Text);
        name.Text = "Scala Z";
        // Editing the name enables cancel, which restores the last saved text.
        Assert.True(Get<Button>("tabPageStair_cancelButton").Enabled);
        Click("tabPageStair_cancelButton_Click");
        Assert.Equal("Scala A", name.Text);

        // A new stair is written to the site's blob at once, under the empty-stair text.
        JSONStair empty = AddStair(site);
        Assert.Equal(T.getText("STR_STAIR_EMPTY"), Node(empty).Text);
        var saved = JArray.Parse(Blob(site));
        Assert.Equal(new[] { "Scala A", T.getText("STR_STAIR_EMPTY") }, saved.Select(s => (string)s["name"]));
        Assert.Equal("north", (string)saved[0]["description"]);
        // The new stair is still selected, so delete removes it from both the blob and the tree.
        Click("deleteIpvButton_Click");
        Assert.Equal(new[] { "Scala A" }, JArray.Parse(Blob(site)).Select(s => (string)s["name"]));
        Assert.Null(Nodes(Tree.Nodes).FirstOrDefault(n => n.Tag == empty));
    }

    [Fact]
    public void StairDevices_AddEditAndDeleteTheDevice()
    {
        JSONStair stair = AddStair(NewSite("Via Po 30"));
        AddDevice(stair, "2V1083S101");
        JSONDevice dev = stair.getDevices().Single();
        Assert.Equal(stair.parentSite.site_id, CloudDevice("2V1083S101").site_id);
        // The blob now holds the device id 101 as a quoted string.
        Assert.Contains("\"101\"", Blob(stair.parentSite));
        // The stair node gets one child per channel.
        Assert.Equal(6, Node(stair).Nodes.Count);
        var grid = Get<TableLayoutPanel>("tabPageDevices_tableLayoutDevices");
        Assert.Contains(Get<TabPage>("tabPageDevices"), Get<TabControl>("tabControl").TabPages.Cast<TabPage>());
        // Row 1 of the device grid is the first device: its name is in column 0 and its image in
        // column 2.
        Assert.Equal(dev.device_name ?? "", grid.GetControlFromPosition(0, 1).Text);
        Assert.IsType<PictureBox>(grid.GetControlFromPosition(2, 1));

        // Edit takes its device from the sender's Tag. The change is then saved through the device
        // page.
        Call("btnDeviceEdit_Click", Tagged(dev), EventArgs.Empty);
        Get<TextBox>("tabDevice_textBoxDeviceName").Text = "Gate";
        Get<TextBox>("tabDevice_textBoxDeviceDescr").Text = "main door";
        // The status combo's index equals the enum value.
        Get<ComboBox>("tabDevice_comboBoxDeviceStatus").SelectedIndex = (int)JSONDevice.EDeviceStatus.ONLINE;
        Click("tabPageDevice_buttonSave_Click");
        Assert.Equal(T.getText("STR_DEVICE_UPDATE_SUCCESS"), Last());
        JSONDevice stored = CloudDevice("2V1083S101");
        Assert.Equal("Gate main door ONLINE", stored.device_name + " " + stored.device_description + " " + stored.getStatus());
        Assert.Equal("Gate", grid.GetControlFromPosition(0, 1).Text);

        Call("btnDeviceRemove_Click", Tagged(dev), EventArgs.Empty);
        Assert.Equal(T.getText("STR_DEVICE_DELETE_SUCCESS"), Last());
        // Removing the device detaches it from the site in the cloud, from the stair and from the
        // blob.
        Assert.Equal("", CloudDevice("2V1083S101").site_id ?? "");
        Assert.Empty(stair.getDevices());
        Assert.DoesNotContain("\"101\"", Blob(stair.parentSite));
    }

    [Fact]
    public void LoadApartmentNamesFromAnotherConfiguratorsFile()
    {
        JSONStair stair = StairWithDevice();
        string file = Path.Combine(dir, "sinthesi.xml");
        File.WriteAllText(file, "<config devicemodel=\"1083/13\"><users><user><username>VERDI</username><logiccode>101</logiccode><physiccode>1005</physiccode></user>" +
            "<user><username>NERI</username><logiccode>102</logiccode><physiccode>1006</physiccode></user></users></config>");
        // Nested dialogs: the load dialog opens from the handler and the list dialog from its Load
        // click. Each action registers the next one before clicking.
        When(f => f is FormLoadApartments, f =>
        {
            All(f).OfType<TextBox>().Single(t => t.Name == "textBoxFile").Text = file;
            When(l => l is FormApartmentsList, l => All(l).OfType<Button>().Single(b => b.Name == "buttonOk").PerformClick());
            All(f).OfType<Button>().Single(b => b.Name == "buttonLoad").PerformClick();
        });
        Click("tabPageStair_buttonLoadAptFromFile_Click");
        // The file's two users fill channels 5 and 6. The first four stay unnamed in the cloud and
        // are shown in the tree with default apartment names.
        Assert.Equal(new[] { "", "", "", "", "VERDI", "NERI" }, CloudDevice("2V1083S101").channels.Select(c => c.channel_name));
        Assert.Equal(new[] { "Apt-001", "Apt-002", "Apt-003", "Apt-004", "VERDI", "NERI" }, Node(stair).Nodes.Cast<TreeNode>().Select(n => n.Text));
    }

    [Fact]
    public void RenameAnApartment_UnsavedEditsPromptBeforeLeaving()
    {
        JSONStair stair = StairWithDevice();
        TreeNode apt = Node(stair).Nodes[1];
        Select(apt);
        Get<TextBox>("tabApartment_textBoxName").Text = "Gialli";
        Get<TextBox>("tabApartment_textBoxDescription").Text = "2nd floor";
        Click("tabPageApt_saveButton_Click");
        Assert.Equal(T.getText("STR_APARTMENT_UPDATE_SUCCESS"), Last());
        Assert.Equal("Gialli", apt.Text);
        JSONChannel stored = CloudDevice("2V1083S101").channels[1];
        Assert.Equal("Gialli 2nd floor", stored.channel_name + " " + stored.channel_description);

        // Selecting another apartment with the name edited but unsaved brings up the save prompt.
        // Answered Yes, the edit is saved before leaving.
        Get<TextBox>("tabApartment_textBoxName").Text = "Viola";
        Select(Node(stair).Nodes[2]);
        // The prompt is the second-to-last message; the message after it comes from the save.
        Assert.Equal(T.getText("STR_SAVE_CHANGES"), messages[messages.Count - 2]);
        Assert.Equal("Viola", CloudDevice("2V1083S101").channels[1].channel_name);
        Assert.Equal("Viola", apt.Text);
    }

    [Fact]
    public void UsersOfAnApartment_SuspendEnableChooseMasterRemove_SaveSendsThem()
    {
        JSONStair stair = StairWithDevice();
        Select(Node(stair).Nodes[0]);
        // the users are seen: their table lies on the page (its window inside the page's)
        TabPage page = Get<TabPage>("tabPageApt");
        var table = Get<TableLayoutPanel>("tableLayoutPanelUsers");
        // Compares screen rectangles to check that the users table lies inside the page.
        Assert.True(page.RectangleToScreen(page.ClientRectangle).Contains(table.RectangleToScreen(table.ClientRectangle)));
        // Cells are looked up by name among the table's direct children only.
        Func<string, Control> cell = n => Get<TableLayoutPanel>("tableLayoutPanelUsers").Controls.Find(n, false).Single();
        // The last line of each label is the user's email.
        Assert.Equal(new[] { "mario@example.com", "anna@example.com", "ugo@example.com" }, Enumerable.Range(1, 3).Select(i => cell("labelUser" + i).Text.Split('\n').Last()));
        Assert.Equal(new[] { true, true, false }, Enumerable.Range(1, 3).Select(i => ((CheckBox)cell("checkBoxUserEnabled" + i)).Checked));
        Assert.True(((CheckBox)cell("checkBoxMasterUser1")).Checked);
        // After the first user is deleted the rest move up, so indexes 1 and 2 then refer to the
        // second and third users, as the labels below show.
        Call("buttonDeleteUser_Click", cell("buttonDeleteUser1"), EventArgs.Empty);
        ((CheckBox)cell("checkBoxUserEnabled1")).Checked = false;
        ((CheckBox)cell("checkBoxUserEnabled2")).Checked = true;
        ((CheckBox)cell("checkBoxMasterUser2")).Checked = true;
        Click("tabPageApt_saveButton_Click");
        Assert.Equal(T.getText("STR_APARTMENT_UPDATE_SUCCESS"), Last());
        List<JSONUser> users = CloudDevice("2V1083S101").channels[0].users;
        // After the save the deleted user is gone, the second is disabled, and the third is
        // enabled and made owner.
        Assert.Equal(new[] { "anna 0 False", "ugo 1 True" }, users.Select(u => u.email.Split('@')[0] + " " + u.enabled + " " + u.Owner));
        Assert.Equal(new[] { "anna@example.com", "ugo@example.com" }, Enumerable.Range(1, 2).Select(i => cell("labelUser" + i).Text.Split('\n').Last()));
        Assert.True(((CheckBox)cell("checkBoxMasterUser2")).Checked);
    }

    [Fact]
    public void RefusalsAreReportedByTheirCode_ASiteWithStairsOrAStairWithADeviceIsKept()
    {
        JSONStair stair = AddStair(NewSite("Via Po 40"));
        JSONSite site = stair.parentSite;
        // The cloud refuses each UID with its own result code, shown as the matching translated
        // text.
        foreach (var refused in new[] { "2V1083Q000 STR_RESULTCODE_EUNKNOWNDEVICEID", "2V1083A001 STR_RESULTCODE_RESULTCODE_DEVICE_ALREADY_ASSIGNED", "2V1083X009 STR_RESULTCODE_EDEVICENOTWORKING" })
        {
            AddDevice(stair, refused.Split(' ')[0]);
            Assert.Equal(T.getText(refused.Split(' ')[1]), Last());
        }
        AddDevice(stair, "2V1083F200");
        // A device belonging to another site gives the permission-denied text, filled with its
        // UID, an empty field, its model and this site's name.
        Assert.Equal(T.getText("STR_DEVICE_PERMISSION_DENIED", new[] { "2V1083F200", "", "1083/83", "Via Po 40" }), Last());
        Assert.Empty(stair.getDevices());

        // A site that has a stair cannot be deleted, and neither can a stair that has a device.
        // The blob still holds the one stair.
        Select(Node(site));
        Click("deleteIpvButton_Click");
        Assert.Equal(T.getText("STR_SITE_DELETE_ERROR"), Last());
        AddDevice(stair, "2V1083S101");
        Select(Node(stair));
        Click("deleteIpvButton_Click");
        Assert.Equal(T.getText("STR_STAIR_DELETE_NOT_EMPTY"), Last());
        Assert.Single(JArray.Parse(Blob(site)));

        // the site deleted elsewhere: its update is refused by the cloud's code and the page goes back to the old name
        Run(() => BelbedexCloudApis.DeleteSite(site));
        // With the site already deleted in the cloud, the rename is refused.
        Select(Node(site));
        Get<TextBox>("tabSite_textBoxSiteName").Text = "Via Po 41";
        Click("tabPageSite_buttonUpdate_Click");
        Assert.Equal(T.getText("STR_RESULTCODE_UNKNOWNSITE"), Last());
        Assert.Equal("Via Po 40", Get<TextBox>("tabSite_textBoxSiteName").Text);
    }

    [Fact]
    public void ASiteWithoutBlobGetsOneThatReadsBack_QuotesAndBackslashesInItsName()
    {
        // The quote and backslash have to survive the JSON written to the blob and read back.
        var site = new JSONSite { name = "Via \"Po\" 60", description = "back\\door", ipercom_uid = "", system_id = "" };
        Assert.True(Run(() => BelbedexCloudApis.AddSite(site)).isSuccess());
        // Created directly in the cloud, so the site has a device but no blob yet.
        Assert.True(Run(() => BelbedexCloudDevice.addNewDevice(site, new JSONDevice { device_uid = "2V1083S101" })).isSuccess());
        Open(site.site_id);
        // Pumps messages until the tree has nodes, for at most 500 rounds of 10 ms.
        for (int i = 0; i < 500 && Tree.Nodes.Count == 0; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        // Opening the site wrote a blob with one stair, named and described like the site.
        JToken saved = JArray.Parse(Blob(site)).Single();
        Assert.Equal(site.name + " " + site.description, saved["name"] + " " + saved["description"]);
    }

    [Fact]
    public void ADeviceAddedWhileTheBlobUploadFailsKeepsTheStairsBlob()
    {
        JSONStair stair = AddStair(NewSite("Via Po 50"));
        // The blob as saved with the empty stair, before any device is added.
        string saved = Blob(stair.parentSite);
        Assert.NotNull(saved);
        using (var cloud = new FaultyCloud(server.Port))
        {
            // Blob uploads fail with 500 while the device is added, and the stored blob must stay
            // exactly as before.
            cloud.Fail("POST /multiapi/private/userdata", 500);
            AddDevice(stair, "2V1083S101");
            Assert.Equal(saved, Blob(stair.parentSite));
        }
    }

    [Fact]
    public void AChannelPageWithoutAChannelKeepsTheShownApartmentsUsers()
    {
        JSONStair stair = StairWithDevice();
        Select(Node(stair).Nodes[0]);
        // A null channel is passed, which must leave the apartment's users on the page.
        Call("showIpvChannelTab", (object)null);
        ((CheckBox)Get<TableLayoutPanel>("tableLayoutPanelUsers").Controls.Find("checkBoxUserEnabled2", false).Single()).Checked = false;
        Click("tabPageApt_saveButton_Click");
        // The save still sends the unticked box for the second user.
        Assert.Equal(0, CloudDevice("2V1083S101").channels[0].users.Single(u => u.email == "anna@example.com").enabled);
    }

    [Fact]
    public void AUserChangeTheCloudRefusesIsReportedAndThePageGoesBack()
    {
        JSONStair stair = StairWithDevice();
        JSONChannel channel = stair.getDevices()[0].channels[0];
        Select(Node(stair).Nodes[0]);
        // The user is removed in the cloud behind the page's back, so the save below is refused.
        Run(() => BelbedexCloudUser.RemoveSharing(channel, channel.users.Single(u => u.email == "anna@example.com")));
        ((CheckBox)Get<TableLayoutPanel>("tableLayoutPanelUsers").Controls.Find("checkBoxUserEnabled2", false).Single()).Checked = false;
        int shown = messages.Count;
        Click("tabPageApt_saveButton_Click");
        // the error box and the page's return are posted
        for (int i = 0; i < 200 && messages.Count == shown; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        Application.DoEvents();
        Assert.Equal(T.getText("STR_ERROR_UPDATING_USER") + " Anna", messages.Last());
        // The page is back to the user's state before the edit.
        Assert.True(((CheckBox)Get<TableLayoutPanel>("tableLayoutPanelUsers").Controls.Find("checkBoxUserEnabled2", false).Single()).Checked);
    }

    [Fact]
    public void FailuresAreReported_ARefusedStairDeleteKeepsTheStair_AFailedRenameRunAndConversionAreNotShownAsDone()
    {
        JSONStair stair = StairWithDevice();
        JSONSite site = stair.parentSite;
        JSONStair empty = AddStair(site);
        using (var cloud = new FaultyCloud(server.Port))
        {
            cloud.Fail("POST /multiapi/private/userdata", 500);
            Select(Node(empty));
            Click("deleteIpvButton_Click");
            Assert.Equal(T.getText("STR_ERROR_API_CLOUD"), Last());
            // The refused delete leaves the stair in the site's list.
            Assert.Contains(empty, site.stairs);

            // apartment 9 has no channel: the run fails, though clearing Rossi's removed name succeeds
            var worker = (EventHandler<BelbedexCustomControlsLib.WaitWindowEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<BelbedexCustomControlsLib.WaitWindowEventArgs>), window,
                typeof(FormBrowseIpv).GetMethod("SetChannelsInfoFromAptExtractorWorker", BindingFlags.NonPublic | BindingFlags.Instance));
            var apts = new List<ApartmentsExtractor.Extraction.ApartmentRecord> { new ApartmentsExtractor.Extraction.ApartmentRecord("Neri", "9", "9") };
            // The private worker is run through WaitWindow, as the window runs it, and its result
            // is the server response, expected to report failure.
            Assert.False(((JSONServerResponse)BelbedexCustomControlsLib.WaitWindow.Show(worker, "", true, apts, stair.getDevices()[0])).isSuccess());

            // the conversion's site update answered with a failure code: the site is not deleted
            cloud.Clear();
            // The conversion's site update gets HTTP 200 with a permission-denied result code, so
            // only the code signals the failure.
            cloud.Fail("POST /modify_site", 200, EResultCodes.ePermissionDenied);
            Select(Node(site));
            Click("btnConvertSiteTo2VExtended_Click");
            Assert.Equal(T.getText("STR_CONVERSION_FAILED"), Last());
            Assert.Contains(Sites(), s => s.site_id == site.site_id);

            cloud.Clear();
            // This time the update passes, but deleting the old record is refused with 403.
            cloud.Fail("DELETE /delete_site", 403, EResultCodes.ePermissionDenied);
            Select(Node(site));
            Click("btnConvertSiteTo2VExtended_Click");
            // the converted site's old record cannot be deleted: reported, not shown as converted
            Assert.Equal(T.getText("STR_RESULTCODE_EPERMISSIONDENIED"), Last());
        }
    }
}
