using System.Collections.Generic;
using Newtonsoft.Json;
using FendaTia.BelbedexHttp;

namespace FendaTia.JSONElements
{
    public partial class JSONSite
    {
        /// <summary>
        /// Reads the stairs of a classic site from its blob (a JSON array of stairs) and links each
        /// stair to the devices of this.devices listed in its device_ids. False when the blob is
        /// missing or is not such an array; the stairs are then left as they were.
        /// </summary>
        public bool loadStairsFromCloud()
        {
            string blob = BelbedexCloudBlob.getBlobAsStringAsync(BelbedexCloudBlob.getBlobKeyFor(this)).GetAwaiter().GetResult();
            List<JSONStair> loaded;
            try
            {
                loaded = blob == null ? null : JsonConvert.DeserializeObject<List<JSONStair>>(blob);
            }
            catch (JsonException)
            {
                loaded = null;
            }
            if (loaded == null)
                return false;

            this.stairs.Clear();
            foreach (JSONStair stair in loaded)
            {
                this.addStair(stair);
                foreach (string deviceId in stair.device_ids)
                {
                    JSONDevice device = this.devices?.Find(d => d.device_id == deviceId);
                    if (device != null)
                    {
                        device.parentSite = this;
                        device.parentStair = stair;
                        stair.getDevices().Add(device);
                    }
                }
            }
            return true;
        }
    }
}
