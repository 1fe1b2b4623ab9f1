/*
 * Keeps, for each site, a map from topologic keys to custom channel names. All sites share one
 * manager instance, which CreateOrReset replaces. Each site's map is built by parsing an XML
 * string of custom_channel_name elements, can be read and updated by key, and can be written back
 * as XML in the same shape. The manager also parses a family version string that decides
 * SiteSupportsCustomizations. CreateOrReset must run before getInstance returns anything but null,
 * and AddCustomization must run for a site before its names can be read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace CallMeManager
{
    public class CMMCustomDataManager
    {
        /// <summary>
        /// Null until CreateOrReset runs; each later call replaces it, dropping every site map
        /// added so far.
        /// </summary>
        private static CMMCustomDataManager mInstance = null;
        /// <summary>
        /// Keyed by site id; AddCustomization for a site already present replaces its whole map
        /// rather than merging.
        /// </summary>
        private Dictionary<string, CMMCustomData> mGlobalCustomizationDB = new Dictionary<string, CMMCustomData>();
        /// <summary>
        /// Null when the constructor got null, empty or unparsable text.
        /// </summary>
        private readonly Version mIpercomFamily;

        /// <summary>
        /// True when no version is known or it sorts below 3.4.0. For example "3.3.9" gives true,
        /// and "3.4.0" and "4.0" give false. "3.4" gives true, because its unset build part
        /// compares lower than 0.
        /// </summary>
        public bool SiteSupportsCustomizations => mIpercomFamily == null || mIpercomFamily.CompareTo(new Version(3, 4, 0)) < 0;

        public static void CreateOrReset(string ipercomFamily)
        {
            mInstance = new CMMCustomDataManager(ipercomFamily);
        }

        public static CMMCustomDataManager getInstance()
        {
            return mInstance;
        }

        /// <summary>
        /// Version.Parse throws on malformed text, and the catch turns that into null, so bad input
        /// is handled the same as no version.
        /// </summary>
        private CMMCustomDataManager(string ipercomFamily)
        {
            if(ipercomFamily == null || ipercomFamily == "")
            {
                mIpercomFamily = null;
                return;
            }
            try
            {
                mIpercomFamily = Version.Parse(ipercomFamily);
            }catch(Exception)
            {
                mIpercomFamily = null;
            }
        }

        public void AddCustomization(string siteId, string xmlData)
        {
            // fromXML catches its own parse errors, so malformed XML still stores a map, empty or
            // holding the entries read before the error.
            mGlobalCustomizationDB[siteId] = CMMCustomData.fromXML(xmlData);
        }

        public string getCustomNameForTopologic(string siteId, string topo)
        {
            // An unknown siteId makes the dictionary indexer throw KeyNotFoundException, and
            // nothing here catches it, unlike the setter and getXML.
            return mGlobalCustomizationDB[siteId].getCustomNameForTopologic(topo);
        }

        public void setCustomNameForTopologic(string siteId, string topo, string name)
        {
            try
            {
                // For an unknown siteId the indexer throws and the catch swallows it, so the call
                // does nothing and no site entry is created.
                mGlobalCustomizationDB[siteId].setCustomNameForTopologic(topo, name);
            }
            catch (Exception)
            {

            }
        }

        public string getXML(string siteId)
        {
            // Stays empty when the site is unknown, so callers get "" rather than an exception.
            string xmlData = "";
            try
            {
                xmlData = mGlobalCustomizationDB[siteId].toXML();
            }catch(Exception)
            {
            }
            return xmlData;
        }

        
    }

    /// <summary>
    /// One site's topologic-to-name map, with conversion to and from the custom_channel_name XML
    /// form.
    /// </summary>
    public class CMMCustomData
    {
        private Dictionary<string, string> mCustomizationDB = new Dictionary<string, string>();

        public string getCustomNameForTopologic(string topo)
        {
            string customName = string.Empty;
            // TryGetValue sets customName to null on a miss, so it is reset to get "" for unknown
            // keys.
            if(!mCustomizationDB.TryGetValue(topo, out customName))
            {
                customName = string.Empty;
            }
            return customName;
        }

        public void setCustomNameForTopologic(string topo, string name)
        {
            mCustomizationDB[topo] = name;
        }

        public static CMMCustomData fromXML(string xmlString)
        {
            CMMCustomData data = new CMMCustomData();
            // An empty string skips parsing. A null string enters the try, where StringReader
            // throws and the catch returns an empty map.
            if (xmlString != string.Empty)
            {
                try
                {
                    using (StringReader xmlReader = new StringReader(xmlString))
                    {
                        using (XmlReader reader = XmlReader.Create(xmlReader))
                        {
                            while (reader.Read())
                            {
                                // Any start element named custom_channel_name counts, at any
                                // depth, and other elements are passed over.
                                if (reader.IsStartElement())
                                {
                                    if (reader.Name == "custom_channel_name")
                                    {
                                        string topo = reader["topologic"];
                                        string name = reader["name"];
                                        // Add throws on a duplicate topologic or a missing
                                        // topologic attribute (null key). The catch then ends
                                        // parsing, so earlier entries stay and later ones are
                                        // lost.
                                        data.mCustomizationDB.Add(topo, name);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return data;
        }

        public string toXML()
        {
            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            xmlSettings.Indent = true;
            xmlSettings.Encoding = Encoding.UTF8;
            StringBuilder xmlBuilder = new StringBuilder();
            using (StringWriter xmlWriter = new StringWriter(xmlBuilder))
            {
                using (XmlWriter writer = XmlWriter.Create(xmlWriter, xmlSettings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("customizations");

                    // One element per entry, in dictionary enumeration order, with the same
                    // attribute names fromXML reads.
                    foreach (var item in mCustomizationDB)
                    {
                        writer.WriteStartElement("custom_channel_name");
                        writer.WriteAttributeString("topologic", item.Key);
                        writer.WriteAttributeString("name", item.Value);
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            // Read after both using blocks dispose the writers, which flushes every pending end
            // tag into the builder.
            return xmlBuilder.ToString();
        }
    }
}
