using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApartmentsExtractor.Extraction
{
    /// <summary>
    /// Reads apartments from the "ui" array of a JSON export, using each item's label and address.
    /// </summary>
    class AlphaJSONDataExtractor : JSONDataExtractor
    {
        public override ApartmentData parseConfigurationData(int minApt = 0, int maxApt = 127)
        {
            Program.log("Found UI items: " + ui.Count);
            //rewrite the ApartmentData list with only valid255 apartments
            foreach (JObject o in ui)
            {
                ApartmentRecord tmpRec = new ApartmentRecord();
                foreach (JProperty property in o.Properties())
                {
                    // Properties other than label and address are ignored. A duplicate property
                    // overwrites the earlier value.
                    string name = property.Name.ToString();
                    if (name == "label")
                    {
                        tmpRec.aptName = property.Value.ToString();
                    }
                    if (name == "address")
                    {
                        tmpRec.physicalAddress = property.Value.ToString();
                    }
                }

                //only add valid255 apartments within the specified range
                if (tmpRec.aptNumber >= minApt && tmpRec.aptNumber <= maxApt && tmpRec.physicalAddress != "65535")
                    mApartmentData.addApartment(tmpRec);

            }

            return mApartmentData;
        }


        public override bool isValidInput()
        {
            bool fileIsValid = false;

            try
            {
                var ui = JArray.Parse(mString);
                //go to "ui" tag.  Should be an array
                foreach (JProperty property in jOb.Properties())
                {
                    string name = property.Name.ToString();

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
  
        public AlphaJSONDataExtractor(string defaultAptName) : base(defaultAptName) { }
   }
}
