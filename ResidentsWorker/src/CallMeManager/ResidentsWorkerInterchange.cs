using System;
using System.Text;
using Newtonsoft.Json;

namespace CallMeManager
{
    /// <summary>
    /// What CallMeManager hands to ResidentsWorker.exe for one residents editing session.
    /// </summary>
    public class ResidentsWorkerParams
    {
        public int SystemId { get; set; }
        public string AdminPwd { get; set; }
        public string InstallerPwd { get; set; }
        public string Family { get; set; }
        public string IpercomUID { get; set; }
        /// <summary>Culture name, e.g. "it-IT".</summary>
        public string Language { get; set; }
        public string UPTKVersion { get; set; }
        public string SCLVersion { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>"release", "qac" or anything else for dev.</summary>
        public string Environment { get; set; }
        /// <summary>0 EU, 1 CN.</summary>
        public int CloudRegion { get; set; }
    }

    /// <summary>
    /// Packs the parameters into one command-line argument (Base64 of their JSON: no spaces or
    /// quotes) and unpacks it in the worker. Compiled into both programs.
    /// </summary>
    public static class ResidentsWorkerInterchange
    {
        public static string Pack(ResidentsWorkerParams parameters)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(parameters)));
        }

        public static ResidentsWorkerParams Unpack(string packed)
        {
            return JsonConvert.DeserializeObject<ResidentsWorkerParams>(Encoding.UTF8.GetString(Convert.FromBase64String(packed)));
        }
    }
}
