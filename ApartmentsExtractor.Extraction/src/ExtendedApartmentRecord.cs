/*
 * Adds display lines, door openers, a user category, a module/key position and a data-type tag to
 * an apartment record. The first constructor builds an LCD-type record whose first line is the
 * name, with module, key and the four-line flag zeroed. The second builds an ECards-type record
 * from explicit lines and sets the user category to zero.
 */
using System;

namespace ApartmentsExtractor.Extraction
{
    public class ExtendedApartmentRecord : ApartmentRecord
    {
        /// <summary>
        /// MIXED and eFasttalkRecord share LCD's value 0, and CARDS and e2VoiceRecord share ECards'
        /// value 1, so comparisons and switches cannot tell these aliases apart.
        /// </summary>
        public enum eDataType { LCD=0, ECards=1, MIXED=LCD, eFasttalkRecord=LCD, CARDS=ECards, e2VoiceRecord=ECards };

        public eDataType dataType { get; set; }

        public string line1 { get; set; }
        public string line2 { get; set; }
        public string line3 { get; set; }
        public string line4 { get; set; }

        public string doorOpener1 { get; set; }
        public string doorOpener2 { get; set; }

        public int userCategory { get; set; }

        public int moduleID { get; set; }
        public int keyNumber { get; set; }

        public bool supportsFourLines { get; set; }

        public ExtendedApartmentRecord(string name, string physical, string logical, string doorOpenerOne, int uCategory) : base( name, physical, logical)
        {
            dataType = eDataType.LCD;
            // The name is kept as given here, while the other constructor uppercases every line.
            line1 = name;
            line2 = line3 = line4 = "";
            doorOpener1 = doorOpenerOne;
            doorOpener2 = "";
            userCategory = uCategory;

            moduleID = 0;
            keyNumber = 0;
            supportsFourLines = false;
        }

        public ExtendedApartmentRecord(string name, string physical, string logical,
                                     string lineOne, string lineTwo, string lineThree, string lineFour, 
                                     string doorOpenerOne, string doorOpenerTwo, 
                                     int moduleNo, int keyNo,
                                     bool usesFourLines) : base(name, physical, logical)
        {
            dataType = eDataType.ECards;
            // Each line argument must be non-null because ToUpper is called on it; aptName still
            // keeps the name unchanged.
            line1 = lineOne.ToUpper();
            line2 = lineTwo.ToUpper();
            line3 = lineThree.ToUpper();
            line4 = lineFour.ToUpper();
            doorOpener1 = doorOpenerOne;
            doorOpener2 = doorOpenerTwo;
            userCategory = 0;

            moduleID = moduleNo;
            keyNumber = keyNo;
            supportsFourLines = usesFourLines;
        }
    }
}
