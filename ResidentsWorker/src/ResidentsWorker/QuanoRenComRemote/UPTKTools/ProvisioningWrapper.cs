/*
 * Keeps a snapshot of device provisioning state, refreshed on a timer and held by one shared
 * instance. create builds the instance. The instance asks the server for UPTK maps on the selected
 * interface and starts a five-second repeating timer. On each tick, under mLock, it copies
 * UPTKManager's descriptor list, recounts alive devices into mStats, and sorts the alive,
 * configurable devices into lists by comparing their config timestamp with the one given at
 * creation. It then raises DiagnosticStatsReady with the counts. Callers read the Num and List
 * properties, which expose the same array and lists that each tick rebuilds. Dispose stops the
 * timer.
 */
using PelraRel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using FensaRa.Uptk;
using USharpShared;
using UPTK_Extension;
using static UPTK_Extension.UPTK_Extension_Wrapper;

namespace ResidentsWorker.QuanoRenComRemote.UPTKTools
{
    /// <summary>
    /// All the result fields below are rewritten together inside updateStats while mLock is held.
    /// </summary>
    public class ProvisioningWrapper : IDisposable
    {
        public enum eDisplayDevicesFilters
        {
            /* Filtre principal */
            DISP_DEVICES_CONFIGURED,
            DISP_DEVICES_NOT_IN_CONFIGURATION,
            DISP_DEVICES_WAITING,
            DISP_DEVICES_NEW_CONFIGURATION,
            /* Filtre secondaire */
            DISP_DEVICES_LOCKED,
            DISP_DEVICES_UNLOCKED,
            /* Filtre de comparaison sur le mot de passe */
            DISP_DEVICES_PWD_SAME, // le mot de passe est identique
            DISP_DEVICES_PWD_OLDER, // le mot de passe en local est plus vieux que le mot de passe du device
            DISP_DEVICES_PWD_NEWER, // le mot de passe en local est plus recent que le mot de passe du device
        }
        /// <summary>
        /// Each value except MAX is an index into mStats, and MAX sizes that array, so a new
        /// counter must be added before MAX.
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
        /// Arguments arrive in the order OnDiagnosticStatsReady passes them: first the three alive
        /// counters from mStats, then the Count of each device list.
        /// </summary>
        public delegate void DiagnosticStatsReadyHandler(object sender,
                                                         int aliveDevices,
                                                         int aliveDevicesAndConfigurable,
                                                         int aliveDevicesAndSecurable,
                                                         int devicesInConfiguration,
                                                         int devicesNotInConfiguration,
                                                         int devicesOlderConfiguration,
                                                         int devicesNewerConfiguration,
                                                         int devicesWithSamePassword,
                                                         int devicesWithOlderPassword,
                                                         int devicesWithNewerPassword,
                                                         int devicesLocked,
                                                         int devicesUnlocked);

        public event DiagnosticStatsReadyHandler DiagnosticStatsReady;

        /// <summary>
        /// Every timer tick takes this lock, so a refresh and its event run one at a time even if
        /// System.Timers raises Elapsed again before the previous tick has finished.
        /// </summary>
        private object mLock = new object();
        private Timer mTimer;
        /// <summary>
        /// Five counters, since MAX is 5, zeroed at the start of each refresh.
        /// </summary>
        private int[] mStats = new int[(int)eCountDevicesOptions.MAX];
        /// <summary>
        /// Array copy of the descriptor list taken at the last refresh; the classification loop
        /// runs over this copy.
        /// </summary>
        private descriptor[] mDevices;
        private List<descriptor> mlistDevicesInConfiguration = new List<descriptor>();
        private List<descriptor> mlistDevicesNotInConfiguration = new List<descriptor>();
        private List<descriptor> mlistDevicesOlderConfiguration = new List<descriptor>();
        private List<descriptor> mlistDevicesNewerConfiguration = new List<descriptor>();
        private List<descriptor> mlistDevicesWithSamePassword = new List<descriptor>();
        private List<descriptor> mlistDevicesWithOlderPassword = new List<descriptor>();
        private List<descriptor> mlistDevicesWithNewerPassword = new List<descriptor>();
        private List<descriptor> mlistDevicesLocked = new List<descriptor>();
        private List<descriptor> mlistDevicesUnlocked = new List<descriptor>();
        /// <summary>
        /// Reference configuration timestamp, fixed at construction; updateStats compares each
        /// device's configTimestamp against it.
        /// </summary>
        private long mConfigTS;

