/*
 * Drives the site browse window end to end against an in-process cloud server that is fed a fresh
 * copy of a seed JSON file for each test, and reaches the window's private controls, fields and
 * handlers through reflection. The constructor starts the server on its own port, points the
 * cloudAddress setting at it and logs in. Dispose restores the settings a test may change, stops
 * the server and deletes the folder. Helpers create sites of three shapes, open one in a window,
 * pump the message loop until the tree fills, select nodes by full path and read the visible page
 * back as one string. Message boxes are caught by a WinForms timer that records and closes every
 * plain Form it sees while a job runs.
 */
using System;
using System.Collections.Generic;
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
using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using FendaTia.XMLElements;
using USharpShared;
using USharpShared.SharedUtils;
using Xunit;

/// <summary>
/// The main window opens a site of each kind from the cloud stand-in as a tree, shows the
/// page of each node, reloads and filters it, refreshes by itself and gives up when the cloud goes.
/// </summary>
public class MainWindowTreeTests : IDisposable
{
    /// <summary>
    /// Broad enough to reach private, public, instance and static members; Member and the KEF_SEED
    /// lookup both depend on it.
    /// </summary>
    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
    /// <summary>
    /// The folder is unique to each test instance, so no two tests ever write the same data file;
    /// Dispose deletes it recursively.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "cmm9-" + Guid.NewGuid().ToString("N"));
    readonly CloudServer server = new CloudServer();
    /// <summary>
    /// The stored credentials are read before any test runs, and Dispose writes them back, so a
    /// login made during a test does not outlive it.
    /// </summary>
    readonly string userName = SharedGlobal.SettingsManager.GetAppSetting<string>("username", "");
    readonly string password = SharedGlobal.SettingsManager.GetEncryptedAppSetting("password");
    /// <summary>
    /// Open sets this, or a test creates it directly; it stays null in tests that never build a
    /// window, which is why Dispose uses ?.
    /// </summary>
    FormBrowseIpv window;

    public MainWindowTreeTests()
    {
        Directory.CreateDirectory(dir);
        Texts.LoadEnglish();
        string dataFile = Path.Combine(dir, "cloud.json");
        // The server writes to this copy, so the shared seed file next to the test assembly stays
        // unchanged between tests.
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json"), dataFile);
        // The port the server ends up listening on is read back from server.Port, and every cloud
        // call from the app goes there through cloudAddress.
        server.Start(0, dataFile);
        SharedGlobal.SettingsManager.SetAppSetting("cloudAddress", "http://127.0.0.1:" + server.Port + "/");
        // The filter starts off, so the trees the theories expect include apartments that have no
        // name, such as Apt-003; Dispose resets it because the reload test switches it on.
        SharedGlobal.SettingsManager.SetAppSetting("showNonEmptyApartmentsOnly", false);
        BelbedexHttpClient.setBelbedexHttpClientBase(new[] { "eu.cloud.example", "cn.cloud.example" }, 0, "");
        // Every test needs an authenticated session, so a failed login here fails the whole class
        // before any window opens.
        Assert.Equal(HttpStatusCode.OK, Run(BelbedexCloudAuth.UserLogin("installer@example.com", "Installer-2024")));
    }

