using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using BelbedexCustomControlsLib;
using USharpShared;

namespace FendaTia.Licenses
{
    /// <summary>
    /// The avatar licences: the user's pool and the licences bound to the channels of the devices
    /// loaded, as the cloud last reported them. A licence is bound to a channel by device_uid and
    /// channel_number; FREE licences are bound to none.
    /// </summary>
    public class LicenseManager
    {
        public const int LICENSE_OPERATION_ASSIGN = 0;
        public const int LICENSE_OPERATION_RENEW = 1;
        private const string STATUS_FREE = "FREE";
        private const string STATUS_ASSIGNED = "ASSIGNED";
        /// <summary>
        /// A licence expiring within this many days can be renewed.
        /// </summary>
        private const int EXPIRING_DAYS = 30;

        public class LicenseTypeInfo
        {
            public string LicenseType { get; set; }
        }

        internal class License : JSONLicense
        {
            public string LIC_NUMBER { get; set; }
            public string LIC_TYPE { get; set; }
            public string device_uid { get; set; }
            public int channel_number { get; set; }

            public JSONLicenseInfo toInfo()
            {
                return new JSONLicenseInfo { LIC_NUMBER = LIC_NUMBER, LIC_TYPE = LIC_TYPE, device_uid = device_uid, channel_number = channel_number };
            }

            public bool isExpiredBy(DateTime date)
            {
                DateTime expiration;
                return DateTime.TryParse(LIC_EXPIRATION_DATE, CultureInfo.InvariantCulture, DateTimeStyles.None, out expiration) && expiration <= date;
            }
        }

        private static readonly object mInstanceLock = new object();
        private static LicenseManager mInstance;

        private readonly object mLock = new object();
        private List<License> mPool = new List<License>();
        private readonly Dictionary<string, List<License>> mDeviceLicenses = new Dictionary<string, List<License>>();

        public static LicenseManager Instance()
        {
            lock (mInstanceLock)
            {
                return mInstance ?? (mInstance = new LicenseManager());
            }
        }

        /// <summary>
        /// Reloads the user's pool; a failed call leaves it empty.
        /// </summary>
        public void loadLicenseInfo()
        {
            load();
        }

        /// <summary>
        /// Reloads the licences bound to the device's channels, then moves the wait window (if
        /// any) on to baseProgress + progressContrib.
        /// </summary>
        public void loadLicenseInfoFromDevice(JSONDevice device, WaitWindow w, int baseProgress, int progressContrib)
        {
            JSONServerResponse response = BelbedexHttpClient.call(HttpMethod.Get, "callmeapi/private/get_device_licenses/" + Uri.EscapeDataString(device.device_uid ?? "")).GetAwaiter().GetResult();
            List<License> licenses = response.isSuccess() ? response.getDataAs<List<License>>() ?? new List<License>() : new List<License>();
            lock (mLock)
            {
                mDeviceLicenses[device.device_uid ?? ""] = licenses;
            }
            w?.setProgress(Math.Min(100, baseProgress + progressContrib));
        }

        /// <summary>
        /// The pool, reloaded, as a table for a grid; a failed reload is reported to owner.
        /// </summary>
        public object getMyLicenses(IWin32Window owner)
        {
            JSONServerResponse response = load();
            if (!response.isSuccess())
            {
                showError(owner, response);
            }
            DataTable table = new DataTable();
            table.Columns.Add("#");
            table.Columns.Add(T.getText("STR_LICENSE_TYPE"));
            table.Columns.Add(T.getText("STR_LICENSE_STATUS"));
            table.Columns.Add(T.getText("STR_LICENSE_ASSIGNMENT_DATE"));
            table.Columns.Add(T.getText("STR_LICENSE_EXPIRY_DATE"));
            foreach (License l in pool())
            {
                table.Rows.Add(l.LIC_NUMBER, l.LIC_TYPE_NAME, l.LIC_STATUS, l.LIC_ASSIGNMENT_DATE, l.getExpirationDateForDisplay());
            }
            return table;
        }

