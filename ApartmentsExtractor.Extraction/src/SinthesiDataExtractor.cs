/*
 * Does the same XML user parsing as the Elekta extractor, but accepts input only when the root's
 * devicemodel attribute is "1083/13". Each "user" element's username, logiccode and physiccode
 * children become one apartment record, kept when its number lies within minApt..maxApt. Parsing
 * relies on xmlData already loaded by the base class.
 */
using System;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApartmentsExtractor.Extraction
{
    public class SinthesiDataExtractor : XMLDataExtractor
    {

        public override ApartmentData parseConfigurationData(int minApt = 0, int maxApt = 127)
        {
            try
            {
                
                Program.log("Found " + xmlData.DocumentElement.GetElementsByTagName("user").Count + " users in Elekta config");

                //process users
                foreach (XmlNode userNode in xmlData.DocumentElement.GetElementsByTagName("user"))
                {
                    //extract username, logiccode and physiccode
                    string username = "";
                    string logicCode = "";
                    string physicCode = "";
                    // Repeated children overwrite earlier ones, and absent ones stay empty.
                    foreach (XmlNode node in userNode.ChildNodes)
                    {
                        if (node.Name == "username")
                        {
                            username = node.InnerText;
                        }
                        else if (node.Name == "logiccode")
                        {
                            logicCode = node.InnerText;
                        }
                        else if (node.Name == "physiccode")
                        {
                            physicCode = node.InnerText;
                        }
                    }


                    //create a user record
                    ApartmentRecord newRecord = new ApartmentRecord(username, physicCode, logicCode);

                    //add to new list only if within range
                    if (newRecord.aptNumber >= minApt && newRecord.aptNumber <= maxApt)
                    {
                        // Records are appended to mApartmentData, which this method does not clear
                        // first.
                        mApartmentData.addApartment(newRecord);
                    }

                }
            }
            catch (Exception ex)
            {
                // On an exception the loop stops, and records added before it are still returned.
                Program.log("Error parsing configuration: " + ex.StackTrace);
            }

            return mApartmentData;
        }

        public override bool isValidInput()
        {
            bool fileIsValid = true;

            try
            {
                var devicemodel = xmlData.DocumentElement;

                if (devicemodel == null)
                    fileIsValid = false; 

                // A missing root throws here and is caught, giving false.
                if (devicemodel.Attributes["devicemodel"]?.InnerText != "1083/13")
                    fileIsValid = false;

            }
            catch
            {
                fileIsValid = false; //if we can't parse this file, it's not valid   
            }

            return fileIsValid;
        }
  
        public SinthesiDataExtractor(string defaultAptName) : base(defaultAptName) { }
   }
}