    public void Dispose()
    {
        window?.Dispose();
        SharedGlobal.SettingsManager.SetAppSetting("username", userName);
        SharedGlobal.SettingsManager.SetEncryptedAppSetting("password", password);
        SharedGlobal.SettingsManager.SetAppSetting("showNonEmptyApartmentsOnly", false);
        server.Stop();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Blocks until the async cloud call finishes, so the synchronous test bodies and helpers can
    /// use its result directly.
    /// </summary>
    static T Run<T>(Task<T> task) => task.GetAwaiter().GetResult();

    /// <summary>
    /// The test reads site_id from the object that AddSite received, both in Open and when it
    /// compares sites in the login test. The default empty uid is how Classic gets a site with no
    /// KXML.
    /// </summary>
    static JSONSite Site(string name, string uid = "")
    {
        var site = new JSONSite { name = name, description = name + " building", ipercom_uid = uid, system_id = "" };
        Assert.True(Run(BelbedexCloudApis.AddSite(site)).isSuccess());
        return site;
    }

    /// <summary>
    /// The site's KXML in the cloud, encrypted as the window encrypts it.
    /// </summary>
    static void Kxml(JSONSite site, string xml)
    {
        // The seed comes from the window's own static KEF_SEED field, so the stored KXML decrypts
        // the way the window expects.
        string seed = (string)typeof(FormBrowseIpv).GetField("KEF_SEED", Any).GetValue(null);
        BelbedexCloudShare share = BelbedexCloudShare.getInstance();
        // The uid is registered with the site name before the KXML is stored under that uid; its
        // result is not checked.
        Run(share.SetQuanoRenComUID(site.ipercom_uid, site.name, null));
        Assert.True(Run(share.SetSiteKXMLData(StringCipher.ForkEncrypt(xml, seed), site.ipercom_uid, true)));
    }

    JSONSite Classic()
    {
        // This site has no uid and no KXML, only one device added through the device API. The
        // theory still expects a stair named after the site with Rossi, Bianchi and Apt-003 under
        // it, so the tree is built from the cloud's data for that device.
        JSONSite site = Site("Via Verdi 3");
        Assert.True(Run(BelbedexCloudDevice.addNewDevice(site, new JSONDevice { device_uid = "2V1083A001", device_model = "1083/83", device_name = "Gate" })).isSuccess());
        return site;
    }

    /// <summary>
    /// Stairs and apartments out of order, so that the tree shows them sorted.
    /// </summary>
    JSONSite Extended()
    {
        // Scala B comes before Scala A and the apartments are stored at addresses 2, 3, 1. The
        // expected tree is Scala A, Scala B(Rossi, Bianchi, Apt-003): stairs sorted by name,
        // apartments by address, and the unnamed one at address 3 shown as Apt-003.
        JSONSite site = Site("Corso Como 5", "2V1168C001");
        Kxml(site, "<buildingStructure><site name='Corso Como 5' system='2VOICE' ipercom_uid='2V1168C001'><stair name='Scala B'>" +
            "<device device_uid='2V1083A001' device_model='1083/83' name='Gate' address='0' topology='1'/>" +
            "<apt name='Bianchi' address='2'/><apt name='' address='3'/><apt name='Rossi' address='1'/></stair><stair name='Scala A'/></site></buildingStructure>");
        return site;
    }

    JSONSite Ipercom()
    {
        // Apartment 2 comes before apartment 1. The tree shows Verdi, the channel name of
        // apartment 1, first, then Apt-002 for apartment 2, whose channel name is empty.
        JSONSite site = Site("Residenza Parco", "IPC1060A001");
        Kxml(site, "<buildingStructure><site name='Residenza Parco' system='IPERCOM' ipercom_uid='IPC1060A001' family='3.6.0'>" +
            "<block name='Blocco 1'><stair name='Scala A'><floor name='Piano 1'>" +
            "<apt name='2' code='A02'><channel channel_number='2' name='' uptk_type='1' topology='1.1.1.2'/></apt>" +
            "<apt name='1' code='A01'><channel channel_number='1' name='Verdi' uptk_type='1' topology='1.1.1.1'/></apt>" +
            "</floor></stair></block></site></buildingStructure>");
        return site;
    }

    /// <summary>
    /// A field with this name wins: its value is returned and args are ignored. Otherwise the
    /// method is invoked, and a name that matches neither makes GetMethod return null, so the call
    /// fails. The theories also use this on the test itself to call Classic, Extended or Ipercom by
    /// name.
    /// </summary>
    static object Member(object target, string name, params object[] args)
    {
        Type type = target.GetType();
        FieldInfo field = type.GetField(name, Any);
        return field != null ? field.GetValue(target) : type.GetMethod(name, Any).Invoke(target, args);
    }

    T Field<T>(string name) => (T)Member(window, name);

    void Call(string name, params object[] args) => Member(window, name, args);

    /// <summary>
    /// This is the window's private tree, read fresh on every access, so a reload that replaces
    /// nodes is always seen.
    /// </summary>
    TreeView Tree => Field<TreeView>("treeViewSites");

    /// <summary>
    /// Runs at most 1000 rounds of 10 ms, about ten seconds, and returns quietly on timeout so the
    /// assert that follows reports the failure. The final DoEvents means Pump(() =&gt; true) still
    /// lets posted work run once.
    /// </summary>
    static void Pump(Func<bool> until)
    {
        for (int i = 0; i < 1000 && !until(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        Application.DoEvents();
    }

    /// <summary>
    /// Runs the job; the message boxes it shows are read and closed.
    /// </summary>
    static List<string> Boxes(Action job)
    {
        var shown = new List<string>();
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType() == typeof(Form) && f.Visible).ToList())
            {
                shown.Add(string.Join(" ", All(box).OfType<Label>().Select(l => l.Text)));
                box.Close();
            }
        };
        timer.Start();
        try { job(); } finally { timer.Stop(); timer.Dispose(); }
        return shown;
    }

