/*
 * Holds the eight display lines of one info module, keyed by module index. The lines start empty
 * so callers can read their lengths without null checks.
 */
using Newtonsoft.Json.Linq;

namespace ApartmentsExtractor.Extraction
{
    public class InfoData
    {
        public const int MAX_LINES = 8;
        public int ModuleNumber;
        public string[] Lines = new string[MAX_LINES];

        public InfoData(int moduleNo)
        {
            ModuleNumber = moduleNo;
            for(int i = 0; i < Lines.Length; i++)
            {
                Lines[i] = "";
            }
        }
    }
}
