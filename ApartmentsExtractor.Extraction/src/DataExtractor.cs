/*
 * Abstract base for extractors that load configuration from a string or file, parse it into
 * ApartmentData, take replacement apartments and serialize back to a string. Only saving to a file
 * is implemented here, and it writes out whatever the subclass's saveConfigurationString returns.
 */
using System;
using System.IO;

namespace ApartmentsExtractor.Extraction
{
    public abstract class DataExtractor
    {
        protected ApartmentData mApartmentData;

        protected string mDefaultApartmentName = "APT";

        public DataExtractor(string defaultApartmentName)
        {
            mDefaultApartmentName = defaultApartmentName;
        }

        public abstract bool loadConfigurationString(string data);
        public abstract void loadConfigurationFile(string fileName);
        /// <summary>
        /// The default range 0..127 matches the cap that ApartmentRecord puts on apartment numbers.
        /// </summary>
        public abstract ApartmentData parseConfigurationData(int minApt = 0, int maxApt = 127);
        public abstract bool isValidInput();

        public abstract bool SetApartments(ApartmentData newApts);
        public abstract string saveConfigurationString();

        /// <summary>
        /// Exceptions from the subclass's serialization and from the file write are both caught;
        /// the message is printed and false is returned.
        /// </summary>
        public bool saveConfigurationFile(string fileName)
        {
            try
            {
                string dataToSave = saveConfigurationString();

                File.WriteAllText(fileName, dataToSave);

                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("Errore nel salvataggio file: " + e.Message);
                return false;
            }
        }
    }
}
