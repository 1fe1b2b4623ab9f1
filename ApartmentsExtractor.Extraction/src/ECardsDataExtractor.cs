/*
 * Decodes a JSON array of byte values into fixed-size module blocks, each with a layout id, a
 * colour, eight keys and a trailer of street number, internal number and four IPv4 addresses. It
 * then turns the blocks into apartment records, info text and service door-opener codes. The
 * modules list is the shared state: parseConfigurationData fills it from the array that
 * loadConfigurationString stored, the Set methods edit it in place, and saveConfigurationString
 * encodes it back into the same byte layout. A round trip therefore needs load, parse, edits, then
 * save, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ApartmentsExtractor.Extraction
{
    /// <summary>
    /// One key of a module: two address bytes and a floor byte, two 4-character door-opener codes,
    /// and four stored display lines of up to 16 UTF-16 characters each.
    /// </summary>
    public class key
    {
        /// <summary>
        /// The three byte fields start at 160, but the constructor always overwrites them.
        /// </summary>
        public int colAddr = 160;
        public int extAddr = 160;
        public int floorNum = 160;
        public string doorOpener1 = "";
        public string doorOpener2 = "";
        /// <summary>
        /// Entries stay null until the parser or SetApartments fills them.
        /// </summary>
        public string[] physicalLines = new string[4];

        public key(int c, int e, int f)
        {
            colAddr = c;
            extAddr = e;
            floorNum = f;
        }

        internal string getPhysicalAddress()
        {
            // Joins the two address bytes into one decimal string. For example, colAddr 12 and
            // extAddr 5 give 12*1000+5 = "12005". When both come from bytes, extAddr is at most
            // 255 and never reaches the thousands.
            return (colAddr * 1000 + extAddr).ToString();
        }

        internal string getLine1(int layout)
        {
            return physicalLinesToLogical(layout)[0];
        }

        internal string getLine2(int layout)
        {
            return physicalLinesToLogical(layout)[1];
        }

        internal string getLine3(int layout)
        {
            return physicalLinesToLogical(layout)[2];
        }

        internal string getLine4(int layout)
        {
            return physicalLinesToLogical(layout)[3];
        }

        /// <summary>
        /// Converts the four stored 16-character lines into the logical lines shown for a layout.
        /// tmLogicalLinesToPhysical does the reverse, and both methods choose the line width with
        /// the same switch.
        /// </summary>
        private string[] physicalLinesToLogical(int idLayout)
        {
            string[] lines = new string[4];

            int maxCharsInLine = 32;
            switch (idLayout)
            {
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SINGLE_BUTTON:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_BIG_BTN:

                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_2:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_4:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_6:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_8:
                    // Single-button, big-button and short-button layouts have 16-character logical
                    // lines; info and every other id fall to 32.
                    maxCharsInLine = 16;
                    break;

                default:
                    maxCharsInLine = 32;
                    break;
            }

            if (idLayout == eCardDataStructure.MOD_TOUCH_LAYOUT_INFO)
            {
                lines[0] = physicalLines[0] + physicalLines[1];
                lines[1] = physicalLines[2] + physicalLines[3];
                lines[2] = "";
                lines[3] = "";
            }
            else if (maxCharsInLine == 16)
            {
                for (int i = 0; i < 4; i++)
                {
                    // With 16-character lines, each stored line is one logical line.
                    lines[i] = physicalLines[i];
                }
            }
            else
            {
                lines[0] = physicalLines[0] + physicalLines[1];
                lines[1] = physicalLines[2] + physicalLines[3];
                lines[2] = "";
                lines[3] = "";
            }

            return lines;
        }
    }

    /// <summary>
    /// Holds one decoded module block; the layout id decides how many keys carry apartments and how
    /// their lines are grouped.
    /// </summary>
    public class eCardDataStructure //each one handles an eCard touch layout 
    {
       
        public const int MOD_TOUCH_LAYOUT_KEYBOARD = 0x01; /**< Keyboard layout */
        public const int MOD_TOUCH_LAYOUT_CIVIC = 0x02; /**< Civic layout */
        public const int MOD_TOUCH_LAYOUT_SINGLE_BUTTON = 0x03; /**< Single button layout */
        public const int MOD_TOUCH_LAYOUT_BITMAP = 0x0B; /**< Bitmap layout */
        public const int MOD_TOUCH_LAYOUT_INFO = 0x0C; /**< Information layout */

        public const int MOD_TOUCH_LAYOUT_BIG_BTN = 0x04;
        public const int MOD_TOUCH_LAYOUT_LONG_BTN_1 = 0x0D;
        public const int MOD_TOUCH_LAYOUT_LONG_BTN_2 = 0x06;
        public const int MOD_TOUCH_LAYOUT_LONG_BTN_3 = 0x08;
        public const int MOD_TOUCH_LAYOUT_LONG_BTN_4 = 0x0A;

        public const int MOD_TOUCH_LAYOUT_SHORT_BTN_2 = 0x0E;
        public const int MOD_TOUCH_LAYOUT_SHORT_BTN_4 = 0x05; /**< Short buttons, 4 layout */
        public const int MOD_TOUCH_LAYOUT_SHORT_BTN_6 = 0x07; /**< Short buttons, 6 layout */
        public const int MOD_TOUCH_LAYOUT_SHORT_BTN_8 = 0x09; /**< Short buttons, 8 layout */


        /// <summary>
        /// Logical layout ids returned by PhysicalLayoutToLogicalLayout, which folds the physical
        /// ids into one-, two-, four- and eight-button groups.
        /// </summary>
        public const int MOD_TOUCH_LOGICAL_LAYOUT_ONE_BUTTON = 991;
        public const int MOD_TOUCH_LOGICAL_LAYOUT_TWO_BUTTONS = 992;
        public const int MOD_TOUCH_LOGICAL_LAYOUT_FOUR_BUTTONS = 993;
        public const int MOD_TOUCH_LOGICAL_LAYOUT_EIGHT_BUTTONS = 994;

        /// <summary>
        /// A block always has eight keys, even when fewer are in use.
        /// </summary>
        public key[] keys = new key[8];
        public int idLayout;
        public int bgColor;
        public int keysInUse;
        internal string intNumber;
        internal string networkIpv4Address;
        internal string networkIpv4DefaultGateway;
        internal string networkIpv4Netmask;
        internal string networkIpv4Dns;
        public string streetNumber { get; internal set; }

        /// <summary>
        /// Maps the layout to how many leading keys carry apartment records. Keyboard, civic,
        /// bitmap, info and unknown ids give 0, so such modules add no apartments.
        /// </summary>
        internal int autoDetectKeysInUse()
        {
            switch (idLayout)
            {
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SINGLE_BUTTON:
                    return 1;
                case eCardDataStructure.MOD_TOUCH_LAYOUT_BIG_BTN:
                   return 2;
                case eCardDataStructure.MOD_TOUCH_LAYOUT_LONG_BTN_2:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_LONG_BTN_3:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_LONG_BTN_4:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_LONG_BTN_1:
                        return 4;
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_4:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_6:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_8:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_2:
                    return 8;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Ids outside the button groups, such as info or keyboard, come back unchanged.
        /// </summary>
        public static int PhysicalLayoutToLogicalLayout(int idLayout)
        {
            int result = idLayout;
            switch (idLayout)
            {
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SINGLE_BUTTON:
                    result = eCardDataStructure.MOD_TOUCH_LOGICAL_LAYOUT_ONE_BUTTON;
                    break;
                case eCardDataStructure.MOD_TOUCH_LAYOUT_BIG_BTN:
                    result = eCardDataStructure.MOD_TOUCH_LOGICAL_LAYOUT_TWO_BUTTONS;
                    break;
                case eCardDataStructure.MOD_TOUCH_LAYOUT_LONG_BTN_2:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_LONG_BTN_3:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_LONG_BTN_4:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_LONG_BTN_1:
                    result = eCardDataStructure.MOD_TOUCH_LOGICAL_LAYOUT_FOUR_BUTTONS;
                    break;
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_4:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_6:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_8:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_2:
                    result = eCardDataStructure.MOD_TOUCH_LOGICAL_LAYOUT_EIGHT_BUTTONS;
                    break;
            }
            return result;
        }
    }

    public class ECardsDataExtractor : JSONDataExtractor
    {
        //private variables
        const int CARD_DATA_STRUCTURE_SIZE = 1148;

        /// <summary>
        /// The byte-value array stored by loadConfigurationString; it is null until a load
        /// succeeds.
        /// </summary>
        JArray cards;

        /// <summary>
        /// Decoded modules in block order. Their index is the module number used in records,
        /// InfoData and ServiceDoorOpenerCodesData.
        /// </summary>
        List<eCardDataStructure> modules = new List<eCardDataStructure>();

        List<ServiceDoorOpenerCodesData> mServiceDoorOpenerCodes = new List<ServiceDoorOpenerCodesData>();

        List<InfoData> mInfoData = new List<InfoData>();


        //private methods
        static string extractUtf8String(byte[] bData, int offset, int stringLen)
        {
            // A leading zero byte means an empty field. Otherwise all stringLen bytes are read,
            // zeros anywhere are skipped, and each byte becomes the char with the same code. For
            // example, bytes 0x31 0x00 0x32 0x00 give "12".
            if (bData[offset] == '\0')
            {
                return "";
            }

            //it's all ascii, so we won't worry about stopping at one byte boundary
            System.Text.StringBuilder sb = new StringBuilder();
            for (int i = 0; i < stringLen; i++)
            {
                byte nextByte = bData[offset + i];
                if (nextByte != '\0')
                    sb.Append((char)nextByte);
            }

            return sb.ToString();
        }


        static string extractUtf16String(byte[] bData, int offset, int stringLen)
        {
            // Reads stringLen bytes as little-endian UTF-16 pairs, so a 32-byte field holds up to
            // 16 characters and 0x41 0x00 gives 'A'. Zero characters are dropped wherever they
            // occur, and a field starting with a zero pair is empty.
            if (bData[offset] == '\0' && bData[offset + 1] == '\0')
            {
                return "";
            }

            //it's all ascii, so we won't worry about stopping at one byte boundary
            System.Text.StringBuilder sb = new StringBuilder();
            for (int i = 0; i < stringLen; i += 2)
            {
                byte nextByte = bData[offset + i];
                int unicode = (bData[offset + i + 1] << 8) | nextByte;

                if (unicode != '\0')
                    sb.Append((char)unicode);
            }

            return sb.ToString();
        }





        static string extractIpv4Address(byte[] bData, int offset)
        {
            if (bData[offset] == '\0')
            {
                return "0.0.0.0";
            }

            return bData[offset] + "." + bData[offset + 1] + "." + bData[offset + 2] + "." + bData[offset + 3];
        }


        //public methods
        //constructor
       public ECardsDataExtractor(string defaultAptName = "APT") : base(defaultAptName) { }

        /// <summary>
        /// Here minApt and maxApt bound the running index of the records read, not apartment
        /// numbers, and the default upper bound is 9999.
        /// </summary>
        public override ApartmentData parseConfigurationData(int minApt = 0, int maxApt = 9999)
        {
            //be sure
            int aptsRead = 0;
            // Any exception, including an element that is not a number from 0 to 255, is logged
            // and ends the parse; the method then returns whatever records were added before it.
            try
            {
                // A parse starts from empty lists, so parsing again or after a new load does not
                // keep the modules, apartments, info and codes of the earlier parse.
                modules.Clear();
                mInfoData.Clear();
                mServiceDoorOpenerCodes.Clear();
                mApartmentData = new ApartmentData();

                //unpack json array into binary data
                int sizeToRead = cards.Count;
                Program.log("Found " + sizeToRead + " bytes in cards config");
                byte[] bData = new byte[sizeToRead];
                int count = 0;
                foreach (dynamic value in cards)
                {
                    // Each array element is read as a string and parsed as one byte of the flat
                    // block data.
                    bData[count++] = byte.Parse((string)value);
                }

                //find number of modules
                int moduleCount = sizeToRead / CARD_DATA_STRUCTURE_SIZE;

                //for each module, create an eCardDataStructure
                for (int nModule = 0; nModule < moduleCount; nModule++)
                {
                    // Blocks are CARD_DATA_STRUCTURE_SIZE bytes each, and the division above
                    // truncates, so trailing bytes short of a full block are ignored. A block
                    // holds 2 header bytes, then 8 keys of 3+4+4+4*32+1 = 140 bytes, then 4+3+4*4
                    // trailer bytes and 3 more. That totals 2+1120+23+3 = 1148.
                    int offset = nModule * CARD_DATA_STRUCTURE_SIZE;
                    eCardDataStructure newModule = new eCardDataStructure();
                    newModule.idLayout = bData[offset++];
                    newModule.bgColor = bData[offset++];

                    //keys
                    for (int nKey = 0; nKey < 8; nKey++)
                    {
                        // The three bytes are read in order as colAddr, extAddr and floorNum,
                        // because C# evaluates arguments left to right.
                        newModule.keys[nKey] = new key(bData[offset++], bData[offset++], bData[offset++]);
                        newModule.keys[nKey].doorOpener1 = extractUtf8String(bData, offset, 4);
                        offset += 4;
                        newModule.keys[nKey].doorOpener2 = extractUtf8String(bData, offset, 4);
                        offset += 4;
                        for (int nLine = 0; nLine < 4; nLine++)
                        {
                            // Each line takes 32 bytes, which is at most 16 UTF-16 characters.
                            newModule.keys[nKey].physicalLines[nLine] = extractUtf16String(bData, offset, 32);
                            offset += 32;
                        }

                        offset++; //egg - leave the fifth 32-bit word unparsed for now...
                    }

                    // The trailer starts at offset 2 + 8*140 = 1122 within the block.
                    newModule.streetNumber = extractUtf8String(bData, offset, 4);
                    offset += 4;

                    newModule.intNumber = extractUtf8String(bData, offset, 3);
                    offset += 3;

                    newModule.networkIpv4Address = extractIpv4Address(bData, offset);
                    offset += 4;

                    newModule.networkIpv4DefaultGateway = extractIpv4Address(bData, offset);
                    offset += 4;

                    newModule.networkIpv4Netmask = extractIpv4Address(bData, offset);
                    offset += 4;

                    newModule.networkIpv4Dns = extractIpv4Address(bData, offset);
                    offset += 4;

                    //
                    //deduce the number of keys in use.  Look for single button and big button,
                    //and use the layout type otherwise
                    //
                    newModule.keysInUse = newModule.autoDetectKeysInUse();
                    // The next block's start is recomputed from nModule, so these trailing
                    // advances only keep the tally at 1148.
                    offset += 3; //skip over delimiter

                    modules.Add(newModule); //no bounds checking...!
                }
                
                //populate list with records
                for (int nmodule = 0; nmodule < modules.Count; nmodule++)
                {
                    eCardDataStructure module = modules[nmodule];
                    // Only the leading keysInUse keys become records, so info and keyboard modules
                    // add none here.
                    for (int nkey = 0; nkey < module.keysInUse; nkey++)
                    {
                        key entry = module.keys[nkey];
                        // The first field is built as "colAddr-extAddr". It is followed by the
                        // physical address, an empty field, the four logical lines for this
                        // layout, both door codes, the module and key index, and whether the
                        // module is single-button.
                        ExtendedApartmentRecord newRecord = new ExtendedApartmentRecord(
                            entry.colAddr + "-" + entry.extAddr, //not specified
                            entry.getPhysicalAddress(),
                            "", //not specified
                            entry.getLine1(module.idLayout),
                            entry.getLine2(module.idLayout),
                            entry.getLine3(module.idLayout),
                            entry.getLine4(module.idLayout),
                            entry.doorOpener1,
                            entry.doorOpener2,
                            nmodule,
                            nkey,
                            module.idLayout == eCardDataStructure.MOD_TOUCH_LAYOUT_SINGLE_BUTTON
                            );

                        

                        // aptsRead counts every record, so only those whose running index lies
                        // within minApt..maxApt are kept.
                        if (aptsRead >= minApt && aptsRead <= maxApt)
                        {
                            mApartmentData.addApartment(newRecord);
                        }
                        // The index counts records even outside the range, so minApt 2 keeps
                        // records from the third one read onward.
                        aptsRead++;
                    }

                    //special handling for info
                    if (module.idLayout == eCardDataStructure.MOD_TOUCH_LAYOUT_INFO)
                    {
                        InfoData info = new InfoData(nmodule);
                        // An info module's first four keys give eight lines of up to 32
                        // characters, each joined from a pair of stored 16-character lines.
                        info.Lines[0] = module.keys[0].physicalLines[0] + module.keys[0].physicalLines[1];
                        info.Lines[1] = module.keys[0].physicalLines[2] + module.keys[0].physicalLines[3];
                        info.Lines[2] = module.keys[1].physicalLines[0] + module.keys[1].physicalLines[1];
                        info.Lines[3] = module.keys[1].physicalLines[2] + module.keys[1].physicalLines[3];
                        info.Lines[4] = module.keys[2].physicalLines[0] + module.keys[2].physicalLines[1];
                        info.Lines[5] = module.keys[2].physicalLines[2] + module.keys[2].physicalLines[3];
                        info.Lines[6] = module.keys[3].physicalLines[0] + module.keys[3].physicalLines[1];
                        info.Lines[7] = module.keys[3].physicalLines[2] + module.keys[3].physicalLines[3];

                        mInfoData.Add(info);
                    }
                    //special handling for service door opener layout
                    else if (module.idLayout == eCardDataStructure.MOD_TOUCH_LAYOUT_KEYBOARD)
                    {
                        ServiceDoorOpenerCodesData codes = new ServiceDoorOpenerCodesData(nmodule);
                        // A keyboard module's first four keys give eight codes, two per key in key
                        // order.
                        codes.DoorOpenerCodes[0] = module.keys[0].doorOpener1;
                        codes.DoorOpenerCodes[1] = module.keys[0].doorOpener2;
                        codes.DoorOpenerCodes[2] = module.keys[1].doorOpener1;
                        codes.DoorOpenerCodes[3] = module.keys[1].doorOpener2;
                        codes.DoorOpenerCodes[4] = module.keys[2].doorOpener1;
                        codes.DoorOpenerCodes[5] = module.keys[2].doorOpener2;
                        codes.DoorOpenerCodes[6] = module.keys[3].doorOpener1;
                        codes.DoorOpenerCodes[7] = module.keys[3].doorOpener2;

                        mServiceDoorOpenerCodes.Add(codes);
                    }

                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                Program.log("Error parsing configuration: " + ex.StackTrace);
            }

            return mApartmentData;
        }

        public ApartmentData GetApartments()
        {
            // Returns the result of the last parse or load without parsing again.
            return mApartmentData;
        }

        public List<ServiceDoorOpenerCodesData> GetServiceDoorOpenerCodes()
        {
            return mServiceDoorOpenerCodes;
        }

        public List<InfoData> GetInfoData()
        {
            return mInfoData;
        }


        public DisplayLineInfo GetLineInfo(int module, int keyNo)
        {
            int touchLayout = modules[module].idLayout;
            // A floor byte other than 160 is reported as a two-row key. Both indexes go straight
            // into modules and keys, so module must be below the parsed count and keyNo below 8.
            bool twoRows = !(modules[module].keys[keyNo].floorNum == 160);

            return new DisplayLineInfo(touchLayout, twoRows);
        }


        public override bool isValidInput()
        {
            bool fileIsValid = true;

            try
            {
               // The input is valid only when the stored array splits into whole blocks. An empty
               // array passes with zero modules, and a null array (no load yet) throws and yields
               // false.
               if (cards.Count % CARD_DATA_STRUCTURE_SIZE != 0)
                   fileIsValid = false;
            }
            catch
            {
                fileIsValid = false;
            }

            return fileIsValid;
        }

        public override bool SetApartments(ApartmentData newApts)
        {
            // newApts is matched by position, so its records must follow the order parse produced,
            // one per key in use per module. A record that is not an ExtendedApartmentRecord still
            // uses up its position and leaves that key as it was, and a shorter list makes
            // ElementAt throw.
            var i = 0;
            for (int nmodule = 0; nmodule < modules.Count; nmodule++)
            {
                eCardDataStructure module = modules[nmodule];
                for (int nkey = 0; nkey < module.keysInUse; nkey++)
                {
                    key key = module.keys[nkey];
                    if(newApts.Apartments.ElementAt(i++) is ExtendedApartmentRecord newInfo)
                    {
                        key.doorOpener1 = newInfo.doorOpener1;
                        key.doorOpener2 = newInfo.doorOpener2;

                        var lines = new[] { newInfo.line1, newInfo.line2, newInfo.line3, newInfo.line4 };
                        // The lines are reformatted into the stored 16-character form for this
                        // module's layout.
                        key.physicalLines = tmLogicalLinesToPhysical(lines, module, nkey);
                    }
                }
            }

            return true;
        }

        string[] tmLogicalLinesToPhysical(string[] logicalLines, eCardDataStructure module, int keyNo)
        {
            // Clamps the range to the string and returns "" for null, empty or a start past the
            // end. For example, "ABCDE" from 3 for 16 gives "DE".
            string SafeSubstring(string s, int start, int length)
            {
                if (string.IsNullOrEmpty(s))
                    return "";
                if (start >= s.Length)
                    return "";
                if (start + length > s.Length)
                    length = s.Length - start;
                return s.Substring(start, length);
            }

            string[] physicalLines = new string[4];

            int maxCharsInLine = 32;
            switch (module.idLayout)
            {
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SINGLE_BUTTON:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_BIG_BTN:

                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_2:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_4:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_6:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_8:
                    maxCharsInLine = 16;
                    break;

                default:
                    maxCharsInLine = 32;
                    break;
            }

            if (module.idLayout == eCardDataStructure.MOD_TOUCH_LAYOUT_INFO)
            {
                physicalLines[0] = SafeSubstring(logicalLines.ElementAtOrDefault(0) ?? "", 0, 16).ToUpperInvariant();
                physicalLines[1] = SafeSubstring(logicalLines.ElementAtOrDefault(0) ?? "", 16, 16).ToUpperInvariant();
                physicalLines[2] = SafeSubstring(logicalLines.ElementAtOrDefault(1) ?? "", 0, 16).ToUpperInvariant();
                physicalLines[3] = SafeSubstring(logicalLines.ElementAtOrDefault(1) ?? "", 16, 16).ToUpperInvariant();
            }
            else if (maxCharsInLine == 16)
            {
                for (int i = 0; i < 4; i++)
                {
                    // Lines are copied whole here; saveConfigurationString later keeps only the
                    // first 32 bytes, which is 16 UTF-16 characters.
                    physicalLines[i] = (logicalLines.ElementAtOrDefault(i) ?? "").ToUpperInvariant();
                }
            }
            else
            {
                physicalLines[0] = SafeSubstring(logicalLines.ElementAtOrDefault(0) ?? "", 0, 16).ToUpperInvariant();
                physicalLines[1] = SafeSubstring(logicalLines.ElementAtOrDefault(0) ?? "", 16, 16).ToUpperInvariant();
                physicalLines[2] = SafeSubstring(logicalLines.ElementAtOrDefault(1) ?? "", 0, 16).ToUpperInvariant();
                physicalLines[3] = SafeSubstring(logicalLines.ElementAtOrDefault(1) ?? "", 16, 16).ToUpperInvariant();
            }

            return physicalLines;
        }

        public bool SetServiceDoorOpenerCodes(List<ServiceDoorOpenerCodesData> newCodes)
        {
            // Only entries whose module has the keyboard layout are applied, each writing its
            // eight codes in pairs to keys 0–3. The result is true if any entry was applied.
            // ModuleNumber indexes modules directly, so it must name a parsed module.
            var anyChanged = false;
            for (int i = 0; i < newCodes.Count; i++)
            {
                ServiceDoorOpenerCodesData data = newCodes[i];
                if (modules[data.ModuleNumber].idLayout == eCardDataStructure.MOD_TOUCH_LAYOUT_KEYBOARD)
                {
                    anyChanged = true;
                    for (int j = 0; j < 4; j++)
                    {
                        modules[data.ModuleNumber].keys[j].doorOpener1 = data.DoorOpenerCodes[j * 2];
                        modules[data.ModuleNumber].keys[j].doorOpener2 = data.DoorOpenerCodes[(j * 2) + 1];
                    }
                }
            }

            return anyChanged;
        }

        public bool SetInfoData(List<InfoData> newInfo)
        {
            // Only entries for info-layout modules are applied. Each of the eight lines is split
            // into its first 16 characters and the rest, so a 20-character line gives 16 and 4.
            // The rest is not capped here but is cut to 16 characters on save, and unlike
            // SetApartments this text is not upper-cased.
            var anyChanged = false;
            for (int i = 0; i < newInfo.Count; i++)
            {
                InfoData data = newInfo[i];
                if (modules[data.ModuleNumber].idLayout == eCardDataStructure.MOD_TOUCH_LAYOUT_INFO)
                {
                    anyChanged = true;
                    modules[data.ModuleNumber].keys[0].physicalLines[0] = data.Lines[0].Length > 16 ? data.Lines[0].Substring(0, 16) : data.Lines[0];
                    modules[data.ModuleNumber].keys[0].physicalLines[1] = data.Lines[0].Length > 16 ? data.Lines[0].Substring(16) : "";
                    modules[data.ModuleNumber].keys[0].physicalLines[2] = data.Lines[1].Length > 16 ? data.Lines[1].Substring(0, 16) : data.Lines[1];
                    modules[data.ModuleNumber].keys[0].physicalLines[3] = data.Lines[1].Length > 16 ? data.Lines[1].Substring(16) : "";
                    modules[data.ModuleNumber].keys[1].physicalLines[0] = data.Lines[2].Length > 16 ? data.Lines[2].Substring(0, 16) : data.Lines[2];
                    modules[data.ModuleNumber].keys[1].physicalLines[1] = data.Lines[2].Length > 16 ? data.Lines[2].Substring(16) : "";
                    modules[data.ModuleNumber].keys[1].physicalLines[2] = data.Lines[3].Length > 16 ? data.Lines[3].Substring(0, 16) : data.Lines[3];
                    modules[data.ModuleNumber].keys[1].physicalLines[3] = data.Lines[3].Length > 16 ? data.Lines[3].Substring(16) : "";
                    modules[data.ModuleNumber].keys[2].physicalLines[0] = data.Lines[4].Length > 16 ? data.Lines[4].Substring(0, 16) : data.Lines[4];
                    modules[data.ModuleNumber].keys[2].physicalLines[1] = data.Lines[4].Length > 16 ? data.Lines[4].Substring(16) : "";
                    modules[data.ModuleNumber].keys[2].physicalLines[2] = data.Lines[5].Length > 16 ? data.Lines[5].Substring(0, 16) : data.Lines[5];
                    modules[data.ModuleNumber].keys[2].physicalLines[3] = data.Lines[5].Length > 16 ? data.Lines[5].Substring(16) : "";
                    modules[data.ModuleNumber].keys[3].physicalLines[0] = data.Lines[6].Length > 16 ? data.Lines[6].Substring(0, 16) : data.Lines[6];
                    modules[data.ModuleNumber].keys[3].physicalLines[1] = data.Lines[6].Length > 16 ? data.Lines[6].Substring(16) : "";
                    modules[data.ModuleNumber].keys[3].physicalLines[2] = data.Lines[7].Length > 16 ? data.Lines[7].Substring(0, 16) : data.Lines[7];
                    modules[data.ModuleNumber].keys[3].physicalLines[3] = data.Lines[7].Length > 16 ? data.Lines[7].Substring(16) : "";
                }
            }

            return anyChanged;
        }

        public override bool loadConfigurationString(string jsonArray)
        {
            bool result = false;
            try
            {
                // Parses the whole string as one JSON array; a JSON object or malformed text
                // throws, which is logged and gives false.
                cards = JArray.Parse(jsonArray);
                // Gives a fresh empty result; modules keep the earlier parse until
                // parseConfigurationData runs.
                mApartmentData = new ApartmentData();
                result = true;
            }
            catch (Exception ex)
            {
                Program.log("Error loading configuration string: " + ex.StackTrace);
            }
            return result;
        }

        public override string  saveConfigurationString()
        {
            // Encodes each module into a new zeroed block at the same offsets the parser reads, so
            // bytes the parser skips are written as zero. Blocks are concatenated in module order.
            List<byte> list = new List<byte>();
            foreach(var module in modules)
            {
                byte[] bData = new byte[CARD_DATA_STRUCTURE_SIZE];

                int offset = 0;
                bData[offset++] = (byte)module.idLayout;
                bData[offset++] = (byte)module.bgColor;

                //keys
                for (int nKey = 0; nKey < 8; nKey++)
                {
                    var key = module.keys[nKey];
                    bData[offset++] = (byte)key.colAddr;
                    bData[offset++] = (byte)key.extAddr;
                    bData[offset++] = (byte)key.floorNum;
                   
                    // Padding to 4 characters guarantees at least 4 UTF-8 bytes; only the first 4
                    // are kept, so longer codes are cut.
                    Array.Copy(Encoding.UTF8.GetBytes(key.doorOpener1.PadRight(4, '\0')), 0, bData, offset, 4);
                    offset += 4;
                    Array.Copy(Encoding.UTF8.GetBytes(key.doorOpener2.PadRight(4, '\0')), 0, bData, offset, 4);
                   
                    offset += 4;
                    for (int nLine = 0; nLine < 4; nLine++)
                    {
                        //assume max 16 chars per line
                        var rawText = key.physicalLines[nLine] ?? "";
                        var padded = new byte[32];
                        // Encodes as UTF-16 little-endian to match extractUtf16String. Up to 32
                        // bytes are copied and the rest stays zero, so text past 16 characters is
                        // dropped.
                        var chars = Encoding.Unicode.GetBytes(rawText);
                        Array.Copy(chars, 0, padded, 0, Math.Min(chars.Length, 32));

                        Array.Copy(padded, 0, bData, offset, 32);
                        offset += 32;
                    }

                    offset++; //egg - leave the fifth 32-bit word unparsed for now...
                }

                // A null field is written as four zero bytes.
                Array.Copy(Encoding.UTF8.GetBytes(module.streetNumber?.PadRight(4, '\0') ?? "\0\0\0\0"), 0, bData, offset, 4);
                offset += 4;

                Array.Copy(Encoding.UTF8.GetBytes(module.intNumber?.PadRight(3, '\0') ?? "\0\0\0"), 0, bData, offset, 3);
                offset += 3;

                string[] ipStrings = { module.networkIpv4Address, module.networkIpv4DefaultGateway, module.networkIpv4Netmask, module.networkIpv4Dns };
                foreach (string ip in ipStrings)
                {
                    // Each address must be a dotted string of four values from 0 to 255, as
                    // extractIpv4Address produces; a null address or a bad part throws out of this
                    // method.
                    Array.Copy(ip.Split('.').Select(s => byte.Parse(s)).ToArray(), 0, bData, offset, 4);
                    offset += 4;
                }

                offset += 3;

                //save this modules data
                list.AddRange(bData);
            }

            // The output is a compact JSON array of integers, one per byte, in the same shape
            // loadConfigurationString reads.
            JArray array = JArray.FromObject(list.Select(b => (int)b));
            return array.ToString(Newtonsoft.Json.Formatting.None);
        }

        public ApartmentData GetApartmentsFake()
        {
            // Adds four fixed sample records to the current data without clearing it.
            mApartmentData.addApartment(new ExtendedApartmentRecord("Sample One","0", "1", "Sample One","","","", "0001", "0002", 0, 1, false));
            mApartmentData.addApartment(new ExtendedApartmentRecord("Sample Two","1", "2", "Sample Two", "", "", "", "0001", "0002", 0, 1, false));
            mApartmentData.addApartment(new ExtendedApartmentRecord("Sample Three", "2", "3", "Sample Three", "", "", "", "0001", "0002", 0, 1, false));
            mApartmentData.addApartment(new ExtendedApartmentRecord("Sample Shop","3", "4", "Sample Shop", "", "", "", "0001", "0002", 0, 1, false));
            return mApartmentData;
        }
    }
}
