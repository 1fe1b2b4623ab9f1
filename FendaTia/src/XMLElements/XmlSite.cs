using System.Xml;
using FendaTia.JSONElements;

namespace FendaTia.XMLElements
{
    public class XmlSite : XmlIpvElement
    {
        private const string ATTR_KXML_SYNC = "kxml_sync";

        internal XmlSite(string prefix, string localname, string nsURI, XmlDocument doc) : base(prefix, localname, nsURI, doc)
        {
        }

        /// <summary>
        /// A new site of doc, not yet appended.
        /// </summary>
        public static XmlSite createNew(XmlIpvDocument doc)
        {
            return (XmlSite)doc.CreateElement(XmlGlobals.NODE_SITE);
        }

        /// <summary>
        /// Marks the site as kept in step with its KXML in the cloud.
        /// </summary>
        public void enableKXMLSync()
        {
            this.SetAttribute(ATTR_KXML_SYNC, "1");
        }

        public void disableKXMLSync()
        {
            this.RemoveAttribute(ATTR_KXML_SYNC);
        }

        public bool isKXMLSyncEnabled()
        {
            return this.GetAttribute(ATTR_KXML_SYNC) == "1";
        }

        public override JSONElement toJSONElement()
        {
            return new JSONSite
            {
                site_id = this.GetAttribute(XmlGlobals.ATTR_SITE_ID),
                name = this.GetAttribute(XmlGlobals.ATTR_NAME),
                description = this.GetAttribute(XmlGlobals.ATTR_DESCRIPTION),
                ipercom_uid = this.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID),
                system_id = this.GetAttribute(XmlGlobals.ATTR_SYSTEM_ID)
            };
        }

        /// <summary>
        /// Copies the fields the JSONSite holds; an empty system_id is not written, as it is no
        /// number.
        /// </summary>
        public override void fromJSONElement(JSONElement element)
        {
            var jsonSite = (JSONSite)element;

            this.setAttributeIfAny(XmlGlobals.ATTR_SITE_ID, jsonSite.site_id);
            this.setAttributeIfAny(XmlGlobals.ATTR_NAME, jsonSite.name);
            this.setAttributeIfAny(XmlGlobals.ATTR_DESCRIPTION, jsonSite.description);
            this.setAttributeIfAny(XmlGlobals.ATTR_IPERCOM_UID, jsonSite.ipercom_uid);
            if (!string.IsNullOrEmpty(jsonSite.system_id))
                this.SetAttribute(XmlGlobals.ATTR_SYSTEM_ID, jsonSite.system_id);
        }
    }
}
