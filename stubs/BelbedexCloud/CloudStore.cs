// Stands in for the vendor cloud's database: accounts, sites, known devices with their channels and users, the
// per-user data store, the per-site KXML store and the privacy statements, kept in one JSON data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelbedexCloud
{
    public class Account
    {
        public string email { get; set; }
        public string password { get; set; }
        public string name { get; set; }
        public string surname { get; set; }
        public string language { get; set; }
        /// <summary>
        /// Answer ("1" accepted, "-1" refused) per statement id.
        /// </summary>
        public Dictionary<string, string> gdpr { get; set; } = new Dictionary<string, string>();
    }

    public class Site
    {
        public int site_id { get; set; }
        public string owner { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string ipercom_uid { get; set; } = "";
        public string system_id { get; set; } = "";
        public DateTime tsupd { get; set; }
        public string kxml { get; set; } = "";
        public string custom { get; set; } = "";
        public string proposed_owner { get; set; }
        public string installer { get; set; }
        public bool installer_enabled { get; set; }
        public string proposed_installer { get; set; }
        public List<string> installer_blobs { get; set; }
    }

    public class Device
    {
        public string device_uid { get; set; }
        public string device_id { get; set; }
        public string device_model { get; set; }
        public string device_name { get; set; } = "";
        public string device_description { get; set; } = "";
        /// <summary>
        /// 0 while the device is in no site.
        /// </summary>
        public int site_id { get; set; }
        public int status { get; set; }
        /// <summary>
        /// False for a device the cloud cannot reach: it cannot be added to a site.
        /// </summary>
        public bool working { get; set; } = true;
        public List<Channel> channels { get; set; } = new List<Channel>();
    }

    public class Channel
    {
        public int channel_number { get; set; }
        public string channel_name { get; set; } = "";
        public string channel_description { get; set; } = "";
        public int channel_type { get; set; }
        public string is_avatar { get; set; } = "0";
        public string channel_hybrid { get; set; } = "0";
        public string topology { get; set; } = "";
        public string sharing_token { get; set; }
        public List<User> users { get; set; } = new List<User>();
    }

    public class User
    {
        public string userId { get; set; }
        public string email { get; set; }
        public string name { get; set; }
        public string surname { get; set; }
        public int enabled { get; set; }
        public bool Owner { get; set; }
        public string relation_name { get; set; }
        public string relation_type { get; set; }
        public int sharing_permissions { get; set; }
    }

    public class Blob
    {
        public string key { get; set; }
        public string data { get; set; }
        public int creation_date { get; set; }
    }

    public class CloudStore
    {
        public List<Account> accounts { get; set; } = new List<Account>();
        public List<Site> sites { get; set; } = new List<Site>();
        public List<Device> devices { get; set; } = new List<Device>();
        /// <summary>
        /// Each account's data store, by e-mail.
        /// </summary>
        public Dictionary<string, List<Blob>> userdata { get; set; } = new Dictionary<string, List<Blob>>();
        /// <summary>
        /// Privacy statements: stm_id, origin, language, title, text, Mandatory.
        /// </summary>
        public List<Dictionary<string, string>> gdpr_statements { get; set; } = new List<Dictionary<string, string>>();
        public int next_site_id { get; set; } = 1000;

        [JsonIgnore]
        public string FileName { get; private set; }

        public static CloudStore Load(string dataFile, string seedFile)
        {
            var store = JsonConvert.DeserializeObject<CloudStore>(File.ReadAllText(File.Exists(dataFile) ? dataFile : seedFile));
            store.FileName = dataFile;
            store.Save();
            return store;
        }

        public void Save()
        {
            File.WriteAllText(this.FileName, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        public Account FindAccount(string email)
        {
            return this.accounts.FirstOrDefault(a => string.Equals(a.email, email, StringComparison.OrdinalIgnoreCase));
        }

        public Site FindSite(int siteId)
        {
            return this.sites.FirstOrDefault(s => s.site_id == siteId);
        }

        public Device FindDevice(string uid)
        {
            return this.devices.FirstOrDefault(d => d.device_uid == uid);
        }

        public List<Blob> BlobsOf(string email)
        {
            List<Blob> blobs;
            if (!this.userdata.TryGetValue(email, out blobs))
            {
                blobs = new List<Blob>();
                this.userdata[email] = blobs;
            }
            return blobs;
        }

        /// <summary>
        /// The channel named by a channel id ("uid_number") or by device uid and channel number; null when none.
        /// </summary>
        public Channel FindChannel(string channelId, string deviceUid, string channelNumber, out Device device)
        {
            foreach (Device d in this.devices)
            {
                foreach (Channel c in d.channels)
                {
                    if ((channelId != null && ChannelId(d, c) == channelId) ||
                        (channelId == null && d.device_uid == deviceUid && c.channel_number.ToString() == channelNumber))
                    {
                        device = d;
                        return c;
                    }
                }
            }
            device = null;
            return null;
        }

        public static string ChannelId(Device d, Channel c)
        {
            return d.device_uid + "_" + c.channel_number;
        }

        public JObject DeviceRecord(Device d, bool withChannels)
        {
            Site site = this.FindSite(d.site_id);
            var record = new JObject
            {
                ["device_uid"] = d.device_uid,
                ["device_id"] = d.device_id,
                ["device_name"] = d.device_name,
                ["device_description"] = d.device_description,
                ["device_model"] = d.device_model,
                ["site_id"] = site == null ? "" : site.site_id.ToString(),
                ["installation_name"] = site?.name ?? "",
                ["status"] = d.status
            };
            if (withChannels)
            {
                record["channels"] = new JArray(d.channels.Select(c =>
                {
                    JObject channel = JObject.FromObject(c);
                    channel["device_uid"] = d.device_uid;
                    channel["channel_id"] = ChannelId(d, c);
                    return channel;
                }));
            }
            return record;
        }

        public static JObject SiteRecord(Site s)
        {
            return new JObject
            {
                ["site_id"] = s.site_id.ToString(),
                ["name"] = s.name,
                ["description"] = s.description,
                ["ipercom_uid"] = s.ipercom_uid ?? "",
                ["system_id"] = s.system_id ?? "",
                ["tsupd"] = s.tsupd
            };
        }
    }
}