    void Open(JSONSite site)
    {
        // Every kind of site is opened with the default site type, so the window itself must work
        // out the kind from the site's cloud data, as the differing expected pages show.
        window = new FormBrowseIpv(new SiteInfo(site.site_id, default(BelbedexCloudShare.eSiteType)));
        window.Show();
        // The first root node marks the end of loading; later nodes are assumed to be in place by
        // then.
        Pump(() => Tree.Nodes.Count > 0);
    }

    /// <summary>
    /// Depth-first with each parent before its children, which is also the order used when page
    /// texts are joined.
    /// </summary>
    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    /// <summary>
    /// Pre-order, like All, so a match by FullPath or text visits parents first.
    /// </summary>
    static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

    /// <summary>
    /// A leaf prints its text alone, and any other node prints its children in brackets; for
    /// example a with children b and c(d) gives a(b,c(d)).
    /// </summary>
    static string Shape(TreeNode node) =>
        node.Text + (node.Nodes.Count == 0 ? "" : "(" + string.Join(",", node.Nodes.Cast<TreeNode>().Select(Shape)) + ")");

    void Select(string path)
    {
        // Single throws when no node, or more than one, has this path, so a wrong or ambiguous
        // path fails here.
        Tree.SelectedNode = Nodes(Tree.Nodes).Single(n => n.FullPath == path);
        // showTabForSelectedNode is called directly, so the page is built whether or not setting
        // SelectedNode raised the tree's events.
        Call("showTabForSelectedNode");
        Pump(() => true);
    }

    /// <summary>
    /// The result has the form "tab names joined by | : visible non-empty texts of the selected tab
    /// joined by ' / '", for example "tabPageApt: 2Voice number: / 2 / Name : / Bianchi / ...".
    /// </summary>
    string Page()
    {
        TabControl tabs = Field<TabControl>("tabControl");
        return string.Join("|", tabs.TabPages.Cast<TabPage>().Select(t => t.Name)) + ": " +
            string.Join(" / ", All(tabs.SelectedTab).Where(c => (c is TextBox || c is Label) && c.Visible && c.Text != "").Select(c => c.Text));
    }

    [Fact]
    public void WrongPasswordIsRefusedWithAMessage_TheSiteListShowsTheAccountsSites()
    {
        // Two sites are added here; the third name the list expects, Corso Italia 8, must come
        // from the seed file.
        JSONSite verdi = Site("Via Verdi 3");
        Site("Corso Como 5");
        using (var login = new FormLogin())
        {
            login.Show();
            ((TextBox)Member(login, "textBoxUserName")).Text = "installer@example.com";
            ((TextBox)Member(login, "textBoxPassword")).Text = "wrong";
            // The wrong password must raise exactly one box with this text and must leave the
            // dialog result other than OK.
            Assert.Equal(new[] { "Wrong user name or password." }, Boxes(() => Member(login, "buttonLogin_Click", null, EventArgs.Empty)));
            Assert.NotEqual(DialogResult.OK, login.DialogResult);

            ((TextBox)Member(login, "textBoxPassword")).Text = "Installer-2024";
            Assert.Empty(Boxes(() => Member(login, "buttonLogin_Click", null, EventArgs.Empty)));
            Assert.Equal(DialogResult.OK, login.DialogResult);
            // After a successful login, FormLogin keeps the credentials in these static
            // properties.
            Assert.Equal("installer@example.com Installer-2024", FormLogin.LastUsedUserName + " " + FormLogin.LastUsedPassword);
        }
        using (var list = new FormSiteList())
        {
            list.Show();
            var box = (ListBox)Member(list, "listBoxSites");
            // The list fills asynchronously, so the test waits for the first item; the assert then
            // expects the names sorted.
            Pump(() => box.Items.Count > 0);
            Assert.Equal(new[] { "Corso Como 5", "Corso Italia 8", "Via Verdi 3" }, box.Items.Cast<JSONSite>().Select(s => s.name));
            // In the sorted list, index 2 is Via Verdi 3, whose id must come back through
            // SelectedSite.
            box.SelectedIndex = 2;
            Member(list, "openSelectedSite");
            Assert.Equal(verdi.site_id, list.SelectedSite.SiteId);
        }
    }

