/*
 * Maps a user element's attributes to and from a JSON user object, one attribute for each field.
 */
using System.Xml;
using FendaTia.JSONElements;

namespace FendaTia.XMLElements
{
    public class XmlUser : XmlIpvElement
    {
        /// <summary>
        /// Internal, so only code in this assembly can create the element.
        /// </summary>
        internal XmlUser(string prefix, string localname, string nsURI, XmlDocument doc) : base(prefix, localname, nsURI, doc)
        {
        }

        /// <summary>
        /// enabled and sharing_permissions go through int.Parse, which throws FormatException when
        /// either attribute is missing, since GetAttribute then returns an empty string.
        /// </summary>
        public override JSONElement toJSONElement()
        {
            return new JSONUser
            {
                userId = this.GetAttribute(XmlGlobals.ATTR_USER_USERID),
                email = this.GetAttribute(XmlGlobals.ATTR_USER_EMAIL),
                enabled = int.Parse(this.GetAttribute(XmlGlobals.ATTR_USER_ENABLED)),
                relation_name = this.GetAttribute(XmlGlobals.ATTR_USER_RELATION_NAME),
                relation_type = this.GetAttribute(XmlGlobals.ATTR_USER_RELATION_TYPE),
                sharing_permissions = int.Parse(this.GetAttribute(XmlGlobals.ATTR_USER_SHARING_PERMS)),
                surname = this.GetAttribute(XmlGlobals.ATTR_USER_SURNAME),
                name = this.GetAttribute(XmlGlobals.ATTR_USER_NAME)
            };
        }

        /// <summary>
        /// The cast throws InvalidCastException for any element that is not a JSONUser. The two
        /// numbers are written with ToString, so toJSONElement can parse them back.
        /// </summary>
        public override void fromJSONElement(JSONElement element)
        {
            var jsonUser = (JSONUser)element;

            this.SetAttribute(XmlGlobals.ATTR_USER_USERID, jsonUser.userId);
            this.SetAttribute(XmlGlobals.ATTR_USER_EMAIL, jsonUser.email);
            this.SetAttribute(XmlGlobals.ATTR_USER_ENABLED, jsonUser.enabled.ToString());
            this.SetAttribute(XmlGlobals.ATTR_USER_RELATION_NAME, jsonUser.relation_name);
            this.SetAttribute(XmlGlobals.ATTR_USER_RELATION_TYPE, jsonUser.relation_type);
            this.SetAttribute(XmlGlobals.ATTR_USER_SHARING_PERMS, jsonUser.sharing_permissions.ToString());
            this.SetAttribute(XmlGlobals.ATTR_USER_SURNAME, jsonUser.surname);
            this.SetAttribute(XmlGlobals.ATTR_USER_NAME, jsonUser.name);
        }
    }
}
