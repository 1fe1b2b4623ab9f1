/*
 * Edits a configuration in an external configurator process without touching the source file.
 * LaunchConfigurator checks that the source parses as XML, copies it to a new working file, starts
 * the process on that copy and maps its exit code when it ends. The completion event reports the
 * working file's path. dispose stops a process still running and deletes that copy, so it belongs
 * after the result has been read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace CallMeManager.QuanoRenComRemote
{
    /// <summary>
    /// success is true exactly when returnValue is 0 or 2; every other exit code arrives as -1.
    /// </summary>
    public delegate void ConfiguratorEditingDoneHandler(object sender, bool success, string configFilePath, int returnValue);

    /// <summary>
    /// Runs the configurator (Configurator.exe configFile installerPwd env region) on a working copy
    /// of the imported configuration in smartconfiglib_tmp. Its exit code 0 is saved with a change,
    /// 2 no change, anything else a failure; ConfiguratorEditingDone tells which on the thread that
    /// launched it.
    /// </summary>
    public class QuanoRenComConfiguratorManager
    {
        private const int CONFIGURATOR_SAVED = 0;
        private const int CONFIGURATOR_NO_CHANGE = 2;

        public event ConfiguratorEditingDoneHandler ConfiguratorEditingDone;

        private readonly string mConfiguratorExePath;
        private readonly string mConfigSourceFilePath;
        private readonly string mInstallerPwd;
        private string mWorkFile;
        private Process mProcess;

        public QuanoRenComConfiguratorManager(string configuratorExePath, string configSourceFilePath, string installerPwd)
        {
            mConfiguratorExePath = configuratorExePath;
            mConfigSourceFilePath = configSourceFilePath;
            mInstallerPwd = installerPwd;
        }

        /// <summary>
        /// False when the configuration cannot be read or the configurator cannot be started.
        /// </summary>
        public bool LaunchConfigurator(string env, string region)
        {
            try
            {
                // Loading only validates: a missing or malformed source throws here, and the
                // method returns false before anything is copied or started.
                new XmlDocument().Load(mConfigSourceFilePath);
                // A GUID in "N" form (32 hex digits, no dashes) gives each launch its own copy, so
                // File.Copy, which does not overwrite, does not meet an existing file.
                mWorkFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "smartconfiglib_tmp", Guid.NewGuid().ToString("N") + ".xml");
                Directory.CreateDirectory(Path.GetDirectoryName(mWorkFile));
                File.Copy(mConfigSourceFilePath, mWorkFile);

                // Captured on the calling thread because Exited fires on a thread-pool thread;
                // posting to this context raises the event back on the launching thread.
                SynchronizationContext context = SynchronizationContext.Current;
                mProcess = new Process();
                mProcess.StartInfo = new ProcessStartInfo
                {
                    FileName = mConfiguratorExePath,
                    Arguments = quote(mWorkFile) + " " + quote(mInstallerPwd) + " " + quote(env) + " " + quote(region),
                    UseShellExecute = false
                };
                // Without this the Process does not raise Exited.
                mProcess.EnableRaisingEvents = true;
                mProcess.Exited += (s, e) =>
                {
                    int exitCode = ((Process)s).ExitCode;
                    // Exit code 0 gives 0 and 2 gives 2; 1 or a crash code gives -1, so success is
                    // false.
                    int returnValue = exitCode == CONFIGURATOR_SAVED || exitCode == CONFIGURATOR_NO_CHANGE ? exitCode : -1;
                    SendOrPostCallback raise = _ =>
                    {
                        try
                        {
                            ConfiguratorEditingDone?.Invoke(this, returnValue >= 0, mWorkFile, returnValue);
                        }
                        catch (Exception ex)
                        {
                            // Mono drops what a posted callback throws: hand it to the application.
                            Application.OnThreadException(ex);
                        }
                    };
                    if (context != null)
                    {
                        context.Post(raise, null);
                    }
                    else
                    {
                        // With no context, for example on a plain worker thread, the event is
                        // raised directly on the thread that saw the exit.
                        raise(null);
                    }
                };
                return mProcess.Start();
            }
            catch (Exception)
            {
                // A failure anywhere, a missing configurator executable included, reports false; a
                // working file copied before the failure stays until dispose.
                return false;
            }
        }

        public void dispose()
        {
            try
            {
                if (mProcess != null && !mProcess.HasExited)
                {
                    mProcess.Kill();
                }
            }
            catch (InvalidOperationException)
            {
                // never started
            }
            mProcess = null;
            if (mWorkFile != null && File.Exists(mWorkFile))
            {
                File.Delete(mWorkFile);
            }
        }

        private static string quote(string arg)
        {
            return "\"" + (arg ?? "").Replace("\"", "\\\"") + "\"";
        }
    }
}