    /// <summary>
    /// Each case: the kind of site, the tree it shows, then per node "path => pages: texts shown".
    /// </summary>
    [Theory]
    [InlineData("Classic", "installer@example.com(Via Verdi 3(Via Verdi 3(Rossi,Bianchi,Apt-003)))",
        "installer@example.com => tabPageWrapper: Welcome to CallMeManager",
        @"installer@example.com\Via Verdi 3 => tabPageSite: Site name (*): / Via Verdi 3 / Description (*): / Via Verdi 3 building / Type / 2Voice",
        @"installer@example.com\Via Verdi 3\Via Verdi 3 => tabPageStair|tabPageDevices: Stair name (*): / Via Verdi 3 / Description / Via Verdi 3 building",
        @"installer@example.com\Via Verdi 3\Via Verdi 3\Bianchi => tabPageApt: 2Voice number: / 2 / Name : / Bianchi / Description : / No user is associated with this apartment.")]
    [InlineData("Extended", "installer@example.com(Corso Como 5(Scala A,Scala B(Rossi,Bianchi,Apt-003)))",
        @"installer@example.com\Corso Como 5 => tabPageIpvSite: Site name / Corso Como 5 / Description / Corso Como 5 building / ID: / 1000 / Type / 2Voice extended / " +
            "Site owned by Ivo Installer (installer@example.com). The site can be transferred / Authorized installer: / None / Installer access allowed: / No / No transfer in progress.",
        @"installer@example.com\Corso Como 5\Scala B => tabPageIpvStair|tabPageDevices: Stair name / Scala B / Description / ID:",
        @"installer@example.com\Corso Como 5\Scala B\Bianchi => tabPageApt: 2Voice number: / 2 / Name : / Bianchi / No user is associated with this apartment.")]
    [InlineData("Ipercom", "installer@example.com(Residenza Parco(Blocco 1(Scala A(Piano 1(Verdi,Apt-002)))))",
        @"installer@example.com\Residenza Parco => tabPageIpvSite: Site name / Residenza Parco / Description / Residenza Parco building / ID: / 1000 / Type / Ipercom / " +
            "Site owned by Ivo Installer (installer@example.com). The site can be transferred / Authorized installer: / None / Installer access allowed: / No / No transfer in progress.",
        @"installer@example.com\Residenza Parco\Blocco 1 => tabPageIpvBlock: Block name / Blocco 1 / Description / ID:",
        @"installer@example.com\Residenza Parco\Blocco 1\Scala A => tabPageIpvStair: Stair name / Scala A / Description / ID:",
        @"installer@example.com\Residenza Parco\Blocco 1\Scala A\Piano 1 => tabPageFloor: Floor name / Piano 1 / Description:",
        @"installer@example.com\Residenza Parco\Blocco 1\Scala A\Piano 1\Verdi => tabPageApt: Apartment# : / A01 / Name : / Verdi / No user is associated with this apartment.")]
    public void SiteOfEachKindOpensAsASortedTree_EachNodeShowsItsPageInEnglish(string kind, string tree, params string[] pages)
    {
        // Runs the builder named by kind, then opens its site.
        Open((JSONSite)Member(this, kind));
        Assert.Equal(tree, Shape(Tree.Nodes[0]));
        foreach (string page in pages)
        {
            // The path is the text before " => ", and the whole line is compared, so each expected
            // entry repeats its own path.
            string path = page.Substring(0, page.IndexOf(" => "));
            Select(path);
            Assert.Equal(page, path + " => " + Page());
        }
        // A text still starting with STR_ means a text key was never replaced by loaded English
        // text; the tab pages are added explicitly so their own titles are checked too.
        Assert.DoesNotContain(All(window).Concat(Field<TabControl>("tabControl").TabPages.Cast<Control>()), c => c.Text.StartsWith("STR_"));
    }

