/*
 * Runs the residents worker end to end against a local CloudServer and a system XML file. The
 * constructor builds per-test component zips and a cloud JSON seed, starts the server on a free
 * port, and points the shared settings and IPERCOM_SYSTEM_FILE at them. Each test runs
 * ResidentsWorker.Program.Run or QuanoRenComResidents.ManageResidents inside ClosingErrorBoxes, so
 * a modal error box is read and closed instead of blocking. It then checks the returned or
 * reported code, the rewritten system file and the cloud file. Settings, environment variables and
 * the program folder are process-wide, so parallel runs are turned off.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BelbedexCloud;
using CallMeManager;
using Newtonsoft.Json.Linq;
using USharpShared;
using USharpShared.SharedUtils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The residents editing jobs through the worker's own code, against the cloud stand-in (which
/// also serves the components) and the UPTK stand-in's remote system.
/// </summary>
public class WorkerTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own folder ("N" format is
    /// 32 hex digits with no hyphens); Dispose deletes it.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "rw-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The worker unpacks components into the test output folder itself, so leftovers there are
    /// removed below before each run.
    /// </summary>
    readonly string app = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// One server per test instance; it is started in the constructor and stopped in Dispose.
    /// </summary>
    readonly CloudServer server = new CloudServer();
    readonly string systemFile;

    public WorkerTests()
    {
        Directory.CreateDirectory(dir);
        // The archive paths carry the versions that Params uses (UPTK 5.5.0, SCL 2.1.0), so any
        // other version, such as 9.9.9, has no archive to download.
        Zip("uptk/5.5.0.zip", "pthreadVC2.dll", "pthreadVC2.dll");
        Zip("configurator/2.1.0.zip", "Configurator/Configurator.exe", "Configurator.exe");
        // Deleting earlier unpacked folders means the download-and-unpack asserts can only pass if
        // this run did the work.
        foreach (string d in new[] { "components", "Configurator" })
            if (Directory.Exists(Path.Combine(app, d)))
                Directory.Delete(Path.Combine(app, d), true);

        // The cloud knows the Ipercom system as a 1060 device under its uid.
        JObject data = JObject.Parse(File.ReadAllText(Path.Combine(app, "seed.json")));
        ((JArray)data["devices"]).Add(new JObject { ["device_uid"] = "123456789", ["device_id"] = "6", ["device_model"] = "1060", ["status"] = 3 });
        // The seed plus the extra device is written into the temp folder, so the server's changes
        // land there and the sync test can read the sites back from the same file.
        File.WriteAllText(Path.Combine(dir, "cloud.json"), data.ToString());
        server.ComponentsDir = Path.Combine(dir, "components");
        // Port 0 lets the server choose a free port; Port is read only after Start to build the
        // origin.
        server.Start(0, Path.Combine(dir, "cloud.json"));
        string origin = "http://127.0.0.1:" + server.Port + "/";
        SharedGlobal.SettingsManager.SetAppSetting("cloudAddress", origin);
        SharedGlobal.SettingsManager.SetAppSetting("componentServerAddress", origin + "QuanoRenCom/components");
        SharedGlobal.SettingsManager.SetAppSetting("uptkProxyHost", "127.0.0.1");

        systemFile = Path.Combine(dir, "system.xml");
        // With link "ok" the connection succeeds; the theory rewrites the file with other link
        // values before it runs.
        WriteSystem("ok");
        Environment.SetEnvironmentVariable("IPERCOM_SYSTEM_FILE", systemFile);
        // Both the current and the default UI culture are set before translations load, so the
        // English error texts asserted below match on any thread.
        CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        ResidentsWorker.ResourceStringLoader.LoadTranslations();
    }

    public void Dispose()
    {
        server.Stop();
        // CONFIGURATOR_EDITS is set by two tests; clearing it keeps a later test from inheriting
        // an edit.
        Environment.SetEnvironmentVariable("CONFIGURATOR_EDITS", null);
        Directory.Delete(dir, true);
    }

    void Zip(string name, string entry, string file)
    {
        string path = Path.Combine(dir, "components", name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
        {
            // The real file from the output folder is packed when present; otherwise a small text
            // entry still gives the archive the entry name the unpack checks look for.
            if (File.Exists(Path.Combine(app, file)))
                zip.CreateEntryFromFile(Path.Combine(app, file), entry);
            else
                using (var w = new StreamWriter(zip.CreateEntry(entry).Open())) w.Write("stand-in library");
        }
    }

    void WriteSystem(string link)
    {
        // Only the link attribute varies. Channel 1 belongs to device "Apt 1" (alive='1') and
        // channel 2 to "Apt 2" (alive='0'), which lets the full-run test check that only alive
        // devices take the configuration.
        File.WriteAllText(systemFile,
            "<ipercomSystem systemId='4242' installerPassword='inst' adminPassword='admin' keysTimestamp='1760000000' relay='127.0.0.1' link='" + link + "' timeoutMs='1500'>" +
            "<device mac='02:00:00:00:10:01' ip='10.0.0.10' name='Panel' model='1060.48' devType='McastMaster' version='2.4' alive='1'/>" +
            "<device mac='02:00:00:00:10:02' ip='10.0.0.21' name='Apt 1' model='1717.21' devType='McastMTouch10' version='1.9' alive='1'/>" +
            "<device mac='02:00:00:00:10:03' ip='10.0.0.22' name='Apt 2' model='1717.21' devType='McastMTouch10' version='1.9' alive='0'/>" +
            "<configuration systemId='4242' timestamp='1760000000'><site name='Via Roma 1' site_uid='123456789' family='3.6.0' uptk_version='5.5.0' scl_version='2.1.0'>" +
            "<block name='Block A'><stair name='Stair 1'><floor name='Floor 0'><apt name='Apt 1'><channel channel_number='1' name='ROSSI' mac='02:00:00:00:10:02' is_avatar='1' topology='1.1.0.1'/></apt>" +
            "<apt name='Apt 2'><channel channel_number='2' name='BIANCHI' mac='02:00:00:00:10:03' topology='1.1.0.2'/></apt></floor></stair></block></site></configuration></ipercomSystem>");
    }

    /// <summary>
    /// The defaults match the passwords and versions in the system XML, so overriding one argument
    /// makes the connection or download fail on purpose.
    /// </summary>
    static ResidentsWorkerParams Params(string installerPwd = "inst", string adminPwd = "admin", string sclVersion = "2.1.0")
    {
        return new ResidentsWorkerParams
        {
            SystemId = 4242, AdminPwd = adminPwd, InstallerPwd = installerPwd, Family = "IPERCOM", IpercomUID = "123456789", Language = "en-US",
            UPTKVersion = "5.5.0", SCLVersion = sclVersion, Username = "installer@example.com", Password = "Installer-2024", Environment = "release", CloudRegion = 0
        };
    }

    /// <summary>Runs the job; the error boxes it shows are read and closed.</summary>
    static List<string> ClosingErrorBoxes(Action job)
    {
        var shown = new List<string>();
        var closed = new HashSet<Form>();
        // A Windows Forms timer ticks on the UI thread while the job's modal box pumps messages,
        // which is how the box gets closed.
        var timer = new Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            // closed.Add returns false for a form already handled, so a box still listed before
            // its Close completes is not read twice; ToList copies the list because closing
            // changes OpenForms.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Text == "Error" && closed.Add(f)).ToList())
            {
                shown.Add(string.Join("\n", Texts(box)));
                box.Close();
            }
        };
        timer.Start();
        // The finally block stops the timer even when the job throws, so no tick fires after the
        // test.
        try { job(); } finally { timer.Stop(); }
        return shown;
    }

    static IEnumerable<string> Texts(Control c) =>
        c.Controls.Cast<Control>().SelectMany(Texts).Concat(c is Label ? new[] { c.Text } : new string[0]);

    [Fact]
    public void PackedParametersAreOneArgumentAndUnpackAsPacked()
    {
        // The passwords contain a space and a double quote; the packed string must have neither,
        // so it passes as a single command-line argument.
        ResidentsWorkerParams p = Params("in st\"1", "ad min");
        string packed = ResidentsWorkerInterchange.Pack(p);
        Assert.DoesNotContain(packed, c => char.IsWhiteSpace(c) || c == '"');
        ResidentsWorkerParams back = ResidentsWorkerInterchange.Unpack(packed);
        // The JSON forms of both objects are compared, so every public property must survive the
        // round trip.
        Assert.Equal(JObject.FromObject(p).ToString(), JObject.FromObject(back).ToString());
    }

    [Fact]
    public void WorkerDownloadsTheComponentsEditsDistributesAndSyncsTheKxml()
    {
        // The edit sets channel 1 to a new name, and the asserts below expect that name in the
        // system file and in the cloud KXML.
        Environment.SetEnvironmentVariable("CONFIGURATOR_EDITS", "1=ROSSI MARIO");
        int code = 0;
        List<string> errors = ClosingErrorBoxes(() => code = ResidentsWorker.Program.Run(new[] { ResidentsWorkerInterchange.Pack(Params()) }));

        Assert.Empty(errors);
        Assert.Equal(QuanoRenComResidents.ERR_OK, code);
        // Components: downloaded into the cache and unpacked next to the program.
        Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "components/configurator/2.1.0.zip")),
                     File.ReadAllBytes(Path.Combine(app, "components/configurator/2.1.0/configurator_2.1.0.zip")));
        // Configurator.exe comes from the configurator zip's Configurator/ entry and
        // pthreadVC2.dll from the root of the uptk zip.
        Assert.True(File.Exists(Path.Combine(app, "Configurator/Configurator.exe")) && File.Exists(Path.Combine(app, "pthreadVC2.dll")));

        // Distributed: the system's configuration carries the edit and the alive devices took it.
        var system = new XmlDocument();
        system.Load(systemFile);
        Assert.Equal("ROSSI MARIO", system.SelectSingleNode("//channel[@channel_number='1']/@name").Value);
        // Only the alive device "Apt 1" carries configTimestamp, equal to the configuration's
        // timestamp; the dead "Apt 2" has none.
        Assert.Equal(system.SelectSingleNode("//configuration/@timestamp").Value, system.SelectSingleNode("//device[@name='Apt 1']/@configTimestamp").Value);
        Assert.Null(system.SelectSingleNode("//device[@name='Apt 2']/@configTimestamp"));

        // Synced: the site's KXML in the cloud, encrypted under the worker's key.
        JObject site = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "cloud.json")))["sites"].First(s => (string)s["ipercom_uid"] == "123456789");
        var kxml = new XmlDocument();
        // ForkDecrypt throws with a wrong pass phrase (see SharedTests), so loading here proves
        // which key the worker used.
        kxml.LoadXml(StringCipher.ForkDecrypt((string)site["kxml"], "<KXML_CIPHER_SEED>"));
        var s1 = (XmlElement)kxml.SelectSingleNode("//site");
        // The four values are joined with "|" so a single assert checks sync flag 1, the system id
        // and both passwords from Params.
        Assert.Equal("1|4242|admin|inst", s1.GetAttribute("kxml_sync") + "|" + s1.GetAttribute("system_id") + "|" + s1.GetAttribute("admin_password") + "|" + s1.GetAttribute("installer_password"));
        // the site keeps the system's CallMe structure and the attributes the main window's residents button needs
        var c1 = (XmlElement)kxml.SelectSingleNode("//site/block/stair/floor/apt/channel[@channel_number='1']");
        // With c1 null, the ?. calls yield nulls, the join differs and the assert fails, so a
        // missing channel is caught too.
        Assert.Equal("3.6.0 5.5.0 2.1.0 1 1.1.0.1", string.Join(" ", s1.GetAttribute("family"), s1.GetAttribute("uptk_version"), s1.GetAttribute("scl_version"), c1?.GetAttribute("is_avatar"), c1?.GetAttribute("topology")));
        // verified is 1 for the channel on the alive device and 0 for the one on the dead device.
        Assert.Equal("ROSSI MARIO:1 BIANCHI:0", string.Join(" ", kxml.SelectNodes("//channel").Cast<XmlElement>().Select(c => c.GetAttribute("name") + ":" + c.GetAttribute("verified"))));
        Assert.Contains("ROSSI MARIO", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(kxml.SelectSingleNode("//config_blob").InnerText)));
        Assert.Empty(Directory.GetFiles(Path.Combine(app, "smartconfiglib_tmp")));
    }

    [Fact]
    public void SavingWithoutAChangeEndsWithNoChangeAndNothingIsDistributed()
    {
        // The edit repeats channel 1's current name, so saving changes nothing.
        Environment.SetEnvironmentVariable("CONFIGURATOR_EDITS", "1=ROSSI");
        string before = File.ReadAllText(systemFile);
        int code = 0;
        Assert.Empty(ClosingErrorBoxes(() => code = ResidentsWorker.Program.Run(new[] { ResidentsWorkerInterchange.Pack(Params()) })));
        Assert.Equal(QuanoRenComResidents.ERR_NO_CHANGE, code);
        // The system file text is unchanged, so nothing was distributed.
        Assert.Equal(before, File.ReadAllText(systemFile));
    }

    [Theory]
    [InlineData("wrong", "admin", "ok", QuanoRenComResidents.ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD, "wrong installer password")]
    [InlineData("inst", "wrong", "ok", QuanoRenComResidents.ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD, "wrong administrator password")]
    [InlineData("inst", "admin", "silent", QuanoRenComResidents.ERR_CONNECTION_TIMED_OUT, "timed out")]
    [InlineData("inst", "admin", "offline", QuanoRenComResidents.ERR_CONNECTION_PROXY_NOT_AVAILABLE, "remote system")]
    public void ARefusedConnectionIsShownAndReportsItsCode(string installerPwd, string adminPwd, string link, int expected, string message)
    {
        WriteSystem(link);
        ResidentsWorkerParams p = Params(installerPwd, adminPwd);
        var reported = new List<int>();
        bool managed = true;
        List<string> errors = ClosingErrorBoxes(() =>
        {
            var residents = new QuanoRenComResidents();
            residents.ResidentsEditingComplete += (s, rv) => reported.Add(rv);
            // ManageResidents is called directly rather than through Run, so the
            // ResidentsEditingComplete codes can be collected.
            managed = residents.ManageResidents(p.SystemId, p.AdminPwd, p.InstallerPwd, p.Family, p.IpercomUID, p.UPTKVersion, p.SCLVersion, p.Username, p.Password, p.Environment, p.CloudRegion);
        });
        Assert.False(managed);
        // Exactly one completion event carrying the expected code, and Assert.Single requires
        // exactly one error box.
        Assert.Equal(new[] { expected }, reported);
        Assert.Contains(message, Assert.Single(errors));
    }

    [Fact]
    public void AComponentTheServerDoesNotHaveEndsInComponentNotFound()
    {
        var reported = new List<int>();
        List<string> errors = ClosingErrorBoxes(() =>
        {
            var residents = new QuanoRenComResidents();
            residents.ResidentsEditingComplete += (s, rv) => reported.Add(rv);
            // SCL version 9.9.9 has no archive on the server.
            Assert.False(residents.ManageResidents(4242, "admin", "inst", "IPERCOM", "123456789", "5.5.0", "9.9.9", "installer@example.com", "Installer-2024", "release", 0));
        });
        Assert.Equal(new[] { QuanoRenComResidents.ERR_COMPONENT_NOT_FOUND }, reported);
        // The box must show the translated text for the missing-component key.
        Assert.Contains(T.getText("STR_ERR_COMPONENT_NOT_FOUND"), Assert.Single(errors));
    }
}
