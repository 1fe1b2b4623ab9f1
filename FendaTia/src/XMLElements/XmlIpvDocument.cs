/*
 * Builds the building-structure document: the constructor creates the root, and every element the
 * document makes, directly or through XmlDocument's own loading, importing and cloning, passes
 * through the CreateElement override. Code elsewhere can therefore cast nodes to the typed element
 * classes.
 */
using System.Xml;

namespace FendaTia.XMLElements
{
    /// <summary>
    /// A document of sites. Its elements are created by name as XmlSite, XmlStair, XmlDevice,
    /// XmlChannel, XmlUser or else XmlIpvElement, also when loading, importing or cloning.
    /// </summary>
    public class XmlIpvDocument : XmlDocument
    {
        private const string ROOT = "buildingStructure";

        public XmlIpvDocument()
        {
            this.AppendChild(this.CreateElement(ROOT));
        }

        public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
        {
            // Only the local name decides the type, so the prefix and namespace play no part. For
            // example, "apt" or "floor" gives a plain XmlIpvElement.
            switch (localName)
            {
                case XmlGlobals.NODE_SITE:
                    return new XmlSite(prefix, localName, namespaceURI, this);
                case XmlGlobals.NODE_STAIR:
                    return new XmlStair(prefix, localName, namespaceURI, this);
                case XmlGlobals.NODE_DEVICE:
                    return new XmlDevice(prefix, localName, namespaceURI, this);
                case XmlGlobals.NODE_CHANNEL:
                    return new XmlChannel(prefix, localName, namespaceURI, this);
                case XmlGlobals.NODE_USER:
                    return new XmlUser(prefix, localName, namespaceURI, this);
                default:
                    return new XmlIpvElement(prefix, localName, namespaceURI, this);
            }
        }

        public XmlIpvElement ImportNode(XmlIpvElement node, bool deep)
        {
            // The cast holds because the import creates the copy through this document's
            // CreateElement.
            return (XmlIpvElement)base.ImportNode(node, deep);
        }

        public void appendSite(XmlSite site)
        {
            // A new root is created when the document has no element, for example after the root
            // was removed.
            XmlNode root = this.DocumentElement ?? this.AppendChild(this.CreateElement(ROOT));
            root.AppendChild(site);
        }
    }
}
