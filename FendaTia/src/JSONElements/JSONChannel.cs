using System.Collections.Generic;
using System.Linq;

namespace FendaTia.JSONElements
{
    /// <summary>
    /// One apartment channel of a device.
    /// </summary>
    public class JSONChannel : JSONElement
    {
        public JSONChannel(int channel_number, string channel_name, string channel_description, string is_avatar, string channel_hybrid)
        {
            this.channel_number = channel_number;
            this.channel_name = channel_name;
            this.channel_description = channel_description;
            this.is_avatar = is_avatar;
            this.channel_hybrid = channel_hybrid;
        }

        public int channel_number { get; set; }
        public string channel_name { get; set; }
        public string channel_description { get; set; }
        public int channel_type { get; set; }
        /// <summary>
        /// "1" for an avatar (app only) apartment, else "0".
        /// </summary>
        public string is_avatar { get; set; }
        public string channel_hybrid { get; set; }
        public string sharing_token { get; set; }
        /// <summary>
        /// The device the channel belongs to; with channel_number it names the channel in the
        /// cloud calls.
        /// </summary>
        public string device_uid { get; set; }
        /// <summary>
        /// Key of the channel's custom name; "" when it has none.
        /// </summary>
        public string topology { get; set; } = "";
        public List<JSONUser> users { get; set; }

        public JSONUser getMasterUser()
        {
            return this.users?.FirstOrDefault(u => u.Owner);
        }

        public int getNumberOfUsersNotToBeDeleted()
        {
            return this.users == null ? 0 : this.users.Count(u => !u.TobeDeleted);
        }
    }
}
