/*
 * Maps a stair element to and from JSONStair: createNew gets it from the document's own element
 * factory, toJSONElement reads name and description, and fromJSONElement writes them back through
 * setAttributeIfAny.
 */
using System.Xml;
using FendaTia.JSONElements;

namespace FendaTia.XMLElements
{
    public class XmlStair : XmlIpvElement
    {
        internal XmlStair(string prefix, string localname, string nsURI, XmlDocument doc) : base(prefix, localname, nsURI, doc)
        {
        }

        public static XmlStair createNew(XmlIpvDocument doc)
        {
            return (XmlStair)doc.CreateElement(XmlGlobals.NODE_STAIR);
        }

        public override JSONElement toJSONElement()
        {
            // The name goes through the JSONStair constructor and description is set after it; a
            // missing attribute reads as an empty string, not null.
            return new JSONStair(this.GetAttribute(XmlGlobals.ATTR_NAME))
            {
                description = this.GetAttribute(XmlGlobals.ATTR_DESCRIPTION)
            };
        }

        public override void fromJSONElement(JSONElement element)
        {
            var jsonStair = (JSONStair)element;

            this.setAttributeIfAny(XmlGlobals.ATTR_NAME, jsonStair.name);
            this.setAttributeIfAny(XmlGlobals.ATTR_DESCRIPTION, jsonStair.description);
        }
    }
}
