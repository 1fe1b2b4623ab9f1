using System;
using System.Xml;

namespace ApartmentsExtractor.Extraction
{
    /// <summary>
    /// Builds apartments from each user element's text, using the prefix and suffix given in the
    /// optional first "config" element.
    /// </summary>
    class MikraDataExtractor : XMLDataExtractor
    {
        public override ApartmentData parseConfigurationData(int minApt = 0, int maxApt = 127)
        {
            var configNodes = xmlData.DocumentElement.GetElementsByTagName("config");
            mPrefix = "";
            mSuffix = "";

            try
            {
                // Item(0) is null when there is no config element, so ChildNodes throws and the
                // catch applies the fallback values.
                var nodes = configNodes.Item(0).ChildNodes;
                foreach (XmlNode node in nodes)
                {
                    if (node.Name == "prefix")
                        mPrefix = node.InnerText;
                    if (node.Name == "suffix")
                        mSuffix = node.InnerText;
                }
            }
            //text is in optional "config" tag
            catch
            {
                Console.Error.WriteLine("Using default apartment prefix and suffix");
                mPrefix = "";
                mSuffix = "asd"; //meh, just show something, dont hide real cocal/end vars

            }

            // Records go into a fresh list instead of mApartmentData, so each call returns only
            // the users from this parse.
            ApartmentData apD = new ApartmentData();

            //process users
            foreach (XmlNode userNode in xmlData.DocumentElement.GetElementsByTagName("user"))
            {
                //create a user record
                ApartmentRecord newRecord = new ApartmentRecord(userNode.InnerText, mPrefix, mSuffix);

                //add to new list only if within range
                if (newRecord.aptNumber >= minApt && newRecord.aptNumber <= maxApt)
                {
                    apD.addApartment(newRecord);
                }

            }

            return apD;
        }

        public override bool isValidInput()
        {
            // Every file is accepted; parse errors surface later as exceptions from the XML
            // access.
            return true;
        }

        //constructor - just a copy of base class constructor
        public MikraDataExtractor(string defaultAptName) : base(defaultAptName) { }
    }
}
