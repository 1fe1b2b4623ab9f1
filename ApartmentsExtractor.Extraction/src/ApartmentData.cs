/*
 * Keeps an in-memory list of apartment records and lets callers add records one at a time, query
 * them by column, and export the whole list as tab-separated text or indented JSON. addApartment
 * prints each record through Program.log, so whether that output appears depends on the verbose
 * flag set during argument parsing. The query methods return new lists or arrays built from the
 * shared list. Apartments exposes that same list directly, so changes made through it show up in
 * every later query and export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;

namespace ApartmentsExtractor.Extraction
{
    public class ApartmentData
    {
        private List<ApartmentRecord> mRecords = new List<ApartmentRecord>();
        public List<ApartmentRecord> Apartments { get { return mRecords; } }

        public ApartmentData() {}

        /// <summary>
        /// Filters records by columnId, then orders them with ApartmentRecordComparer; e.g. column
        /// 3 holding numbers 5, 2, 9 returns 2, 5, 9. List.Sort is not stable, so records with
        /// equal numbers may come back in any order.
        /// </summary>
        public List<ApartmentRecord> getApartmentsForColumn(int column)
        {
            List<ApartmentRecord> retVal = null;

            if (mRecords != null)
            {
                retVal = mRecords.Where(apt => apt.columnId == column).ToList();
            }

            // Sort in ascending order apartment number
            retVal.Sort(new ApartmentRecordComparer() );

            return retVal;
        }

        /// <summary>
        /// Collects distinct column ids and exchange-sorts them in place, so each slot i ends with
        /// the smallest remaining value; e.g. {4, 1, 3} becomes {1, 4, 3} at i=0, then {1, 3, 4} at
        /// i=1.
        /// </summary>
        public int[] getAvailableColumns()
        {
            int[] retVal = null;

            if (mRecords != null)
            {
                retVal = (from f in mRecords select f.columnId).Distinct().ToArray();
            }

            // Sort in ascending order of columns
            for (int i = 0; i < retVal.Length - 1; i++)
            {
                for (int j = i + 1; j < retVal.Length; j++)
                {
                    if (retVal[j] < retVal[i])
                    {
                        int buffer = retVal[i];

                        retVal[i] = retVal[j];
                        retVal[j] = buffer;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Always returns true, and duplicates are not checked, so the same record can be added
        /// more than once.
        /// </summary>
        public bool addApartment(ApartmentRecord r)
        {
            Program.log("Add Apartment COL: " + r.columnId +
                        " NUM: " + r.aptNumber +
                        " NAME: " + r.aptName +
                        " LOGICAL CODE: " + r.logicalAddress);
            mRecords.Add(r);

            return true;
        }

        public bool toCSVFile(string outputFileName)
        {
            bool retVal = true;

            try
            {
                List<string> rowList = new List<string>();

                foreach (ApartmentRecord apt in mRecords)
                {
                    // Each line holds column, number, name and logical address in list order; a
                    // tab inside a name would shift the later fields.
                    rowList.Add(apt.columnId.ToString() + "\t" + apt.aptNumber.ToString() + "\t" + apt.aptName + "\t" + apt.logicalAddress);
                }

                File.WriteAllLines(outputFileName, rowList.ToArray());
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        public bool toJSONFile(string outputFileName)
        {
            bool retVal = true;

            try
            {
                File.WriteAllText(outputFileName, JsonConvert.SerializeObject(mRecords, Formatting.Indented));
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        // Comparer for apartment sorting (order by number ASC)
        public class ApartmentRecordComparer : IComparer<ApartmentRecord>
        {
            /// <summary>
            /// Compares only aptNumber and ignores columnId, so it is only meaningful within a
            /// single column.
            /// </summary>
            public int Compare(ApartmentRecord x, ApartmentRecord y)
            {
                return (x.aptNumber.CompareTo(y.aptNumber));
            }
        }
    }
}
