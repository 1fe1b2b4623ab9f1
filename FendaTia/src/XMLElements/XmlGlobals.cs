namespace FendaTia.XMLElements
{
    /// <summary>
    /// Element and attribute names of a site document (KXML).
    /// </summary>
    public static class XmlGlobals
    {
        public const string NODE_SITE = "site";
        public const string NODE_BLOCK = "block";
        public const string NODE_STAIR = "stair";
        public const string NODE_FLOOR = "floor";
        public const string NODE_APT = "apt";
        public const string NODE_CHANNEL = "channel";
        public const string NODE_DEVICE = "device";
        public const string NODE_USER = "user";

        public const string ATTR_NAME = "name";
        public const string ATTR_DESCRIPTION = "description";
        public const string ATTR_ADDRESS = "address";
        public const string ATTR_CODE = "code";
        public const string ATTR_TOPOLOGY = "topology";

        public const string ATTR_SITE_ID = "site_id";
        public const string ATTR_IPERCOM_UID = "ipercom_uid";
        public const string ATTR_SYSTEM = "system";
        public const string ATTR_SYSTEM_ID = "system_id";
        public const string ATTR_ADMIN_PASSWORD = "admin_password";
        public const string ATTR_INSTALLER_PASSWORD = "installer_password";
        /// <summary>
        /// Version of the Ipercom family, e.g. "3.6.0"; its major number is the family (F1, F2, F3).
        /// </summary>
        public const string ATTR_IPERCOM_FAMILY = "family";
        public const string ATTR_UPTK_VERSION = "uptk_version";
        public const string ATTR_SCL_VERSION = "scl_version";
        /// <summary>
        /// Comma-separated names of the installer's configuration blobs.
        /// </summary>
        public const string ATTR_INSTALLER_CONFIG_BLOBS = "installer_config_blobs";

        public const string ATTR_DEVICE_UID = "device_uid";
        public const string ATTR_DEVICE_ID = "device_id";
        public const string ATTR_DEVICE_MODEL = "device_model";

        public const string ATTR_CHAN_NUMBER = "channel_number";
        public const string ATTR_CHAN_NAME = "channel_name";
        /// <summary>
        /// The channel's device type, an EDeviceType value.
        /// </summary>
        public const string ATTR_CHAN_TYPE = "uptk_type";
        public const string ATTR_CHAN_IS_AVATAR = "is_avatar";
        public const string ATTR_CHAN_HYBRID = "channel_hybrid";
        public const string ATTR_CHAN_MAC = "mac";
        public const string ATTR_CHAN_DOORPHONE = "doorphone";
        /// <summary>
        /// The channel name last uploaded to the cloud; missing for a channel never uploaded.
        /// </summary>
        public const string ATTR_CHAN_ADDED_TO_CLOUD = "added_to_cloud";
        /// <summary>
        /// "1" on an element the server reports as removed or wrongly configured.
        /// </summary>
        public const string ATTR_REMOVED = "removed";

        public const string ATTR_USER_USERID = "user_id";
        public const string ATTR_USER_EMAIL = "email";
        public const string ATTR_USER_ENABLED = "enabled";
        public const string ATTR_USER_RELATION_NAME = "relation_name";
        public const string ATTR_USER_RELATION_TYPE = "relation_type";
        public const string ATTR_USER_SHARING_PERMS = "sharing_permissions";
        public const string ATTR_USER_SURNAME = "surname";
        public const string ATTR_USER_NAME = "name";

        public const string VALUE_IPERCOM = "IPERCOM";
        public const string VALUE_2VOICE = "2VOICE";

        /// <summary>
        /// Device type of a channel. Each name of the first set has an alias of equal value in the
        /// second.
        /// </summary>
        public enum EDeviceType
        {
            eUnknown = 0,
            eDevJACTerminal = 1,
            eDevEmbeddedPhone = 2,
            eDevPic250F4 = 3,
            NOT_USED = eUnknown,
            INTERCOM = eDevJACTerminal,
            DOOR_PHONE = eDevEmbeddedPhone,
            MECHANICAL = eDevPic250F4
        }
    }
}
