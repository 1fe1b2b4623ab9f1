/*
 * Provides the shared loading step for extractors whose configuration is an XML file: the text is
 * read, given an XML declaration if it has none, loaded into xmlData, and the apartment list is
 * reset. Subclasses supply isValidInput and their own parsing. Loading from a string, setting
 * apartments and saving are not handled at this level.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace ApartmentsExtractor.Extraction
{
    //abstract class for xml data extractor
    public abstract class XMLDataExtractor : DataExtractor
    {
        //xml data container
        protected XmlDocument xmlData;

        public abstract override bool isValidInput();

        public override void loadConfigurationFile(string fileName)
        {
            string rawXml = File.ReadAllText(fileName);
            this.xmlData = new XmlDocument();

            byte[] bytes = Encoding.UTF8.GetBytes(rawXml);
            rawXml = Encoding.UTF8.GetString(bytes);
            // Text that does not start exactly with "<?xml" gets a UTF-8 declaration on its own
            // line in front, so text that starts with whitespace is also prefixed.
            if (!rawXml.StartsWith("<?xml"))
                rawXml = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n" + rawXml;
            // LoadXml throws on malformed XML; the exception is not caught here, so mApartmentData
            // is not reset when loading fails.
            this.xmlData.LoadXml(rawXml);

            this.mApartmentData = new ApartmentData();
        }

        /// <summary>
        /// override base method
        /// </summary>
        /// <param name="newApts"></param>
        /// <returns></returns>
        public override bool SetApartments(ApartmentData newApts)
        {
            // Always returns false, so no apartment change is written back through this class.
            return false;
        }
        /// <summary>
        /// override base method
        /// </summary>
        /// <returns></returns>
        public override string saveConfigurationString()
        {
            // Always returns an empty string, so this class produces no saved configuration text.
            return "";
        }

        public override bool loadConfigurationString(string data)
        {
            // Always returns false and leaves xmlData unchanged, so an XML configuration can only
            // be loaded from a file.
            return false;
        }


        /// <summary>
        /// class constructor
        /// </summary>
        /// <param name="defaultAptName"></param>
        public XMLDataExtractor(string defaultAptName) : base(defaultAptName) { }


    }

}
