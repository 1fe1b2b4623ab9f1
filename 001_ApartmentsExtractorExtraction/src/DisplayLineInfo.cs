using Newtonsoft.Json;

namespace ApartmentsExtractor.Extraction
{
    public class DisplayLineInfo
    {
        public int lineLength;
        public bool isLargeFont;
        public bool isHalfWidth;
        public bool isFloorNoVisible;
        public int numberOfLines;

        /// <summary>
        /// Flags are derived from the logical layout, while the line count and length are derived
        /// from the physical idLayout.
        /// </summary>
        public DisplayLineInfo(int idLayout, bool floorNoVisible)
        {
            int logicalLayout = eCardDataStructure.PhysicalLayoutToLogicalLayout(idLayout);

            isLargeFont = (logicalLayout == 992 || logicalLayout == 991);
            isHalfWidth = (logicalLayout == 994);
            // Only physical layout 3 has four lines; every other layout has two.
            numberOfLines = (idLayout == 3) ? 4 : 2;
            isFloorNoVisible = floorNoVisible;

            switch (idLayout)
            {
                case 3:
                case 4:
                case 5:
                case 7:
                case 14:
                    lineLength = 16;
                    break;

                case 9:
                    lineLength = 11;
                    break;

                case 6:
                case 8:
                // Any layout not listed falls back to 32 characters per line.
                default:
                    lineLength = 32;
                    break;

            }
        }
    }
}
