/*
 * Reads and rewrites a JSON configuration whose root holds a "ui" array of objects with "label"
 * and "address" fields. isValidInput checks that shape, parseConfigurationData turns each item
 * into an apartment record, SetApartments writes edited names back into the same JSON tree, and
 * saveConfigurationString serialises that tree. All methods work on the JSONData kept by the base
 * class, so the input must be loaded and validated before parsing or saving.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApartmentsExtractor.Extraction
{
    public class AlphaJSONDataExtractor : JSONDataExtractor
    {
        public override ApartmentData parseConfigurationData(int minApt = 0, int maxApt = 127)
        {
            // The cast yields null when "ui" is absent or not an array, and Count then throws;
            // isValidInput is what rules this out beforehand.
            JArray ui = JSONData["ui"] as JArray;
            Program.log("Found UI items: " + ui.Count);
            //rewrite the ApartmentData list with only valid255 apartments
            foreach (JObject o in ui)
            {
                // A missing field stays empty; if a property repeats, the last one wins.
                string label = "", address = "";
                foreach (JProperty property in o.Properties())
                {
                    string name = property.Name;
                    if (name == "label")
                    {
                        label = property.Value.ToString();
                    }
                    if (name == "address")
                    {
                        address = property.Value.ToString();
                    }
                }
                ExtendedApartmentRecord tmpRec;
                try
                {
                    // Records whose label or address the constructor rejects are logged and
                    // skipped, so one bad item does not end the whole parse.
                    tmpRec = new ExtendedApartmentRecord(label, address, "", "", 0);
                }
                catch (Exception e)
                {
                    Program.log("Skipping UI item with address '" + address + "': " + e.Message);
                    continue;
                }

                //only add valid255 apartments within the specified range
                if (tmpRec.aptNumber >= minApt && tmpRec.aptNumber <= maxApt && tmpRec.physicalAddress != "65535")
                    mApartmentData.addApartment(tmpRec);

            }

            // Records are appended to mApartmentData, which this method does not clear first.
            return mApartmentData;
        }


        public override bool isValidInput()
        {
            bool fileIsValid = false;

            try
            {
                JObject jOb = JSONData as JObject;
                // The result starts true only for a root object holding a "ui" array. Every other
                // top-level property must also have an array value, and any exception, such as one
                // from a non-object root, yields false.
                fileIsValid = jOb != null && jOb["ui"] is JArray;
                //go to "ui" tag.  Should be an array
                foreach (JProperty property in jOb.Properties())
                {
                    if (property.First.Type != JTokenType.Array)
                    {
                        Program.log("bad token: " + jOb["ui"].Type);
                        fileIsValid = false;
                        break;
                    }
                }
            }
            catch
            {
                fileIsValid = false; //if we can't parse this file, it's not valid   
            }

            return fileIsValid;
        }
  
        /// <summary>
        /// Writes each record's name back into the "ui" item whose address is the record's
        /// physical address; items with no record are left as they are.
        /// </summary>
        public override bool SetApartments(ApartmentData newApts)
        {
            JArray ui = JSONData["ui"] as JArray;
            foreach (ApartmentRecord apt in newApts.Apartments)
            {
                // Extended records supply their first display line as the label, and plain records
                // supply their name.
                string name = (apt is ExtendedApartmentRecord ext) ? ext.line1 : apt.aptName;
                foreach (JObject o in ui)
                {
                    // Every item with a matching address is relabelled; if several records share
                    // an address, the last one in the list decides.
                    if (o["address"] != null && o["address"].ToString() == apt.physicalAddress)
                        o["label"] = name;
                }
            }
            return true;
        }

        public override string saveConfigurationString()
        {
            // Writes compact JSON with no indentation.
            return ((JObject)JSONData).ToString(Formatting.None);
        }

        public AlphaJSONDataExtractor(string defaultAptName = "APT") : base(defaultAptName) { }
   }
}
