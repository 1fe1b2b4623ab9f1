/*
 * Keeps a live count of diagnosed devices on the network. It does this by enabling a diagnostics
 * capability on the selected UPTK interface and subscribing to a standard-interface component. It
 * then requests a full system status and, after the first good reply, registers for incremental
 * updates. Each XML reply is parsed into DiagnosticData entries keyed by MAC address, and
 * updateStats turns those entries into counters and four descriptor lists. A five-second timer
 * recomputes these and raises DiagnosticStatsReady. Message handling and timer ticks share
 * mDevices, mStats and the lists under mLock. Callers must call create before Instance is
 * non-null, and Dispose undoes the setup in reverse order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UPTK_Extension;
using static UPTK_Extension.UPTK_Extension_Wrapper;
using System.Xml;
using System.Timers;
using FensaRa.Uptk;

namespace ResidentsWorker.QuanoRenComRemote.UPTKTools
{
    /// <summary>
    /// Single shared instance: the constructor is private, so objects come only from create and are
    /// read back through Instance.
    /// </summary>
    public class StatsWrapper:  IDisposable
    {
        /// <summary>
        /// One device's state as parsed from a Device XML element; addOrUpdateDevices builds a
        /// fresh object per element instead of mutating the stored one.
        /// </summary>
        public class DiagnosticData
        {
            /// <summary>
            /// The alive field holds one of these values; toDeviceDescriptor and updateStats treat
            /// every value other than DEAD, including UNKNOWN, as alive.
            /// </summary>
            public const int DEAD = 0;
            public const int ALIVE = 1;
            public const int UNKNOWN = 2;

            public enum eAutotestFailureReason
            {
                noFailure = -1, 
                genericError = 0,
                invalidConfiguration = 1, 
                lowBattery = 2, 
                hardwareFailure = 3,
            }
            /// <summary>
            /// Pairs a Failure element's reason code and description with the owning device, so
            /// getAutoTestFailureReason can check that device's model.
            /// </summary>
            private class failureReason
            {
                public int code;
                public DiagnosticData deviceData;
                public string description = "";
                public failureReason(DiagnosticData dev, int c, string d)
                {
                    deviceData = dev;
                    code = c;
                    description = d;
                }
            }
            /// <summary>
            /// These default to empty, but addOrUpdateDevices sets them to null when the matching
            /// XML attribute is absent.
            /// </summary>
            public string macAddress = "";
            public string name = "";
            public string devType = "";
            public string model = "";
            public string ipAddress = "";
            public string uptkVersion = "";
            public string fwVersion = "";
            /// <summary>
            /// All four are zeroed before parsing; systemId becomes -1 when one of the timestamp or
            /// systemId conversions fails.
            /// </summary>
            public long systemId, configTimeStamp, keysTimestamp;
            public int alive = UNKNOWN;
            public long lastSeen;
            /// <summary>
            /// Failure entries in arrival order, filled only when the device reported
            /// autotestFailure as "1".
            /// </summary>
            System.Collections.Generic.List<failureReason> mFailureReasons =new System.Collections.Generic.List<failureReason>();
            public eAutotestFailureReason autotestFailureReason = eAutotestFailureReason.noFailure;
            /// <summary>
            /// Most flags are "1"-valued XML attributes, but isAligned and isConfigured are
            /// derived: version equality with the local UPTK version, and configTimeStamp greater
            /// than 0.
            /// </summary>
            public bool autotestFailure, deviceLocked, usingServer, modified, isAligned, isConfigured, isInConfiguration;
            public DiagnosticData()
            { }
            /// <summary>
            /// The owner is passed explicitly; addOrUpdateDevices passes the same object it is
            /// adding to.
            /// </summary>
            public void addFailureReason(DiagnosticData d, int code, string description)
            {
                mFailureReasons.Add(new failureReason(d, code, description));
            }
            /// <summary>
            /// Builds one text with a block per failure, in the order the failures were added. Code
            /// 1 failures from the model "1060.48" get a localized mismatch header plus one line
            /// per description token; every other failure becomes "[code] :description". For
            /// example, code 3 with description "x" yields "[3] :x" and a newline.
            /// </summary>
            public string getAutoTestFailureReason()
            {
                string s = "";
                foreach(failureReason fr in mFailureReasons)
                {
                    if(fr.code==1 && fr.deviceData.model=="1060.48")
                    {
                        s += USharpShared.T.getText("STR_MISMATCHING_MODULES")+"\n";
                        // Any exception while splitting or reading the tokens is swallowed,
                        // keeping the text built so far and moving on to the next failure.
                        try
                        {
                            if (fr.description.Length > 0)
                            {
                                // Example: "+A -B" gives the header, an unexpected-module line for
                                // A and an expected-module-not-found line for B. Tokens with
                                // neither prefix add nothing.
                                string[] items = fr.description.Split(' ');
                                for (int k = 0; k < items.Length; k++)
                                {
                                    if (items[k].StartsWith("+"))
                                    {
                                        s = s + USharpShared.T.getText("STR_UNEXPECTED_MODULE_FOUND") + " " + items[k].Substring(1) + "\n";
                                    }
                                    else if (items[k].StartsWith("-"))
                                    {
                                        // These four exact tokens map to dedicated localized
                                        // texts, appended without the trailing newline that the
                                        // generic lines get.
                                        if(items[k]== "-1168/1:D")
                                        {
                                            s += USharpShared.T.getText("STR_1168_1_ERROR_D");
                                        }
                                        else if (items[k] == "-1168/1:R")
                                        {
                                            s += USharpShared.T.getText("STR_1168_1_ERROR_R");
                                        }
                                        else if (items[k] == "-1168/1:F")
                                        {
                                            s += USharpShared.T.getText("STR_1168_1_ERROR_F");
                                        }
                                        else if (items[k] == "-1168/1:N")
                                        {
                                            s += USharpShared.T.getText("STR_1168_1_ERROR_N");
                                        }
                                        else
                                        {
                                            s = s + USharpShared.T.getText("STR_EXPECTED_MODULE_NOT_FOUND") + " " + items[k].Substring(1) + "\n";
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        s = s + "["+fr.code.ToString()+"] :" + fr.description + "\n";
                    }
                }
                return s;
            }
            /// <summary>
            /// Converts to the UPTK descriptor used by ConfigurationManagerLite and the lists. The
            /// long timestamps are cast to int, which truncates in the default unchecked context.
            /// devType must hold an integer string or Int32.Parse throws. isAlive is true for both
            /// ALIVE and UNKNOWN.
            /// </summary>
            public descriptor toDeviceDescriptor()
            {
                return new descriptor
                {
                    mac_addr = this.macAddress,
                    ip_addr = this.ipAddress,
                    name = this.name,
                    model = this.model,
                    version = this.fwVersion,
                    uptk_version = this.uptkVersion,
                    configTimestamp = (int)this.configTimeStamp,
                    keysTimestamp = (int)this.keysTimestamp,
                    lastChange = (int)this.lastSeen,
                    dev_type = (McastDevType)Int32.Parse(this.devType),
                    isAlive = this.alive != DEAD
                };
            }

        }

        /// <summary>
        /// Created only when the constructor managed to enable the diagnostics capability;
        /// otherwise it stays null, which Dispose checks.
        /// </summary>
        private System.Timers.Timer mTimer;

        /// <summary>
        /// Counts are passed in this fixed order: alive, alive and configurable, then the sizes of
        /// the in, not-in, older and newer configuration lists.
        /// </summary>
        public delegate void DiagnosticStatsReadyHandler(object sender, int aliveDevices, int aliveDevicesAndConfigurable, int devicesInConfiguration, int devicesNotInConfiguration, int devicesOlderConfiguration,int devicesNewerConfiguration);

        public event DiagnosticStatsReadyHandler DiagnosticStatsReady;
        /// <summary>
        /// Called from timerExpired while mLock is held, so handlers run on the timer's thread-pool
        /// thread and see the values of the updateStats call just before.
        /// </summary>
        protected virtual void OnDiagnosticStatsReady()
        {
            if (DiagnosticStatsReady != null)
                DiagnosticStatsReady(this, 
                    NumDevicesAlive, 
                    NumDevicesAliveAndConfigurable, 
                    this.ListDevicesInConfiguration.Count(),
                    this.ListDevicesNotInConfiguration.Count(),
                    this.ListDevicesOlderConfiguration.Count(),
                    this.ListDevicesNewerConfiguration.Count());
        }

        /// <summary>
        /// Indexes into mStats; MAX is the array length, not a counter.
        /// </summary>
        public enum eCountDevicesOptions
        {
            COUNT_DEVICES_IN_SERVER_MODE,
            COUNT_DEVICES_ALIVE,
            COUNT_DEVICES_ALIVE_AND_CONFIGURED,
            COUNT_DEVICES_ALIVE_AND_CONFIGURABLE,
            COUNT_DEVICES_ALIVE_AND_SECURABLE,
            MAX
        }

        /// <summary>
        /// Serializes incoming messages against timer ticks; updateStats and addOrUpdateDevices
        /// also lock mStats and mDevices themselves, and Monitor locks are reentrant on one thread.
        /// </summary>
        private object mLock = new object();
        /// <summary>
        /// Sized by MAX so each counting option has exactly one slot.
        /// </summary>
        private int[] mStats = new int[(int)eCountDevicesOptions.MAX];
        /// <summary>
        /// These four lists split the alive, configurable devices by configuration state relative
        /// to mConfigTS; updateStats clears and rebuilds them on every run.
        /// </summary>
        private List<descriptor>mlistDevicesInConfiguration = new List<descriptor>();
        private List<descriptor> mlistDevicesNotInConfiguration = new List<descriptor>();
        private List<descriptor> mlistDevicesOlderConfiguration = new List<descriptor>();
        private List<descriptor> mlistDevicesNewerConfiguration = new List<descriptor>();
        /// <summary>
        /// Upper-cased MACs of every alive device that passed the configuration-or-security filter.
        /// </summary>
        private List<string> mlistDevicesAlive = new List<string>();

        /// <summary>
        /// These properties return the internal lists themselves, which updateStats clears and
        /// refills on other threads.
        /// </summary>
        public List<descriptor> ListDevicesInConfiguration
        {
            get { return mlistDevicesInConfiguration; }
        }
        public List<descriptor> ListDevicesNotInConfiguration
        {
            get { return mlistDevicesNotInConfiguration; }
        }
        public List<descriptor> ListDevicesOlderConfiguration
        {
            get { return mlistDevicesOlderConfiguration; }
        }
        public List<descriptor> ListDevicesNewerConfiguration
        {
            get { return mlistDevicesNewerConfiguration; }
        }
        public List<string> ListAliveMacAddresses
        {
            get { return mlistDevicesAlive; }
        }
        /// <summary>
        /// Counters are read without locking and reflect the last updateStats run.
        /// </summary>
        public int NumDevicesAlive { get { return mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE]; } }
        public int NumDevicesAliveAndConfigured { get { return mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE_AND_CONFIGURED]; } }
        public int NumDevicesAliveAndConfigurable { get { return mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE_AND_CONFIGURABLE]; } }
        /// <summary>
        /// Keyed by the MAC from the XML; the selected interface's own MAC is never stored.
        /// </summary>
        private Dictionary<string, DiagnosticData> mDevices = new Dictionary<string, DiagnosticData>();

        /// <summary>
        /// Reference configuration timestamp from create; each device's configTimeStamp is compared
        /// with it in updateStats.
        /// </summary>
        private long mConfigTS;
        /// <summary>
        /// Filled in the constructor and compared with each device's uptkVersion to set isAligned.
        /// </summary>
        private string mUPTKVersion = "";

        /// <summary>
        /// Overwritten by every create call; the previous instance is not disposed there.
        /// </summary>
        private static StatsWrapper mInstance;
        public static StatsWrapper Instance { get {return mInstance; } }

        private PubSubSubscriber_StdInt _StdIntSubscriber;

        /// <summary>
        /// Incremented once per parsed Device element across all messages and never reset in this
        /// class.
        /// </summary>
        private int mRefreshedDevices;
        public enum eDisplayDevicesFilters
        {
            DISP_DEVICES_CONFIGURED,
            DISP_DEVICES_NOT_IN_CONFIGURATION,
            DISP_DEVICES_WAITING,
            DISP_DEVICES_NEW_CONFIGURATION
        };

        public eDisplayDevicesFilters _Filter;

        /// <summary>
        /// The handler is attached first, so the first timer tick already reaches it. With no
        /// selected interface, or if the capability cannot be enabled, no subscriber or timer is
        /// created; every later send then returns -1.
        /// </summary>
        private StatsWrapper(long configTS, DiagnosticStatsReadyHandler h)
        {
            mConfigTS = configTS;
            //retrieving current UPTK version
            UPTK_Extension_Wrapper.getUPTKVersion(out mUPTKVersion);

            this.DiagnosticStatsReady += h;
            InterfaceDefinition lSelectedUPTKInterface = FensaRa.Uptk.UPTKManager.Instance.SelectedInterface;
            if (lSelectedUPTKInterface != null)
            {
                if (enableDisableDiagnosticsCapability(true, lSelectedUPTKInterface.MacAddr))
                {
                    // Blocks the creating thread for two seconds after enabling the capability,
                    // before subscribing and sending the first request.
                    System.Threading.Thread.Sleep(2000);
                    // Must run before StdIntGetSystemStatus, because sendStandardInterfaceMessage
                    // sends nothing while _StdIntSubscriber is null.
                    checkAndSetSubscription();
                    UPTK_Extension_Wrapper.RequestUPTKMapsToServer(FensaRa.Uptk.UPTKManager.Instance.SelectedInterface.MacAddr);
                    StdIntGetSystemStatus();

                    InitTimer();
                }
            }
        }

        /// <summary>
        /// Only the first call creates the subscriber. It links the subscriber to the manager's
        /// publisher, attaches the message handler, and subscribes both the UPTK extension and the
        /// subscriber to the diagnostics component.
        /// </summary>
        private void checkAndSetSubscription()
        {
            if (_StdIntSubscriber == null)
            {
                _StdIntSubscriber = new PubSubSubscriber_StdInt();
                // Make the subscriber point to the right Publisher!
                _StdIntSubscriber.setPublisher(FensaRa.Uptk.UPTKManager.Instance.StdIntPublisher);
                _StdIntSubscriber.NewSubscriberMessage += new PubSubSubscriber_StdInt.NewSubscriberMessageHandler(_StdIntSubscriber_NewSubscriberMessage);
                UPTK_Extension_Wrapper.SubscribeStandardInterfaceNotification(DIAGNOSTICS_STDINT_COMPONENT);
                _StdIntSubscriber.subscribeToTopic(DIAGNOSTICS_STDINT_COMPONENT);
            }
        }

        /// <summary>
        /// AutoReset makes timerExpired run every 5000 ms until Dispose stops the timer.
        /// </summary>
        private void InitTimer()
        {
            mTimer = new Timer(5000);
            mTimer.Elapsed += new ElapsedEventHandler(timerExpired);
            mTimer.AutoReset = true;
            mTimer.Start();
        }

        /// <summary>
        /// Recomputes even when no new message arrived, then notifies, all under mLock so a tick
        /// cannot interleave with message parsing.
        /// </summary>
        private void timerExpired(object sender, EventArgs e)
        {
            lock (mLock)
            {
                USharpShared.Logger.log("Processing cumulative updates from Provisioning");
                updateStats();
                this.OnDiagnosticStatsReady();
            }
        }

        /// <summary>
        /// Zeroes every counter and clears every list, then walks all stored devices. Only devices
        /// that ConfigurationManagerLite considers for configuration or security are counted. Alive
        /// devices considered for configuration land in exactly one list. For example, with
        /// mConfigTS 100 and a device in configuration: timestamp 90 goes to older, 100 to
        /// in-configuration, 120 to newer.
        /// </summary>
        private void updateStats()
        {
            lock (mStats)
            {
                for (int k = 0; k < mStats.Length; k++)
                {
                    mStats[k] = 0;
                }
                lock (mDevices)
                {
                    this.mlistDevicesInConfiguration.Clear();
                    this.mlistDevicesNotInConfiguration.Clear();
                    this.mlistDevicesNewerConfiguration.Clear();
                    this.mlistDevicesOlderConfiguration.Clear();
                    this.mlistDevicesAlive.Clear();
                    USharpShared.Logger.log("----------------------");
                    foreach (DiagnosticData d in mDevices.Values)
                    {
                        descriptor dev = d.toDeviceDescriptor();
                        if (PelraRel.ConfigurationManagerLite.isConsideredForConfiguration(dev) ||
                            PelraRel.ConfigurationManagerLite.isConsideredForSecurity(dev))
                        {
                            {
                                // Counted whether or not the device is alive.
                                if (d.usingServer)
                                    mStats[(int)eCountDevicesOptions.COUNT_DEVICES_IN_SERVER_MODE]++;
                                if (d.alive != DiagnosticData.DEAD)
                                    mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE]++;

                                if (d.alive != DiagnosticData.DEAD && d.isInConfiguration)
                                    mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE_AND_CONFIGURED]++;

                                if (d.alive != DiagnosticData.DEAD)
                                {
                                    if (PelraRel.ConfigurationManagerLite.isConsideredForConfiguration(dev))
                                    {
                                        mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE_AND_CONFIGURABLE]++;

                                        // The later branches are reached only when
                                        // isInConfiguration is true, so their repeated check never
                                        // changes the outcome.
                                        if (!d.isInConfiguration)
                                            mlistDevicesNotInConfiguration.Add(dev);
                                        else if (d.configTimeStamp == mConfigTS && d.isInConfiguration)
                                            mlistDevicesInConfiguration.Add(dev);
                                        else if (d.configTimeStamp < mConfigTS && d.isInConfiguration)
                                            mlistDevicesOlderConfiguration.Add(dev);
                                        else if (d.configTimeStamp > mConfigTS && d.isInConfiguration)
                                            mlistDevicesNewerConfiguration.Add(dev);
                                    }
                                    // Devices considered only for security still count as alive
                                    // and appear here, but go into none of the four lists.
                                    this.mlistDevicesAlive.Add(dev.mac_addr.ToUpper());
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles only the diagnostics component. A good GetSystemStatus reply replaces all
        /// devices and then registers for updates. A SystemStatusNotify reply not marked "ko"
        /// merges into the stored devices, and malformed XML is logged and dropped. Each "ko" reply
        /// immediately resends the request that failed.
        /// </summary>
        void _StdIntSubscriber_NewSubscriberMessage(object sender, IPSStandardMessage newmsg)
        {
            if (newmsg.component == DIAGNOSTICS_STDINT_COMPONENT)
            {
                if (newmsg.command == "GetSystemStatus" && newmsg.response == "ok")
                {
                    lock (mLock)
                    {
                        USharpShared.Logger.log(newmsg.sData);
                        XmlDocument doc = new XmlDocument();
                        // A null resolver keeps LoadXml from fetching external entities or DTDs
                        // named in the device XML.
                        doc.XmlResolver = null;
                        doc.LoadXml(newmsg.sData);
                        // Clearing first makes the full reply authoritative, so devices absent
                        // from it disappear; the notify path skips this and only adds or replaces
                        // entries.
                        mDevices.Clear();
                        int devicesRead = addOrUpdateDevices(doc.DocumentElement.GetElementsByTagName("Device"));
                        updateStats();
                        USharpShared.Logger.log(String.Format("Received message {0}, devices: {1}",
                            newmsg.command,
                            devicesRead));
                    }
                    // Registration happens only after a complete snapshot has been stored, so
                    // incremental notifications land on a full device set; it runs outside mLock.
                    this.StdIntRegisterToSystemStatusUpdates();

                }
                else if (newmsg.command == "SystemStatusNotify" && newmsg.response != "ko")
                {
                    lock (mLock)
                    {
                        try
                        {
                            USharpShared.Logger.log(newmsg.sData);
                            XmlDocument doc = new XmlDocument();
                            doc.XmlResolver = null;
                            doc.LoadXml(newmsg.sData);
                            int devicesRead = addOrUpdateDevices(doc.DocumentElement.GetElementsByTagName("Device"));
                            updateStats();
                            USharpShared.Logger.log(String.Format("Received message {0}, devices: {1}",
                                newmsg.command,
                                devicesRead));
                        }
                        catch (Exception ex)
                        {
                            USharpShared.Logger.log("Corrupted XML? --> " + newmsg.sData);
                        }

                    }

                }
                else if (newmsg.command == "GetSystemStatus" && newmsg.response == "ko")
                {
                    // There is no delay, so repeated "ko" replies cause back-to-back requests.
                    StdIntGetSystemStatus();
                }
                else if (newmsg.command == "SystemStatusNotify" && newmsg.response == "ko")
                {
                    this.StdIntRegisterToSystemStatusUpdates();
                }
            }
        }

        /// <summary>
        /// Returns the number of Device elements processed, including ones not stored because they
        /// belong to the selected interface or because no interface is selected. Each stored entry
        /// replaces any previous one with the same MAC as a whole.
        /// </summary>
        int addOrUpdateDevices(XmlNodeList xmlNodeList)
        {
            int nOfDevices = 0;
            lock (mDevices)
            {
                foreach (XmlNode n in xmlNodeList)
                {
                    mRefreshedDevices++;
                    DiagnosticData d = new DiagnosticData();
                    d.modified = true;
                    d.name = n.Attributes["name"] != null ? n.Attributes["name"].InnerText : null;
                    d.macAddress = n.Attributes["macAddress"] != null ? n.Attributes["macAddress"].InnerText : null;
                    d.ipAddress = n.Attributes["ipAddress"] != null ? n.Attributes["ipAddress"].InnerText : null;
                    // Zeroing first means an absent attribute leaves 0 rather than a stale value.
                    d.systemId = d.configTimeStamp = d.keysTimestamp = d.lastSeen = 0;
                    try
                    {
                        // A bad lastSeen value resets only lastSeen and does not affect the other
                        // numeric fields.
                        if (n.Attributes["lastSeen"] != null)
                            d.lastSeen = Convert.ToInt64(n.Attributes["lastSeen"].InnerText);
                    }
                    catch 
                    {
                        d.lastSeen = 0;
                    }
                    try
                    {
                        // The first failing conversion skips the rest of this block. For example,
                        // configTimestamp "abc" leaves configTimeStamp and keysTimestamp at 0,
                        // skips systemId, and then sets systemId to -1.
                        if (n.Attributes["configTimestamp"] != null)
                            d.configTimeStamp = Convert.ToInt64(n.Attributes["configTimestamp"].InnerText);
                        if (n.Attributes["keysTimestamp"] != null)
                            d.keysTimestamp = Convert.ToInt64(n.Attributes["keysTimestamp"].InnerText);
                        if (n.Attributes["systemId"] != null)
                            d.systemId = Convert.ToInt64(n.Attributes["systemId"].InnerText);
                    }
                    catch
                    {
                        USharpShared.Logger.log("Trapped exception! One or more xml attributes are missing!!!");
                        d.systemId = -1;
                    }
                    d.uptkVersion = n.Attributes["uptkVersion"] != null ? n.Attributes["uptkVersion"].InnerText : null;
                    d.devType = n.Attributes["devType"] != null ? n.Attributes["devType"].InnerText : null;
                    d.model = n.Attributes["model"] != null ? n.Attributes["model"].InnerText : null;
                    d.fwVersion = n.Attributes["fwVersion"] != null ? n.Attributes["fwVersion"].InnerText : null;
                    d.alive = Int32.Parse(n.Attributes["alive"] != null ? n.Attributes["alive"].InnerText : null);
                    d.autotestFailure = n.Attributes["autotestFailure"].InnerText.Equals("1");
                    // The versions must match exactly as strings; a null uptkVersion never matches
                    // the version read at startup.
                    d.isAligned = d.uptkVersion == this.mUPTKVersion;
                    d.isConfigured = d.configTimeStamp > 0;
                    d.isInConfiguration = n.Attributes["inConfiguration"].InnerText.Equals("1");
                    // deviceLocked is optional; when absent the flag stays false and only
                    // "Anomaly" is logged.
                    if (n.Attributes.GetNamedItem("deviceLocked") != null)
                    {
                        d.deviceLocked = n.Attributes["deviceLocked"].InnerText.Equals("1");
                    }
                    else
                        USharpShared.Logger.log("Anomaly");
                    d.usingServer = n.Attributes["usingServer"].InnerText.Equals("1");
                    if (d.autotestFailure)
                    {
                        // Failure children are read only when autotestFailure is "1"; each one
                        // needs an integer reason and a description attribute.
                        foreach (XmlNode subn in n.ChildNodes)
                        {
                            if (subn.Name == "Failure")
                            {
                                d.addFailureReason(d,
                                Int32.Parse(subn.Attributes["reason"].InnerText),
                                subn.Attributes["description"].InnerText);
                            }
                        }
                    }
                    if (FensaRa.Uptk.UPTKManager.Instance.SelectedInterface != null)
                    {
                        // Skips the local interface so it never counts among the diagnosed
                        // devices.
                        if (d.macAddress != FensaRa.Uptk.UPTKManager.Instance.SelectedInterface.MacAddr)
                        {
                            lock (mDevices)
                            {
                                if (mDevices.Keys.Contains(d.macAddress))
                                {
                                    mDevices[d.macAddress] = d;
                                }
                                else
                                    mDevices.Add(d.macAddress, d);
                            }
                        }
                    }
                    nOfDevices = nOfDevices + 1;
                }
            }
            return nOfDevices;
        }

        /// <summary>
        /// One component name addresses outgoing commands, the subscriptions, and the filter on
        /// incoming messages.
        /// </summary>
        const string DIAGNOSTICS_STDINT_COMPONENT = "DIAGNOSTIC_STANDARD_INTERFACE";
        /// <summary>
        /// Each StdInt method returns SendCommand's result, or -1 when no subscriber exists.
        /// </summary>
        public int StdIntGetSystemStatus()
        {
            return sendStandardInterfaceMessage("GetSystemStatus", null);
        }

        public int StdIntRegisterToSystemStatusUpdates()
        {
           return sendStandardInterfaceMessage("RegisterToSystemStatusUpdates", null);
        }

        public int StdIntUnRegisterToSystemStatusUpdates()
        {
            return sendStandardInterfaceMessage("UnRegisterToSystemStatusUpdates", null);
        }

        int sendStandardInterfaceMessage(String cmd, String[] parameters)
        {
            return sendStandardInterfaceMessage(cmd, "", parameters);
        }
        /// <summary>
        /// Parameters are joined with "|" and the final separator is trimmed; for example {"a","b"}
        /// gives "a|b". The StdInt methods pass null, so the parameter stays empty.
        /// </summary>
        int sendStandardInterfaceMessage(String cmd, String subCmd, String[] parameters)
        {
            int returned = -1;
            if (_StdIntSubscriber != null)
            {
                IPSStandardMessage sendingStdIntMsg = new IPSStandardMessage();
                sendingStdIntMsg.component = DIAGNOSTICS_STDINT_COMPONENT;
                sendingStdIntMsg.command = cmd;
                sendingStdIntMsg.subCommand = subCmd;
                sendingStdIntMsg.parameter = "";
                if (parameters != null)
                {
                    foreach (String s in parameters)
                    {
                        sendingStdIntMsg.parameter += s + "|";
                    }
                    if (sendingStdIntMsg.parameter.Length > 0)
                        sendingStdIntMsg.parameter = sendingStdIntMsg.parameter.Substring(0, sendingStdIntMsg.parameter.Length - 1);
                }
                returned = sendingStdIntMsg.SendCommand();
            }
            return returned;
        }

        /// <summary>
        /// Forwards the action for the selected MAC and reports success when SetLocalCap returns a
        /// non-negative value, logging the new state.
        /// </summary>
        bool enableDisableDiagnosticsCapability(bool action, String localmac)
        {
            bool enableDisabled = false;
            if (UPTK_Extension_Wrapper.SetLocalCap(15, action, localmac) >= 0)
            {
                USharpShared.Logger.log(String.Format("Capability DIAGNOSTIC_CLIENT changed to {0}", action));
                enableDisabled = true;
            }
            return enableDisabled;
        }
        
        public static bool isInstanciated()
        {
            return StatsWrapper.mInstance != null;
        }

        /// <summary>
        /// Runs the whole constructor synchronously, including the two-second wait, and returns
        /// true whether or not setup succeeded.
        /// </summary>
        public static bool create(long configTS, StatsWrapper.DiagnosticStatsReadyHandler statsReadyHandler)
        {
            StatsWrapper.mInstance = new StatsWrapper(configTS, statsReadyHandler);
            return true;
        }

        /// <summary>
        /// Stops the timer first so no new tick starts. It unregisters before disposing the
        /// subscriber, because sending requires it. Finally it disables the capability on whichever
        /// interface is selected at this moment. mInstance is left pointing at this object.
        /// </summary>
        public void Dispose()
        {
            if (mTimer != null)
            {
                mTimer.Stop();
                mTimer.Dispose();
            }

            if (_StdIntSubscriber != null)
            {
                StdIntUnRegisterToSystemStatusUpdates();
                _StdIntSubscriber.Dispose();
            }

            InterfaceDefinition lSelectedUPTKInterface = FensaRa.Uptk.UPTKManager.Instance.SelectedInterface;
            if (lSelectedUPTKInterface != null)
            {
                enableDisableDiagnosticsCapability(false, lSelectedUPTKInterface.MacAddr);

            }
        }
    }
}
