/*
 * Exercises the cloud client classes against a CloudServer started for each test on a free
 * loopback port with a fresh copy of seed.json. These cover authentication, sites, devices,
 * channels, sharing users, blobs, site sharing, licences and IPV devices. The constructor points
 * the client at that server through the cloudAddress setting, so every static client call in a
 * test talks to it. Most tests log in first, create a site, then attach a device whose channels
 * come from the seed data. Results are read by blocking on each task, and calls that open dialogs
 * run through WithDialogsClosed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Newtonsoft.Json.Linq;
using BelbedexCloud;
using FendaTia.BelbedexHttp;
using FendaTia.BelbedexIpvHttp;
using FendaTia.JSONElements;
using FendaTia.Licenses;
using FendaTia.XMLElements;
using USharpShared;
using Xunit;

/// <summary>
/// The cloud jobs through the client classes, each against a fresh stand-in on a free loopback port.
/// </summary>
public class CloudClientTests : IDisposable
{
    const string User = "installer@example.com";
    const string Password = "Installer-2024";
    readonly CloudServer server = new CloudServer();
    /// <summary>
    /// A per-test copy keeps changes made through the server away from seed.json and from other
    /// tests.
    /// </summary>
    readonly string dataFile = Path.Combine(Path.GetTempPath(), "cloud-" + Guid.NewGuid() + ".json");

    public CloudClientTests()
    {
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json"), dataFile);
        // Port 0 makes the server take a free port, which is read back from server.Port.
        server.Start(0, dataFile);
        // The login test expects the origin to be this address without the trailing slash, which
        // shows that this setting is used rather than the host list below.
        SharedGlobal.SettingsManager.SetAppSetting("cloudAddress", "http://127.0.0.1:" + server.Port + "/");
        BelbedexHttpClient.setBelbedexHttpClientBase(new[] { "eu.cloud.example", "cn.cloud.example" }, 0, "");
    }

    public void Dispose()
    {
        server.Stop();
        File.Delete(dataFile);
    }

    /// <summary>
    /// Blocks on the task itself; each client call has already started before this waits.
    /// </summary>
    static T Run<T>(Task<T> task) => task.GetAwaiter().GetResult();

    static void Login() => Assert.Equal(HttpStatusCode.OK, Run(BelbedexCloudAuth.UserLogin(User, Password)));

    /// <summary>
    /// AddSite fills in the site's id, which later calls rely on.
    /// </summary>
    static JSONSite NewSite(string name)
    {
        var site = new JSONSite { name = name, description = "test", ipercom_uid = "", system_id = "" };
        Assert.True(Run(BelbedexCloudApis.AddSite(site)).isSuccess());
        return site;
    }

    /// <summary>
    /// GetDeviceData after the add fills device.channels from the server.
    /// </summary>
    static JSONDevice AddDevice(JSONSite site, string uid)
    {
        var device = new JSONDevice { device_uid = uid, device_model = "1083/83", device_name = "Gate" };
        Assert.True(Run(BelbedexCloudDevice.addNewDevice(site, device)).isSuccess());
        Assert.True(Run(BelbedexCloudDevice.GetDeviceData(device)).isSuccess());
        return device;
    }

    [Fact]
    public void LoginOpensTheSessionAndReadsTheProfile()
    {
        // Before a successful login, a wrong password gives Unauthorized and no profile can be
        // read.
        Assert.Equal(HttpStatusCode.Unauthorized, Run(BelbedexCloudAuth.UserLogin(User, "wrong")));
        Assert.Null(Run(BelbedexCloudAuth.GetUserProfile()));
        Login();
        JSONAdministrator profile = Run(BelbedexCloudAuth.GetUserProfile());
        // Email, name and language are compared in one string, so a mismatch shows all three.
        Assert.Equal(User + " Ivo en", profile.email + " " + profile.name + " " + profile.language);
        Assert.Equal("http://127.0.0.1:" + server.Port, BelbedexHttpClient.getBelbedexHttpClientOrigin());
    }

    [Fact]
    public void SitesAndDevicesAreCreatedReadChangedAndDeleted()
    {
        Login();
        JSONSite site = NewSite("Via Verdi 1");
        // site_id is a string filled by AddSite, and a positive number shows the server assigned
        // it.
        Assert.True(int.Parse(site.site_id) > 0);
        site.name = "Via Verdi 2";
        Assert.True(Run(BelbedexCloudApis.ModiFySite(site)).isSuccess());
        var sites = new List<JSONSite>();
        Assert.True(Run(BelbedexCloudApis.GetSites(sites)).isSuccess());
        Assert.Equal("Via Verdi 2", sites.Single(s => s.site_id == site.site_id).name);

        var device = new JSONDevice { device_uid = "2V1083A001", device_model = "1083/83", device_name = "Gate" };
        // Before it is added, the device is not in use by this site and is reported ONLINE.
        Assert.False(Run(BelbedexCloudDevice.IsDeviceInUseBySite(device, site)));
        Assert.True(Run(BelbedexCloudDevice.GetDeviceStatus(device)).isSuccess());
        Assert.Equal(JSONDevice.EDeviceStatus.ONLINE, device.getStatus());
        Assert.True(Run(BelbedexCloudDevice.addNewDevice(site, device)).isSuccess());
        // Adding sets the device's site_id to the site's id.
        Assert.Equal(site.site_id, device.site_id);
        JSONDevice listed = Run(BelbedexCloudDevice.GetSiteDevices(site)).Single();
        Assert.True(Run(BelbedexCloudDevice.GetDeviceData(listed)).isSuccess());
        Assert.Equal("Rossi", listed.channels.Single(c => c.channel_number == 1).channel_name);
        // Each channel carries the UID of its device.
        Assert.All(listed.channels, c => Assert.Equal("2V1083A001", c.device_uid));

        device.device_name = "Main gate";
        Assert.True(Run(BelbedexCloudDevice.SetDeviceInfo(device)).isSuccess());
        Assert.Equal("Main gate", (string)Run(BelbedexCloudDevice.GetDeviceInfo(device)).getDataAs<JObject>()["device_name"]);
        Assert.True(Run(BelbedexCloudDevice.setDeviceStatus(device, JSONDevice.EDeviceStatus.RECEIVING_CONFIGURATIONS)).isSuccess());
        // The local status is overwritten first, so the next read proves the server stored
        // RECEIVING_CONFIGURATIONS.
        device.setStatus(JSONDevice.EDeviceStatus.StockNotUsed);
        Run(BelbedexCloudDevice.GetDeviceStatus(device));
        Assert.Equal(JSONDevice.EDeviceStatus.RECEIVING_CONFIGURATIONS, device.getStatus());

        Assert.True(Run(BelbedexCloudDevice.DeleteDevice(device)).isSuccess());
        Assert.Empty(Run(BelbedexCloudDevice.GetSiteDevices(site)));
        // Once the device is deleted, its info call fails with eNoDeviceAssigned instead of
        // succeeding with empty data.
        Assert.Equal(EResultCodes.eNoDeviceAssigned, Run(BelbedexCloudDevice.GetDeviceInfo(device)).GetResultCode());
        Assert.True(Run(BelbedexCloudApis.DeleteSite(site)).isSuccess());
        sites.Clear();
        // The result is not checked; the list only has to lack the deleted site.
        Run(BelbedexCloudApis.GetSites(sites));
        Assert.DoesNotContain(sites, s => s.site_id == site.site_id);
    }

    [Fact]
    public void BlobsAndTheSiteKxmlAreStoredReadAndDeleted()
    {
        Login();
        Assert.Equal(HttpStatusCode.OK, Run(BelbedexCloudBlob.sendBlobAsync("CallMeManager-77", "[{\"name\":\"A\"}]")));
        Assert.Equal(HttpStatusCode.OK, Run(BelbedexCloudBlob.sendBlobAsync("CallMeManagerIPV-77", new MemoryStream(Encoding.UTF8.GetBytes("{\"n\":1}")))));
        // This key does not match CMMBlobFilter and so must not be listed.
        Assert.Equal(HttpStatusCode.OK, Run(BelbedexCloudBlob.sendBlobAsync("QuanoRenComInstallerTools-Sites", "x")));
        // Keys are sorted before comparing, so the listing order does not matter.
        Assert.Equal(new[] { "CallMeManager-77", "CallMeManagerIPV-77" },
                     Run(BelbedexCloudBlob.GetUserBlobs(BelbedexCloudBlob.CMMBlobFilter)).Select(b => b.key).OrderBy(k => k));
        Assert.Equal("A", (string)Run(BelbedexCloudBlob.getBlobAsJsonArrayAsync("CallMeManager-77"))[0]["name"]);
        Assert.Equal(1, (int)Run(BelbedexCloudBlob.getBlobAsJsonObjectAsync("CallMeManagerIPV-77"))["n"]);
        using (var reader = new StreamReader(BelbedexCloudBlob.getBlobAsStream("CallMeManagerIPV-77")))
            Assert.Equal("{\"n\":1}", reader.ReadToEnd());
        Assert.Equal(HttpStatusCode.OK, Run(BelbedexCloudBlob.deleteBlobAsync("CallMeManager-77")));
        // A deleted blob reads as null, not as an empty string.
        Assert.Null(Run(BelbedexCloudBlob.getBlobAsStringAsync("CallMeManager-77")));

        // Create sets up the singleton that getInstance returns, tied to the logged-in profile,
        // the site UID and the site name.
        BelbedexCloudShare.Create(Run(BelbedexCloudAuth.GetUserProfile()), "IPC1060A001", "Residenza").GetAwaiter().GetResult();
        BelbedexCloudShare share = BelbedexCloudShare.getInstance();
        Assert.True(share.GetSiteID() > 0);
        Assert.Equal(User, share.CanSiteBetransferred().currentOwner);
        // The last argument selects one of two KXML slots. The true slot starts empty, and each
        // slot keeps its own text.
        Assert.Equal("", Run(share.GetSiteKXMLData("IPC1060A001", true)));
        Assert.True(Run(share.SetSiteKXMLData("encrypted-site", "IPC1060A001", true)));
        Assert.True(Run(share.SetSiteKXMLData("<custom/>", "IPC1060A001", false)));
        Assert.Equal("encrypted-site", Run(share.GetSiteKXMLData("IPC1060A001", true)));
        Assert.Equal("<custom/>", Run(share.GetSiteKXMLData("IPC1060A001", false)));
        Assert.True(Run(share.AllowInstallerAccess(share.GetSiteID(), true)).IsSuccess());
        // The transfer status is reloaded so that CanInstallerMakeChangesEx sees the access just
        // allowed.
        share.ReloadTransferStatus().GetAwaiter().GetResult();
        Assert.True(share.CanInstallerMakeChangesEx("IPC1060A001").installerEnabled);
    }

    [Fact]
    public void ChannelNamesTokensAndSharingUsersAreManaged()
    {
        Login();
        JSONDevice device = AddDevice(NewSite("Via Po 3"), "2V1083A001");
        JSONChannel channel = device.channels.Single(c => c.channel_number == 1);
        channel.channel_name = "Rossi Mario";
        Assert.True(Run(BelbedexCloudChannel.SetChannelInfo(channel)).isSuccess());
        // GetSharingToken stores the token on the channel object.
        Assert.True(Run(BelbedexCloudChannel.GetSharingToken(channel)).isSuccess());
        Assert.False(string.IsNullOrEmpty(channel.sharing_token));

        JSONUser anna = channel.users.Single(u => u.email == "anna.rossi@example.com");
        Assert.True(Run(BelbedexCloudUser.SetMasterUser(channel, anna)).isSuccess());
        Assert.True(Run(BelbedexCloudUser.SuspendSharing(channel, anna)).isSuccess());
        // Refreshes channel.users and the master user from the server; the checks after each
        // change depend on this refresh.
        Run(BelbedexCloudUser.GetSharingUsers(device, channel));
        Assert.Equal("anna.rossi@example.com", channel.getMasterUser().email);
        // A suspended share reads ToBeEnabled 0; after it is restored, enabled reads 1.
        Assert.Equal(0, channel.users.Single(u => u.userId == anna.userId).ToBeEnabled);
        Assert.True(Run(BelbedexCloudUser.RestoreSharing(channel, anna)).isSuccess());
        Assert.True(Run(BelbedexCloudUser.RemoveMasterUser(channel, anna)).isSuccess());
        Run(BelbedexCloudUser.GetSharingUsers(device, channel));
        Assert.Null(channel.getMasterUser());
        Assert.Equal(1, channel.users.Single(u => u.userId == anna.userId).enabled);
        Assert.True(Run(BelbedexCloudUser.RemoveSharing(channel, anna)).isSuccess());
        Run(BelbedexCloudUser.GetSharingUsers(device, channel));
        // After RemoveSharing only the other sharing user remains.
        Assert.Equal(new[] { "mario.rossi@example.com" }, channel.users.Select(u => u.email));

        // Reloading the device confirms the channel name was stored on the server.
        Run(BelbedexCloudDevice.GetDeviceData(device));
        Assert.Equal("Rossi Mario", device.channels.Single(c => c.channel_number == 1).channel_name);
    }

    [Fact]
    public void LicencesAreLoadedAndEveryAssignmentOrScratchCodeIsRefused()
    {
        Login();
        JSONDevice device = AddDevice(NewSite("Via Po 5"), "2V1083A001");
        LicenseManager licenses = LicenseManager.Instance();
        // The account's licence data and the device's are both loaded before the queries; the
        // device load gets null and zeros for its other arguments.
        licenses.loadLicenseInfo();
        licenses.loadLicenseInfoFromDevice(device, null, 0, 0);
        // No assignable licence is loaded, so nothing is offered and the first channel has no
        // bound licence.
        Assert.Equal(0, licenses.getAssignableLicenseNo());
        Assert.Empty(licenses.getFreeLicenseToAssign("", device.channels, device));
        Assert.False(licenses.isLicenseBoundToApartment(device.channels[0], false));

        JSONHttpResponse assign = Run(BelbedexCloudLicense.DoAssignLicense(new List<JSONLicenseInfo> {
            new JSONLicenseInfo { LIC_NUMBER = "L-1", LIC_TYPE = "AVATAR", device_uid = device.device_uid, channel_number = 1 } }));
        Assert.True(assign.isSuccess());
        // The call succeeds at the HTTP level while the per-licence SUCCESS flag is false, so both
        // have to be read.
        Assert.False((bool)assign.getDataAsObject<JArray>()[0]["SUCCESS"]);

        // Each scratch-code call returns False after showing one dialog, which gives the two
        // "False 1" parts.
        Assert.Equal("False 1, False 1", WithDialogsClosed(() => licenses.ValidateScratchCode(null, "ABCD-1234")) + ", " +
                                          WithDialogsClosed(() => licenses.UnlockScratchCode(null, "ABCD-1234")));
    }

    /// <summary>
    /// Runs call on a UI thread, closing each dialog it shows; "result dialogsShown".
    /// </summary>
    static string WithDialogsClosed(Func<bool> call)
    {
        // These are written by the worker thread; the Join below completes before they are read.
        bool result = true;
        int shown = 0;
        var thread = new Thread(() =>
        {
            // A WinForms timer created on this thread ticks only while a message loop runs there,
            // which happens while call shows a modal dialog. Each tick closes every open form and
            // counts it.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) { shown++; f.Close(); } };
            timer.Start();
            result = call();
            timer.Stop();
        });
        // WinForms dialogs need a single-threaded apartment.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        // A call stuck on a dialog fails the test after 30 s instead of hanging.
        Assert.True(thread.Join(30000));
        // A bool prints as True or False, so a refused call with one dialog gives "False 1".
        return result + " " + shown;
    }

    [Fact]
    public void IpvDeviceIsRegisteredItsChannelsUploadedInBatchesAndReadBack()
    {
        Login();
        BelbedexCloudShare.Create(Run(BelbedexCloudAuth.GetUserProfile()), "IPC1060A001", "Residenza").GetAwaiter().GetResult();
        // The site carries the UID and the site id of the share created above.
        var xml = new StringBuilder("<buildingStructure><site name='Residenza' ipercom_uid='IPC1060A001' site_id='" + BelbedexCloudShare.getInstance().GetSiteID() + "'><device/>");
        // Builds 250 apartments with one channel each; channel n is named "Apt n".
        for (int n = 1; n <= 250; n++)
            xml.Append("<apt name='" + n + "'><channel channel_number='" + n + "' name='Apt " + n + "' channel_name='Apt " + n + "'/></apt>");
        var doc = new XmlIpvDocument();
        doc.LoadXml(xml.Append("</site></buildingStructure>").ToString());
        var site = (XmlSite)doc.SelectSingleNode("//site");
        var device = (XmlDevice)site.SelectSingleNode("device");

        // Registering fills the device UID from the site's UID.
        Assert.True(Run(BelbedexCloudIpvDevice.addDevice2UC(site, device, true)).isSuccess());
        Assert.Equal("IPC1060A001", device.GetUID());
        Assert.True(Run(BelbedexCloudIpvDevice.addChannelsToDevice(site, device)).isSuccess());
        // Every channel has to end with added_to_cloud equal to its channel_name; the XPath counts
        // those that do not.
        Assert.Equal(0, site.SelectNodes("descendant::channel[not(@added_to_cloud) or @added_to_cloud != @channel_name]").Count);

        var cloudDevice = new JSONDevice { device_uid = "IPC1060A001" };
        Run(BelbedexCloudDevice.GetDeviceData(cloudDevice));
        Assert.Equal(250, cloudDevice.channels.Count);
        // The channel is renamed on the cloud only. GetIpvDeviceData then has to copy the new name
        // into the XML name attribute of channel 201.
        JSONChannel renamed = cloudDevice.channels.Single(c => c.channel_number == 201);
        renamed.channel_name = "Bianchi";
        Assert.True(Run(BelbedexCloudChannel.SetChannelInfo(renamed)).isSuccess());
        Assert.True(Run(BelbedexCloudIpvDevice.GetIpvDeviceData(device)).isSuccess());
        Assert.Equal("Bianchi", ((XmlElement)site.SelectSingleNode("descendant::channel[@channel_number = 201]")).GetAttribute(XmlGlobals.ATTR_NAME));
    }

    [Fact]
    public void AUserTheCloudCannotRemoveLeavesTheOtherUsersOfTheAvatarTestChannelRemoved()
    {
        // The avatar test channel holds an invitation the cloud cannot remove by id (no user id yet), then two users.
        server.Stop();
        // With the server stopped, the seed copy is edited to add the avatar test channel to the
        // device's entry.
        JObject data = JObject.Parse(File.ReadAllText(dataFile));
        ((JArray)data["devices"].First(d => (string)d["device_uid"] == "2V1083A001")["channels"]).Add(new JObject {
            ["channel_number"] = BelbedexCloudIpvDevice.AVATAR_TEST_CHANNEL,
            ["users"] = JArray.Parse("[{userId:'',email:'new@example.com'},{userId:'u-201',email:'luca@example.com'},{userId:'u-202',email:'sara@example.com'}]") });
        File.WriteAllText(dataFile, data.ToString());
        // Restarted on the same port, so the cloudAddress setting still points at it.
        server.Start(server.Port, dataFile);
        Login();
        AddDevice(NewSite("Via Po 9"), "2V1083A001");
        var doc = new XmlIpvDocument();
        doc.LoadXml("<buildingStructure><site name='Via Po 9'><device device_uid='2V1083A001'/></site></buildingStructure>");
        var site = (XmlSite)doc.SelectSingleNode("//site");

        // The call reports failure because one user could not be removed, even though the users
        // with ids were removed.
        Assert.False(Run(BelbedexCloudIpvDevice.disconnectAllUsersFromAvatarTestChannel(site, (XmlDevice)site.SelectSingleNode("device"), 1)).isSuccess());
        var device = new JSONDevice { device_uid = "2V1083A001" };
        Assert.True(Run(BelbedexCloudDevice.GetDeviceData(device)).isSuccess());
        // Only the invitation without a user id is left.
        Assert.Equal(new[] { "new@example.com" }, device.channels.Single(c => c.channel_number == BelbedexCloudIpvDevice.AVATAR_TEST_CHANNEL).users.Select(u => u.email));
    }

    [Fact]
    public void FailedCallsAreToldFromEmptyAnswers()
    {
        var otherSite = new JSONSite { site_id = "900" };
        // Without a login, GetSites fails and GetSiteDevices returns null.
        Assert.False(Run(BelbedexCloudApis.GetSites(new List<JSONSite>())).isSuccess());
        Assert.Null(Run(BelbedexCloudDevice.GetSiteDevices(otherSite)));

        Login();
        JSONSite site = NewSite("Via Po 7");
        // After login, a site with no devices yields an empty list while a site outside the
        // account still yields null, which tells an empty answer from a failed one.
        Assert.Empty(Run(BelbedexCloudDevice.GetSiteDevices(site)));
        Assert.Null(Run(BelbedexCloudDevice.GetSiteDevices(otherSite)));

        var unknown = new JSONDevice { device_uid = "NO-SUCH-UID", device_model = "1083/83" };
        Assert.Equal(EResultCodes.eUnknownDeviceID, Run(BelbedexCloudDevice.GetDeviceData(unknown)).GetResultCode());
        // A failed data read leaves channels null.
        Assert.Null(unknown.channels);
        Assert.Equal(EResultCodes.eUnknownDeviceID, Run(BelbedexCloudDevice.addNewDevice(site, unknown)).GetResultCode());

        var foreign = new JSONDevice { device_uid = "2V1083N042", device_model = "1083/83" };
        // This UID belongs to another site, so it is reported in use and adding it is refused with
        // Forbidden and RESULT_IP_USER_HAS_NO_ACCESS_RIGHTS. The refusal also writes that site's
        // id, 900, into the device.
        Assert.True(Run(BelbedexCloudDevice.IsDeviceInUseBySite(foreign, site)));
        JSONServerResponse refused = Run(BelbedexCloudDevice.addNewDevice(site, foreign));
        Assert.Equal(HttpStatusCode.Forbidden + " " + EResultCodes.RESULT_IP_USER_HAS_NO_ACCESS_RIGHTS + " 900",
                     refused.getResponseCode() + " " + refused.GetResultCode() + " " + foreign.site_id);

        // Setting a UID the cloud does not know fails, and the share then reports NOT_CONFIGURED.
        Assert.False(Run(BelbedexCloudShare.getInstance().SetQuanoRenComUID("NO-SUCH-UID", "x", null)));
        Assert.Equal(BelbedexCloudShare.TransferStatus.eTransferStatus.NOT_CONFIGURED, BelbedexCloudShare.getInstance().CanSiteBetransferred().status);
    }
}
