/*
 * Checks the ConfigurationManagerLite filters and device sort directly, then the StatsWrapper and
 * ProvisioningWrapper counts, which are driven through the UPTKManager singleton. The diagnostics
 * test publishes a hand-built GetSystemStatus XML on DIAGNOSTIC_STANDARD_INTERFACE and polls the
 * stats; the provisioning test points an environment variable at a temporary system file and
 * connects to it. Both tests start the shared manager, mark this PC by the selected interface MAC
 * ending FF, and stop the manager in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FensaRa.Uptk;
using PelraRel;
using ResidentsWorker.QuanoRenComRemote.UPTKTools;
using UPTK_Extension;
using Xunit;
using static UPTK_Extension.UPTK_Extension_Wrapper;

/// <summary>
/// The device rules the residents jobs rest on: which devices count for configuration, security and
/// key import, their order, and the diagnostics counts that decide which channels are verified.
/// </summary>
public class RulesTests
{
    /// <summary>
    /// Sets only model, type, name and version; every other descriptor field keeps its default.
    /// </summary>
    static descriptor Dev(string model, McastDevType type, string name = "", string version = "1.0") =>
        new descriptor { model = model, dev_type = type, name = name, version = version };

    [Fact]
    public void DevicesAreConsideredByModelOrTypeAsEachPurposeAllows()
    {
        // Configuration: by model only; the two security types do not count.
        Assert.True(ConfigurationManagerLite.isConsideredForConfiguration(Dev("1717.21", McastDevType.McastMaster)));
        // Model 9999.1 is not accepted for configuration, even with a touch type.
        Assert.False(ConfigurationManagerLite.isConsideredForConfiguration(Dev("9999.1", McastDevType.McastMTouch10)));
        // Security: by model or by type; 1060.84 in versions 02 and 03 is refused.
        Assert.True(ConfigurationManagerLite.isConsideredForSecurity(Dev("9999.1", McastDevType.McastMTouch10)));
        Assert.True(ConfigurationManagerLite.isConsideredForSecurity(Dev("1375.1", McastDevType.McastMaster)));
        Assert.False(ConfigurationManagerLite.isConsideredForSecurity(Dev("1060.84", McastDevType.McastMaster, version: "Vers.03.1")));
        Assert.True(ConfigurationManagerLite.isConsideredForSecurity(Dev("1060.84", McastDevType.McastMaster, version: "Vers.04")));
        // Keys and configuration: a listed model unless it runs stand-alone; with a server, the type alone.
        Assert.True(ConfigurationManagerLite.isConsideredForImportingKeysAndConfiguration(Dev("1717.41_A64", McastDevType.McastMaster), false));
        // The listed model is refused with type McastOSD_A64, so the type matters here too.
        Assert.False(ConfigurationManagerLite.isConsideredForImportingKeysAndConfiguration(Dev("1717.41_A64", McastDevType.McastOSD_A64), false));
        Assert.False(ConfigurationManagerLite.isConsideredForImportingKeysAndConfiguration(Dev("1060.48", McastDevType.iStandAlone), false));
        Assert.False(ConfigurationManagerLite.isConsideredForImportingKeysAndConfiguration(Dev("1060.48", McastDevType.McastMaster), true));
        // With a server, the McastMasterTouch10ch type is enough, even for unlisted model 9999.1.
        Assert.True(ConfigurationManagerLite.isConsideredForImportingKeysAndConfiguration(Dev("9999.1", McastDevType.McastMasterTouch10ch), true));
    }

    [Fact]
    public void DevicesAreSortedTouchThenSwitchboardThenMasterThenTheRestInInputOrder()
    {
        var input = new List<descriptor>
        {
            Dev("", McastDevType.McastMaster, "A"), Dev("", McastDevType.McastMTouch10, "B"), Dev("", McastDevType.McastSC, "C"),
            Dev("", McastDevType.McastMasterTouch10ch, "D"), Dev("", McastDevType.McastMaster, "E"), Dev("", McastDevType.iStandAlone, "F")
        };
        // D (McastMasterTouch10ch) comes first, then switchboard C, then masters A and E in input
        // order. B (McastMTouch10) and F follow in input order, so only the Master-touch type
        // counts as touch.
        Assert.Equal("DCAEBF", string.Concat(ConfigurationManagerLite.sortDevicesBySmartness(input).Select(d => d.name)));
        // The input list keeps its order, so sortDevicesBySmartness returns a new list.
        Assert.Equal("ABCDEF", string.Concat(input.Select(d => d.name)));
    }

    /// <summary>
    /// Builds one status element where only the MAC, model, type, alive, inConfiguration and
    /// configTimestamp vary.
    /// </summary>
    static string Device(string mac, string model, McastDevType type, int alive, int inConfiguration, long configTimestamp) =>
        $"<Device name='{mac}' macAddress='{mac}' ipAddress='10.0.0.1' lastSeen='1' configTimestamp='{configTimestamp}' keysTimestamp='1' systemId='4242' " +
        $"uptkVersion='5.5.0' devType='{(int)type}' model='{model}' fwVersion='1.0' alive='{alive}' autotestFailure='0' inConfiguration='{inConfiguration}' usingServer='0'/>";

    [Fact]
    public void DiagnosticsCountAliveDevicesAndCompareTheirConfigurationWithTheImportedOne()
    {
        UPTKManager.Instance.Start();
        // This MAC matches the first status device, which is why that device is left out of every
        // count.
        UPTKManager.Instance.SelectedInterface = new InterfaceDefinition { MacAddr = "02:00:00:00:00:FF" };
        try
        {
            StatsWrapper.create(100, null);
            StatsWrapper stats = StatsWrapper.Instance;
            string status = "<SystemStatus>" +
                Device("02:00:00:00:00:FF", "1060.48", McastDevType.McastMaster, 1, 1, 100) +            // this PC: never counted
                Device("02:00:00:00:00:01", "1060.48", McastDevType.McastMaster, 1, 1, 100) +            // same configuration
                Device("02:00:00:00:00:02", "1717.21", McastDevType.McastMTouch10, 2, 1, 90) +           // alive unknown counts as alive; older
                Device("02:00:00:00:00:03", "1717.21", McastDevType.McastMTouch10, 1, 1, 120) +          // newer
                Device("02:00:00:00:00:04", "1717.21", McastDevType.McastMTouch10, 1, 0, 0) +            // not in configuration
                Device("02:00:00:00:00:05", "1717.21", McastDevType.McastMTouch10, 0, 1, 100) +          // dead
                Device("02:00:00:00:00:0a", "9999.1", McastDevType.McastMTouch10, 1, 1, 100) +           // security only
                Device("02:00:00:00:00:0b", "9999.1", McastDevType.McastMaster, 1, 1, 100) +             // neither: ignored
                "</SystemStatus>";
            UPTKManager.Instance.StdIntPublisher.publish("DIAGNOSTIC_STANDARD_INTERFACE",
                new IPSStandardMessage { component = "DIAGNOSTIC_STANDARD_INTERFACE", command = "GetSystemStatus", response = "ok", sData = status });
            // Polls up to 50 times at 100 ms, until the published status has updated the stats.
            for (int i = 0; i < 50 && stats.NumDevicesAlive == 0; i++)
                Thread.Sleep(100);

            // Alive devices: 01, 02 (alive 2), 03, 04 and 0a; 05 is dead, 0b matches neither
            // filter and FF is this PC.
            Assert.Equal(5, stats.NumDevicesAlive);
            // 0a passes only the security filter, so four devices remain configurable: 01 to 04.
            Assert.Equal(4, stats.NumDevicesAliveAndConfigurable);
            Assert.Equal(4, stats.NumDevicesAliveAndConfigured);
            // Substring(15) keeps the last two hex digits of a 17-character MAC. The expected "0A"
            // shows the stored addresses are upper case.
            Assert.Equal("01 02 03 04 0A", string.Join(" ", stats.ListAliveMacAddresses.Select(m => m.Substring(15)).OrderBy(m => m)));
            Func<List<descriptor>, string> macs = l => string.Join(" ", l.Select(d => d.mac_addr.Substring(15)));
            // Against timestamp 100, 01 is equal, 02 at 90 is older, 03 at 120 is newer, and 04
            // has inConfiguration 0. Device 0a is in none of these lists.
            Assert.Equal("01|02|03|04", macs(stats.ListDevicesInConfiguration) + "|" + macs(stats.ListDevicesOlderConfiguration) + "|" +
                                        macs(stats.ListDevicesNewerConfiguration) + "|" + macs(stats.ListDevicesNotInConfiguration));
            stats.Dispose();
        }
        finally
        {
            UPTKManager.Instance.Stop();
        }
    }

    [Fact]
    public void ProvisioningCountsTheAliveDevicesConsideredForSecurity()
    {
        // A GUID makes the file name unique, so parallel or repeated runs do not share a file.
        string file = Path.Combine(Path.GetTempPath(), "provisioning-" + Guid.NewGuid().ToString("N") + ".xml");
        File.WriteAllText(file, "<ipercomSystem systemId='4242' installerPassword='inst' adminPassword='admin' keysTimestamp='1' relay='127.0.0.1'>" +
            "<device mac='02:00:00:00:20:01' ip='10.0.0.1' name='A' model='1717.21' devType='McastMTouch10' version='1' alive='1'/>" +   // configuration and security
            "<device mac='02:00:00:00:20:02' ip='10.0.0.2' name='B' model='9999.1' devType='McastMTouch10' version='1' alive='1'/>" +    // security only
            "<device mac='02:00:00:00:20:03' ip='10.0.0.3' name='C' model='9999.1' devType='McastMTouch10' version='1' alive='0'/>" +    // dead
            "<device mac='02:00:00:00:20:04' ip='10.0.0.4' name='D' model='9999.1' devType='McastMaster' version='1' alive='1'/>" +      // neither
            "</ipercomSystem>");
        // The variable is set before Start and cleared in finally, so no later test sees this
        // file.
        Environment.SetEnvironmentVariable("IPERCOM_SYSTEM_FILE", file);
        UPTKManager.Instance.Start();
        UPTKManager.Instance.SelectedInterface = new InterfaceDefinition { MacAddr = "02:00:00:00:00:FF" };
        try
        {
            // The system id, installer password and relay match the file written above, and 0 is
            // the expected success code.
            Assert.Equal(0, ConnectRemote(4242, "inst", "127.0.0.1", "02:00:00:00:00:FF"));
            for (int i = 0; i < 50 && UPTKManager.Instance.GetDescriptorListCopy().Count < 4; i++)
                Thread.Sleep(100);
            string counts = null;
            var ready = new ManualResetEventSlim();
            // The callback gets many values; only alive, configurable and securable are kept
            // before the event is signalled.
            ProvisioningWrapper.create(0, (s, alive, configurable, securable, a, b, c, d, e, f, g, h, i) => { counts = alive + " " + configurable + " " + securable; ready.Set(); });
            Assert.True(ready.Wait(15000));
            ProvisioningWrapper.Instance.Dispose();
            // A is alive, configurable and securable, B is alive and securable, C is dead, and D
            // matches neither filter, so it is not counted even though it is alive: "2 1 2".
            Assert.Equal("2 1 2", counts);
        }
        finally
        {
            UPTKManager.Instance.Stop();
            Environment.SetEnvironmentVariable("IPERCOM_SYSTEM_FILE", null);
            File.Delete(file);
        }
    }
}
