using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FendaTia.JSONElements
{
    public partial class JSONSite : JSONElement
    {
        /// <summary>
        /// Numeric text given by the cloud; "" for a site not yet added.
        /// </summary>
        public string site_id { get; set; } = "";
        public string name { get; set; }
        public string description { get; set; }
        /// <summary>
        /// "" or null: a classic site; "0": a site with nothing to fetch.
        /// </summary>
        public string ipercom_uid { get; set; }
        public string system_id { get; set; }
        public DateTime tsupd { get; set; }

        /// <summary>
        /// Stairs of a classic site; they live in the site's blob, not in the cloud record.
        /// </summary>
        [JsonIgnore]
        public List<JSONStair> stairs { get; } = new List<JSONStair>();

        [JsonIgnore]
        public List<JSONDevice> devices { get; set; } = new List<JSONDevice>();

        public void addStair(JSONStair stair)
        {
            int siteId;
            if (int.TryParse(this.site_id, out siteId))
                stair.siteId = siteId;
            stair.parentSite = this;
            this.stairs.Add(stair);
        }

        public static JSONSite CopyFrom(JSONSite src)
        {
            return (JSONSite)src.MemberwiseClone();
        }
    }
}