    [Theory]
    [InlineData("Classic", @"installer@example.com\Via Verdi 3\Via Verdi 3\Bianchi", "Via Verdi 3(Via Verdi 3(Rossi,Bianchi{0}))")]
    [InlineData("Extended", @"installer@example.com\Corso Como 5\Scala B\Bianchi", "Corso Como 5(Scala A,Scala B(Rossi,Bianchi{0}))")]
    public void ReloadKeepsTheSelection_OnlyCompletedApartmentsFiltersTheTree(string kind, string apartment, string site)
    {
        Open((JSONSite)Member(this, kind));
        Select(apartment);
        TreeNode before = Tree.SelectedNode;
        // A reload builds new node objects, which NotSame proves, yet the selection comes back by
        // the same full path.
        Call("reloadButton_Click", null, null);
        Assert.NotSame(before, Tree.SelectedNode);
        Assert.Equal(apartment, Tree.SelectedNode.FullPath);
        Assert.StartsWith("tabPageApt: 2Voice number: / 2 / Name : / Bianchi", Page());

        CheckBox completed = Field<CheckBox>("checkBoxApartmentsWithUsers");
        // The filter drops only the unnamed Apt-003, and Rossi and Bianchi stay. Each site
        // pattern's {0} is filled with "" when filtered and ",Apt-003" when not.
        completed.Checked = true;
        Assert.Equal("installer@example.com(" + string.Format(site, "") + ")", Shape(Tree.Nodes[0]));
        Assert.Equal(apartment, Tree.SelectedNode.FullPath);
        // A reload while the filter is on keeps the tree filtered.
        Call("reloadButton_Click", null, null);
        Assert.Equal("installer@example.com(" + string.Format(site, "") + ")", Shape(Tree.Nodes[0]));
        // Turning the filter off shows Apt-003 again without any reload.
        completed.Checked = false;
        Assert.Equal("installer@example.com(" + string.Format(site, ",Apt-003") + ")", Shape(Tree.Nodes[0]));
    }

    [Fact]
    public void AutoRefreshReloadsEveryFiveMinutes_NotWhileSomethingIsEdited()
    {
        Open(Classic());
        var timer = Field<System.Windows.Forms.Timer>("autoRefreshTimer");
        Assert.True(timer.Enabled);
        // 5 * 60 * 1000 ms is five minutes.
        Assert.Equal(5 * 60 * 1000, timer.Interval);
        Func<bool> tickReloads = () =>
        {
            TreeNode root = Tree.Nodes[0];
            // OnTick is invoked through reflection, so Tick fires now instead of after five
            // minutes.
            typeof(System.Windows.Forms.Timer).GetMethod("OnTick", Any).Invoke(timer, new object[] { EventArgs.Empty });
            Pump(() => true);
            // A reload is detected by a new root node object.
            return Tree.Nodes[0] != root;
        };

        Select(@"installer@example.com\Via Verdi 3\Via Verdi 3\Bianchi");
        TextBox aptName = Field<TextBox>("tabApartment_textBoxName");
        // Unsaved text in the apartment's name box must block the reload, and the text must
        // survive the tick.
        aptName.Text = "Bianchi Luigi";
        Assert.False(tickReloads());
        Assert.Equal("Bianchi Luigi", aptName.Text);

        Select(@"installer@example.com\Via Verdi 3");
        // Focus in the site name box blocks the reload on its own, even with nothing changed.
        window.ActiveControl = Field<TextBox>("tabSite_textBoxSiteName");
        Assert.False(tickReloads());
        window.ActiveControl = Tree;
        // Each flag is set alone and cleared again, so each one is shown to block a reload by
        // itself.
        foreach (string editing in new[] { "mIsAddingNewNode", "mIsEditingDevice" })
        {
            typeof(FormBrowseIpv).GetField(editing, Any).SetValue(window, true);
            Assert.False(tickReloads());
            typeof(FormBrowseIpv).GetField(editing, Any).SetValue(window, false);
        }
        // With focus on the tree and no flag set, the tick reloads and keeps the selected site.
        Assert.True(tickReloads());
        Assert.Equal(@"installer@example.com\Via Verdi 3", Tree.SelectedNode.FullPath);
    }

