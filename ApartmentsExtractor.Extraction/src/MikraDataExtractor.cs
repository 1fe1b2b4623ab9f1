/*
 * Reads a Mikra panel export, whose JSON "vpe" array lists the bytes of a 2218-byte block as
 * strings, and turns its user table into apartment records. isValidInput checks the array length
 * and the panel-type byte, and parseConfigurationData decodes button and name entries per user
 * slot. Both rebuild the byte block from JSONData, which must first be set by
 * loadConfigurationFile, because this class makes loadConfigurationString return false.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace ApartmentsExtractor.Extraction
{
    public class MikraDataExtractor : JSONDataExtractor
    {
        /// <summary>
        /// Each user slot has three bytes here; offset +1 is the first button value and +2 the
        /// second.
        /// </summary>
        const int BUTTONS_TABLE_OFFSET = 36;//0x24
        const int MAX_COL_ID = 32;

        const int VPE_INTERCHANGE_STRUCT_SIZE = 2218;
        const int SYSTEM_TABLE_OFFSET = 0x84;
        const int FIRMWARE_TABLE_OFFSET = 0x94;
        const int MACADDRESS_OFFSET = 0xA4;
        /// <summary>
        /// Each user slot has 64 bytes of names from here: 32 bytes of first name, then 32 bytes of
        /// surname, both UTF-16.
        /// </summary>
        const int NAMES_TABLE_OFFSET = 0xAa;
        /// <summary>
        /// Not const because each parse sets it from the panel type: 4 for 1784_3 panels, 32 for
        /// the others.
        /// </summary>
        int MAX_USERS = 32;
        const int VPE_TYPE_1784_3 = 85;
        const int VPE_TYPE_1784_4 = 88;

        public MikraDataExtractor(string defaultAptName) : base(defaultAptName) { }

        public override ApartmentData parseConfigurationData(int minApt = 0, int maxApt = 127)
        {
            try
            {
                // Any failure here, such as a missing vpe array, a non-numeric entry or more than
                // 2218 entries, is caught below and the list built so far is returned.
                var vpeArray = (JSONData.vpe as JArray);
                Program.log("Found " + vpeArray.Count.ToString() + " bytes in Mikra config");

                byte[] data = new byte[VPE_INTERCHANGE_STRUCT_SIZE];
                int index = 0;
                foreach (var value in vpeArray)
                {
                    data[index++] = byte.Parse((string)value);
                }
                // Byte 35 of the export holds the panel type; a 1784_3 panel only has 4 user
                // slots, and every other type has 32.
                if (data[35]== VPE_TYPE_1784_3)
                {
                    MAX_USERS = 4;
                }
                else
                {
                    MAX_USERS = 32;
                }
                UnicodeEncoding ue = new UnicodeEncoding();
                for (int i = 0; i < MAX_USERS; i++)
                {
                    // For slot i the button bytes are at 36 + 3i + 1 and 36 + 3i + 2; for example,
                    // slot 2 reads bytes 43 and 44.
                    int btn1 = data[BUTTONS_TABLE_OFFSET + i * 3 + 1];
                    int btn2 = data[BUTTONS_TABLE_OFFSET + i * 3 + 2];
                    // Slots whose first button value is 32 or more are skipped.
                    if (btn1 < MAX_COL_ID)
                    {
                        byte[] nameSection = new byte[MAX_COL_ID];
                        byte[] lastName = new byte[MAX_COL_ID];
                        for (int j = 0; j < MAX_COL_ID; j++)
                        {
                            // Slot 1 reads its first name from byte 0xEA and its surname from 0xEA
                            // + 32.
                            nameSection[j] = data[NAMES_TABLE_OFFSET + i * 64 + j];
                            lastName[j] = data[NAMES_TABLE_OFFSET + i * 64 + MAX_COL_ID + j];

                        }
                        // UnicodeEncoding decodes little-endian UTF-16, and the padding nulls are
                        // removed.
                        string name = ue.GetString(nameSection).Replace("\0", "");
                        string surname = ue.GetString(lastName).Replace("\0", "");
                        var fullname = (name + " " + surname);
                        var customText = "";
                        var aptNumberText = btn2.ToString() ?? "";
                        // A non-zero first value becomes a prefix, and the second is padded to
                        // three digits; btn1 = 2 and btn2 = 5 give "2005", while btn1 = 0 and btn2
                        // = 5 give just "5".
                        if (btn1 > 0)
                        {
                            if (aptNumberText.Length == 1)
                                aptNumberText = "00" + aptNumberText;
                            else if (aptNumberText.Length == 2)
                                aptNumberText = "0" + aptNumberText;
                            aptNumberText = btn1.ToString() + aptNumberText;
                        }

                        var appartment = new ApartmentRecord(fullname, aptNumberText, customText);
                        // Only records whose aptNumber falls within minApt..maxApt, both ends
                        // included, are added.
                        if (appartment.aptNumber >= minApt && appartment.aptNumber <= maxApt)
                            mApartmentData.addApartment(appartment);
                    }
                }
            }
            catch (Exception e) {
                Program.log("Error parsing configuration: " + e.StackTrace);
            }
            return mApartmentData;
        }


        public override bool isValidInput()
        {
            var valid = true;
            try
            {
                var vpeArray = (JSONData.vpe as JArray);
                // A wrong length marks the input invalid, and checking still goes on; an array
                // longer than 2218 entries makes the byte copy throw, which also yields false.
                if (vpeArray.Count != VPE_INTERCHANGE_STRUCT_SIZE)
                {
                    valid = false;
                }

                byte[] data = new byte[VPE_INTERCHANGE_STRUCT_SIZE];
                int index = 0;
                foreach (var value in vpeArray)
                {
                    data[index++] = byte.Parse((string)value);
                }

                // Only panel types 85 and 88 are accepted.
                if (data[35] != VPE_TYPE_1784_3 && data[35] != VPE_TYPE_1784_4)
                {
                    valid = false;
                }


            }
            catch
            {
                valid = false;
            }
            return valid;
        }

        public override bool SetApartments(ApartmentData newApts)
        {
            return false;
        }

        public override string saveConfigurationString()
        {
            return "";
        }

        public override bool loadConfigurationString(string data)
        {
            return false;
        }
    }

}
