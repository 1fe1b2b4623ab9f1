/*
 * Prepares the local components, opens a remote connection to a system, lets the user edit its
 * residents in an external Configurator, then pushes the edited file back to the system and the
 * cloud. ManageResidents runs three WaitWindow workers in order: ComponentsCheckWorker fetches and
 * unpacks the UPTK and Configurator packages, UPTKPortsCheckWorker waits for busy ports, and
 * ManageResidentsWorker connects through mRMC and imports keys and configuration. The caller then
 * calls OpenConfigurator, which reads mRMC.LocalConfigFile, and
 * ConfiguratorManager_ConfiguratorEditingDone runs RemoteDistributionWorker and the cloud sync.
 * mRMC, mDistributionComplete and the credentials saved by ManageResidents are shared across these
 * steps, and the outcome is reported as an ERR_ code through ResidentsEditingComplete.
 */
using PelraRel;
using Newtonsoft.Json;
using System;
using FensaRa;
using USharpShared;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using ResidentsWorker.QuanoRenComRemote.UPTKTools;
using CallMeManager.QuanoRenComRemote;
using System.Net.Http;
using System.Threading;
using FendaTia.JSONElements;
using FendaTia.BelbedexHttp;
using BelbedexCustomControlsLib;
using System.Net;
using System.IO.Compression;
using System.Linq;
using FensaRa.Uptk;

namespace CallMeManager {
    public class QuanoRenComResidents : Form {
        /// <summary>
        /// The int passed to handlers is one of the ERR_ codes below, or ERR_NO_CHANGE when the
        /// Configurator reported no edits.
        /// </summary>
        public delegate void ResidentsEditingCompleteHandler(object sender, int returnValue);
        public event ResidentsEditingCompleteHandler ResidentsEditingComplete;
        protected virtual void OnResidentsEditingComplete(int returnValue) {
            ResidentsEditingComplete?.Invoke(this, returnValue);
        }

        // return values
        public const int ERR_OK = 1;

        /// <summary>
        /// Failures are negative. This lets ConfiguratorManager_ConfiguratorEditingDone treat any
        /// value &gt;= 0 as a non-failure, which includes ERR_OK (1) and ERR_NO_CHANGE (2).
        /// </summary>
        public const int ERR_NO_ACTIVE_NETWORK_INTERFACE = -1;
        public const int ERR_CONNECTION_FAILED = -2;
        public const int ERR_CONNECTION_TIMED_OUT = -3;
        public const int ERR_CONNECTION_PROXY_NOT_AVAILABLE = -4;
        public const int ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD = -5;
        public const int ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD = -6;
        public const int ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF = -7;
        public const int ERR_GENERIC = -8;
        public const int ERR_CONFIGURATOR_FAILURE = -9;
        public const int ERR_CONFIGURATION_DISTRIBUTION_FAILED = -10;
        public const int ERR_UNABLE_TO_UNZIP_UPTK = -11;
        public const int ERR_UNABLE_TO_UNZIP_CONFIGURATOR = -12;
        public const int ERR_COMPONENT_NOT_FOUND = -13;
        /// <summary>
        /// ERR_NO_CHANGE is positive, so a Configurator return of 2 passes straight through to
        /// ResidentsEditingComplete and skips distribution.
        /// </summary>
        public const int ERR_NO_CHANGE = 2;
        private static QuanoRenComResidents mInstance = null;

        /// <summary>
        /// Each environment has a pair of hosts. SyncKXMLOnBelbedexCloud passes the whole pair to
        /// BelbedexHttpClient together with mCloudRegion.
        /// </summary>
        private static string[] cloudProd = new string[] { "www.cloud.vendor.example", "www.cloud.vendor-cn.example" };
        private static string[] cloudPreProd = new string[] { "ucloud-preprod.vendor.example", "cloud-preprod.vendor-cn.example" };
        private static string[] cloudDev = new string[] { "ucloud-dev.vendor.example", "ucloud-dev.vendor-cn.example" };
        /// <summary>
        /// The order of this array must match CLOUD_PROD, CLOUD_PREPROD and CLOUD_DEV, because
        /// mCloudIndex is used directly as its index.
        /// </summary>
        private static string[][] allClouds = new string[][] { cloudProd, cloudPreProd, cloudDev };

