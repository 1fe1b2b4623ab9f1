/*
 * Runs the jobs of a site stored as encrypted KXML through the window's private handlers: opening,
 * creating, renaming, importing a file, deleting, editing a device and an apartment, and sending
 * residents to a gateway. The constructor builds a cloud data file from the seed for each test,
 * adding four devices with a random suffix and site 901 with two gateways and one stair, then
 * starts the server and logs in. Call invokes a handler by reflection while a 100 ms timer answers
 * any modal form: the file dialog gets openFile, other custom forms go to dialog, and plain
 * message boxes are recorded in boxes and confirmed. Pump spins the message loop and waits on the
 * window's static page lock. Results are checked by rereading the server's data file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using BelbedexCloud;
using BelbedexCustomControlsLib;
using CallMeManager;
using CallMeManager.TwoVoice;
using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using FendaTia.XMLElements;
using Newtonsoft.Json.Linq;
using TwoVoiceDevice;
using USharpShared;
using USharpShared.SharedUtils;
using Xunit;

/// <summary>
/// The jobs of a 2Voice extended site through the main window's handlers and workers, against the cloud
/// stand-in started in-process with a site kept as its KXML, mosquitto and the gateway stand-in; the dialogs the
/// window opens are answered and the texts of its message boxes kept.
/// </summary>
public class MainWindowTwoVoiceExtendedSiteTests : IDisposable
{
    /// <summary>
    /// Six upper-case hex characters, new for each test instance, keep the added device uids
    /// distinct from the seed's and from other tests' devices.
    /// </summary>
    readonly string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
    readonly string dir = Path.Combine(Path.GetTempPath(), "w11-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Read before the constructor changes it, and written back in Dispose.
    /// </summary>
    readonly string oldCloud = SharedGlobal.SettingsManager.GetAppSetting("cloudAddress", "");
    readonly CloudServer server = new CloudServer();
    /// <summary>
    /// Holds the text of every message box across all Calls of one test, in the order shown.
    /// </summary>
    readonly List<string> boxes = new List<string>();
    readonly string dataFile, gatewayFile;
    /// <summary>
    /// The path typed into the next open-file dialog that Call meets.
    /// </summary>
    string openFile;
    /// <summary>
    /// Handles custom modal forms during Call; when null, such a form is simply closed.
    /// </summary>
    Action<Form> dialog;
    FormBrowseIpv window;

    /// <summary>
    /// Panel is a 1083/83 on site 901, Gateway and Silent are 1168/15 units on 901, and Free is a
    /// 1083/83 with site 0, ready to be claimed by an import.
    /// </summary>
    string Panel => "2VP" + id;
    string Gateway => "2VG" + id;
    string Silent => "2VS" + id;
    string Free => "2VF" + id;

    public MainWindowTwoVoiceExtendedSiteTests()
    {
        Directory.CreateDirectory(dir);
        Texts.LoadEnglish();
        var data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
        // A 1168/15 gets no channels and any other model gets channels 1 and 2; device_id is set
        // equal to the uid.
        Func<string, string, int, JObject> device = (uid, model, site) => new JObject { ["device_uid"] = uid, ["device_id"] = uid, ["device_model"] = model,
            ["status"] = 3, ["site_id"] = site, ["channels"] = model == "1168/15" ? new JArray() : JArray.Parse("[{channel_number:1},{channel_number:2}]") };
        foreach (JObject d in new[] { device(Panel, "1083/83", 901), device(Gateway, "1168/15", 901), device(Silent, "1168/15", 901), device(Free, "1083/83", 0) })
            ((JArray)data["devices"]).Add(d);
        // The site's ipercom_uid is Gateway; both gateways sit directly in the site, and the panel
        // sits in Scala A.
        string xml = "<buildingStructure><site name='Via Verdi 2' system='2VOICE' ipercom_uid='" + Gateway + "'>" +
            "<device device_uid='" + Gateway + "' device_model='1168/15' name='Gateway A' address='0'/><device device_uid='" + Silent + "' device_model='1168/15' name='Gateway B' address='0'/>" +
            Stair(Panel, "Scala A") + "</site></buildingStructure>";
        ((JArray)data["sites"]).Add(new JObject { ["site_id"] = 901, ["owner"] = "installer@example.com", ["name"] = "Via Verdi 2", ["description"] = "",
            ["ipercom_uid"] = Gateway, ["kxml"] = StringCipher.ForkEncrypt(xml, "<KXML_CIPHER_SEED>") });
        dataFile = Path.Combine(dir, "cloud.json");
        File.WriteAllText(dataFile, data.ToString());
        // Only Gateway gets a gateway file, made from the sample with its descriptor uid replaced,
        // so Silent has nothing answering for it.
        gatewayFile = Path.Combine(dir, "gateway.json");
        var gateway = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-sample.json")));
        gateway["descriptor"]["device_uid"] = Gateway;
        File.WriteAllText(gatewayFile, gateway.ToString());
        server.Start(0, dataFile);
        SharedGlobal.SettingsManager.SetAppSetting("cloudAddress", "http://127.0.0.1:" + server.Port + "/");
        BelbedexHttpClient.setBelbedexHttpClientBase(new[] { "eu.cloud.example", "cn.cloud.example" }, 0, "");
        Assert.Equal(HttpStatusCode.OK, BelbedexCloudAuth.UserLogin("installer@example.com", "Installer-2024").GetAwaiter().GetResult());
    }

    public void Dispose()
    {
        // Posted work is pumped first, then every open form is disposed, including dialogs a
        // failed test left open; ToList copies the list because disposing removes forms from
        // OpenForms.
        Pump();
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
        server.Stop();
        SharedGlobal.SettingsManager.SetAppSetting("cloudAddress", oldCloud);
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// The panel is at address 0, Rossi at address 1 with code 001, and Bianchi at address 2 with
    /// code 002; the tests look these values up later.
    /// </summary>
    static string Stair(string panel, string name) => "<stair name='" + name + "' description='north'><device device_uid='" + panel +
        "' device_model='1083/83' name='Panel A' address='0'/><apt name='Rossi' address='1' code='001'/><apt name='Bianchi' address='2' code='002'/></stair>";

    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    static IEnumerable<TreeNode> Nodes(TreeNodeCollection c) => c.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

    /// <summary>
    /// Reaches only private instance fields declared on FormBrowseIpv, and casts the value to T.
    /// </summary>
    T Field<T>(string name) => (T)typeof(FormBrowseIpv).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);

    TreeView Tree => Field<TreeView>("treeViewSites");

    /// <summary>
    /// Rereads the data file on every call, so each assert sees what the server has written by
    /// then.
    /// </summary>
    JObject Cloud() => JObject.Parse(File.ReadAllText(dataFile));

    /// <summary>
    /// First throws when no device has this uid.
    /// </summary>
    JObject Device(string uid) => (JObject)Cloud()["devices"].First(d => (string)d["device_uid"] == uid);

    /// <summary>
    /// Calls a handler or worker of the window while the dialogs it opens are answered: the open-file dialog with
    /// openFile, a form the test waits for with dialog, a message box with Yes/OK (its text kept in boxes).
    /// </summary>
    object Call(string method, params object[] args)
    {
        // Forms are handled only once, however often the timer ticks while they stay open.
        var seen = new HashSet<Form>();
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            // The progress window is skipped, so it is never closed or recorded.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !(f is WaitWindowGUI) && seen.Add(f)).ToList())
            {
                // The form titled Open gets the path typed into its first editable combo box, and
                // its Open button is pressed.
                if (f.Text == "Open")
                {
                    All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = openFile;
                    All(f).OfType<Button>().First(b => b.Text == "Open").PerformClick();
                }
                else if (f.GetType() != typeof(Form))
                    (dialog ?? (x => x.Close()))(f);
                else
                {
                    // The Yes button is pressed when there is one, so confirmations go ahead;
                    // otherwise the first button is pressed.
                    boxes.Add(string.Join(" ", All(f).OfType<Label>().Select(l => l.Text)));
                    (All(f).OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.Yes) ?? All(f).OfType<Button>().First()).PerformClick();
                }
            }
        };
        timer.Start();
        try
        {
            MethodInfo m = typeof(FormBrowseIpv).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);
            // A call with no args on a two-parameter method gets (null, EventArgs.Empty), so event
            // handlers can be called bare.
            object result = m.Invoke(window, args.Length == 0 && m.GetParameters().Length == 2 ? new object[] { null, EventArgs.Empty } : args);
            Pump();
            return result;
        }
        catch (TargetInvocationException e) { throw e.InnerException; }
        finally { timer.Dispose(); }
    }

    static readonly FieldInfo PageLockField = typeof(FormBrowseIpv).GetField("_show2VoiceExtSiteTabLock", BindingFlags.NonPublic | BindingFlags.Static);

    static System.Threading.SemaphoreSlim PageLock => (System.Threading.SemaphoreSlim)PageLockField.GetValue(null);

    /// <summary>Lets the window's posted work (BeginInvoke, async handlers) run, and a site page still loading finish.</summary>
    static void Pump()
    {
        // At least 25 rounds of 20 ms, about half a second. While the page lock is held
        // (CurrentCount 0), it goes on for up to 500 rounds, about ten seconds.
        for (int i = 0; i < 25 || (PageLock.CurrentCount == 0 && i < 500); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
    }

    void Open(string siteId)
    {
        // Site id 0 opens an empty page for a site that is not yet in the cloud; the creation
        // tests then save it.
        window = new FormBrowseIpv(new SiteInfo(siteId, BelbedexCloudShare.eSiteType.TWOVOICE_XML));
        window.Show();
        Pump();
    }

    /// <summary>Selects the node as the user does, and returns the texts of the pages shown and their labels.</summary>
    string Select(Func<TreeNode, bool> match)
    {
        TreeNode node = Nodes(Tree.Nodes).First(match);
        Tree.SelectedNode = node;
        // The handler gets ByMouse, as for a user's click, so the page is built the way a real
        // selection builds it.
        Call("treeViewSites_AfterSelect", Tree, new TreeViewEventArgs(node, TreeViewAction.ByMouse));
        // Each tab page becomes "title: texts", and pages are joined by " | ". Only labels and
        // text boxes count, and empty texts are dropped.
        string r = string.Join(" | ", Field<TabControl>("tabControl").TabPages.Cast<TabPage>().Select(p => p.Text + ": " +
            string.Join(" ", All(p).Where(c => c is Label || c is TextBox).Select(c => c.Text).Where(t => t != ""))));
        return r;
    }

    /// <summary>A site file as the installer tool writes it, encrypted with the code's file key.</summary>
    string SiteFile(string inside)
    {
        string file = Path.Combine(dir, "site" + Guid.NewGuid().ToString("N") + ".kxml");
        // A file key different from the cloud's KXML seed is used, as a file written by the
        // installer tool would need.
        File.WriteAllText(file, StringCipher.ForkEncrypt("<buildingStructure>" + inside + "</buildingStructure>", "<KXML_CIPHER_KEY>"));
        return file;
    }

    /// <summary>
    /// The keys of the account's user-data entries, or an empty array when the account has none.
    /// </summary>
    string[] Blobs() => Cloud()["userdata"]["installer@example.com"]?.Select(b => (string)b["key"]).ToArray() ?? new string[0];

    [Fact]
    public void SiteStairAndChannelPagesShowTheirDevices()
    {
        Open("901");
        // Pre-order: account, site, stair, apartments. Gateways and the panel never become tree
        // nodes.
        Assert.Equal(new[] { "installer@example.com", "Via Verdi 2", "Scala A", "Rossi", "Bianchi" }, Nodes(Tree.Nodes).Select(n => n.Text));
        Assert.Contains("Name Type Status Edit Gateway A 1168/15 Gateway B 1168/15", Select(n => n.Text == "Via Verdi 2"));
        string stair = Select(n => n.Text == "Scala A");
        Assert.StartsWith("Scala A: Stair name Scala A Description north", stair);
        Assert.Contains("Name Type Status Edit Panel A 1083/83", stair);
        Assert.Contains("2Voice number: 001 Name : Rossi", Select(n => n.Text == "Rossi"));
    }

    [Fact]
    public void ANewSiteIsCreatedRenamedAndFilledFromAFile()
    {
        Open("0");
        Field<TextBox>("tabIpvSite_textBoxSiteName").Text = "Via Po";
        Field<TextBox>("tabIpvSite_textBoxSiteDescr").Text = "new";
        Call("tabIpvSite_saveButton_Click");
        // The new site is taken to be the last one in the data file.
        string siteId = (string)Cloud()["sites"].Last()["site_id"];
        Field<TextBox>("tabIpvSite_textBoxSiteName").Text = "Via Po 5";
        Field<TextBox>("tabIpvSite_textBoxSiteDescr").Text = "north block";
        Call("tabIpvSite_buttonUpdate_Click");
        // The file names its site Po, but the tree and cloud keep Via Po 5, and the import itself
        // shows no box.
        openFile = SiteFile("<site name='Po' system='2VOICE' ipercom_uid='" + Free + "'>" + Stair(Free, "Scala B") + "</site>");
        Call("tabIpvSite_importButton_Click");

        Assert.Equal(new[] { "The site has been added.", "The site has been updated." }, boxes);
        JToken site = Cloud()["sites"].Last();
        Assert.Equal(new[] { siteId, "Via Po 5", "north block" }, new[] { (string)site["site_id"], (string)site["name"], (string)site["description"] });
        Assert.Equal(new[] { "CallMeManagerTwoVoiceExt-" + siteId }, Blobs());
        // Free moves to the new site, and its channels are named after the apartments at addresses
        // 1 and 2.
        Assert.Equal(siteId, (string)Device(Free)["site_id"]);
        Assert.Equal(new[] { "Rossi", "Bianchi" }, Device(Free)["channels"].Select(c => (string)c["channel_name"]));
        Assert.Equal(new[] { "installer@example.com", "Via Po 5", "Scala B", "Rossi", "Bianchi" }, Nodes(Tree.Nodes).Select(n => n.Text));
    }

    [Fact]
    public void AnImportReportsADeviceOfAnotherSiteAndAFileWithoutASite()
    {
        Open("0");
        Field<TextBox>("tabIpvSite_textBoxSiteName").Text = "Via Po";
        Call("tabIpvSite_saveButton_Click");
        // A file with no site element is refused as not a valid configuration.
        openFile = SiteFile("");
        Call("tabIpvSite_importButton_Click");
        openFile = SiteFile("<site name='Po' system='2VOICE'>" + Stair("2V1083N042", "Scala N") + "</site>");
        Call("tabIpvSite_importButton_Click");
        Assert.Equal(new[] { "The site has been added.", "The file is not a valid configuration.", "Device 2V1083N042 (Panel A, 1083/83) is unknown to the cloud." }, boxes);
        // The seed already holds 2V1083N042 on site 900; the import reports it and leaves it
        // there.
        Assert.Equal("900", (string)Device("2V1083N042")["site_id"]);
    }

    [Fact]
    public void ASiteIsDescribedThenDeletedWithItsDevicesAndBlob()
    {
        Open("901");
        Select(n => n.Text == "Via Verdi 2");
        Field<TextBox>("tabIpvSite_textBoxSiteDescr").Text = "north";
        // Saving the description also creates the site's user-data entry, keyed by the site id.
        Call("tabIpvSite_buttonUpdate_Click");
        Assert.Equal("north", (string)Cloud()["sites"].Last()["description"]);
        Assert.Equal(new[] { "CallMeManagerTwoVoiceExt-901" }, Blobs());
        Select(n => n.Text == "Via Verdi 2");
        // Call answers the confirmation with Yes. The site goes, its three devices go back to site
        // 0, its entry is removed and the window hides.
        Call("deleteIpvButton_Click");
        Assert.Equal(new[] { "The site has been updated.", "Do you really want to delete Via Verdi 2?", "The site has been deleted." }, boxes);
        Assert.DoesNotContain(Cloud()["sites"], s => (int)s["site_id"] == 901);
        Assert.Equal(new[] { "0", "0", "0" }, new[] { Panel, Gateway, Silent }.Select(d => (string)Device(d)["site_id"]));
        Assert.Empty(Blobs());
        Assert.False(window.Visible);
    }

    [Fact]
    public void TheStairPanelIsEditedAndKeepsItsDescriptionAfterTheReload()
    {
        Open("901");
        Select(n => n.Text == "Scala A");
        // The Tag ties each edit button to its device; only the enabled button for Panel is taken.
        Button edit = All(Field<TableLayoutPanel>("tabPageDevices_tableLayoutDevices")).OfType<Button>().First(b => b.Tag is JSONDevice d && d.device_uid == Panel && b.Enabled);
        Call("btnDeviceEdit_Click", edit, EventArgs.Empty);
        Field<TextBox>("tabDevice_textBoxDeviceDescr").Text = "lift side";
        Call("tabPageDevice_buttonSave_Click");
        Assert.Equal(new[] { "The device has been updated." }, boxes);
        Assert.Equal("lift side", (string)Device(Panel)["device_description"]);
        // After the save, the reload keeps the stair selected.
        Assert.Equal("Scala A", Tree.SelectedNode.Text);
    }

    [Fact]
    public void AnApartmentRenamedKeepsItsCustomNameInTheCloudAndAfterAReload()
    {
        Open("901");
        Select(n => n.Text == "Rossi");
        Assert.True(Field<TextBox>("tabApartment_textBoxName").Enabled);
        Field<TextBox>("tabApartment_textBoxName").Text = "Rossi Mario";
        Call("tabPageApt_saveButton_Click");
        // The custom name is kept in the site's custom data under the panel uid and channel number
        // 1, and it is copied into the device's first channel.
        Assert.Contains("topologic=\"" + Panel + ";1\" name=\"Rossi Mario\"", (string)Cloud()["sites"].Last()["custom"]);
        Assert.Equal("Rossi Mario", (string)Device(Panel)["channels"][0]["channel_name"]);
        Call("reloadButton_Click");
        // Skip(2) leaves out the account and site nodes.
        Assert.Equal(new[] { "Scala A", "Rossi Mario", "Bianchi" }, Nodes(Tree.Nodes).Skip(2).Select(n => n.Text));
        Assert.Equal("Rossi Mario", (string)Device(Panel)["channels"][0]["channel_name"]);
        // the names are the site's own up to family 3.4.0; unknown families count as older
        CMMCustomDataManager.CreateOrReset("3.4.0");
        Assert.False(CMMCustomDataManager.getInstance().SiteSupportsCustomizations);
        CMMCustomDataManager.CreateOrReset("3.3.9");
        Assert.True(CMMCustomDataManager.getInstance().SiteSupportsCustomizations);
    }

    [Fact]
    public void ACustomNameOfTheSiteIsTheLoadedApartmentsName()
    {
        string custom = "<customizations><custom_channel_name topologic='" + Panel + ";1' name='Rossi Mario'/></customizations>";
        // The custom data goes straight into the cloud before the window opens, so the name must
        // come in through loading.
        Assert.True(BelbedexCloudShare.getInstance().SetSiteKXMLData(custom, Gateway, false).GetAwaiter().GetResult());
        Open("901");
        // the tree takes the name from the cloud's channel; the site the window holds (and saves) has it too
        Assert.Equal("Rossi Mario", Field<XmlIpvDocument>("mMasterDocument").SelectSingleNode("//apt[@address='1']/@name").Value);
    }

    /// <summary>The residents button on the site, answering the choice of its two gateways with uid.</summary>
    void Residents(string uid, Action<SmartEditor> edit)
    {
        Open("901");
        Select(n => n.Text == "Via Verdi 2");
        // A device selection form gets the entry containing uid and OK; any other custom form is
        // taken to be the SmartEditor and passed to edit.
        dialog = f =>
        {
            if (f is DeviceSelectionForm choice)
            {
                var list = (ListBox)All(choice).First(c => c.Name == "listBoxDevices");
                // FindIndex gives -1 when no entry contains uid.
                list.SelectedIndex = list.Items.Cast<string>().ToList().FindIndex(i => i.Contains(uid));
                ((Button)All(choice).First(c => c.Name == "btnOk")).PerformClick();
            }
            else
                edit((SmartEditor)f);
        };
        // On the site page this button starts the residents job.
        Call("addNewButton_Click");
    }

    [Fact]
    public void ResidentsAndMessagesOfTheChosenGatewayAreEditedAndSentToIt()
    {
        // Serves gatewayFile at the local address on port 1883 and is disposed before the asserts,
        // so the file holds what the gateway received.
        using (var gateways = new GatewayStandIn("127.0.0.1", 1883, new[] { gatewayFile }))
        {
            gateways.Start();
            Residents(Gateway, editor =>
            {
                var grid = (DataGridView)typeof(ResidentsEditor).GetField("grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor.ResidentsEditor);
                grid.CurrentCell = grid.Rows[0].Cells["Line1"];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "GIALLO";
                grid.EndEdit();
                ((Button)All(editor).First(c => c.Name == "btnMessages")).PerformClick();
                All(editor).First(c => c.Name == "tbInfo1").Text = "lift out of order";
                // The save is posted, so it runs from the message loop after this dialog callback
                // returns, and Call's timer can then answer the box it raises.
                editor.BeginInvoke((Action)((Button)All(editor).First(c => c.Name == "btnSave")).PerformClick);
            });
        }
        Assert.Equal(new[] { "The residents have been updated." }, boxes);
        JObject held = JObject.Parse(File.ReadAllText(gatewayFile));
        // After the save, the gateway holds configuration 2 with source remote for site 901.
        Assert.Equal(new object[] { 2, "remote", 901 }, new object[] { (int)held["descriptor"]["configuration_id"], (string)held["descriptor"]["source"], (int)held["descriptor"]["site_id"] });
        Assert.Equal(new[] { "GIALLO", "BIANCHI", "VERDI", "" }, held["payload"]["display_config"]["ui"].Select(u => (string)u["label"]));
        var cards = new ApartmentsExtractor.Extraction.ECardsDataExtractor();
        cards.loadConfigurationString(held["payload"]["cards_config"].ToString());
        cards.parseConfigurationData();
        // The info line is stored upper-cased, just as the edited label is.
        Assert.Equal("LIFT OUT OF ORDER", cards.GetInfoData()[0].Lines[0]);
    }

    [Fact]
    public void AGatewayThatDoesNotAnswerIsReported()
    {
        // The editor is closed without changes; two boxes follow, and only the first, saying the
        // device is offline, is checked.
        Residents(Silent, editor => editor.Close());
        Assert.Equal(2, boxes.Count);
        Assert.Equal("The device is offline.", boxes[0]);
    }

    [Fact]
    public void ADeviceDeleteThatThrowsKeepsTheSite_AnApartmentDeviceWithoutChannelsIsReadBackSilently()
    {
        Open("901");
        using (var cloud = new FaultyCloud(server.Port))
        {
            // The delete of a device fails through FaultyCloud, which uses the same port as the
            // server.
            cloud.Fail("DELETE /delete_device", 0);
            Select(n => n.Text == "Via Verdi 2");
            Call("deleteIpvButton_Click");
        }
        // The failed device delete ends in a cloud error box after the confirmation, and site 901
        // is kept.
        Assert.Equal(new[] { "Do you really want to delete Via Verdi 2?", "Cloud server error." }, boxes);
        Assert.Contains(Cloud()["sites"], s => (int)s["site_id"] == 901);

        // the gateway without channels in an apartment, loaded with its errors unreported: it takes the cloud's fields
        var doc = new XmlIpvDocument();
        doc.LoadXml("<buildingStructure><site name='Via Verdi 2' system='2VOICE' site_id='901' ipercom_uid='" + Gateway + "'><stair name='Scala A'>" +
            "<apt name='Neri' address='3' code='003'><device device_uid='" + Silent + "' device_model='1168/15' address='0'/></apt></stair></site></buildingStructure>");
        var site = (XmlSite)doc.SelectSingleNode("//site");
        // Runs import2VITXmlSite on a pool thread with the XML site and true, false, waiting for
        // it to finish.
        System.Threading.Tasks.Task.Run(() => typeof(FormBrowseIpv).GetMethod("import2VITXmlSite", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { site, true, false })).Wait();
        // The device element takes device_id from the cloud's record, which the constructor set
        // equal to the uid.
        Assert.Equal(Silent, ((System.Xml.XmlElement)doc.SelectSingleNode("//device")).GetAttribute("device_id"));
    }
}