    [Fact]
    public void StoppedCloudIsReported_TheWindowClosesWithAbortForTheLogin()
    {
        Open(Site("Via Po 1"));
        server.Stop();
        // Once the server is stopped, a reload must show exactly one box with the no-internet
        // text.
        Assert.Equal(new[] { T.getText("STR_NO_INTERNET_TEXT") }, Boxes(() => Call("reloadButton_Click", null, null)));
        // The window ends with DialogResult.Abort and is hidden, not just left showing the error.
        Assert.Equal(DialogResult.Abort, window.DialogResult);
        Assert.False(window.Visible);
    }

    [Fact]
    public void SystemTypeOfANodeComesFromItsTagOrTheSystemOfItsSite()
    {
        // The window is created but never shown; only its tree and the BelbedexSystem property are
        // used.
        window = new FormBrowseIpv(new SiteInfo("1", default(BelbedexCloudShare.eSiteType)));
        var doc = new XmlIpvDocument();
        doc.LoadXml("<buildingStructure><site system='2VOICE'><stair/></site><site system='IPERCOM'><stair/></site><site><stair/></site></buildingStructure>");
        XmlNodeList stairs = doc.SelectNodes("//stair");
        // A JSONStair tag gives TWOVOICE. An XML stair gives TWOVOICE_XML under system 2VOICE and
        // IPERCOM under IPERCOM, and a site with no system attribute also gives IPERCOM.
        var cases = new[] { (new JSONStair("A") as object, FormBrowseIpv.BelbedexSystemType.TWOVOICE), (stairs[0], FormBrowseIpv.BelbedexSystemType.TWOVOICE_XML),
            (stairs[1], FormBrowseIpv.BelbedexSystemType.IPERCOM), (stairs[2], FormBrowseIpv.BelbedexSystemType.IPERCOM) };
        foreach (var (tag, system) in cases)
        {
            // Each case starts from a tree with a single selected node, so the result depends only
            // on that node's tag.
            Tree.Nodes.Clear();
            Tree.SelectedNode = Tree.Nodes.Add("node");
            Tree.SelectedNode.Tag = tag;
            Assert.Equal(system, window.BelbedexSystem);
        }
    }

    [Fact]
    public void FindPathGivesTheFirstNodeWithTheWholePathOrNull()
    {
        window = new FormBrowseIpv(new SiteInfo("1", default(BelbedexCloudShare.eSiteType)));
        // The tree is a(b(c), bc, b(d)): two siblings share the name b, and bc shares its first
        // letter with b.
        var root = new TreeNode("a", new[] { new TreeNode("b", new[] { new TreeNode("c") }), new TreeNode("bc"), new TreeNode("b", new[] { new TreeNode("d") }) });
        Tree.Nodes.Add(root);
        Func<string, TreeNode> find = path => (TreeNode)Member(window, "findPath", root, path);
        Assert.Same(root.Nodes[0], find(@"a\b"));
        Assert.Same(root.Nodes[0].Nodes[0], find(@"a\b\c"));
        // d exists only under the second b, so the search must move on past the first b when its
        // children do not match.
        Assert.Same(root.Nodes[2].Nodes[0], find(@"a\b\d"));
        Assert.Same(root, find("a"));
        // A path deeper than the tree gives null.
        Assert.Null(find(@"a\b\c\d"));
        // bc exists but has no children, and names match whole, never by prefix, so this is null
        // too.
        Assert.Null(find(@"a\bc\c"));
    }
}
