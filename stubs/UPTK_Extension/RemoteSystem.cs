// Stands in for the remote Ipercom system behind the UPTK relay (its devices, standard-interface
// replies, keys and configuration) and for the toolkit's session with it.
// The system is read from an XML data file at each connection: the path in the environment variable
// IPERCOM_SYSTEM_FILE, else ipercom-system.xml next to the program. An applied configuration is
// written back to that file. Format (ipercom-system.xml beside this file is a sample):
//   <ipercomSystem systemId installerPassword adminPassword keysTimestamp uptkVersion
//                  relay="host the system is reached through (127.0.0.1)" link="ok|offline|silent|down (ok)"
//                  delayMs="answer delay (200)" timeoutMs="connection timeout when silent (10000)">
//     <device mac ip name model devType="McastDevType name" version alive="1|0" inConfiguration="1|0" configTimestamp/>
//     <configuration systemId timestamp><site name site_uid family uptk_version scl_version>
//       the CallMe structure as the system keeps it (block, stair, floor, apt; <channel channel_number name mac
//       uptk_type is_avatar topology/>), reported whole by get_callme_structure</site></configuration>
//   </ipercomSystem>
// Connecting: another relay host, link="offline" or another system id -> Unavailable; "down" -> Failed;
// "silent" -> Timeout after timeoutMs; another installer password -> Unauthorized; else Connected.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using static UPTK_Extension.UPTK_Extension_Wrapper;

namespace UPTK_Extension
{
    internal static class RemoteSystem
    {
        const string CONFIG_COMPONENT = "CONFIG_MANAGER_STANDARD_INT";
        const string DIAGNOSTIC_COMPONENT = "DIAGNOSTIC_STANDARD_INTERFACE";
        const int DIAGNOSTIC_CLIENT_CAP = 15;

        static readonly object sLock = new object();
        static readonly HashSet<string> sSubscribed = new HashSet<string>();
        static readonly HashSet<int> sCaps = new HashSet<int>();
        static BlockingCollection<Action> sOutbox;
        static string sPath;
        static XmlDocument sSystem;
        static int sSession;
        static int sLastId;
        static bool sKeysImported, sStatusRegistered;
        static volatile RemoteState sState = RemoteState.Idle;

        internal static RemoteState State { get { return sState; } }
        internal static long LocalKeysTimestamp;
        internal static int LocalConfigSystemId = -1;
        internal static long LocalConfigTimestamp;

        internal static int Init()
        {
            lock (sLock)
            {
                if (sOutbox == null)
                {
                    var outbox = sOutbox = new BlockingCollection<Action>();
                    new Thread(() =>
                    {
                        foreach (Action a in outbox.GetConsumingEnumerable())
                        {
                            try { a(); }
                            catch (Exception e) { Console.Error.WriteLine("UPTK stand-in: callback failed: " + e); }
                        }
                    }) { IsBackground = true, Name = "UPTK toolkit" }.Start();
                }
                return 0;
            }
        }

        internal static void Shutdown()
        {
            lock (sLock)
            {
                Disconnect();
                sOutbox?.CompleteAdding();
                sOutbox = null;
                sSubscribed.Clear();
                sCaps.Clear();
                LocalKeysTimestamp = 0;
                LocalConfigSystemId = -1;
                LocalConfigTimestamp = 0;
            }
        }