        /// <summary>
        /// Shows owner what the scratch code would unlock, or why it is refused.
        /// </summary>
        public bool ValidateScratchCode(IWin32Window owner, string code)
        {
            JSONServerResponse response = BelbedexHttpClient.call(HttpMethod.Get, "callmeapi/private/check_scratch_code/" + Uri.EscapeDataString(code ?? "")).GetAwaiter().GetResult();
            if (!response.isSuccess())
            {
                showError(owner, response);
                return false;
            }
            JArray bundle = (JArray)response.getDataAs<JObject>()["licenses"];
            string text = String.Join(Environment.NewLine, bundle.Select(t => (string)t["count"] + " x " + (string)t["LIC_TYPE_NAME"]));
            FFMessageBox.Show(owner, text, T.getText("STR_UNLOCK_BUNDLE"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }

        /// <summary>
        /// Redeems the scratch code into the pool; a refusal is shown to owner.
        /// </summary>
        public bool UnlockScratchCode(IWin32Window owner, string code)
        {
            JSONServerResponse response = BelbedexHttpClient.call(HttpMethod.Post, "callmeapi/private/redeem_scratch_code/" + Uri.EscapeDataString(code ?? "")).GetAwaiter().GetResult();
            if (!response.isSuccess())
            {
                showError(owner, response);
                return false;
            }
            load();
            return true;
        }

        public bool hasAValidLicense(JSONChannel channel, JSONDevice device)
        {
            License l = find(channel, device);
            return l != null && l.LIC_STATUS == STATUS_ASSIGNED && !l.isExpiredBy(DateTime.Now);
        }

        /// <summary>
        /// Whether a licence is bound to the channel; with mustBeValid, a valid one only.
        /// </summary>
        public bool isLicenseBoundToApartment(JSONChannel channel, bool mustBeValid)
        {
            return mustBeValid ? hasAValidLicense(channel, null) : find(channel, null) != null;
        }

        public bool isAnyFreeLicenseAvailable()
        {
            return getAssignableLicenseNo() > 0;
        }

        public string getLicenseNo(JSONChannel channel)
        {
            return find(channel, null)?.LIC_NUMBER ?? "";
        }

        public JSONLicenseInfo getLicenseInfo(JSONChannel channel)
        {
            return find(channel, null)?.toInfo();
        }

        public bool hasAnExpiredOrExpiringLicense(JSONChannel channel, JSONDevice device)
        {
            License l = find(channel, device);
            return l != null && l.isExpiredBy(DateTime.Now.AddDays(EXPIRING_DAYS));
        }

        public bool hasARemovableLicense(JSONChannel channel, JSONDevice device)
        {
            return find(channel, device)?.LIC_STATUS == STATUS_ASSIGNED;
        }

        /// <summary>
        /// One free licence of licenseType (any type when empty) for each channel, as long as the
        /// pool has them.
        /// </summary>
        public List<JSONLicenseInfo> getFreeLicenseToAssign(string licenseType, List<JSONChannel> channels, JSONDevice device)
        {
            Queue<License> free = new Queue<License>(freeLicenses().Where(l => String.IsNullOrEmpty(licenseType) || l.LIC_TYPE == licenseType));
            List<JSONLicenseInfo> result = new List<JSONLicenseInfo>();
            foreach (JSONChannel channel in channels)
            {
                if (free.Count == 0)
                    break;
                JSONLicenseInfo info = free.Dequeue().toInfo();
                info.device_uid = device?.device_uid ?? channel.device_uid;
                info.channel_number = channel.channel_number;
                result.Add(info);
            }
            return result;
        }

        public List<JSONLicenseInfo> getAssignedLicenseBasicInfo(List<JSONChannel> channels, JSONDevice device)
        {
            return channels.Select(c => find(c, device)).Where(l => l != null).Select(l => l.toInfo()).ToList();
        }

        /// <summary>
        /// The licence bound to the channel; null when none is.
        /// </summary>
        public JSONLicense getAssignedLicenseDetails(JSONChannel channel, JSONDevice device)
        {
            return find(channel, device);
        }

        public int getAssignableLicenseNo()
        {
            return freeLicenses().Count();
        }

        /// <summary>
        /// A licence is renewed with a free licence of the pool.
        /// </summary>
        public int getRenewableLicenseNo()
        {
            return freeLicenses().Count();
        }

        /// <summary>
        /// The types of the free licences, keyed by their display text "name (count)".
        /// </summary>
        public List<KeyValuePair<string, LicenseTypeInfo>> getAvailableLicenseTypes(int operation)
        {
            return freeLicenses().GroupBy(l => l.LIC_TYPE)
                .Select(g => new KeyValuePair<string, LicenseTypeInfo>(g.First().LIC_TYPE_NAME + " (" + g.Count() + ")", new LicenseTypeInfo { LicenseType = g.Key }))
                .ToList();
        }

        private JSONServerResponse load()
        {
            JSONServerResponse response = BelbedexHttpClient.call(HttpMethod.Get, "callmeapi/private/get_my_licenses/").GetAwaiter().GetResult();
            List<License> licenses = response.isSuccess() ? response.getDataAs<List<License>>() ?? new List<License>() : new List<License>();
            if (!response.isSuccess())
            {
                Logger.log("Licences not loaded: " + response.GetResultCodeAsString());
            }
            lock (mLock)
            {
                mPool = licenses;
            }
            return response;
        }

        private List<License> pool()
        {
            lock (mLock)
            {
                return mPool;
            }
        }

        private IEnumerable<License> freeLicenses()
        {
            return pool().Where(l => l.LIC_STATUS == STATUS_FREE);
        }

        /// <summary>
        /// The licence bound to the channel of device (of the channel's own device when device is
        /// null): among the device's licences first, then in the pool.
        /// </summary>
        private License find(JSONChannel channel, JSONDevice device)
        {
            string uid = device?.device_uid ?? channel.device_uid;
            List<License> bound;
            lock (mLock)
            {
                if (!mDeviceLicenses.TryGetValue(uid ?? "", out bound))
                    bound = new List<License>();
            }
            return bound.Concat(pool()).FirstOrDefault(l => l.LIC_STATUS != STATUS_FREE && l.device_uid == uid && l.channel_number == channel.channel_number);
        }

        private static void showError(IWin32Window owner, JSONServerResponse response)
        {
            FFMessageBox.Show(owner, T.getText("STR_RESULTCODE_" + response.GetResultCodeAsString().ToUpper()), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
