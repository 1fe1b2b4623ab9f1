namespace ApartmentsExtractor.Extraction
{
    /// <summary>
    /// Translation keys and sample texts for a key's display lines, chosen by touch layout and row
    /// count. numChars stays 0 for layouts that do not set it.
    /// </summary>
    public class DisplayLineInfo
    {
        public string label1;
        public string label2;
        public string label3;
        public string label4;
        public int numChars;

        public DisplayLineInfo(int touchLayoutId, bool twoRows)
        {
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
