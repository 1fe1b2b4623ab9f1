using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Newtonsoft.Json.Linq;
using FendaTia.JSONElements;

namespace FendaTia.XMLElements
{
    public class XmlDevice : XmlIpvElement
    {
        internal XmlDevice(string prefix, string localname, string nsURI, XmlDocument doc) : base(prefix, localname, nsURI, doc)
        {
        }

        public static XmlDevice createNew(XmlIpvDocument doc)
        {
            return (XmlDevice)doc.CreateElement(XmlGlobals.NODE_DEVICE);
        }

        public string GetUID()
        {
            return this.GetAttribute(XmlGlobals.ATTR_DEVICE_UID);
        }

        public string GetName()
        {
            return this.GetAttribute(XmlGlobals.ATTR_NAME);
        }

        /// <summary>
        /// Whether the device model takes its configuration remotely (the 2Voice gateway 1168/15).
        /// </summary>
        public bool CanBeConfiguredWithCallMeSet()
        {
            return this.GetAttribute(XmlGlobals.ATTR_DEVICE_MODEL) == "1168/15";
        }

        /// <summary>
        /// The body that adds channels to this device in the cloud:
        /// {"device_uid": "...", "channels": [...]}.
        /// </summary>
        public JObject serializeToAddChannels(List<JSONChannel> channels)
        {
            return new JObject
            {
                [XmlGlobals.ATTR_DEVICE_UID] = this.GetUID(),
                ["channels"] = JArray.FromObject(channels)
            };
        }

        /// <summary>
        /// The device with the channels it serves (those of its parent's subtree for which it is
        /// the nearest device; null when it serves none, as for a device the cloud has told nothing
        /// about) and the site_id of its site; no description when it has none, so that registering
        /// the device keeps the one the cloud holds.
        /// </summary>
        public new JSONDevice toJSONElement()
        {
            var jsonDevice = new JSONDevice
            {
                device_uid = this.GetAttribute(XmlGlobals.ATTR_DEVICE_UID),
                device_id = this.GetAttribute(XmlGlobals.ATTR_DEVICE_ID),
                device_name = this.GetAttribute(XmlGlobals.ATTR_NAME),
                device_description = this.HasAttribute(XmlGlobals.ATTR_DESCRIPTION) ? this.GetAttribute(XmlGlobals.ATTR_DESCRIPTION) : null,
                device_model = this.GetAttribute(XmlGlobals.ATTR_DEVICE_MODEL),
                site_id = this.getParentSite()?.GetAttribute(XmlGlobals.ATTR_SITE_ID),
                channels = new List<JSONChannel>()
            };
            if (this.ParentNode != null)
                jsonDevice.channels.AddRange(this.ParentNode.SelectNodes("descendant::" + XmlGlobals.NODE_CHANNEL).Cast<XmlChannel>()
                    .Where(channel => channel.getXmlDevice() == this)
                    .Select(channel => channel.toJSONElement()));
            if (jsonDevice.channels.Count == 0)
                jsonDevice.channels = null;
            return jsonDevice;
        }

        protected override JSONElement toJSONElementCore()
        {
            return this.toJSONElement();
        }

        /// <summary>
        /// Copies the device fields; the channels are not touched.
        /// </summary>
        public override void fromJSONElement(JSONElement element)
        {
            var jsonDevice = (JSONDevice)element;

            this.setAttributeIfAny(XmlGlobals.ATTR_DEVICE_UID, jsonDevice.device_uid);
            this.setAttributeIfAny(XmlGlobals.ATTR_DEVICE_ID, jsonDevice.device_id);
            this.setAttributeIfAny(XmlGlobals.ATTR_NAME, jsonDevice.device_name);
            this.setAttributeIfAny(XmlGlobals.ATTR_DESCRIPTION, jsonDevice.device_description);
            this.setAttributeIfAny(XmlGlobals.ATTR_DEVICE_MODEL, jsonDevice.device_model);
        }
    }
}
