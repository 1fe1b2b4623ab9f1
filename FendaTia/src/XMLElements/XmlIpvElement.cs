using System;
using System.Xml;
using FendaTia.JSONElements;
using UrmetAvatarApartments;

namespace FendaTia.XMLElements
{
    /// <summary>
    /// An element of a site document; apartments, blocks, floors and the root are plain
    /// XmlIpvElements.
    /// </summary>
    public class XmlIpvElement : XmlElement
    {
        private const string AVATAR_CHANNELS = "descendant-or-self::" + XmlGlobals.NODE_CHANNEL + "[@" + XmlGlobals.ATTR_CHAN_IS_AVATAR + "='1']";

        protected internal XmlIpvElement(string prefix, string localname, string nsURI, XmlDocument doc) : base(prefix, localname, nsURI, doc)
        {
        }

        public static XmlIpvElement createNew(XmlIpvDocument doc, string nodeName)
        {
            return (XmlIpvElement)doc.CreateElement(nodeName);
        }

        /// <summary>
        /// The paired JSON record, or null for an element that has none.
        /// </summary>
        public virtual JSONElement toJSONElement()
        {
            return this.toJSONElementCore();
        }

        /// <summary>
        /// What toJSONElement returns, for the elements whose own toJSONElement is typed.
        /// </summary>
        protected virtual JSONElement toJSONElementCore()
        {
            return null;
        }

        public virtual void fromJSONElement(JSONElement element)
        {
        }

        /// <summary>
        /// The name attribute; "" when missing.
        /// </summary>
        public string ElementName
        {
            get { return this.GetAttribute(XmlGlobals.ATTR_NAME); }
        }

        /// <summary>
        /// The system of the site holding this element; VALUE_IPERCOM when the site does not say.
        /// </summary>
        public string System
        {
            get
            {
                string system = this.getParentSite()?.GetAttribute(XmlGlobals.ATTR_SYSTEM);
                return string.IsNullOrEmpty(system) ? XmlGlobals.VALUE_IPERCOM : system;
            }
        }

        public bool isRemoved()
        {
            return this.GetAttribute(XmlGlobals.ATTR_REMOVED) == "1";
        }

        public bool hasChannels()
        {
            return this.SelectSingleNode("descendant::" + XmlGlobals.NODE_CHANNEL) != null;
        }

        public bool hasAvatarApartments()
        {
            return this.SelectSingleNode(AVATAR_CHANNELS) != null;
        }

        /// <summary>
        /// AvatarApartmentRule.MIXED when an avatar channel at or below this element shares its
        /// apartment with another channel that is not an avatar or with a device; else IDLE.
        /// </summary>
        public int hasProblematicAvatarApartments()
        {
            foreach (XmlNode channel in this.SelectNodes(AVATAR_CHANNELS))
            {
                XmlNode apt = channel.ParentNode;
                if (apt.isA(XmlGlobals.NODE_APT) &&
                    apt.SelectSingleNode(XmlGlobals.NODE_DEVICE + "|" + XmlGlobals.NODE_CHANNEL + "[not(@" + XmlGlobals.ATTR_CHAN_IS_AVATAR + "='1')]") != null)
                {
                    return AvatarApartmentRule.MIXED;
                }
            }
            return AvatarApartmentRule.IDLE;
        }

        /// <summary>
        /// True when there are avatar apartments at or below this element and the site's family
        /// is known and is neither F2 nor F3.
        /// </summary>
        public bool hasSemiProblematicAvatarApartments()
        {
            Version family;
            if (!this.hasAvatarApartments() || !Version.TryParse(this.getParentSite()?.GetAttribute(XmlGlobals.ATTR_IPERCOM_FAMILY), out family))
                return false;
            return family.Major != 2 && family.Major != 3;
        }

        /// <summary>
        /// The device serving this element: itself if it is a device, else the first device child
        /// of the nearest element, from this one upwards, that has one.
        /// </summary>
        public XmlDevice getXmlDevice()
        {
            for (XmlNode node = this; node is XmlElement; node = node.ParentNode)
            {
                XmlDevice device = node as XmlDevice ?? node.SelectSingleNode(XmlGlobals.NODE_DEVICE) as XmlDevice;
                if (device != null)
                    return device;
            }
            return null;
        }

        public XmlSite getParentSite()
        {
            return this.SelectSingleNode("ancestor-or-self::" + XmlGlobals.NODE_SITE) as XmlSite;
        }

        /// <summary>
        /// Sets the attribute unless the value is null.
        /// </summary>
        protected void setAttributeIfAny(string name, string value)
        {
            if (value != null)
                this.SetAttribute(name, value);
        }
    }

    public static class XmlNodeExtensions
    {
        /// <summary>
        /// True when the node is named nodeName (an XmlGlobals.NODE_... value).
        /// </summary>
        public static bool isA(this XmlNode node, string nodeName)
        {
            return node.Name == nodeName;
        }
    }
}