        internal static int Connect(long systemId, string installerPwd, string relayHost, string localMac)
        {
            lock (sLock)
            {
                if (sOutbox == null)
                    return -1;
                int session = ++sSession;
                sState = RemoteState.Connecting;
                sKeysImported = sStatusRegistered = false;
                RemoteState outcome;
                int delay = 0;
                try
                {
                    sPath = Environment.GetEnvironmentVariable("IPERCOM_SYSTEM_FILE");
                    if (string.IsNullOrEmpty(sPath))
                        sPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ipercom-system.xml");
                    sSystem = new XmlDocument();
                    sSystem.Load(sPath);
                    XmlElement s = sSystem.DocumentElement;
                    string link = Attr(s, "link", "ok");
                    delay = int.Parse(Attr(s, "delayMs", "200"));
                    if (!string.Equals(relayHost, Attr(s, "relay", "127.0.0.1"), StringComparison.OrdinalIgnoreCase)
                        || link == "offline" || s.GetAttribute("systemId") != systemId.ToString())
                        outcome = RemoteState.Unavailable;
                    else if (link == "down")
                        outcome = RemoteState.Failed;
                    else if (link == "silent")
                    {
                        outcome = RemoteState.Timeout;
                        delay = int.Parse(Attr(s, "timeoutMs", "10000"));
                    }
                    else if (installerPwd != s.GetAttribute("installerPassword"))
                        outcome = RemoteState.Unauthorized;
                    else
                        outcome = RemoteState.Connected;
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("UPTK stand-in: cannot read the system file " + sPath + ": " + e.Message);
                    sSystem = null;
                    outcome = RemoteState.Failed;
                }
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    Thread.Sleep(delay);
                    lock (sLock)
                    {
                        if (session != sSession)
                            return;
                        sState = outcome;
                        if (outcome == RemoteState.Connected)
                            ReportDevices();
                    }
                });
                return 0;
            }
        }

        internal static void Disconnect()
        {
            lock (sLock)
            {
                sSession++;
                sState = RemoteState.Idle;
                sKeysImported = sStatusRegistered = false;
            }
        }

        internal static int ImportKeys(string adminPwd)
        {
            lock (sLock)
            {
                if (sState != RemoteState.Connected)
                    return -1;
                if (adminPwd != sSystem.DocumentElement.GetAttribute("adminPassword"))
                    return -2;
                sKeysImported = true;
                LocalKeysTimestamp = long.Parse(Attr(sSystem.DocumentElement, "keysTimestamp", "0"));
                return 0;
            }
        }

        internal static int ImportConfiguration(string filePath)
        {
            lock (sLock)
            {
                if (sState != RemoteState.Connected)
                    return -1;
                if (!sKeysImported)
                    return -2;
                XmlElement cfg = Configuration();
                if (cfg == null)
                    return -3;
                var doc = new XmlDocument();
                var copy = (XmlElement)doc.AppendChild(doc.ImportNode(cfg, true));
                copy.SetAttribute("systemId", sSystem.DocumentElement.GetAttribute("systemId"));
                copy.SetAttribute("timestamp", Attr(cfg, "timestamp", "0"));
                try
                {
                    doc.Save(filePath);
                }
                catch (Exception)
                {
                    return -4;
                }
                LocalConfigSystemId = int.Parse(copy.GetAttribute("systemId"));
                LocalConfigTimestamp = long.Parse(copy.GetAttribute("timestamp"));
                return 0;
            }
        }

        internal static int ApplyConfiguration(string filePath)
        {
            lock (sLock)
            {
                if (sState != RemoteState.Connected)
                    return -1;
                if (!sKeysImported)
                    return -2;
                var doc = new XmlDocument();
                try
                {
                    doc.Load(filePath);
                }
                catch (Exception)
                {
                    return -3;
                }
                XmlElement cfg = doc.DocumentElement;
                if (cfg.Name != "configuration" || cfg["site"] == null
                    || cfg.GetAttribute("systemId") != sSystem.DocumentElement.GetAttribute("systemId"))
                    return -3;
                int session = sSession;
                int delay = int.Parse(Attr(sSystem.DocumentElement, "delayMs", "200"));
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    Thread.Sleep(delay);
                    lock (sLock)
                    {
                        if (session == sSession)
                            Distribute(cfg);
                    }
                });
                return 0;
            }
        }

        // Every alive device takes the configuration under a new timestamp; the file keeps the result.
        static void Distribute(XmlElement cfg)
        {
            XmlElement root = sSystem.DocumentElement;
            XmlElement old = Configuration();
            long ts = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeSeconds(), (old == null ? 0 : long.Parse(Attr(old, "timestamp", "0"))) + 1);
            var applied = (XmlElement)sSystem.ImportNode(cfg, true);
            applied.SetAttribute("timestamp", ts.ToString());
            if (old != null)
                root.ReplaceChild(applied, old);
            else
                root.AppendChild(applied);
            int taken = 0;
            foreach (XmlElement d in Devices().Where(IsAlive))
            {
                d.SetAttribute("configTimestamp", ts.ToString());
                d.SetAttribute("inConfiguration", "1");
                taken++;
            }
            try
            {
                sSystem.Save(sPath);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("UPTK stand-in: cannot save the system file " + sPath + ": " + e.Message);
            }
            if (sStatusRegistered)
                Deliver(new IPSStandardMessage { component = DIAGNOSTIC_COMPONENT, command = "SystemStatusNotify", response = "ok", sData = StatusXml() });
            ReportDevices();
            if (taken > 0)
                Post(() => RaiseDistribution(taken));
        }

        internal static int ReportDevices()
        {
            lock (sLock)
            {
                if (sState != RemoteState.Connected)
                    return -1;
                XmlElement root = sSystem.DocumentElement;
                foreach (XmlElement d in Devices())
                {
                    var dd = new descriptor
                    {
                        mac_addr = d.GetAttribute("mac"),
                        ip_addr = d.GetAttribute("ip"),
                        name = d.GetAttribute("name"),
                        model = d.GetAttribute("model"),
                        version = d.GetAttribute("version"),
                        uptk_version = Attr(d, "uptkVersion", Attr(root, "uptkVersion", LOCAL_UPTK_VERSION)),
                        configTimestamp = int.Parse(DeviceTimestamp(d)),
                        keysTimestamp = int.Parse(Attr(root, "keysTimestamp", "0")),
                        lastChange = int.Parse(DeviceTimestamp(d)),
                        dev_type = DevType(d),
                        isAlive = IsAlive(d)
                    };
                    Post(() => RaiseDevice(dd));
                }
                return 0;
            }
        }

        internal static int Send(IPSStandardMessage request)
        {
            lock (sLock)
            {
                if (sState != RemoteState.Connected)
                    return -1;
                request.id = ++sLastId;
                var reply = new IPSStandardMessage { id = request.id, component = request.component, command = request.command, subCommand = request.subCommand, parameter = request.parameter };
                if (request.component == CONFIG_COMPONENT)
                {
                    reply.response = request.command == "get_callme_structure" ? "RESPONSE_OK" : "RESPONSE_KO";
                    if (request.command == "get_callme_structure")
                        reply.sData = Structure();
                }
                else if (request.component == DIAGNOSTIC_COMPONENT && sCaps.Contains(DIAGNOSTIC_CLIENT_CAP))
                {
                    reply.response = "ok";
                    if (request.command == "GetSystemStatus")
                        reply.sData = StatusXml();
                    else if (request.command == "RegisterToSystemStatusUpdates" || request.command == "UnRegisterToSystemStatusUpdates")
                        sStatusRegistered = request.command == "RegisterToSystemStatusUpdates";
                    else
                        reply.response = "ko";
                }
                else
                    reply.response = "ko";
                Deliver(reply);
                return request.id;
            }
        }

        internal static int Subscribe(string component)
        {
            lock (sLock)
            {
                if (sOutbox == null)
                    return -1;
                sSubscribed.Add(component);
                return 0;
            }
        }

        internal static int SetCapability(int capability, bool enable, string localMac)
        {
            lock (sLock)
            {
                if (sOutbox == null || string.IsNullOrEmpty(localMac))
                    return -1;
                if (enable)
                    sCaps.Add(capability);
                else
                    sCaps.Remove(capability);
                return 0;
            }
        }

        // The site part of the current configuration, as get_callme_structure reports it.
        static string Structure()
        {
            XmlElement cfg = Configuration();
            if (cfg == null || cfg["site"] == null)
                return "NOT_SET";
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("buildingStructure")).AppendChild(doc.ImportNode(cfg["site"], true));
            return doc.OuterXml;
        }

        static string StatusXml()
        {
            XmlElement root = sSystem.DocumentElement;
            var doc = new XmlDocument();
            XmlNode status = doc.AppendChild(doc.CreateElement("SystemStatus"));
            string now = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            foreach (XmlElement d in Devices())
            {
                XmlElement x = doc.CreateElement("Device");
                x.SetAttribute("name", d.GetAttribute("name"));
                x.SetAttribute("macAddress", d.GetAttribute("mac"));
                x.SetAttribute("ipAddress", d.GetAttribute("ip"));
                x.SetAttribute("lastSeen", IsAlive(d) ? now : "0");
                x.SetAttribute("configTimestamp", DeviceTimestamp(d));
                x.SetAttribute("keysTimestamp", Attr(root, "keysTimestamp", "0"));
                x.SetAttribute("systemId", root.GetAttribute("systemId"));
                x.SetAttribute("uptkVersion", Attr(d, "uptkVersion", Attr(root, "uptkVersion", LOCAL_UPTK_VERSION)));
                x.SetAttribute("devType", ((int)DevType(d)).ToString());
                x.SetAttribute("model", d.GetAttribute("model"));
                x.SetAttribute("fwVersion", d.GetAttribute("version"));
                x.SetAttribute("alive", IsAlive(d) ? "1" : "0");
                x.SetAttribute("autotestFailure", "0");
                x.SetAttribute("inConfiguration", Attr(d, "inConfiguration", "1"));
                x.SetAttribute("usingServer", "0");
                x.SetAttribute("deviceLocked", "0");
                status.AppendChild(x);
            }
            return doc.OuterXml;
        }

        static void Deliver(IPSStandardMessage message)
        {
            if (sSubscribed.Contains(message.component))
                Post(() => RaiseStdInt(message));
        }

        static void Post(Action a)
        {
            if (sOutbox != null && !sOutbox.IsAddingCompleted)
                sOutbox.Add(a);
        }

        static XmlElement Configuration() { return sSystem.DocumentElement["configuration"]; }
        static IEnumerable<XmlElement> Devices() { return sSystem.DocumentElement.SelectNodes("device").Cast<XmlElement>(); }
        static bool IsAlive(XmlElement d) { return Attr(d, "alive", "1") == "1"; }
        static McastDevType DevType(XmlElement d) { return (McastDevType)Enum.Parse(typeof(McastDevType), d.GetAttribute("devType")); }

        static string DeviceTimestamp(XmlElement d)
        {
            XmlElement cfg = Configuration();
            return Attr(d, "configTimestamp", cfg == null ? "0" : Attr(cfg, "timestamp", "0"));
        }

        static string Attr(XmlElement e, string name, string fallback)
        {
            return e.HasAttribute(name) ? e.GetAttribute(name) : fallback;
        }
    }
}
