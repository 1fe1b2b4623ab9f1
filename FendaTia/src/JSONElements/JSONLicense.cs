using System;

namespace FendaTia.JSONElements
{
    /// <summary>
    /// The licence bound to an apartment.
    /// </summary>
    public class JSONLicense
    {
        public string LIC_STATUS { get; set; }
        public string LIC_ASSIGNMENT_DATE { get; set; }
        public string LIC_TYPE_NAME { get; set; }
        /// <summary>
        /// "" for a licence that does not expire.
        /// </summary>
        public string LIC_EXPIRATION_DATE { get; set; }

        public string getExpirationDateForDisplay()
        {
            DateTime expiration;
            if (string.IsNullOrEmpty(this.LIC_EXPIRATION_DATE))
                return "---";
            return DateTime.TryParse(this.LIC_EXPIRATION_DATE, out expiration) ? expiration.ToShortDateString() : this.LIC_EXPIRATION_DATE;
        }
    }

    /// <summary>
    /// A licence of the pool and the apartment it is (to be) bound to.
    /// </summary>
    public class JSONLicenseInfo
    {
        public string LIC_NUMBER { get; set; }
        public string LIC_TYPE { get; set; }
        public string device_uid { get; set; }
        public int channel_number { get; set; }
    }
}
