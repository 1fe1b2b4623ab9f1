/*
 * Runs one residents editing session in its own process and turns the outcome into an exit code.
 * Main installs a last-chance handler. Run unpacks the parameters, sets the UI culture, calls
 * ManageResidents and then OpenConfigurator, and pumps messages until completion is reported.
 * Run's handlers share exitCode with it; 0 there means nothing is decided yet, and the first
 * non-zero value set is kept.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using CallMeManager;
using USharpShared;

namespace ResidentsWorker
{
    /// <summary>
    /// ResidentsWorker.exe PACKED: edits the residents of a remote QuanoRenCom system for
    /// CallMeManager. PACKED is ResidentsWorkerInterchange.Pack of the parameters. The exit code is
    /// the one ResidentsEditingComplete reported, else an ERR_ value of QuanoRenComResidents for
    /// the failure; never one the runtime picks.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // An exception on a non-UI thread ends the process here with ERR_GENERIC.
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                Logger.log("ResidentsWorker: unhandled exception " + e.ExceptionObject);
                Environment.Exit(QuanoRenComResidents.ERR_GENERIC);
            };
            Application.EnableVisualStyles();
            // Sends UI-thread exceptions to Application.ThreadException, where Run's handler
            // records them; it must run before any form exists.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            int exitCode = Run(args);
            // Subscriber threads may still be alive; they must not keep the process.
            Environment.Exit(exitCode);
            return exitCode;
        }

        public static int Run(string[] args)
        {
            int exitCode = 0;
            ThreadExceptionEventHandler onThreadException = (sender, e) =>
            {
                Logger.log("ResidentsWorker failed: " + e.Exception);
                if (exitCode == 0)
                {
                    exitCode = QuanoRenComResidents.ERR_GENERIC;
                }
                // Leaves the message loop, so Application.Run returns and Run reaches its return.
                Application.ExitThread();
            };
            Application.ThreadException += onThreadException;
            try
            {
                ResidentsWorkerParams p = ResidentsWorkerInterchange.Unpack(args[0]);
                CultureInfo culture = new CultureInfo(p.Language);
                CultureInfo.DefaultThreadCurrentUICulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
                ResourceStringLoader.LoadTranslations();

                // Set before the calls, so a component that captures
                // SynchronizationContext.Current when launching, as QuanoRenComConfiguratorManager
                // does, posts its completion to this thread, where Application.Run delivers it.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                using (QuanoRenComResidents residents = new QuanoRenComResidents())
                {
                    bool waiting = false;
                    residents.ResidentsEditingComplete += (sender, returnValue) =>
                    {
                        if (exitCode == 0)
                        {
                            exitCode = returnValue;
                        }
                        // waiting turns true only just before Application.Run, so a completion
                        // raised earlier records its code without calling ExitThread on a thread
                        // with no loop.
                        if (waiting)
                        {
                            Application.ExitThread();
                        }
                    };
                    // A completion already reported during ManageResidents makes exitCode non-zero
                    // and skips the configurator.
                    if (residents.ManageResidents(p.SystemId, p.AdminPwd, p.InstallerPwd, p.Family, p.IpercomUID, p.UPTKVersion, p.SCLVersion,
                                                  p.Username, p.Password, p.Environment, p.CloudRegion) && exitCode == 0)
                    {
                        // CloudRegion 0 gives "eu"; any other value gives "cn".
                        if (residents.OpenConfigurator(p.InstallerPwd, p.Environment, p.CloudRegion == 0 ? "eu" : "cn"))
                        {
                            waiting = true;
                            Application.Run();
                        }
                        else if (exitCode == 0)
                        {
                            exitCode = QuanoRenComResidents.ERR_CONFIGURATOR_FAILURE;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.log("ResidentsWorker failed: " + e);
            }
            finally
            {
                Application.ThreadException -= onThreadException;
            }
            // A zero never leaves Run: a missing args[0] throws into the catch with exitCode still
            // 0 and returns ERR_GENERIC.
            return exitCode == 0 ? QuanoRenComResidents.ERR_GENERIC : exitCode;
        }
    }
}
