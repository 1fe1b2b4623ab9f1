/*
 * Reads an XML configuration whose root element carries a device model attribute and lists "user"
 * elements, each of which becomes an apartment record. isValidInput checks the model attribute.
 * parseConfigurationData relies on the xmlData already loaded by the base class and adds in-range
 * users to mApartmentData.
 */
using System;
using System.Xml;

namespace ApartmentsExtractor.Extraction
{
    public class ElektaDataExtractor : XMLDataExtractor
    {
        public override ApartmentData parseConfigurationData(int minApt = 0, int maxApt = 127)
        {
            //be sure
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
                    // Only the last occurrence of each child name counts, and a missing child
                    // leaves an empty string.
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
                        // Users whose record number lies outside minApt..maxApt are dropped.
                        mApartmentData.addApartment(newRecord);
                    }

                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, but records already added stay and are returned.
                Program.log("Error parsing configuration: " + ex.StackTrace); 
            }

            // Records are appended to mApartmentData, which this method does not clear first.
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

                // The root's devicemodel attribute must read exactly "1083/15". A missing root
                // makes this line throw, so the result is false then too.
                if (devicemodel.Attributes["devicemodel"]?.InnerText != "1083/15")
                    fileIsValid = false;

            }
            catch
            {
                fileIsValid = false; //if we can't parse this file, it's not valid   
            }

            return fileIsValid;
        }
      


        //constructor - just a copy of base class constructor
        public ElektaDataExtractor(string defaultAptName) : base(defaultAptName) { }
    }
}
