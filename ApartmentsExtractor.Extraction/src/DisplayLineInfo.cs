/*
 * Works out how a touch-panel key's text is laid out from a physical layout id and a floor-visible
 * flag. The constructor first maps the id to its button-count group to set the font flags, then
 * sets the line count and characters per line from the physical id, and last picks label texts by
 * layout and row flag. ECardsDataExtractor.GetLineInfo builds one from a module's idLayout,
 * passing true when the key's floorNum is not 160.
 */
using Newtonsoft.Json;

namespace ApartmentsExtractor.Extraction
{
    public class DisplayLineInfo
    {
        /// <summary>
        /// Characters per display line: 16 for the single, big and short-button layouts except
        /// eight short buttons, 11 for eight short buttons, and 32 for all others.
        /// </summary>
        public int lineLength;
        public bool isLargeFont;
        public bool isHalfWidth;
        public bool isFloorNoVisible;
        public int numberOfLines;
        public string label1;
        public string label2;
        public string label3;
        public string label4;
        /// <summary>
        /// Only the four short-button layouts set this, always to 16.
        /// </summary>
        public int numChars;

        /// <summary>
        /// Flags are derived from the logical layout, while the line count and length are derived
        /// from the physical idLayout.
        /// </summary>
        public DisplayLineInfo(int idLayout, bool floorNoVisible)
        {
            // Ids with no group, such as info or keyboard, come back unchanged, so neither flag
            // below matches them and both stay false.
            int logicalLayout = eCardDataStructure.PhysicalLayoutToLogicalLayout(idLayout);

            // The one- and two-button groups cover only physical ids 3 and 4, so just those
            // layouts use the large font.
            isLargeFont = (logicalLayout == eCardDataStructure.MOD_TOUCH_LOGICAL_LAYOUT_TWO_BUTTONS || logicalLayout == eCardDataStructure.MOD_TOUCH_LOGICAL_LAYOUT_ONE_BUTTON);
            // Only the eight-button group, that is the four short-button layouts, is half width.
            isHalfWidth = (logicalLayout == eCardDataStructure.MOD_TOUCH_LOGICAL_LAYOUT_EIGHT_BUTTONS);
            // Only physical layout 3 has four lines; every other layout has two.
            numberOfLines = (idLayout == eCardDataStructure.MOD_TOUCH_LAYOUT_SINGLE_BUTTON) ? 4 : 2;
            isFloorNoVisible = floorNoVisible;

            switch (idLayout)
            {
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SINGLE_BUTTON:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_BIG_BTN:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_4:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_6:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_2:
                    lineLength = 16;
                    break;

                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_8:
                    lineLength = 11;
                    break;

                // These two long-button ids are listed but share the default's value; the other
                // long-button ids reach 32 through the default.
                case eCardDataStructure.MOD_TOUCH_LAYOUT_LONG_BTN_2:
                case eCardDataStructure.MOD_TOUCH_LAYOUT_LONG_BTN_3:
                // Any layout not listed falls back to 32 characters per line.
                default:
                    lineLength = 32;
                    break;

            }

            // Translation keys and sample texts for the key's display lines, by touch layout and
            // row count; numChars stays 0 for layouts that do not set it.
            int touchLayoutId = idLayout;
            // The row flag is the caller's floorNoVisible, so a key with a floor number gets the
            // two-row texts.
            bool twoRows = floorNoVisible;
            switch (touchLayoutId)
            {
                case eCardDataStructure.MOD_TOUCH_LAYOUT_SINGLE_BUTTON:
                    //doorbell label
                    label1 = "BPL_LBL_SERVICE_DOORBELL";
                    label2 = "";
                    label3 = "BPL_LBL_OPENER_CODE";
                    label4 = "";
                    break;

                // label4 is not assigned here, so it stays null for this layout.
                case eCardDataStructure.MOD_TOUCH_LAYOUT_BIG_BTN:
                    //doorbell label
                    label1 = "BPL_LBL_GUARD_UNIT";
                    label2 = "";
                    label3 = "";
                    break;

                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_2:
                    numChars = 16;
                    // Both branches assign the same four values, so the row flag has no effect for
                    // this layout.
                    if (!twoRows)
                    {
                        label1 = "BPL_LBL_SERVICE_DOORBELL";
                        label2 = "";
                        label3 = "BPL_LBL_SERVICE_DOORBELL2";
                        label4 = "";
                    }
                    else
                    {
                        label1 = "BPL_LBL_SERVICE_DOORBELL";
                        label2 = "";
                        label3 = "BPL_LBL_SERVICE_DOORBELL2";
                        label4 = "";
                    }
                    break;

                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_4:
                    numChars = 16;
                    // For four and six short buttons the row flag picks between two different
                    // label pairs.
                    if (!twoRows)
                    {
                        label1 = "BPL_LBL_BALCONY";
                        label2 = "";
                        label3 = "BPL_LBL_KITCHEN";
                        label4 = "";
                    }
                    else
                    {
                        label1 = "BPL_LBL_PIANO_TERRA";
                        label2 = "";
                        label3 = "BPL_LBL_PIANO_PRIMO";
                        label4 = "";
                    }
                    break;

                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_6:
                    numChars = 16;
                    if (!twoRows)
                    {
                        label1 = "BPL_LBL_BALCONY";
                        label2 = "";
                        label3 = "BPL_LBL_KITCHEN";
                        label4 = "";
                    }
                    else
                    {
                        // The two-row six-button case sets literal texts in label1 and label2 and
                        // a translation key only in label3.
                        label1 = "20????";
                        label2 = "Secondo piano";
                        label3 = "BPL_LBL_SECOND";
                        label4 = "";
                    }
                    break;

                case eCardDataStructure.MOD_TOUCH_LAYOUT_SHORT_BTN_8:
                    numChars = 16;
                    label1 = "BPL_LBL_BALCONY";
                    label2 = "";
                    label3 = "BPL_LBL_KITCHEN";
                    label4 = "";
                    break;

                // Long-button, keyboard, civic, bitmap, info and unknown layouts all land here;
                // these labels are literal texts, not keys, and the row flag is ignored.
                default:
                    label1 = "18????";
                    label2 = "Piano terra";
                    label3 = "19????";
                    label4 = "Primo piano";
                    break;
            }
        }
    }
}
