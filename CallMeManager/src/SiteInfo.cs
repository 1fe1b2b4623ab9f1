using FendaTia.BelbedexHttp;

namespace CallMeManager
{
    /// <summary>
    /// The site the main window opens. SiteId "0" means a new site of Type is to be created.
    /// </summary>
    public class SiteInfo
    {
        public string SiteId { get; set; }

        public BelbedexCloudShare.eSiteType Type { get; set; }

        public SiteInfo(string siteId, BelbedexCloudShare.eSiteType type)
        {
            SiteId = siteId;
            Type = type;
        }
    }
}
