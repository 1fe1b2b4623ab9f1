using System.Linq;
using System.Xml;
using FendaTia.JSONElements;

namespace FendaTia.XMLElements
{
    public class XmlChannel : XmlIpvElement
    {
        // The device of the cloud record read by fromJSONElement, for a channel not yet under its device.
        private string mDeviceUid;

        internal XmlChannel(string prefix, string localname, string nsURI, XmlDocument doc) : base(prefix, localname, nsURI, doc)
        {
        }

        public static XmlChannel createNew(XmlIpvDocument doc)
        {
            return (XmlChannel)doc.CreateElement(XmlGlobals.NODE_CHANNEL);
        }

        /// <summary>
        /// The channel; its name is the name attribute (channel_name when there is none), and its
        /// users are the user children (null when it has none); device_uid is that of the device
        /// serving it, else that of the cloud record it was read from.
        /// </summary>
        public new JSONChannel toJSONElement()
        {
            int number, type;
            int.TryParse(this.GetAttribute(XmlGlobals.ATTR_CHAN_NUMBER), out number);
            int.TryParse(this.GetAttribute(XmlGlobals.ATTR_CHAN_TYPE), out type);
            string isAvatar = this.GetAttribute(XmlGlobals.ATTR_CHAN_IS_AVATAR);
            string hybrid = this.GetAttribute(XmlGlobals.ATTR_CHAN_HYBRID);

            var jsonChannel = new JSONChannel(number,
                this.HasAttribute(XmlGlobals.ATTR_NAME) ? this.GetAttribute(XmlGlobals.ATTR_NAME) : this.GetAttribute(XmlGlobals.ATTR_CHAN_NAME),
                this.GetAttribute(XmlGlobals.ATTR_DESCRIPTION),
                isAvatar == "" ? "0" : isAvatar,
                hybrid == "" ? "0" : hybrid)
            {
                channel_type = type,
                topology = this.GetAttribute(XmlGlobals.ATTR_TOPOLOGY),
                device_uid = this.getXmlDevice()?.GetUID() ?? this.mDeviceUid
            };
            var users = this.SelectNodes(XmlGlobals.NODE_USER).Cast<XmlUser>().Select(user => (JSONUser)user.toJSONElement()).ToList();
            if (users.Count > 0)
                jsonChannel.users = users;
            return jsonChannel;
        }

        protected override JSONElement toJSONElementCore()
        {
            return this.toJSONElement();
        }

        /// <summary>
        /// Writes the channel fields, its name under both name and channel_name; users, when the
        /// channel has a list, replace the user children.
        /// </summary>
        public override void fromJSONElement(JSONElement element)
        {
            var jsonChannel = (JSONChannel)element;

            this.mDeviceUid = jsonChannel.device_uid;
            this.SetAttribute(XmlGlobals.ATTR_CHAN_NUMBER, jsonChannel.channel_number.ToString());
            this.setAttributeIfAny(XmlGlobals.ATTR_NAME, jsonChannel.channel_name);
            this.setAttributeIfAny(XmlGlobals.ATTR_CHAN_NAME, jsonChannel.channel_name);
            this.setAttributeIfAny(XmlGlobals.ATTR_DESCRIPTION, jsonChannel.channel_description);
            this.SetAttribute(XmlGlobals.ATTR_CHAN_TYPE, jsonChannel.channel_type.ToString());
            this.setAttributeIfAny(XmlGlobals.ATTR_CHAN_IS_AVATAR, jsonChannel.is_avatar);
            this.setAttributeIfAny(XmlGlobals.ATTR_CHAN_HYBRID, jsonChannel.channel_hybrid);
            this.setAttributeIfAny(XmlGlobals.ATTR_TOPOLOGY, jsonChannel.topology);

            if (jsonChannel.users != null)
            {
                foreach (XmlNode user in this.SelectNodes(XmlGlobals.NODE_USER).Cast<XmlNode>().ToList())
                    this.RemoveChild(user);
                foreach (JSONUser jsonUser in jsonChannel.users)
                {
                    var user = (XmlUser)this.OwnerDocument.CreateElement(XmlGlobals.NODE_USER);
                    user.fromJSONElement(jsonUser);
                    this.AppendChild(user);
                }
            }
        }
    }
}