        /// <summary>
        /// Created in the constructor and set to null by dispose(). Any step after a failed step's
        /// dispose() therefore has no connector.
        /// </summary>
        private RemoteConnector mRMC;
        /// <summary>
        /// These values are saved by ManageResidents and read much later by
        /// RemoteDistributionWorker for the cloud sync, after the Configurator has closed.
        /// </summary>
        private string mQuanoRenComUID = "";
        private string mUsername = "";
        private string mPassword = "";
        private string mAdminPassword = "";
        private string mUPTKVersion = "";
        private string mSCLVersion = "";
        private string mSystemID = "";
        /// <summary>
        /// Proxy host used only when the "uptkProxyHost" app setting is absent.
        /// </summary>
        private const string UPTK_PROXY = "ipercomremote.relay.example";
        QuanoRenComConfiguratorManager mConfiguratorManager;
        /// <summary>
        /// Set to true by the RemoteConnector.DistributionComplete handler registered in the
        /// constructor, and polled by RemoteDistributionWorker. That worker resets it to false
        /// before each distribution.
        /// </summary>
        private bool mDistributionComplete;

        private const int CLOUD_PROD = 0;
        private const int CLOUD_PREPROD = 1;
        private const int CLOUD_DEV = 2;
        /// <summary>
        /// mCloudIndex selects the environment row of allClouds. mCloudRegion is passed unchanged
        /// as the region argument of the cloud client.
        /// </summary>
        private int mCloudRegion = CLOUD_PROD;
        private int mCloudIndex = CLOUD_PROD;
        private string mInstallerPassword;

        /// <summary>
        /// The DistributionComplete subscription is made once per instance. It lives as long as
        /// mRMC, so a new connector after dispose() would not carry it.
        /// </summary>
        public QuanoRenComResidents() {
            mInstance = this;
            mRMC = new RemoteConnector();
            mRMC.DistributionComplete += (s, eArgs) => {
                mDistributionComplete = true;
            };
        }



