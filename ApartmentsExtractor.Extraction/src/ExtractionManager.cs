/*
 * Runs one extraction: it picks an extractor for the device type, loads and validates the input
 * file, parses records numbered 0 to 127, and writes them as JSON or CSV. process returns false
 * with a message at the first step that fails, and nothing is read after an unsupported type.
 */
using System;

namespace ApartmentsExtractor.Extraction
{
    class ExtractionManager
    {
        private DataExtractor dEx;
        private string mInput = "";
        private string mOutput = "";
        private string mDeviceType = "";
        private string mOutputFormat = "csv";
        private string  mDefaultAprtName = "APT";
        public ExtractionManager(string inputFileName, string outputFileName, string deviceType, string outputFormat, string defaultAprtName)
        {
            mInput = inputFileName;
            mOutput = outputFileName;
            mDeviceType = deviceType;
            mOutputFormat = outputFormat;
            mDefaultAprtName = defaultAprtName;
        }

        public bool process(out string errorMessage)
        {
 
            errorMessage = "";
            bool result = true;
               

            // Device types are matched as exact strings, and any other value is rejected before a
            // file is read.
            if (mDeviceType == "1784.3" || mDeviceType == "1784.4")
            {
                dEx = new MikraDataExtractor(mDefaultAprtName);
            }
            else if (mDeviceType == "1083.48" || mDeviceType == "1083.38" || mDeviceType == "1083.39")
            {
                dEx = new AlphaJSONDataExtractor(mDefaultAprtName);
            }
            else if (mDeviceType == "1083.13")
            {
                dEx = new SinthesiDataExtractor(mDefaultAprtName);
            }
            else if (mDeviceType == "1083.15")
            {
                dEx = new ElektaDataExtractor(mDefaultAprtName);
            }
            else
            {
                errorMessage = mDeviceType + " is an unsupported device type";
                result = false;
            }

            if (result)
            {
                bool loaded = true;
                try
                {
                    // Any exception while loading counts as invalid input rather than a separate
                    // error.
                    dEx.loadConfigurationFile(mInput);
                }
                catch (Exception)
                {
                    loaded = false;
                }

                // isValidInput runs only after a successful load, and parsing only after both
                // pass.
                if (loaded && dEx.isValidInput())
                {
                    //minusable apts, maxapts
                    ApartmentData apts = dEx.parseConfigurationData(0, 127);

                    // A null result is reported as a parsing failure.
                    if (apts != null)
                    {
                        //write to file
                        if (mOutputFormat == "json")
                        {
                            // Only the exact string "json" selects JSON; every other format value,
                            // including "csv", writes CSV.
                            result = apts.toJSONFile(mOutput);
                        }
                        else
                        {
                            result = apts.toCSVFile(mOutput);
                        }
                        if (!result)
                        {
                            errorMessage = "failed to write output file";
                        }
                    }
                    else
                    {
                        errorMessage = "file parsing failed";
                        result = false;
                    }
                }
                else
                {
                    errorMessage = "invalid input supplied";
                    result = false;
                }
            }

            return result;
        }
    }
}
