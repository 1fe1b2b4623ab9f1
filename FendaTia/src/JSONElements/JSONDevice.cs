using System.Collections.Generic;
using Newtonsoft.Json;

namespace FendaTia.JSONElements
{
    public class JSONDevice : JSONElement
    {
        /// <summary>
        /// Order of the device-status combo box items: the value is the item index.
        /// </summary>
        public enum EDeviceStatus
        {
            StockNotUsed = 0,
            ACTIVE_BUT_NOT_CONFIGURED = 1,
            RECEIVING_CONFIGURATIONS = 2,
            ONLINE = 3
        }

        [JsonProperty("status")]
        private EDeviceStatus mStatus;

        public string device_uid { get; set; }
        public string device_id { get; set; }
        public string device_name { get; set; }
        public string device_description { get; set; }
        public string device_model { get; set; }
        public string site_id { get; set; }
        public string installation_name { get; set; }

        /// <summary>
        /// Null while the cloud has told nothing about the device. Replaced, not appended to, when
        /// a reply is populated into an existing device.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<JSONChannel> channels { get; set; }

        [JsonIgnore]
        public JSONSite parentSite { get; set; }
        [JsonIgnore]
        public JSONStair parentStair { get; set; }

        public EDeviceStatus getStatus()
        {
            return this.mStatus;
        }

        public void setStatus(EDeviceStatus s)
        {
            this.mStatus = s;
        }

        public bool hasChannels()
        {
            return this.channels != null && this.channels.Count > 0;
        }

        /// <summary>
        /// The device works but the cloud holds no configuration for it.
        /// </summary>
        public bool isAnomalous()
        {
            return this.mStatus == EDeviceStatus.ACTIVE_BUT_NOT_CONFIGURED;
        }

        public static JSONDevice build1083Device(string uid, string name, string description)
        {
            return new JSONDevice
            {
                device_uid = uid,
                device_name = name,
                device_description = description,
                device_model = "1083/83"
            };
        }
    }
}