        /// <summary>
        /// Saves the credentials and cloud selection in fields, then runs the components check. It
        /// waits out busy UPTK ports, runs the connection worker and shows a message for each
        /// failure code. It returns true only when ManageResidentsWorker ended with ERR_OK, and the
        /// caller is then expected to call OpenConfigurator.
        /// </summary>
        public bool ManageResidents(int systemId, string adminPwd, string installerPwd, string family, string ipercomUID, string uptkversion, string SCLVersion, string username, string password, string environment, int cloudRegion) {
            bool rv = false;

            mQuanoRenComUID = ipercomUID;
            mUsername = username;
            mPassword = password;

            // Example: "release" gives 0 (prod) and "qac" gives 1 (preprod). Any other string,
            // including null, gives 2 (dev).
            mCloudIndex = environment == "release" ? CLOUD_PROD : (environment == "qac" ? CLOUD_PREPROD : CLOUD_DEV);
            mCloudRegion = cloudRegion;
            mAdminPassword = adminPwd;
            mInstallerPassword = installerPwd;
            mUPTKVersion = uptkversion;
            mSCLVersion = SCLVersion;
            // The system ID is kept as a string for later use. The int itself is passed separately
            // to ManageResidentsWorker.
            mSystemID = systemId + "";

            // check our local distro before anything
            string uptkIoT = cloudRegion == CLOUD_PROD ? "eu" : "cn";
            // Call the waiting dialog to verify components
            int preCheckResultValue = (int)WaitWindow.Show(ComponentsCheckWorker, T.getText("STR_CHECKING_COMPONENTS"), false, uptkversion, SCLVersion, uptkIoT);
            // The components check receives "eu" when cloudRegion is 0 (CLOUD_PROD) and "cn" for
            // any other region. Any result other than ERR_OK stops here. ResidentsEditingComplete
            // is raised with that code because no later step will run, and only the three known
            // unzip or missing-component codes get a message.
            if (preCheckResultValue != ERR_OK) {
                switch (preCheckResultValue) {
                    case ERR_UNABLE_TO_UNZIP_UPTK:
                        FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERR_UNABLE_TO_COPY_UPTK_DLL"), T.getText("STR_ERROR"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case ERR_UNABLE_TO_UNZIP_CONFIGURATOR:
                        FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERR_UNABLE_TO_UNZIP_CONFIGURATOR"), T.getText("STR_ERROR"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case ERR_COMPONENT_NOT_FOUND:
                        FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERR_COMPONENT_NOT_FOUND"), T.getText("STR_ERROR"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                }
                OnResidentsEditingComplete(preCheckResultValue);
                return false;
            }

            // mRMC.Setup() runs before the port checks and before ManageResidentsWorker uses the
            // connector.
            mRMC.Setup();
            // If the ports are busy, UPTKPortsCheckWorker polls for up to about 21 seconds. Its
            // boolean result is not used here, because the check below decides.
            if (UPTKManager.AreUPTKPortsInUseNoGUI()) {
                // check end of offline configuration (hopefully)
                bool uptkPortsCheckResultValue = (bool)WaitWindow.Show(UPTKPortsCheckWorker, T.getText("STR_PLEASE_WAIT"), false);
            }



            // Second port check. If the ports are still in use, the method returns false without
            // raising ResidentsEditingComplete.
            if (UPTKManager.AreUPTKPortsInUse()) {
                return false;
            }
            // Starts as ERR_GENERIC, so an exception thrown from WaitWindow.Show lands in the
            // default case below and shows the generic error.
            int retValue = ERR_GENERIC;
            try {
                retValue = (int)WaitWindow.Show(ManageResidentsWorker, T.getText("STR_PLEASE_WAIT"), false, systemId, adminPwd, installerPwd, family, ipercomUID);
            } catch (Exception e) {
            }
            // Only ERR_OK returns true. On its own failure paths, ManageResidentsWorker has
            // already raised ResidentsEditingComplete and disposed the connector, so this switch
            // only shows the message.
            switch (retValue) {
                case ERR_OK:
                    rv = true;
                    break;
                case ERR_NO_ACTIVE_NETWORK_INTERFACE:
                    FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERR_ARE_YOU_CONNECTED_TO_INTERNET"), T.getText("STR_ERROR"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case ERR_CONNECTION_FAILED:
                    FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERR_CHECK_INTERNET_CONNECTION_OR_FIREWALL"), T.getText("STR_ERROR"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case ERR_CONNECTION_TIMED_OUT:
                    FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERR_TIMED_OUT_CHECK_INTERNET_CONNECTION_OR_FIREWALL"), T.getText("STR_ERROR"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case ERR_CONNECTION_PROXY_NOT_AVAILABLE:
                    FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERR_CONNECTION_SYSTEM_OFFLINE"), T.getText("STR_ERROR"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD:
                    FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD"), T.getText("STR_ERROR"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD:
                    FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD"), T.getText("STR_ERROR"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF:
                    FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF"), T.getText("STR_ERROR"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                // Covers ERR_GENERIC and any code not listed, for example a connector state that
                // ManageResidentsWorker did not map.
                default:
                    FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERROR"), T.getText("STR_ERROR"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }

            return rv;
        }

        /// <summary>
        /// WaitWindow worker. Its arguments are the UPTK version, the Configurator version and the
        /// IoT region string. It downloads each package, or reuses the cached copy, from the
        /// configured component server into the "components" folder. It then unpacks both into the
        /// application base directory. e.Result starts as ERR_OK and is replaced by the first
        /// failure code.
        /// </summary>
        private void ComponentsCheckWorker(object sender, WaitWindowEventArgs e) {
            e.Result = ERR_OK;

            // get parameters
            string uptkversion = (string)e.Arguments[0];
            string scl_version = (string)e.Arguments[1];
            string uptkIoT = (string)e.Arguments[2];

            // Path to latest local binaries
            string runningAppDir = AppDomain.CurrentDomain.BaseDirectory;

            // The component manager caches downloaded ZIPs here, not in the runtime folder they
            // are finally extracted to.
            string probingPath = Path.Combine(runningAppDir, "components");
            // still we are at 10%
            WaitWindow.Instance.setProgress(10);
            Thread.Sleep(1000);

            // start in background and wait for the results
            QuanoRenComComponentManager componentManager = new QuanoRenComComponentManager(
                    SharedGlobal.SettingsManager.GetAppSetting<string>("componentServerAddress", "https://uapk.vendor.example/QuanoRenCom/components"),
                    probingPath);
            // An InvalidOperationException from either GetComponent call is mapped to
            // ERR_COMPONENT_NOT_FOUND by the outer catch. Extraction errors are caught separately
            // inside, so each one gets its own code.
            try {
                // we are at 20%
                WaitWindow.Instance.setProgress(20);


                // Download (or reuse cached) ZIP
                string uptkCache = componentManager.GetComponent(
                    "uptk",
                    uptkversion,
                    $"UPTK_Extension_{uptkversion}.zip",      // e.g. UPTK_Extension_5.5.0.zip
                    uptkIoT);

                Console.WriteLine("UPTK package cached at: " + uptkCache);
                // we are at 30%
                WaitWindow.Instance.setProgress(30);

                // Download (or reuse cached) ZIP
                string cfgCache = componentManager.GetComponent(
                        "configurator",
                        scl_version,
                        $"configurator_{scl_version}.zip",
                        uptkIoT);

                Console.WriteLine("QuanoRenCom Configurator package cached at: " + cfgCache);
                // we are at 50%
                WaitWindow.Instance.setProgress(50);

                // Unpack it into the runtime folder
                try {
                    // Only the UPTK DLLs are taken from the package and written into the
                    // application directory, replacing existing copies.
                    ExtractUptkFiles(uptkCache, runningAppDir);
                } catch (Exception uptkException) {
                    Logger.log($"Error extracting UPTK files for version {uptkversion} !!!!!");
                    e.Result = ERR_UNABLE_TO_UNZIP_UPTK;
                    WaitWindow.Instance.setProgress(100);
                    return;
                }
                // we are at 60%
                WaitWindow.Instance.setProgress(60);


                // The whole Configurator package is unpacked into the application directory with
                // overwrite. OpenConfigurator later looks for Configurator\Configurator.exe
                // beneath it.
                string configuratorPath = runningAppDir;
                try {
                    ExtractZipToDirectory(cfgCache, configuratorPath, true);    // overwrites
                } catch (Exception configuratorException) {
                    Logger.log($"Error unzipping Configurator for version { scl_version } !!!!!");
                    e.Result = ERR_UNABLE_TO_UNZIP_CONFIGURATOR;
                    WaitWindow.Instance.setProgress(100);
                    return;
                }
                // we are at 70%
                WaitWindow.Instance.setProgress(70);
            } catch (InvalidOperationException ex) {
                Console.WriteLine($"Error: {ex.Message}");
                if (ex.InnerException != null)
                    Console.WriteLine($"Details: {ex.InnerException.Message}");
                // After this catch the method still runs the final progress and one-second sleep.
                // e.Result keeps ERR_COMPONENT_NOT_FOUND.
                e.Result = ERR_COMPONENT_NOT_FOUND;
                WaitWindow.Instance.setProgress(100);
            }

            // we are at 100%
            WaitWindow.Instance.setProgress(100);
            Thread.Sleep(1000);
        }
        /// <summary>
        /// Launches the Configurator on the file the connector holds as LocalConfigFile. It returns
        /// false, after disposing, if the launch fails. On success the outcome arrives later
        /// through ConfiguratorManager_ConfiguratorEditingDone, not through this return value.
        /// </summary>
        public bool OpenConfigurator(string installerPwd, string env, string region) {
            bool rv = false;

            string configuratorExecutablePath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configurator"), "Configurator.exe");
            // Needs mRMC to be live, so this must be called after a successful ManageResidents and
            // before anything calls dispose().
            string configurationSourceFilePath = mRMC.LocalConfigFile;

            mConfiguratorManager = new QuanoRenComConfiguratorManager(configuratorExecutablePath, configurationSourceFilePath, installerPwd);
            // The handler is attached before the launch so that a completion reported during
            // LaunchConfigurator is not missed.
            mConfiguratorManager.ConfiguratorEditingDone += this.ConfiguratorManager_ConfiguratorEditingDone;
            if (!mConfiguratorManager.LaunchConfigurator(env, region)) {
                MessageBox.Show(T.getText("STR_ERR_UNABLE_TO_DECODE_CONFIGURATION"), T.getText("STR_ERROR"),
                MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.log("Launching configurator failed!");
                // On a failed launch ResidentsEditingComplete is not raised here, so the caller
                // has only the false return.
                dispose();
                rv = false;
            } else {
                rv = true;
            }

            return rv;
        }

        /// <summary>
        /// Maps the Configurator's return: negative becomes ERR_CONFIGURATOR_FAILURE (-9), and 2
        /// stays ERR_NO_CHANGE. Any other non-negative value triggers distribution and becomes
        /// ERR_OK or ERR_CONFIGURATION_DISTRIBUTION_FAILED (-10). Example: returnValue 0 with a
        /// successful distribution gives ERR_OK (1).
        /// </summary>
        private void ConfiguratorManager_ConfiguratorEditingDone(object sender, bool success, string configFilePath, int returnValue) {
            if (returnValue >= 0) {
                // Nothing is sent to the system or cloud when the user made no change.
                if (returnValue != ERR_NO_CHANGE) {
                    // user has confirmed 
                    bool remoteDistributionExecuted = (bool)WaitWindow.Show(RemoteDistributionWorker, T.getText("STR_PLEASE_WAIT"), false, configFilePath);
                    if (!remoteDistributionExecuted) {
                        FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERR_CONFIGURATION_DISTRIBUTION_FAILED"), T.getText("STR_ERROR"),
                             MessageBoxButtons.OK, MessageBoxIcon.Error);

                        returnValue = ERR_CONFIGURATION_DISTRIBUTION_FAILED;
                    } else {
                        returnValue = ERR_OK;
                    }
                }
            } else {
                FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + T.getText("STR_ERR_CONFIGURATOR_FAILURE"), T.getText("STR_ERROR"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                returnValue = ERR_CONFIGURATOR_FAILURE;
            }

            // Releases the Configurator manager and connector before notifying, so a handler of
            // ResidentsEditingComplete sees the session already closed.
            dispose();
            // notify client if parent window
            OnResidentsEditingComplete(returnValue);
        }

        /// <summary>
        /// Polls the UPTK ports once a second until they are free or the retries run out. e.Result
        /// is true if they are still in use at the end.
        /// </summary>
        private void UPTKPortsCheckWorker(object sender, WaitWindowEventArgs e) {
            bool rv = false;


            int tries = 20;
            while (true) {
                // Progress rises by 5 per try: tries 20 shows 0%, 19 shows 5% and 0 shows 100%.
                WaitWindow.Instance.setProgress(100 - (tries*5));
                rv = UPTKManager.AreUPTKPortsInUseNoGUI();
                Thread.Sleep(1000);
                // Post-decrement means the try with tries at 0 still runs, so there are at most 21
                // checks, about 21 seconds.
                if (!rv || tries-- <= 0)
                    break;
            }
            // we are at 100%
            WaitWindow.Instance.setProgress(100);
            e.Result = rv;
        }

        private void ManageResidentsWorker(object sender, WaitWindowEventArgs e) {
            int value = 0;

            // get parameters
            long systemId = (int)e.Arguments[0];
            string adminPwd = (string)e.Arguments[1];
            string installerPwd = (string)e.Arguments[2];
            string family = (string)e.Arguments[3];
            string ipercomUID = (string)e.Arguments[4];

            // Stays ERR_GENERIC if the connector ends in a state the switch below does not list.
            e.Result = ERR_GENERIC;


            WaitWindow.Instance.setText(T.getText("STR_CONNECTION_PROGRESS_PREPARING"));
            WaitWindow.Instance.setProgress(value);
            InterfaceDefinition best = null;
            // Any exception while choosing the interface or setting the connection parameters is
            // reported as ERR_NO_ACTIVE_NETWORK_INTERFACE. GetDefaultInternetInterface itself
            // returns null rather than throwing when nothing qualifies.
            try {
                // get default interface
                best = GetDefaultInternetInterface();
                // set parameters
                mRMC.setRemoteConnectionParams(systemId, adminPwd, installerPwd, SharedGlobal.SettingsManager.GetAppSetting<string>("uptkProxyHost", UPTK_PROXY), best);
            } catch (Exception ex) {
                dispose();
                e.Result = ERR_NO_ACTIVE_NETWORK_INTERFACE;
                WaitWindow.Instance.setProgress(100);
                // Each failure path in this worker raises ResidentsEditingComplete itself, because
                // ManageResidents only shows a message.
                OnResidentsEditingComplete((int)e.Result);
                return;
            }

            Thread.Sleep(1000);
            value += 10;
            WaitWindow.Instance.setProgress(value);

            WaitWindow.Instance.setText(T.getText("STR_CONNECTION_PROGRESS_CONNECTING"));
            // Progress is now 20, so the wait loop below can run at most 80 one-second ticks
            // before reaching 100.
            value += 10;
            WaitWindow.Instance.setProgress(value);
            // connect
            mRMC.connect();


            Thread.Sleep(1000);

            // wait until connection is in progress or error occurs
            while (mRMC.getState() == RemoteConnector.eConnectionStatus.eConnectionStatusInProgress) {
                value++;
                WaitWindow.Instance.setProgress(value);
                Thread.Sleep(1000);
                if (value >= 100) {
                    e.Result = ERR_CONNECTION_TIMED_OUT;
                    break;
                }
            }


            // Check connection status
            if (value < 100) {
                switch (mRMC.getState()) {
                    case RemoteConnector.eConnectionStatus.eConnectionStatusOk:
                        e.Result = ERR_OK;
                        break;

                    case RemoteConnector.eConnectionStatus.eConnectionStatusErrorConnection:
                        e.Result = ERR_CONNECTION_FAILED;
                        dispose();
                        break;

                    case RemoteConnector.eConnectionStatus.eConnectionStatusErrorTimeout:
                        e.Result = ERR_CONNECTION_TIMED_OUT;
                        dispose();
                        break;

                    case RemoteConnector.eConnectionStatus.eConnectionStatusErrorUnavailable:
                        e.Result = ERR_CONNECTION_PROXY_NOT_AVAILABLE;
                        dispose();
                        break;

                    // The connector's Unauthorized state is reported as an installer password
                    // error, and ImportKeys as an admin password error.
                    case RemoteConnector.eConnectionStatus.eConnectionStatusErrorUnauthorized:
                        e.Result = ERR_CONNECTION_AUTH_ERROR_INSTALLER_PWD;
                        dispose();
                        break;

                    case RemoteConnector.eConnectionStatus.eConnectionStatusErrorImportKeys:
                        e.Result = ERR_CONNECTION_AUTH_ERROR_ADMIN_PWD;
                        dispose();
                        break;
                }
            } else {
                e.Result = ERR_CONNECTION_TIMED_OUT;
            }

            // One exit for all connection failures. It disposes the connector and notifies, so no
            // import is attempted.
            if ((int)e.Result != ERR_OK) {
                WaitWindow.Instance.setProgress(100);
                dispose();
                OnResidentsEditingComplete((int)e.Result);
                return;
            }


            // Import Keys and Configuration
            WaitWindow.Instance.setText(T.getText("STR_CONNECTION_PROGRESS_IMPORTING"));
            WaitWindow.Instance.setProgress(50);
            Thread.Sleep(500);
            // Waits up to 30 seconds for UPTK to list at least one device. Progress moves from 51
            // to 80, for example 50 + (30 - 29) = 51 on the first tick. The import below runs even
            // if no device appeared.
            int deviceWaitSec = 30;   // absolute “give‑up” limit

            // Poll the shared (thread‑safe) snapshot
            while (UPTKManager.Instance.GetDescriptorListCopy().Count == 0 &&
                   deviceWaitSec > 0) {
                deviceWaitSec--;
                // We are at 50%; we’re just monitoring, so tick 50 % 
                WaitWindow.Instance.setProgress(50 + (30 - deviceWaitSec));
                Logger.log("Devices found: " + UPTKManager.Instance.GetDescriptorListCopy().Count);
                Thread.Sleep(1000);
            }




            // Importing keys and configuration is the last step. A false return disposes the
            // connector and reports ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF (-7).
            if (!mRMC.importKeysAndConfig()) {
                e.Result = ERR_CONNECTION_AUTH_ERROR_IMPORT_KEYS_AND_CONF;
                WaitWindow.Instance.setProgress(100);
                dispose();
                OnResidentsEditingComplete((int)e.Result);
                return;
            }



            WaitWindow.Instance.setText(T.getText("STR_CONNECTION_PROGRESS_IMPORTED"));
            WaitWindow.Instance.setProgress(100);
            Thread.Sleep(2000);

            // On success the connector is kept alive for OpenConfigurator and the later
            // distribution.
            e.Result = ERR_OK;
        }

        /// <summary>
        /// Sends the edited file through mRMC, waits for the DistributionComplete event and then
        /// syncs the file to the cloud. e.Result is true only if distribution completed and the
        /// cloud sync succeeded.
        /// </summary>
        private void RemoteDistributionWorker(object sender, WaitWindowEventArgs e) {

            // get parameters
            string configurationFilePath = (string)e.Arguments[0];
            e.Result = false;

            // Cleared before applying, so a completion flag left from an earlier distribution
            // cannot end the wait early.
            mDistributionComplete = false;

            // The wait window is raised above the closing Configurator through BeginInvoke, which
            // queues the change onto the thread that owns the window's handle, as WinForms
            // requires.
            var gui = WaitWindow.Instance.GetGUI();

            //Bring the Wait windows on top , when the configurator has successfully closed.
            gui.BeginInvoke(new MethodInvoker(() => {
                gui.TopMost = true;
                gui.BringToFront();
                gui.Activate();
            }));

            WaitWindow.Instance.setText(T.getText("STR_APPLYING_CONFIGURATION_TO_REMOTE_SYSTEM"));
            // Progress starts at 5 and rises by 1 per second. The wait therefore lasts at most 85
            // seconds, until 90, unless the completion event arrives first.
            int value = 5;
            WaitWindow.Instance.setProgress(value);

            // distribute
            if (mRMC.applyConfiguration(configurationFilePath)) {
                // The wait only runs if applyConfiguration accepted the file. Otherwise
                // mDistributionComplete stays false and the result is false.
                do {
                    value += 1;
                    WaitWindow.Instance.setProgress(value);
                    Thread.Sleep(1000);
                }
                while (value < 90 && !mDistributionComplete);
            }

            WaitWindow.Instance.setProgress(90);
            // check
            if (mDistributionComplete) {
                WaitWindow.Instance.setText(T.getText("STR_DISTIBUTION_COMPLETE"));
                Thread.Sleep(1000);
                WaitWindow.Instance.setText(T.getText("STR_CLOUD_SYNC_IN_PROGRESS"));

                // Uses the environment row chosen in ManageResidents, for example allClouds[1] for
                // "qac", and the credentials saved there.
                if (SyncKXMLOnBelbedexCloud(mUsername, mPassword, allClouds[mCloudIndex], mCloudRegion, mQuanoRenComUID, mAdminPassword, mInstallerPassword, configurationFilePath)) {
                    e.Result = true;
                }
                // Called only on the path where distribution completed, whether or not the cloud
                // sync succeeded.
                StatsWrapper.Instance.Dispose();
                WaitWindow.Instance.setProgress(100);
            } else {
                WaitWindow.Instance.setProgress(100);
            }
        }

        

        /// <summary>
        /// Points the cloud client at the given hosts and region, logs in and loads the user's
        /// profile. It then has ConfigurationManagerLite upload the configuration. The async calls
        /// are blocked on, so this must run off the UI thread, as it does inside
        /// RemoteDistributionWorker. It returns false if the login status is not OK or no profile
        /// is returned.
        /// </summary>
        public bool SyncKXMLOnBelbedexCloud(string username, string password, string[] clouds, int region, string ipercomUID, string adminPwd, string installerPwd, string configPath) {
            bool blRetVal = false;

            BelbedexHttpClient.setBelbedexHttpClientBase(clouds, region, "");
            // Login with saved username/password
            HttpStatusCode status = BelbedexCloudAuth.UserLogin(username, password).GetAwaiter().GetResult();
            // If Login successfull continue
            if (status == HttpStatusCode.OK) {
                // Get user profile
                JSONAdministrator administrator = BelbedexCloudAuth.GetUserProfile().GetAwaiter().GetResult();
                // If profile is null stop
                if (administrator != null) {
                    // If not null
                    ConfigurationManagerLite.create();
                    // create() is called before instance(), so the singleton exists before the
                    // sync call uses it.
                    blRetVal = ConfigurationManagerLite.instance().SyncKXMLOnBelbedexCloud(administrator, ipercomUID, adminPwd, installerPwd, configPath);
                }
            }
            return blRetVal;
        }

        /// <summary>
        /// Safe to call repeatedly because both fields are set to null after release. Later code
        /// that reads mRMC or mConfiguratorManager then finds null.
        /// </summary>
        private void dispose() {
            if (mConfiguratorManager != null) {
                mConfiguratorManager.dispose();
                mConfiguratorManager = null;
            }

            if (mRMC != null) {
                mRMC.dispose();
                mRMC = null;
            }
        }

        /// <summary>
        /// Extracts only the two UPTK DLLs, matched by file name at any folder depth, and writes
        /// them flat into targetDir. If the archive holds a name twice, the later entry overwrites
        /// the earlier one.
        /// </summary>
        private void ExtractUptkFiles(string zipPath, string targetDir) {
            using (ZipArchive archive = ZipFile.OpenRead(zipPath)) {
                foreach (ZipArchiveEntry entry in archive.Entries) {
                    if (entry.Name == "UPTK_Extension.dll" ||
                        entry.Name == "pthreadVC2.dll") {
                        string dest = Path.Combine(targetDir, entry.Name);
                        
                        // Safety: ensure the directory exists
                        if (!Directory.Exists(targetDir))
                            Directory.CreateDirectory(targetDir);

                        entry.ExtractToFile(dest, overwrite: true);
                    }
                }
            }
        }


        /// <summary>
        /// Returns the first eligible interface (must be UP, non‑loopback, has an
        /// IPv4 gateway) and converts it to the FensaRa.Uptk.InterfaceDefinition
        /// type that the rest of the code expects.
        /// </summary>
        public InterfaceDefinition GetDefaultInternetInterface() {
            // Interfaces are checked in the order the system returns them, and the first one with
            // an IPv4 gateway and an IPv4 unicast address wins.
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces()
                      .Where(ni => ni.OperationalStatus == OperationalStatus.Up &&
                                   ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)) {

                IPInterfaceProperties props = nic.GetIPProperties();

                // must have a non‑null, IPv4 gateway ‑‑ this is the “default” route
                if (!props.GatewayAddresses.Any(g =>
                        g.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork))
                    continue;

                // first IPv4 unicast address
                var ipv4 = props.UnicastAddresses
                                .FirstOrDefault(ip => ip.Address.AddressFamily ==
                                                      System.Net.Sockets.AddressFamily.InterNetwork)?
                                .Address.ToString();

                if (ipv4 == null) continue;   // skip if somehow no IPv4 (shouldn't happen)

                // The MAC is written as uppercase hex pairs joined by colons, for example bytes 00
                // 1A 2B become "00:1A:2B".
                return new InterfaceDefinition {
                    IpAddr = ipv4,
                    MacAddr = string.Join(":", nic.GetPhysicalAddress()
                                                  .GetAddressBytes()
                                                  .Select(b => b.ToString("X2"))),
                    Name = nic.Name,
                    Description = nic.Description,
                    IsActive = true
                };
            }

            // Callers receive null rather than an exception when no interface qualifies.
            return null;   // no suitable interface found
        }



  
        /// <summary>
        /// Unpacks every entry under destinationPath, keeping the archive's folder structure and
        /// creating folders as needed. It throws IOException for any entry whose resolved path
        /// falls outside the destination. With overwrite false, files that already exist are left
        /// as they are.
        /// </summary>
        private void ExtractZipToDirectory(string zipPath,
                                           string destinationPath,
                                           bool overwrite) {
            string destinationRoot = Path.GetFullPath(destinationPath);
            // The trailing separator makes the prefix check exact. Without it, C:\app would also
            // match an entry resolved to C:\app2\file.
            if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                destinationRoot += Path.DirectorySeparatorChar;

            using (ZipArchive archive = ZipFile.OpenRead(zipPath)) {
                foreach (ZipArchiveEntry entry in archive.Entries) {
                    // Example: "some_folder/file.txt"
                    string outputPath = Path.GetFullPath(Path.Combine(destinationRoot, entry.FullName));

                    // The entry must resolve to a location inside the destination folder
                    if (!outputPath.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase)) {
                        // Entries such as "..\x.dll" that resolve above the root stop the whole
                        // extraction. Files already written by earlier entries stay in place.
                        throw new IOException($"Zip entry '{entry.FullName}' resolves outside of the destination folder.");
                    }

                    // If the zip entry is a directory, create it
                    // e.g. "some_folder/" would create "destinationPath\some_folder\"
                    string possibleDirPath = Path.GetDirectoryName(outputPath);
                    // The parent folder is created for both file and folder entries, so a folder
                    // entry like "some_folder/" only creates that folder.
                    if (!Directory.Exists(possibleDirPath)) {
                        Directory.CreateDirectory(possibleDirPath);
                    }

                    // Only extract if it’s a file (Name is non-empty for files)
                    if (!string.IsNullOrEmpty(entry.Name)) {
                        // With overwrite true, an existing file is replaced. With overwrite false,
                        // only missing files are written.
                        if (!File.Exists(outputPath) || overwrite) {
                            entry.ExtractToFile(outputPath, overwrite: true);
                        }
                    }
                }
            }
        }

    }
}
