using System;
using System.IO;

namespace USharpShared
{
    /// <summary>
    /// Appends timestamped lines to the application log in the user's data folder. Safe from any
    /// thread; a failure to write is ignored so that logging never breaks the caller.
    /// </summary>
    public static class Logger
    {
        private static readonly object sync = new object();

        public static void log(string message)
        {
            try
            {
                lock (sync)
                {
                    Directory.CreateDirectory(SharedGlobal.DataFolder);
                    File.AppendAllText(Path.Combine(SharedGlobal.DataFolder, SharedGlobal.ApplicationName + ".log"),
                                       DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
