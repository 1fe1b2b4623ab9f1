/*
 * Drives the site-browsing window through its private handlers and fields by reflection, against a
 * cloud server started in-process on a fresh copy of seed.json for each test, and checks both the
 * boxes the window shows and the JSON file the server keeps. Each test logs in through the
 * constructor, creates sites with Created, loads encrypted configurations with Import, then reads
 * state back with Cloud, CloudSite and Device. Run is the hub: its timer records and answers every
 * modal box from the answers queue, and fills the open-file dialog from openFile. Pump keeps the
 * message loop turning until a condition holds. Dispose closes forms, clears the environment
 * variables the residents tests set, stops the server and removes the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using BelbedexCloud;
using BelbedexCustomControlsLib;
using CallMeManager;
using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using FendaTia.Licenses;
using FendaTia.XMLElements;
using Newtonsoft.Json.Linq;
using USharpShared;
using USharpShared.SharedUtils;
using Xunit;

/// <summary>
/// The jobs of an Ipercom site through the main window's own handlers and workers, against
/// the cloud stand-in started in-process (and, for the residents, ResidentsWorker.exe with the UPTK and
/// configurator stand-ins); the message boxes the window shows are read and answered.
/// </summary>
public class MainWindowIpercomSiteTests : IDisposable
{
    /// <summary>
    /// Reaches private, public, instance and static members alike; without NonPublic the lookups in
    /// Call and Field find none of the window's handlers or fields.
    /// </summary>
    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
    /// <summary>
    /// A fresh GUID per test instance, so no two tests share a data file, components folder or
    /// system file.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "cmm12-" + Guid.NewGuid().ToString("N"));
    readonly string app = AppDomain.CurrentDomain.BaseDirectory;
    readonly CloudServer server = new CloudServer();
    readonly string dataFile;
    /// <summary>
    /// The label text of every box answered by Run, in the order shown; tests compare the whole
    /// sequence, so any extra box fails them.
    /// </summary>
    readonly List<string> boxes = new List<string>();
    /// <summary>
    /// One answer is taken per box answered; when the queue is empty the box gets Yes.
    /// </summary>
    readonly Queue<string> answers = new Queue<string>();
    /// <summary>
    /// Read by Run's timer only when a dialog titled Open appears, so it must be set before the job
    /// that opens it.
    /// </summary>
    string openFile;

    /// <summary>
    /// The seed is copied before Start, since the server is given that file; the cloud address is
    /// built from server.Port after Start, so it follows whatever port the server took.
    /// </summary>
    public MainWindowIpercomSiteTests()
    {
        Directory.CreateDirectory(dir);
        Texts.LoadEnglish();
        dataFile = Path.Combine(dir, "cloud.json");
        File.Copy(Path.Combine(app, "seed.json"), dataFile);
        server.ComponentsDir = Path.Combine(dir, "components");
        server.Start(0, dataFile);
        SharedGlobal.SettingsManager.SetAppSetting("cloudAddress", "http://127.0.0.1:" + server.Port + "/");
        BelbedexHttpClient.setBelbedexHttpClientBase(new[] { "eu.cloud.example", "cn.cloud.example" }, 0, "");
        // Asserted here so that a refused login fails every test at construction, not later with
        // unrelated errors.
        Assert.Equal(HttpStatusCode.OK, BelbedexCloudAuth.UserLogin("installer@example.com", "Installer-2024").GetAwaiter().GetResult());
    }

    public void Dispose()
    {
        // Copied with ToList first, since disposing a form takes it out of OpenForms while the
        // loop walks it.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            f.Dispose();
        // Cleared so that a later test never finds the system file, config home or edits set by an
        // earlier one.
        foreach (string v in new[] { "XDG_CONFIG_HOME", "IPERCOM_SYSTEM_FILE", "CONFIGURATOR_EDITS" })
            Environment.SetEnvironmentVariable(v, null);
        // Stopped before the directory is deleted, so the server no longer writes the data file in
        // it.
        server.Stop();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Every descendant control in depth-first pre-order: each control comes before its own
    /// children.
    /// </summary>
    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    static IEnumerable<TreeNode> Nodes(TreeNodeCollection c) => c.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

    /// <summary>
    /// A node A with children B and C, where C has a child D, gives "A(B,C(D))"; a leaf gives its
    /// text alone.
    /// </summary>
    static string Shape(TreeNode n) => n.Text + (n.Nodes.Count == 0 ? "" : "(" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(Shape)) + ")");

    static object Call(object o, string method, params object[] args)
    {
        // Looked up by name only, so an overloaded name would throw AmbiguousMatchException; the
        // inner exception is rethrown so failures show the handler's own exception.
        try { return o.GetType().GetMethod(method, Any).Invoke(o, args); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }

    /// <summary>
    /// Throws InvalidCastException when the field's value is not a T.
    /// </summary>
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);

    /// <summary>
    /// Handlers are called with a null sender and empty arguments, as their signatures take
    /// (sender, EventArgs).
    /// </summary>
    static void Click(FormBrowseIpv w, string handler) => Call(w, handler, null, EventArgs.Empty);

    /// <summary>
    /// Runs job while each message box it shows is kept in boxes and answered with the button named
    /// by the next of answers (Yes when none, else its first button), and the open-file dialog is given
    /// openFile.
    /// </summary>
    void Run(Action job)
    {
        // Keeps each form answered once: the timer can tick again before a clicked box has closed.
        var seen = new HashSet<Form>();
        // A Windows Forms timer ticks only while the message loop runs, so the job must show a
        // modal box or call Pump for boxes to be answered.
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            // only the innermost box can end: one opened within another's loop is answered first
            Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && x.Modal);
            // The wait window is never recorded or clicked, and a form already in seen is skipped.
            if (f == null || f is WaitWindowGUI || !seen.Add(f))
                return;
            // The file dialog fills its empty combo box with openFile and clicks Open; it adds
            // nothing to boxes and uses no answer.
            if (f.Text == "Open")
            {
                All(f).OfType<ComboBox>().Single(c => c.Text == "").Text = openFile;
                All(f).OfType<Button>().First(b => b.Text == "Open").PerformClick();
                return;
            }
            // A box with several labels is recorded as their texts joined by spaces, in control
            // order.
            boxes.Add(string.Join(" ", All(f).OfType<Label>().Select(l => l.Text)));
            // When no button bears the answer, the first button is clicked instead, so an OK-only
            // box given No is still closed.
            string answer = answers.Count > 0 ? answers.Dequeue() : "Yes";
            (All(f).OfType<Button>().FirstOrDefault(b => b.Text == answer) ?? All(f).OfType<Button>().First()).PerformClick();
        };
        // Stopped in finally, so a job that throws leaves no timer answering the next test's
        // forms.
        timer.Start();
        try { job(); }
        finally { timer.Stop(); timer.Dispose(); }
    }

    /// <summary>Lets the window's posted work run, until until() holds (at most a minute).</summary>
    static void Pump(Func<bool> until = null)
    {
        // The wait is bounded at one minute, after which Pump returns even if until() never held.
        DateTime end = DateTime.Now.AddMinutes(1);
        // The do-while runs once even with no condition, so Pump() alone gives one round of about
        // 20 ms of events.
        do { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        while (until != null && !until() && DateTime.Now < end);
        // One more round for messages posted during the last sleep or by the work that made
        // until() true.
        Application.DoEvents();
    }

    FormBrowseIpv Open(string siteId)
    {
        // Site id "0" opens the window for a new site, as Created uses it; any other id opens that
        // stored site.
        var w = new FormBrowseIpv(new SiteInfo(siteId, BelbedexCloudShare.eSiteType.IPERVOICE));
        // Shown inside Run because loading can show boxes; the first Pump waits until the tree has
        // a node, the second lets work posted after that finish.
        Run(() => { w.Show(); Pump(() => Field<TreeView>(w, "treeViewSites").Nodes.Count > 0); Pump(); });
        return w;
    }

    static TreeView Tree(FormBrowseIpv w) => Field<TreeView>(w, "treeViewSites");

    static void Select(FormBrowseIpv w, string name)
    {
        // The first node with that text in pre-order is taken, so with duplicate names the one
        // nearest the top wins.
        Tree(w).SelectedNode = Nodes(Tree(w).Nodes).First(n => n.Text == name);
        // Called directly so the fields read next belong to the page of this node.
        Call(w, "showTabForSelectedNode");
    }

    /// <summary>
    /// Read from disk on every call, so each assertion sees what the server has written by then.
    /// </summary>
    JObject Cloud() => JObject.Parse(File.ReadAllText(dataFile));

    /// <summary>
    /// Null when no site has the name, which tests use to prove a deletion; two sites with that
    /// name throw.
    /// </summary>
    JToken CloudSite(string name) => Cloud()["sites"].SingleOrDefault(s => (string)s["name"] == name);

    /// <summary>
    /// Throws when the device is absent, so tests use it only for devices they expect.
    /// </summary>
    JToken Device(string uid) => Cloud()["devices"].Single(d => (string)d["device_uid"] == uid);

    /// <summary>
    /// The Ipercom configuration as the configurator exports it (a block, a stair, a floor, two
    /// apartments with a channel each, the first an avatar; the system's keys and versions), encrypted
    /// with the key the window reads .kxml files with.
    /// </summary>
    string Kxml(string uid = "123456789", string siteAttributes = "scl_version='2.1.0'", string devices = "")
    {
        // uid sets ipercom_uid, so another uid makes another system; siteAttributes defaults to
        // scl_version, and "" drops it; devices are inserted as children of site before the block.
        string xml = "<buildingStructure><site name='Roma' system='IPERCOM' ipercom_uid='" + uid + "' system_id='4242' admin_password='admin' installer_password='inst' " +
            "family='3.6.0' uptk_version='5.5.0' " + siteAttributes + ">" + devices +
            "<block name='Block A' code='1'><stair name='Stair 1' code='11' description='east'><floor name='Floor 0'>" +
            "<apt name='Apt 1'><channel channel_number='1' name='ROSSI' mac='02:00:00:00:10:02' verified='1' uptk_type='1' is_avatar='1' topology='1.1.0.1'/></apt>" +
            "<apt name='Apt 2'><channel channel_number='2' name='BIANCHI' mac='02:00:00:00:10:03' verified='1' uptk_type='1' topology='1.1.0.2'/></apt>" +
            "</floor></stair></block></site></buildingStructure>";
        // A new name per call, so several files in one test never overwrite each other.
        string file = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".kxml");
        File.WriteAllText(file, StringCipher.ForkEncrypt(xml, "<KXML_CIPHER_KEY>"));
        return file;
    }

    /// <summary>A window creating an Ipercom site, saved under that name.</summary>
    FormBrowseIpv Created(string name)
    {
        // A new-site window: filled with the name and the name plus " building", then saved, which
        // shows the "added" box that lands in boxes.
        FormBrowseIpv w = Open("0");
        Field<TextBox>(w, "tabIpvSite_textBoxSiteName").Text = name;
        Field<TextBox>(w, "tabIpvSite_textBoxSiteDescr").Text = name + " building";
        Run(() => Click(w, "tabIpvSite_saveButton_Click"));
        return w;
    }

    void Import(FormBrowseIpv w, string file)
    {
        // Set before Run, since the timer fills the open dialog from this field.
        openFile = file;
        Run(() => Click(w, "tabIpvSite_importButton_Click"));
    }

    [Fact]
    public void CancelClosesTheNewSitesWindow_ASiteIsCreatedRenamedAndDeletedWithItsDeviceAndBlob()
    {
        // Cancel on the new-site window closes it with DialogResult.Cancel, and the cloud keeps
        // only the seed's two sites.
        FormBrowseIpv w = Open("0");
        Click(w, "tabIpvSite_Cancel_Click");
        Assert.True(w.IsDisposed || !w.Visible);
        Assert.Equal(DialogResult.Cancel, w.DialogResult);
        Assert.Equal(2, Cloud()["sites"].Count());

        w = Created("Via Roma 1");
        Assert.Equal("Via Roma 1 building", (string)CloudSite("Via Roma 1")["description"]);
        // The id is kept because the rename changes the name CloudSite finds the site by.
        string id = (string)CloudSite("Via Roma 1")["site_id"];
        Field<TextBox>(w, "tabIpvSite_textBoxSiteName").Text = "Via Roma 1 bis";
        Field<TextBox>(w, "tabIpvSite_textBoxSiteDescr").Text = "renamed";
        Run(() => Click(w, "tabIpvSite_buttonUpdate_Click"));
        Assert.Equal("renamed", (string)CloudSite("Via Roma 1 bis")["description"]);
        Assert.Equal("Via Roma 1 bis", Tree(w).SelectedNode.Text);
        Import(w, Kxml());
        // The import assigns the file's device to this site and stores a blob keyed by the site id
        // in the user's data.
        Assert.Equal(id, (string)Device("123456789")["site_id"]);
        Assert.Contains(Cloud()["userdata"]["installer@example.com"], b => (string)b["key"] == "CallMeManagerIPV-" + id);

        // Pumped until the window hides, as it closes itself after the last box of the delete.
        Run(() => { Click(w, "deleteIpvButton_Click"); Pump(() => !w.Visible); });
        // The file dialogs and the silent import add no entries; only saves, update and the
        // delete's question and result do.
        Assert.Equal(new[] { "The site has been added.", "The site has been updated.", "Do you really want to delete Via Roma 1 bis?", "The site has been deleted." }, boxes);
        Assert.Null(CloudSite("Via Roma 1 bis"));
        // Deleting the site detaches its device, setting its site_id to "0", and removes the blob.
        Assert.Equal("0", (string)Device("123456789")["site_id"]);
        Assert.Empty(Cloud()["userdata"]["installer@example.com"]);
    }

    [Fact]
    public void TheConfigurationIsImported_DeviceChannelsAndKxmlRegistered_TheReloadMovesLicencesOfAnEarlierDevice()
    {
        FormBrowseIpv w = Created("Via Roma 1");
        // the file names the intercom as it was registered before (IPC1060A001) after the current one
        Import(w, Kxml(devices: "<device device_uid='123456789'/><device device_uid='IPC1060A001' device_id='3' device_model='1060'/>"));
        // A successful import shows no box of its own; only the box from Created is recorded.
        Assert.Equal(new[] { "The site has been added." }, boxes);
        // The tree nests user, site, block, stair, floor, then one leaf per channel by channel
        // name.
        Assert.Equal("installer@example.com(Via Roma 1(Block A(Stair 1(Floor 0(ROSSI,BIANCHI)))))", Shape(Tree(w).Nodes[0]));
        JToken site = CloudSite("Via Roma 1");
        Assert.Equal("123456789", (string)site["ipercom_uid"]);
        Assert.Equal((string)site["site_id"], (string)Device("123456789")["site_id"]);
        // is_avatar comes out 1 for the avatar channel and 0 for the one without the attribute.
        Assert.Equal("ROSSI:1:1.1.0.1 BIANCHI:0:1.1.0.2", string.Join(" ", Device("123456789")["channels"].Select(c => c["channel_name"] + ":" + c["is_avatar"] + ":" + c["topology"])));
        var kxml = new XmlDocument();
        kxml.LoadXml(StringCipher.ForkDecrypt((string)site["kxml"], "<KXML_CIPHER_SEED>"));
        // The stored configuration takes the window's site name instead of the file's, keeps both
        // channels and lists both device uids in file order.
        Assert.Equal("Via Roma 1|2|123456789,IPC1060A001", kxml.SelectSingleNode("//site/@name").Value + "|" + kxml.SelectNodes("//channel").Count + "|" +
            string.Join(",", kxml.SelectNodes("//site/device/@device_uid").Cast<XmlNode>().Select(n => n.Value)));

        // the stair page: its code and description; printing and the licences of its avatar apartment
        Select(w, "Stair 1");
        Assert.Equal("11 east", Field<TextBox>(w, "tabIpvStair_textBoxID").Text + " " + Field<TextBox>(w, "tabIpvStair_textBoxDescription").Text);
        // On a stair page the add and delete buttons are hidden, while print and licences are
        // shown.
        Assert.Equal("False False True True", string.Join(" ", new[] { "addNewButton", "deleteButton", "printButton", "btnLicenses" }.Select(b => Field<Control>(w, b).Visible)));

        // reopened: registered again, the licences of the earlier device's avatar channels are looked for
        // to be moved (the stand-in has none), and the site is a tree synced with its KXML
        var licences = (System.Collections.IDictionary)typeof(LicenseManager).GetField("mDeviceLicenses", Any).GetValue(LicenseManager.Instance());
        licences.Remove("IPC1060A001");
        boxes.Clear();
        FormBrowseIpv again = Open((string)site["site_id"]);
        Assert.Empty(boxes);
        Assert.Empty((System.Collections.ICollection)licences["IPC1060A001"]);
        Assert.Equal("installer@example.com(Via Roma 1(Block A(Stair 1(Floor 0(ROSSI,BIANCHI)))))", Shape(Tree(again).Nodes[0]));
        // The site node's Tag is its XmlSite, which reports sync with the stored configuration.
        Assert.True(((XmlSite)Tree(again).Nodes[0].Nodes[0].Tag).isKXMLSyncEnabled());
    }

    [Fact]
    public void ASiteWhoseDeviceIsGone_ItsDeleteIsRefused_ItIsOfferedForDeletionWhileLoading()
    {
        FormBrowseIpv w = Created("Via Roma 1");
        Import(w, Kxml());
        JToken site = CloudSite("Via Roma 1");
        // The device is deleted through the cloud API directly, without the window knowing.
        Assert.True(BelbedexCloudDevice.DeleteDevice(new JSONDevice { device_uid = "123456789" }).GetAwaiter().GetResult().isSuccess());
        // deleting it from the window is refused (its device is in no site): reported, the site stays
        boxes.Clear();
        Run(() => Click(w, "deleteIpvButton_Click"));
        Assert.Equal(new[] { "Do you really want to delete Via Roma 1?", "No device is assigned." }, boxes);
        Assert.True(w.Visible);
        Assert.NotNull(CloudSite("Via Roma 1"));

        // the loaded site as the load holds it when the cloud registered no device for it: it is
        // offered for deletion twice (for its empty device list, then for having no device)
        var loaded = new XmlIpvDocument();
        loaded.LoadXml(StringCipher.ForkDecrypt((string)site["kxml"], "<KXML_CIPHER_SEED>"));
        // Copied first, so removing nodes does not disturb the enumeration of the selection.
        foreach (XmlNode device in loaded.SelectNodes("//device").Cast<XmlNode>().ToList())
            device.ParentNode.RemoveChild(device);
        var root = new TreeNode("root");
        boxes.Clear();
        // The innermost box is answered first: Yes there deletes the site, and No then closes the
        // outer one.
        answers.Enqueue("Yes");
        answers.Enqueue("No");
        FormBrowseIpv loading = Open("0");
        // Run on the window's thread with a detached root node, pumping until both prompts have
        // been answered.
        Run(() => { Call(loading, "injectQuanoRenComSiteIntoTreeView", loaded, root, null); Pump(() => boxes.Count == 2); Pump(); });
        Assert.Equal(Enumerable.Repeat("The device of site \"Via Roma 1\" no longer exists. Delete the site?", 2), boxes);
        Assert.Null(CloudSite("Via Roma 1"));
        // No node is added to the root for a deleted site.
        Assert.Empty(root.Nodes);
    }

    XmlIpvDocument Loaded(string name)
    {
        var loaded = new XmlIpvDocument();
        loaded.LoadXml(StringCipher.ForkDecrypt((string)CloudSite(name)["kxml"], "<KXML_CIPHER_SEED>"));
        return loaded;
    }

    /// <summary>Loads the site as the window's load worker does, off the window's thread.</summary>
    void Inject(FormBrowseIpv w, XmlIpvDocument doc, int boxesAfter) => Run(() =>
    {
        // Run on a pool thread as the load worker would, while Pump keeps the window's thread
        // turning.
        Task load = Task.Run(() => Call(w, "injectQuanoRenComSiteIntoTreeView", doc, new TreeNode("root"), null));
        // boxesAfter counts every box since boxes was last cleared, not just those of this call.
        Pump(() => load.IsCompleted && boxes.Count == boxesAfter);
        Pump();
    });

    [Fact]
    public void ASiteLoadedWithoutDevices_ItsPromptNamesAndDeletesItself_TheWindowDropsIt()
    {
        Import(Created("Via Roma 1"), Kxml());
        Import(Created("Via Roma 2"), Kxml("IPC1060A001"));
        // Both configurations are read before any device is deleted.
        XmlIpvDocument first = Loaded("Via Roma 1"), second = Loaded("Via Roma 2");
        Assert.True(BelbedexCloudDevice.DeleteDevice(new JSONDevice { device_uid = "123456789" }).GetAwaiter().GetResult().isSuccess());
        boxes.Clear();
        // Via Roma 1 kept when loaded; while Via Roma 2 loads, Via Roma 1 is offered again and deleted
        FormBrowseIpv loading = Open("0");
        // Traced: loading Via Roma 1 shows two prompts, both No, so it stays; loading Via Roma 2
        // prompts once more for Via Roma 1, answered Yes, which deletes it.
        foreach (string a in new[] { "No", "No", "Yes" })
            answers.Enqueue(a);
        Inject(loading, first, 2);
        Inject(loading, second, 3);
        Assert.Null(CloudSite("Via Roma 1"));
        Assert.NotNull(CloudSite("Via Roma 2"));
        // Via Roma 2 without its device: deleted at the prompt for having none (shown within the one for its empty
        // device list, so answered first), it leaves the window's sites
        Assert.True(BelbedexCloudDevice.DeleteDevice(new JSONDevice { device_uid = "IPC1060A001" }).GetAwaiter().GetResult().isSuccess());
        loading = Open("0");
        answers.Enqueue("Yes");
        answers.Enqueue("No");
        // Five in all: two more prompts for Via Roma 2, Yes to the inner one answered first, No to
        // the outer.
        Inject(loading, Loaded("Via Roma 2"), 5);
        // Built from the text table with the same arguments, so the sequence reads 1, 1, 1, 2, 2
        // in site numbers.
        Assert.Equal(new[] { 1, 1, 1, 2, 2 }.Select(n => T.getText("STR_SITE_DEVICE_DOES_NOT_EXIST_DELETE_SITE", new[] { "Via Roma " + n })), boxes);
        Assert.Null(CloudSite("Via Roma 2"));
        // The window's master document keeps no node for the deleted site.
        Assert.Empty(Field<XmlIpvDocument>(loading, "mMasterDocument").SelectNodes("//site[@name='Via Roma 2']"));
    }

    [Fact]
    public void AKxmlTheCloudDoesNotStoreFailsTheLoadOfTheSite()
    {
        Import(Created("Via Roma 1"), Kxml());
        boxes.Clear();
        // Faults apply only inside the using; here the configuration upload answers 500.
        using (var cloud = new FaultyCloud(server.Port))
        {
            cloud.Fail("POST /callmeapi/private/set_site_kxml", 500);
            FormBrowseIpv again = Open((string)CloudSite("Via Roma 1")["site_id"]);
            // A single failure box, and the tree holds just the user node without the site.
            Assert.Equal(new[] { T.getText("STR_UNABLE_TO_LOAD_SITE_UC_FAILURE") }, boxes);
            Assert.Equal("installer@example.com", Shape(Tree(again).Nodes[0]));
        }
    }

    void Zip(string name, string entry, byte[] content)
    {
        // Written under the folder given to server.ComponentsDir, so the server can hand it out;
        // the name may hold a subfolder, which is created first.
        string path = Path.Combine(dir, "components", name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // The entry stream is disposed before the archive, so its bytes are written before the
        // archive is closed.
        using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
        using (Stream s = zip.CreateEntry(entry).Open())
            s.Write(content, 0, content.Length);
    }

    /// <summary>Starts the worker from the residents button and waits for the window to come back.</summary>
    void Residents(FormBrowseIpv w, string edits)
    {
        // Set in this process, where a started process can read it from its inherited environment.
        Environment.SetEnvironmentVariable("CONFIGURATOR_EDITS", edits);
        // The window is disabled while the worker runs; the wait ends when it is enabled again.
        Run(() => { Click(w, "addNewButton_Click"); Pump(() => w.Enabled); Pump(); });
    }

    [Fact]
    public void TheResidentsButtonStartsTheWorker_SuccessIsShown_NoChangeAndFailureShowNothing()
    {
        FormBrowseIpv w = Created("Via Roma 1");
        // Without scl_version the residents button stays hidden; the second site, with the default
        // attributes, shows it.
        Import(w, Kxml(siteAttributes: ""));
        Assert.False(Field<Control>(w, "addNewButton").Visible);
        w = Created("Via Roma 2");
        Import(w, Kxml("IPC1060A001"));
        Assert.True(Field<Control>(w, "addNewButton").Visible);

        // the components the worker fetches, the remote system it edits and where it finds them
        Zip("uptk/5.5.0.zip", "pthreadVC2.dll", new byte[] { 1 });
        Zip("configurator/2.1.0.zip", "Configurator/Configurator.exe", File.ReadAllBytes(Path.Combine(app, "Configurator.exe")));
        string system = Path.Combine(dir, "system.xml");
        // The system file's id and passwords match those in Kxml, and its site_uid matches the
        // second site's uid.
        File.WriteAllText(system, "<ipercomSystem systemId='4242' installerPassword='inst' adminPassword='admin' keysTimestamp='1' relay='127.0.0.1' link='ok'>" +
            "<device mac='02:00:00:00:10:02' ip='10.0.0.21' name='Apt 1' model='1717.21' devType='McastMTouch10' version='1.9' alive='1'/>" +
            "<configuration systemId='4242' timestamp='1'><site name='Roma' site_uid='IPC1060A001'><channel channel_number='1' name='ROSSI' mac='02:00:00:00:10:02'/></site></configuration></ipercomSystem>");
        string origin = "http://127.0.0.1:" + server.Port + "/";
        Directory.CreateDirectory(Path.Combine(dir, "ResidentsWorker"));
        File.WriteAllText(Path.Combine(dir, "ResidentsWorker", "settings.xml"), "<settings><setting key='cloudAddress' value='" + origin + "'/>" +
            "<setting key='componentServerAddress' value='" + origin + "QuanoRenCom/components'/><setting key='uptkProxyHost' value='127.0.0.1'/></settings>");
        // Points the config home at dir, where the ResidentsWorker settings file was just written.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        Environment.SetEnvironmentVariable("IPERCOM_SYSTEM_FILE", system);
        // The stored login is set by reflection on the static properties.
        typeof(FormLogin).GetProperty("LastUsedUserName").SetValue(null, "installer@example.com");
        typeof(FormLogin).GetProperty("LastUsedPassword").SetValue(null, "Installer-2024");
        boxes.Clear();

        Residents(w, "1=ROSSI MARIO");
        Assert.Equal(new[] { "The residents have been updated." }, boxes);
        Assert.Contains("name=\"ROSSI MARIO\"", File.ReadAllText(system));
        // The same edit again changes nothing and adds no box.
        Residents(w, "1=ROSSI MARIO");
        // the worker cannot show its windows: it ends with ERR_GENERIC
        string display = Environment.GetEnvironmentVariable("DISPLAY");
        Environment.SetEnvironmentVariable("DISPLAY", null);
        try { Residents(w, "1=VERDI"); }
        finally { Environment.SetEnvironmentVariable("DISPLAY", display); }
        // Across three runs only the first one's success box was recorded.
        Assert.Single(boxes);
        // The failed run left the system file as the first run wrote it.
        Assert.Contains("name=\"ROSSI MARIO\"", File.ReadAllText(system));
    }

    [Fact]
    public void AResidentsWorkerThatCannotStartIsReported_TheWindowComesBack()
    {
        FormBrowseIpv w = Created("Via Roma 2");
        Import(w, Kxml("IPC1060A001"));
        string exe = Path.Combine(app, "ResidentsWorker.exe");
        // Moved away so the start fails, and put back in finally for the other tests.
        File.Move(exe, exe + ".away");
        try { Residents(w, ""); }
        finally { File.Move(exe + ".away", exe); }
        Assert.True(w.Enabled);
        // The box starts with the failure text followed by a newline.
        Assert.StartsWith(T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n", boxes.Last());
    }

    [Fact]
    public void TheDebugToolShowsWhatTheCloudHoldsForTheSite()
    {
        FormBrowseIpv w = Created("Via Roma 1");
        Import(w, Kxml());
        Run(() => Click(w, "debugTool_Click"));
        // The diagnostics window's title carries both the site name and its id.
        Form diagnostics = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Diagnostics - Via Roma 1 (" + CloudSite("Via Roma 1")["site_id"] + ")");
        ListView devices = All(diagnostics).OfType<ListView>().Single(l => l.Name == "listViewDevices");
        // Columns 0, 1 and 5 of the first row are compared.
        Assert.Equal("123456789 1060 2", string.Join(" ", new[] { 0, 1, 5 }.Select(i => devices.Items[0].SubItems[i].Text)));
        diagnostics.Close();
    }

    [Fact]
    public void ImportRefusals_A2VoiceFile_AFileWithoutASite_TheSameSystemAsksToReplace_AnotherSystem_ASystemOfAnotherSite()
    {
        FormBrowseIpv w = Created("Via Roma 1");
        string twoVoice = Path.Combine(dir, "2voice.xml"), empty = Path.Combine(dir, "empty.xml");
        File.WriteAllText(twoVoice, "<buildingStructure><site name='x' system='2VOICE'/></buildingStructure>");
        File.WriteAllText(empty, "<buildingStructure/>");
        // Boxes in turn: refused 2Voice file, invalid file, silent first import, replace question
        // answered Yes, another system's file, Via Roma 2 created, its import of a system already
        // assigned.
        Import(w, twoVoice);
        Import(w, empty);
        Import(w, Kxml());
        Import(w, Kxml());
        Import(w, Kxml("IPC1060A001"));
        FormBrowseIpv other = Created("Via Roma 2");
        Import(other, Kxml());
        Assert.Equal(new[] { "The site has been added.", "A 2Voice configuration cannot be loaded into an Ipercom site.", "The file is not a valid configuration.",
            "The file holds the configuration of site \"Via Roma 1\". Replace it?", "The file belongs to another site.", "The site has been added.", "The Ipercom system is already assigned to a site." }, boxes);
        // The selected node has no children, so the refused import added nothing.
        Assert.Equal("Via Roma 2", Shape(Tree(other).SelectedNode));
    }

    [Fact]
    public void ARenameWithAFailureCodeGoesBack_UnverifiedAvatarChannelsKeepTheirDoorphoneWithoutAMac()
    {
        FormBrowseIpv w = Created("Via Roma 1");
        using (var cloud = new FaultyCloud(server.Port))
        {
            // The rename call answers 200 but carries a permission-denied result code.
            cloud.Fail("POST /modify_site", 200, EResultCodes.ePermissionDenied);
            Field<TextBox>(w, "tabIpvSite_textBoxSiteName").Text = "Via Roma 2";
            Run(() => Click(w, "tabIpvSite_buttonUpdate_Click"));
        }
        // The failed rename puts the old name back in both the text box and the site node.
        Assert.Equal("Via Roma 1", Field<TextBox>(w, "tabIpvSite_textBoxSiteName").Text);
        Assert.Equal("Via Roma 1", ((XmlSite)Tree(w).SelectedNode.Tag).GetAttribute("name"));

        // imported, then read back from the cloud: unverified avatar channels, without a MAC or with an empty one
        string file = Kxml();
        // Decrypted, edited, encrypted again: the first channel loses its MAC, the second gets an
        // empty one and is_avatar 0; both become unverified doorphones.
        File.WriteAllText(file, StringCipher.ForkEncrypt(StringCipher.ForkDecrypt(File.ReadAllText(file), "<KXML_CIPHER_KEY>")
            .Replace("mac='02:00:00:00:10:02' verified='1'", "verified='0' doorphone='1'").Replace("mac='02:00:00:00:10:03' verified='1'", "mac='' verified='0' is_avatar='0' doorphone='1'"), "<KXML_CIPHER_KEY>"));
        Import(w, file);
        // Reopened so the window reads the configuration back from the cloud.
        Open((string)CloudSite("Via Roma 1")["site_id"]);
        Assert.Equal(new[] { "The site has been added.", "Permission denied." }, boxes);
        var kxml = new XmlDocument();
        kxml.LoadXml(StringCipher.ForkDecrypt((string)CloudSite("Via Roma 1")["kxml"], "<KXML_CIPHER_SEED>"));
        // Both channels keep doorphone 1 after the round trip.
        Assert.Equal("1 1", string.Join(" ", kxml.SelectNodes("//channel/@doorphone").Cast<XmlNode>().Select(n => n.Value)));
    }
}
