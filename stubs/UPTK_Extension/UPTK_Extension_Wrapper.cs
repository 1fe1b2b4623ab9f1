// Stands in for the native UPTK toolkit (UPTK_Extension.dll and its managed wrapper) and, through
// RemoteSystem, for the remote Ipercom system reached through the relay. Only what FensaRa.Uptk,
// the ResidentsWorker and its RemoteConnector call is offered. Result codes: >= 0 done, < 0 refused.
using System;

namespace UPTK_Extension
{
    public class UPTK_Extension_Wrapper
    {
        public const string LOCAL_UPTK_VERSION = "5.5.0";

        /// <summary>Device family; the numbers are the devType values of the diagnostics XML.</summary>
        public enum McastDevType
        {
            McastMaster = 1,
            McastSC = 2,
            McastMasterTouch10ch = 3,
            McastMasterPlus24 = 4,
            McastMTouch10 = 5,
            iStandAlone = 6,
            McastOSD_A64 = 7
        }

        /// <summary>One device of the remote system as discovery reports it.</summary>
        public class descriptor
        {
            public string mac_addr, ip_addr, name, model, version, uptk_version;
            public int configTimestamp, keysTimestamp, lastChange;
            public McastDevType dev_type;
            public bool isAlive;
        }

        /// <summary>
        /// A standard-interface request or reply. SendCommand gives the request a new id (>= 1) and
        /// returns it, or -1 when nothing was sent; the reply carries the same id, and notifications
        /// the system sends on its own carry -1.
        /// </summary>
        public class IPSStandardMessage
        {
            public int id = -1;
            public string component, command, subCommand, parameter, response, sData;

            public int SendCommand()
            {
                return RemoteSystem.Send(this);
            }
        }

        public enum RemoteState
        {
            Idle,
            Connecting,
            Connected,
            Unauthorized,
            Unavailable,
            Timeout,
            Failed
        }

        public delegate void DeviceHandler(descriptor device);
        public delegate void StdIntHandler(IPSStandardMessage message);
        public delegate void DistributionHandler(int devices);

        /// <summary>Raised on the toolkit thread for each device the system reports.</summary>
        public static event DeviceHandler DeviceDiscovered;
        /// <summary>Raised on the toolkit thread for each reply or notification of a subscribed component.</summary>
        public static event StdIntHandler StdIntMessageReceived;
        /// <summary>Raised on the toolkit thread when every alive device has taken an applied configuration.</summary>
        public static event DistributionHandler DistributionComplete;

        internal static void RaiseDevice(descriptor d) { DeviceDiscovered?.Invoke(d); }
        internal static void RaiseStdInt(IPSStandardMessage m) { StdIntMessageReceived?.Invoke(m); }
        internal static void RaiseDistribution(int n) { DistributionComplete?.Invoke(n); }

        public static int Init() { return RemoteSystem.Init(); }
        public static void Shutdown() { RemoteSystem.Shutdown(); }

        /// <summary>Starts connecting to system systemId through the relay; GetRemoteState tells the outcome.</summary>
        public static int ConnectRemote(long systemId, string installerPwd, string relayHost, string localMac)
        {
            return RemoteSystem.Connect(systemId, installerPwd, relayHost, localMac);
        }

        public static RemoteState GetRemoteState() { return RemoteSystem.State; }
        public static void DisconnectRemote() { RemoteSystem.Disconnect(); }

        /// <summary>0 imported; -1 not connected; -2 wrong admin password.</summary>
        public static int ImportKeys(string adminPwd) { return RemoteSystem.ImportKeys(adminPwd); }

        /// <summary>Writes the system's configuration to filePath. 0 done; -1 not connected; -2 no keys; -3 none; -4 write failed.</summary>
        public static int ImportConfiguration(string filePath) { return RemoteSystem.ImportConfiguration(filePath); }

        /// <summary>Starts distributing filePath to the devices. 0 started; -1 not connected; -2 no keys; -3 not this system's configuration.</summary>
        public static int ApplyConfiguration(string filePath) { return RemoteSystem.ApplyConfiguration(filePath); }

        public static long GetLocalKeyTimestamp() { return RemoteSystem.LocalKeysTimestamp; }
        /// <summary>System id of the imported configuration, -1 when none.</summary>
        public static int GetConfigSystemId() { return RemoteSystem.LocalConfigSystemId; }
        /// <summary>Timestamp of the imported configuration, 0 when none.</summary>
        public static long GetConfigTimestamp() { return RemoteSystem.LocalConfigTimestamp; }

        public static int SubscribeStandardInterfaceNotification(string component)
        {
            return RemoteSystem.Subscribe(component);
        }

        public static int getUPTKVersion(out string version)
        {
            version = LOCAL_UPTK_VERSION;
            return 0;
        }

        /// <summary>Asks the system to report its devices again.</summary>
        public static int RequestUPTKMapsToServer(string localMac)
        {
            return RemoteSystem.ReportDevices();
        }

        public static int SetLocalCap(int capability, bool enable, string localMac)
        {
            return RemoteSystem.SetCapability(capability, enable, localMac);
        }
    }
}
