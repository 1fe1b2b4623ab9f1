using System;

namespace ApartmentsExtractor.Extraction
{
    /// <summary>
    /// Apartment entry whose column and apartment number are derived from the numeric physical
    /// address.
    /// </summary>
    public class ApartmentRecord
    {
        public string aptName { get; set; }
        public int aptNumber { get; }
        public int columnId { get; }
        public string logicalAddress { get; }
        public string physicalAddress { get; }

        public ApartmentRecord( string name, string physical, string logical)
        {
            aptName = name;
            physicalAddress = physical;
            logicalAddress = logical;

            // Dismantling of the physical code into User Location and Column ID
            int code = int.Parse(physicalAddress);
            // The thousands part is the column and the remainder is the apartment number, e.g.
            // 3045 gives column 3 and apartment 45.
            columnId = (int)Math.Floor( (double)code / 1000);
            aptNumber = (code<1000) ? code : code % 1000;
            // Clean logical/physical address code, sometimes there are errors.
            if (aptNumber > 127) aptNumber = 127;
            if (columnId > 31) columnId = 31;

        }
    }
}
