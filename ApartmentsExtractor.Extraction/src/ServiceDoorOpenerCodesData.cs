/*
 * Holds eight door-opener codes for one keyboard module, two per key; the codes start empty so
 * unset entries are never null.
 */
using Newtonsoft.Json.Linq;

namespace ApartmentsExtractor.Extraction
{
    public class ServiceDoorOpenerCodesData
    {
        public const int MAX_DOOR_OPENER_CODES = 8;
        public int ModuleNumber;
        public string[] DoorOpenerCodes = new string[MAX_DOOR_OPENER_CODES];

        public ServiceDoorOpenerCodesData(int moduleNo)
        {
            ModuleNumber = moduleNo;
            for(int i = 0; i < MAX_DOOR_OPENER_CODES; i++)
            {
                DoorOpenerCodes[i] = "";
            }
        }
    }
}
