/*
 * Provides the shared loading step for extractors whose configuration is JSON: the file or string
 * text is parsed into a dynamic JObject held in JSONData, and the apartment list is reset.
 * Subclasses then read JSONData in their own validation and parsing overrides.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime;

namespace ApartmentsExtractor.Extraction
{
    public abstract class JSONDataExtractor : DataExtractor
    {
        protected dynamic JSONData;

        public abstract override bool isValidInput();

        public abstract override bool SetApartments(ApartmentData newApts);

        public abstract override string saveConfigurationString();

        public override void loadConfigurationFile(string fileName)
        {
            var rawJson = File.ReadAllText(fileName);
            byte[] bytes = Encoding.UTF8.GetBytes(rawJson);
            rawJson = Encoding.UTF8.GetString(bytes);
            JSONData = JObject.Parse(rawJson);
            // A new ApartmentData replaces the old one on every load, so records from an earlier
            // file are dropped before a subclass parses this one.
            mApartmentData = new ApartmentData();
        }

        public override bool loadConfigurationString(string jsonTxtData)
        {
            var result = false;
            try
            {
                JSONData = JObject.Parse(jsonTxtData);
                mApartmentData = new ApartmentData();
                result = true;
            }
            catch (Exception e)
            {
                // When parsing fails, JSONData and mApartmentData keep their earlier values and
                // false is returned.
                Program.log("Error loading configuration string: " + e.StackTrace);
            }
            return result;
        }

        public JSONDataExtractor(string defaultAptName) : base(defaultAptName) { }
    }
}
