using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace CallMeManager.TwoVoice
{
    /// <summary>
    /// Utility class to generate a deterministic session ID
    /// based on hardware identifiers and the environment.
    /// </summary>
    public static class SessionIdHelper
    {
        /// <summary>
        /// Mixed into the hash and used as the visible prefix of the ID; it is null until SetAppID
        /// is called.
        /// </summary>
        private static string mAppID;

        public static void SetAppID(string appId)
        {
            mAppID = appId;
        }

        /// <summary>
        /// Generates a deterministic session ID, prefixed with the AppID,
        /// from a hash of hardware identifiers and the environment's AppID.
        /// </summary>
        /// <param name="length">Length of the hashed part of the session ID.</param>
        /// <returns>A string representing the session ID.</returns>
        public static string GenerateSessionId(int length = 12)
        {
            string cpuId = GetCpuId();
            string mac = GetMacAddress();
            string machineName = Environment.MachineName;

            // Combine hardware identifiers
            string rawString = $"{cpuId}-{mac}-{machineName}-{mAppID}";

            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(rawString));
                // SHA-256 gives 32 bytes, which Base64 turns into 44 characters ending in one "=";
                // after "+" and "/" are replaced and "=" is removed, 43 characters remain.
                string hashBase64 = Convert.ToBase64String(bytes)
                    .Replace("+", "A")
                    .Replace("/", "B")
                    .Replace("=", "");

                // With a length above 43, Substring throws ArgumentOutOfRangeException. With the
                // default of 12, for example, an AppID "APP" gives "APP_" plus 12 characters.
                string hashPart = hashBase64.Substring(0, length);
                return $"{mAppID}_{hashPart}";
            }
        }

        /// <summary>
        /// Retrieves the processor ID of the first processor.
        /// </summary>
        private static string GetCpuId()
        {
            try
            {
                using (var mc = new ManagementClass("win32_processor"))
                using (var moc = mc.GetInstances())
                {
                    foreach (ManagementObject mo in moc)
                    {
                        // Only the first processor instance is read.
                        return mo["ProcessorId"]?.ToString() ?? "UnknownCPU";
                    }
                }
            }
            catch { }
            return "UnknownCPU";
        }

        /// <summary>
        /// Retrieves the first active MAC address.
        /// </summary>
        private static string GetMacAddress()
        {
            try
            {
                // Find first operational network adapter
                var interfaces = NetworkInterface.GetAllNetworkInterfaces();
                // The first adapter that is up is used, so the result can change if adapter order
                // or state changes, and with it the session ID.
                var activeMac = interfaces
                    .Where(nic => nic.OperationalStatus == OperationalStatus.Up)
                    .Select(nic => nic.GetPhysicalAddress().ToString())
                    .FirstOrDefault();

                return activeMac ?? "UnknownMAC";
            }
            catch { }
            return "UnknownMAC";
        }
    }
}
