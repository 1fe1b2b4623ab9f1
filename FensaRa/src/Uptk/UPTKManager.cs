using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using UPTK_Extension;

namespace FensaRa.Uptk
{
    /// <summary>
    /// Owns the toolkit session: the devices it discovered, the publisher of incoming
    /// standard-interface messages (topic = message component) and the selected local interface.
    /// </summary>
    public class UPTKManager
    {
        /// <summary>
        /// Local UDP ports the toolkit works on; another program holding them (an offline
        /// configuration tool) keeps a session from starting.
        /// </summary>
        private static readonly int[] UPTK_PORTS = { 50510, 50511 };

        private static readonly object sInstanceLock = new object();
        private static UPTKManager sInstance;

        private readonly object mDevicesLock = new object();
        private readonly List<UPTK_Extension_Wrapper.descriptor> mDevices = new List<UPTK_Extension_Wrapper.descriptor>();
        private bool mStarted;

        public static UPTKManager Instance
        {
            get
            {
                lock (sInstanceLock)
                {
                    if (sInstance == null)
                    {
                        sInstance = new UPTKManager();
                    }
                    return sInstance;
                }
            }
        }

        public PubSubPublisher<UPTK_Extension_Wrapper.IPSStandardMessage> StdIntPublisher { get; private set; }

        public InterfaceDefinition SelectedInterface { get; set; }

        private UPTKManager()
        {
            StdIntPublisher = new PubSubPublisher<UPTK_Extension_Wrapper.IPSStandardMessage>();
            UPTK_Extension_Wrapper.DeviceDiscovered += onDeviceDiscovered;
            UPTK_Extension_Wrapper.StdIntMessageReceived += onStdIntMessage;
        }

        /// <summary>
        /// Initialises the toolkit; true when it is ready.
        /// </summary>
        public bool Start()
        {
            if (!mStarted)
            {
                mStarted = UPTK_Extension_Wrapper.Init() >= 0;
            }
            return mStarted;
        }

        /// <summary>
        /// Shuts the toolkit down and forgets the devices and the selected interface.
        /// </summary>
        public void Stop()
        {
            if (mStarted)
            {
                UPTK_Extension_Wrapper.Shutdown();
                mStarted = false;
            }
            lock (mDevicesLock)
            {
                mDevices.Clear();
            }
            SelectedInterface = null;
        }

        public List<UPTK_Extension_Wrapper.descriptor> GetDescriptorListCopy()
        {
            lock (mDevicesLock)
            {
                return new List<UPTK_Extension_Wrapper.descriptor>(mDevices);
            }
        }

        /// <summary>
        /// System id of the imported configuration, -1 when there is none.
        /// </summary>
        public int getSystemIdFromCurrentConfig()
        {
            return UPTK_Extension_Wrapper.GetConfigSystemId();
        }

        public long GetLocalKeyTimestamp()
        {
            return UPTK_Extension_Wrapper.GetLocalKeyTimestamp();
        }

        private void onDeviceDiscovered(UPTK_Extension_Wrapper.descriptor device)
        {
            lock (mDevicesLock)
            {
                int i = mDevices.FindIndex(d => d.mac_addr == device.mac_addr);
                if (i >= 0)
                {
                    mDevices[i] = device;
                }
                else
                {
                    mDevices.Add(device);
                }
            }
        }

        private void onStdIntMessage(UPTK_Extension_Wrapper.IPSStandardMessage msg)
        {
            StdIntPublisher.publish(msg.component, msg);
        }

        public static bool AreUPTKPortsInUseNoGUI()
        {
            foreach (int port in UPTK_PORTS)
            {
                try
                {
                    using (Socket probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                    {
                        probe.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, false);
                        probe.Bind(new IPEndPoint(IPAddress.Any, port));
                    }
                }
                catch (SocketException)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// As AreUPTKPortsInUseNoGUI, and tells the user when the ports are taken.
        /// </summary>
        public static bool AreUPTKPortsInUse()
        {
            bool inUse = AreUPTKPortsInUseNoGUI();
            if (inUse)
            {
                MessageBox.Show(string.Format("The UPTK ports ({0}) are in use by another program, for example an offline configuration. Close it and try again.", string.Join(", ", UPTK_PORTS)),
                    "UPTK", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return inUse;
        }
    }
}