        // Singleton
        private static ProvisioningWrapper mInstance;

        public eDisplayDevicesFilters _Filter;
        /// <summary>
        /// Each List property returns the field itself, not a copy, so a caller holding one sees it
        /// cleared and refilled on the next tick.
        /// </summary>
        public List<UPTK_Extension_Wrapper.descriptor> ListDevicesInConfiguration { get { return this.mlistDevicesInConfiguration; } }
        public List<UPTK_Extension_Wrapper.descriptor> ListDevicesNotInConfiguration { get { return this.mlistDevicesNotInConfiguration; } }
        public List<UPTK_Extension_Wrapper.descriptor> ListDevicesOlderConfiguration { get { return this.mlistDevicesOlderConfiguration; } }
        public List<UPTK_Extension_Wrapper.descriptor> ListDevicesNewerConfiguration { get { return this.mlistDevicesNewerConfiguration; } }
        public List<UPTK_Extension_Wrapper.descriptor> ListDevicesWithSamePassword { get { return this.mlistDevicesWithSamePassword; } }
        public List<UPTK_Extension_Wrapper.descriptor> ListDevicesWithOlderPassword { get { return this.mlistDevicesWithOlderPassword; } }
        public List<UPTK_Extension_Wrapper.descriptor> ListDevicesWithNewerPassword { get { return this.mlistDevicesWithNewerPassword; } }
        public List<UPTK_Extension_Wrapper.descriptor> ListDevicesLocked { get { return this.mlistDevicesLocked; } }
        public List<UPTK_Extension_Wrapper.descriptor> ListDevicesUnlocked { get { return this.mlistDevicesUnlocked; } }
        public int NumDevicesAlive { get { return mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE]; } }
        public int NumDevicesAliveAndConfigured { get { return mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE_AND_CONFIGURED]; } }
        public int NumDevicesAliveAndConfigurable { get { return mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE_AND_CONFIGURABLE]; } }
        public int NumDevicesAliveAndSecurable { get { return mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE_AND_SECURABLE]; } }

        /// <summary>
        /// Null until create has run; isInstanciated tells whether it is set.
        /// </summary>
        public static ProvisioningWrapper Instance
        {
            get { return mInstance; }
        }

        #region Event pour raffraichir quand le console est visible
        /// <summary>
        /// Called on the timer thread while mLock is still held, so subscribers run inside the lock
        /// and another tick cannot rebuild the lists during the call.
        /// </summary>
        protected virtual void OnDiagnosticStatsReady()
        {
            if (this.DiagnosticStatsReady != null)
                this.DiagnosticStatsReady(this,
                                          this.NumDevicesAlive,
                                          this.NumDevicesAliveAndConfigurable,
                                          this.NumDevicesAliveAndSecurable,
                                          this.ListDevicesInConfiguration.Count(),
                                          this.ListDevicesNotInConfiguration.Count(),
                                          this.ListDevicesOlderConfiguration.Count(),
                                          this.ListDevicesNewerConfiguration.Count(),
                                          this.ListDevicesWithSamePassword.Count(),
                                          this.ListDevicesWithOlderPassword.Count(),
                                          this.ListDevicesWithNewerPassword.Count(),
                                          this.ListDevicesLocked.Count(),
                                          this.ListDevicesUnlocked.Count());
        }
        #endregion Event pour raffraichir quand le console est visible
        #region FONCTIONS PUBLICS

        /// <summary>
        /// Private, so instances come only from create. It requires UPTKManager.Instance and its
        /// SelectedInterface to be set. The handler is attached before the timer starts, so it
        /// receives the first tick.
        /// </summary>
        private ProvisioningWrapper(long configTS, DiagnosticStatsReadyHandler h)
        {
            mConfigTS = configTS;
            DiagnosticStatsReady += h;
            UPTK_Extension_Wrapper.RequestUPTKMapsToServer(UPTKManager.Instance.SelectedInterface.MacAddr);
            InitTimer();
        }

        private void InitTimer()
        {
            // A 5000 ms interval with AutoReset, so ticks repeat every five seconds until Dispose;
            // the first refresh happens only after the first full interval.
            mTimer = new Timer(5000);
            mTimer.Elapsed += new ElapsedEventHandler(timerExpired);
            mTimer.AutoReset = true;
            mTimer.Start();
        }

        /// <summary>
        /// Runs for each Elapsed event. Refresh and notification share one lock, so subscribers
        /// always see the counts of the pass that just completed.
        /// </summary>
        private void timerExpired(object sender, EventArgs e)
        {
            lock (mLock)
            {
                Logger.log("Processing cumulative updates from Provisioning");
                updateStats();
                OnDiagnosticStatsReady();
            }
        }

        private void updateStats()
        {
            // Working on a copy gives the loop a fixed set of devices even if UPTKManager's list
            // changes during the refresh.
            mDevices = UPTKManager.Instance.GetDescriptorListCopy().ToArray();
            // Counters and lists are reset on each pass, so the results reflect only the current
            // snapshot, not a running total.
            for (int i = 0; i < mStats.Length; i++)
                mStats[i] = 0;
            mlistDevicesInConfiguration.Clear();
            mlistDevicesNotInConfiguration.Clear();
            mlistDevicesNewerConfiguration.Clear();
            mlistDevicesOlderConfiguration.Clear();
            mlistDevicesWithSamePassword.Clear();
            mlistDevicesWithOlderPassword.Clear();
            mlistDevicesWithNewerPassword.Clear();
            mlistDevicesLocked.Clear();
            mlistDevicesUnlocked.Clear();
            UPTKManager.Instance.GetLocalKeyTimestamp();
            foreach (descriptor d in mDevices)
            {
                // Devices considered for neither configuration nor security are skipped entirely;
                // among the rest, only alive devices are counted or listed.
                if (ConfigurationManagerLite.isConsideredForConfiguration(d) || ConfigurationManagerLite.isConsideredForSecurity(d))
                {
                    if (d.isAlive)
                        mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE]++;
                    // A configTimestamp of zero counts as never configured, so such a device
                    // raises ALIVE but not ALIVE_AND_CONFIGURED.
                    if (d.isAlive && d.configTimestamp > 0)
                        mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE_AND_CONFIGURED]++;
                    if (d.isAlive && ConfigurationManagerLite.isConsideredForSecurity(d))
                        mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE_AND_SECURABLE]++;
                    // The four branches are exclusive and the zero test comes first. For example,
                    // with mConfigTS = 1000, timestamps 0, 1000, 900 and 1200 go to
                    // NotInConfiguration, InConfiguration, OlderConfiguration and
                    // NewerConfiguration respectively. An alive device at 1200 that is
                    // configurable also raises ALIVE, ALIVE_AND_CONFIGURED and
                    // ALIVE_AND_CONFIGURABLE.
                    if (d.isAlive && ConfigurationManagerLite.isConsideredForConfiguration(d))
                    {
                        mStats[(int)eCountDevicesOptions.COUNT_DEVICES_ALIVE_AND_CONFIGURABLE]++;
                        if (d.configTimestamp == 0)
                        {
                            mlistDevicesNotInConfiguration.Add(d);
                        }
                        else if (d.configTimestamp == this.mConfigTS)
                        {
                            mlistDevicesInConfiguration.Add(d);
                        }
                        else if (d.configTimestamp < this.mConfigTS)
                        {
                            mlistDevicesOlderConfiguration.Add(d);
                        }
                        else if (d.configTimestamp > this.mConfigTS)
                        {
                            mlistDevicesNewerConfiguration.Add(d);
                        }
                    }
                }
            }
        }

        #endregion
        #region FONCTIONS STATIQUES PUBLIC

        /// <summary>
        /// True once create has run at least once.
        /// </summary>
        public static bool isInstanciated() { return mInstance != null; }

        /// <summary>
        /// Each call builds a fresh instance, which sends a new map request and starts its own
        /// timer, and stores it in mInstance. It returns true whenever the constructor does not
        /// throw.
        /// </summary>
        public static bool create(long configTS, DiagnosticStatsReadyHandler statsReadyHandler)
        {
            mInstance = new ProvisioningWrapper(configTS, statsReadyHandler);
            return true;
        }

        /// <summary>
        /// Stops and releases the timer, ending the periodic refreshes; the mInstance reference and
        /// the event subscribers are left as they are.
        /// </summary>
        public void Dispose()
        {
            if (mTimer != null)
            {
                mTimer.Stop();
                mTimer.Dispose();
            }
        }
        #endregion
    }
}
