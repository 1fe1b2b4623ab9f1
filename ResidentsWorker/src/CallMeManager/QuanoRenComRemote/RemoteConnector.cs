/*
 * Drives one remote session through the UPTK wrapper in a set order. Setup hooks the distribution
 * event and starts the shared manager, and setRemoteConnectionParams stores the credentials and
 * interface. connect starts the connection, and getState is then polled until it leaves
 * InProgress; importKeysAndConfig requires Ok. The status lives in mStatus, which only connect,
 * getState and dispose change. dispose unhooks, disconnects, stops the shared UPTKManager and
 * deletes the imported file.
 */
using System;
using System.IO;
using FensaRa.Uptk;
using ResidentsWorker.QuanoRenComRemote.UPTKTools;
using UPTK_Extension;

namespace CallMeManager.QuanoRenComRemote
{
    /// <summary>
    /// One remote session with a QuanoRenCom system through the UPTK relay: connect, import the
    /// system's keys (with the admin password) and configuration, apply an edited configuration.
    /// </summary>
    public class RemoteConnector
    {
        /// <summary>
        /// Idle before connect and after dispose, InProgress while polling, Ok once connected with
        /// keys imported; getState leaves an Error value as it is until connect runs again.
        /// </summary>
        public enum eConnectionStatus
        {
            eConnectionStatusIdle,
            eConnectionStatusInProgress,
            eConnectionStatusOk,
            eConnectionStatusErrorConnection,
            eConnectionStatusErrorTimeout,
            eConnectionStatusErrorUnavailable,
            eConnectionStatusErrorUnauthorized,
            eConnectionStatusErrorImportKeys
        }

        /// <summary>
        /// Raised synchronously from the wrapper's distribution callback, on the thread the wrapper
        /// uses; the device count it passes is dropped.
        /// </summary>
        public event EventHandler DistributionComplete;

        private eConnectionStatus mStatus = eConnectionStatus.eConnectionStatusIdle;
        private long mSystemId;
        private string mAdminPwd;
        private string mInstallerPwd;
        private string mProxyHost;

        /// <summary>
        /// Where the imported configuration is written (smartconfiglib_tmp in the program folder).
        /// </summary>
        public string LocalConfigFile { get; private set; }

        public void Setup()
        {
            // Subscribed here and unsubscribed in dispose; calling Setup twice subscribes twice
            // and raises DistributionComplete twice per distribution.
            UPTK_Extension_Wrapper.DistributionComplete += onDistributionComplete;
            UPTKManager.Instance.Start();
        }

        public void setRemoteConnectionParams(long systemId, string adminPwd, string installerPwd, string proxyHost, InterfaceDefinition iface)
        {
            // Checked here because connect reads MacAddr from
            // UPTKManager.Instance.SelectedInterface.
            if (iface == null)
            {
                throw new ArgumentNullException("iface", "No active network interface");
            }
            mSystemId = systemId;
            mAdminPwd = adminPwd;
            mInstallerPwd = installerPwd;
            mProxyHost = proxyHost;
            UPTKManager.Instance.SelectedInterface = iface;
            // One file per system id: system 1234 gives smartconfiglib_tmp/remote_1234.xml beside
            // the program, so two sessions for the same system share a file.
            LocalConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "smartconfiglib_tmp", "remote_" + systemId + ".xml");
        }

        public void connect()
        {
            mStatus = eConnectionStatus.eConnectionStatusInProgress;
            // A negative result means the attempt could not start; otherwise the status stays
            // InProgress and getState follows the connection.
            if (UPTK_Extension_Wrapper.ConnectRemote(mSystemId, mInstallerPwd, mProxyHost, UPTKManager.Instance.SelectedInterface.MacAddr) < 0)
            {
                mStatus = eConnectionStatus.eConnectionStatusErrorConnection;
            }
        }

        /// <summary>
        /// Follows the toolkit while connecting; once connected the keys are imported with the
        /// admin password, and a refusal is ErrorImportKeys.
        /// </summary>
        public eConnectionStatus getState()
        {
            if (mStatus == eConnectionStatus.eConnectionStatusInProgress)
            {
                // Each call polls the wrapper once; while Connecting the status stays InProgress,
                // so callers keep polling.
                switch (UPTK_Extension_Wrapper.GetRemoteState())
                {
                    case UPTK_Extension_Wrapper.RemoteState.Connecting:
                        break;
                    case UPTK_Extension_Wrapper.RemoteState.Connected:
                        // Keys are imported in the same poll that sees Connected: 0 gives Ok, -2
                        // gives ErrorImportKeys, and any other value gives ErrorConnection.
                        int imported = UPTK_Extension_Wrapper.ImportKeys(mAdminPwd);
                        mStatus = imported == 0 ? eConnectionStatus.eConnectionStatusOk
                            : (imported == -2 ? eConnectionStatus.eConnectionStatusErrorImportKeys : eConnectionStatus.eConnectionStatusErrorConnection);
                        break;
                    case UPTK_Extension_Wrapper.RemoteState.Unauthorized:
                        mStatus = eConnectionStatus.eConnectionStatusErrorUnauthorized;
                        break;
                    case UPTK_Extension_Wrapper.RemoteState.Unavailable:
                        mStatus = eConnectionStatus.eConnectionStatusErrorUnavailable;
                        break;
                    case UPTK_Extension_Wrapper.RemoteState.Timeout:
                        mStatus = eConnectionStatus.eConnectionStatusErrorTimeout;
                        break;
                    default:
                        mStatus = eConnectionStatus.eConnectionStatusErrorConnection;
                        break;
                }
            }
            return mStatus;
        }

        /// <summary>
        /// Writes the system's configuration to LocalConfigFile and starts the device statistics on
        /// its timestamp.
        /// </summary>
        public bool importKeysAndConfig()
        {
            // Goes through getState, so a session still InProgress is polled once more and refused
            // unless that poll reaches Ok.
            if (getState() != eConnectionStatus.eConnectionStatusOk)
            {
                return false;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(LocalConfigFile));
            if (UPTK_Extension_Wrapper.ImportConfiguration(LocalConfigFile) != 0)
            {
                return false;
            }
            // Only a 0 from ImportConfiguration counts; after that the result is whatever
            // StatsWrapper.create returns.
            return StatsWrapper.create(UPTK_Extension_Wrapper.GetConfigTimestamp(), null);
        }

        /// <summary>
        /// Starts distributing the file to the devices; DistributionComplete tells when they took it.
        /// </summary>
        public bool applyConfiguration(string configFilePath)
        {
            // No state check here: a non-zero result is false, and true only means the
            // distribution started.
            return UPTK_Extension_Wrapper.ApplyConfiguration(configFilePath) == 0;
        }

        public void dispose()
        {
            UPTK_Extension_Wrapper.DistributionComplete -= onDistributionComplete;
            // Runs even when no connection was made; stopping UPTKManager also clears its device
            // list and selected interface for every user of the shared instance.
            UPTK_Extension_Wrapper.DisconnectRemote();
            UPTKManager.Instance.Stop();
            mStatus = eConnectionStatus.eConnectionStatusIdle;
            if (LocalConfigFile != null && File.Exists(LocalConfigFile))
            {
                File.Delete(LocalConfigFile);
            }
        }

        private void onDistributionComplete(int devices)
        {
            DistributionComplete?.Invoke(this, EventArgs.Empty);
        }
    }
}
