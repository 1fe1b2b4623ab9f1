using System.Collections.Generic;
using Newtonsoft.Json;

namespace FendaTia.JSONElements
{
    /// <summary>
    /// A stair of a classic site, kept in the site's blob as
    /// {"device_ids":["..."],"siteId":n,"name":"...","description":"..."}.
    /// </summary>
    public class JSONStair : JSONElement
    {
        private readonly List<JSONDevice> mDevices = new List<JSONDevice>();

        public JSONStair(string name)
        {
            this.name = name;
        }

        public List<string> device_ids { get; } = new List<string>();
        public int siteId { get; set; }
        public string name { get; set; }
        public string description { get; set; }

        [JsonIgnore]
        public JSONSite parentSite { get; set; }

        public bool hasDeviceConnected()
        {
            return this.device_ids.Count > 0;
        }

        /// <summary>
        /// The stair's devices resolved from device_ids; the list itself, not a copy.
        /// </summary>
        public List<JSONDevice> getDevices()
        {
            return this.mDevices;
        }

        public void addDevice(JSONDevice dev)
        {
            this.mDevices.Add(dev);
            this.device_ids.Add(dev.device_id);
        }

        public bool RemoveDevice(JSONDevice dev)
        {
            bool removed = this.mDevices.Remove(dev);
            return this.device_ids.Remove(dev.device_id) || removed;
        }
    }
}
