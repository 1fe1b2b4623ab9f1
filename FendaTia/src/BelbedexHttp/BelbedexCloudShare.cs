using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using FendaTia.JSONElements;
using USharpShared;

namespace FendaTia.BelbedexHttp
{
    /// <summary>
    /// The cloud site of one intercom system (by its ipercom uid): its id and name, who owns and
    /// who installs it, and the site documents kept by the cloud (the encrypted KXML and the
    /// customization XML). The status getters answer from what the last load read.
    /// </summary>
    public partial class BelbedexCloudShare
    {
        public enum eSiteType
        {
            IPERVOICE,
            TWOVOICE_XML,
            TWOVOICE
        }

        public class TransferResult
        {
            private readonly bool mSuccess;
            private readonly string mMessage;

            public TransferResult(bool success, string message)
            {
                mSuccess = success;
                mMessage = message;
            }

            public bool IsSuccess()
            {
                return mSuccess;
            }

            public string GetError()
            {
                return mMessage;
            }
        }

        public class TransferStatus
        {
            /// <summary>
            /// NO_OWNER: the user owns the site and no transfer is pending, so it can be
            /// transferred. NOT_CONFIGURED: the cloud has no site for the uid yet.
            /// </summary>
            public enum eTransferStatus
            {
                NO_OWNER,
                IN_TRANSFER,
                ASSIGNED,
                ERROR,
                NO_OWNER_PRESENT,
                NOT_CONFIGURED
            }

            [JsonConverter(typeof(StringEnumConverter))]
            public eTransferStatus status;
            [JsonProperty("current_owner")]
            public string currentOwner;
            [JsonProperty("current_owner_name")]
            public string currentOwnerName;
            [JsonProperty("proposed_owner")]
            public string proposedOwner;
            [JsonProperty("proposed_owner_name")]
            public string proposedOwnerName;
        }

        public class InstallerTransferStatus
        {
            public enum eInstallerTransferStatus
            {
                NONE,
                IN_TRANSFER
            }

            [JsonConverter(typeof(StringEnumConverter))]
            public eInstallerTransferStatus status;
            /// <summary>
            /// Null when the site has no installer.
            /// </summary>
            [JsonProperty("current_installer")]
            public string currentInstaller;
            [JsonProperty("current_installer_name")]
            public string currentInstallerName;
            [JsonProperty("proposed_installer")]
            public string proposedInstaller;
            [JsonProperty("installer_enabled")]
            public bool installerEnabled;
        }

        private static readonly object mInstanceLock = new object();
        private static BelbedexCloudShare mInstance;

        private string mQuanoRenComUID = "";
        private string mSiteName = "";
        private int mSiteID;
        private TransferStatus mTransferStatus = new TransferStatus { status = TransferStatus.eTransferStatus.NOT_CONFIGURED };
        private InstallerTransferStatus mInstallerStatus = new InstallerTransferStatus();

        public static BelbedexCloudShare getInstance()
        {
            lock (mInstanceLock)
            {
                return mInstance ?? (mInstance = new BelbedexCloudShare());
            }
        }

        /// <summary>
        /// Makes the site of ipercomUid the current one, adding it to the user's sites under
        /// siteName when the cloud has none yet.
        /// </summary>
        public static async Task Create(JSONAdministrator user, string ipercomUid, string siteName)
        {
            BelbedexCloudShare share = new BelbedexCloudShare();
            lock (mInstanceLock)
            {
                mInstance = share;
            }
            await share.SetQuanoRenComUID(ipercomUid, siteName, null).ConfigureAwait(false);
            if (share.mTransferStatus.status == TransferStatus.eTransferStatus.NOT_CONFIGURED)
            {
                JSONSite site = new JSONSite { name = siteName, description = "", ipercom_uid = ipercomUid, system_id = "" };
                if ((await BelbedexCloudApis.AddSite(site).ConfigureAwait(false)).isSuccess())
                {
                    Logger.log("Cloud site " + site.site_id + " added for " + ipercomUid);
                    await share.ReloadTransferStatus().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// The uid and name are taken at once, the site's data when the returned task ends; false
        /// when the data could not be read. The third argument is not used.
        /// </summary>
        public Task<bool> SetQuanoRenComUID(string ipercomUid, string siteName, object unused)
        {
            mQuanoRenComUID = ipercomUid ?? "";
            mSiteName = siteName;
            return load();
        }

        public Task ReloadTransferStatus()
        {
            return load();
        }

        public string getQuanoRenComUID()
        {
            return mQuanoRenComUID;
        }

        public int GetSiteID()
        {
            return mSiteID;
        }

        public string GetSiteName()
        {
            return mSiteName;
        }

        public TransferStatus CanSiteBetransferred(string ipercomUid = null)
        {
            return mTransferStatus;
        }

        public InstallerTransferStatus CanInstallerMakeChangesEx(string ipercomUid)
        {
            return mInstallerStatus;
        }

        /// <summary>
        /// kxml: the encrypted site configuration; otherwise the customization XML. "" when the
        /// cloud holds none or could not be read.
        /// </summary>
        public async Task<string> GetSiteKXMLData(string ipercomUid, bool kxml)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Get, "callmeapi/private/get_site_kxml/" + documentPath(ipercomUid, kxml)).ConfigureAwait(false);
            return (response.isSuccess() ? response.getDataAs<string>() : null) ?? String.Empty;
        }

        public async Task<bool> SetSiteKXMLData(string data, string ipercomUid, bool kxml)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Post, "callmeapi/private/set_site_kxml/" + documentPath(ipercomUid, kxml), new { data }).ConfigureAwait(false);
            if (!response.isSuccess())
            {
                Logger.log("Site document of " + ipercomUid + " not saved: " + response.GetResultCodeAsString());
            }
            return response.isSuccess();
        }

        public async Task<TransferResult> AllowInstallerAccess(int siteId, bool enabled)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Post, "callmeapi/private/set_installer_access/", new { site_id = siteId, enabled }).ConfigureAwait(false);
            return response.isSuccess() ? new TransferResult(true, T.getText("STR_SUCCESS"))
                                        : new TransferResult(false, T.getText("STR_RESULTCODE_" + response.GetResultCodeAsString().ToUpper()));
        }

        private async Task<bool> load()
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Get, "callmeapi/private/get_site_share/" + Uri.EscapeDataString(mQuanoRenComUID)).ConfigureAwait(false);
            if (response.isSuccess() && response.hasData())
            {
                JObject data = response.getDataAs<JObject>();
                mSiteID = (int)data["site_id"];
                mSiteName = (string)data["name"] ?? mSiteName;
                mTransferStatus = data["owner"].ToObject<TransferStatus>();
                mInstallerStatus = data["installer"].ToObject<InstallerTransferStatus>();
                return true;
            }
            mSiteID = 0;
            mTransferStatus = new TransferStatus
            {
                status = response.getResponseCode() == HttpStatusCode.NotFound ? TransferStatus.eTransferStatus.NOT_CONFIGURED : TransferStatus.eTransferStatus.ERROR
            };
            mInstallerStatus = new InstallerTransferStatus();
            return false;
        }

        private static string documentPath(string ipercomUid, bool kxml)
        {
            return Uri.EscapeDataString(ipercomUid ?? "") + (kxml ? "/kxml" : "/custom");
        }
    }
}
