/*
 * Command-line entry point that parses the options into static fields, checks the input file and
 * device type, then runs an ExtractionManager with those values and prints the result. Parsing
 * runs first: RunOptions fills the static fields, while HandleParseError clears isOK, and Main
 * only continues while isOK is true. The static isVerbose flag is also read by log, which other
 * classes call to print progress, so it has no effect until parsing has run.
 */
using System;
using System.IO;
using System.Collections.Generic;
using CommandLine;

using ApartmentsExtractor.Extraction;

namespace ApartmentsExtractor
{
    class Program
    {
        /// <summary>
        /// Starts true and is cleared either by a parse error or by a failed consistency check.
        /// </summary>
        public static bool isOK = true;
        public static bool isVerbose = false;
        public static string inputFileName = "";
        public static string outputFileName = "";
        public static string deviceType = "";
        /// <summary>
        /// Stays "csv" unless --format supplies "csv" or "json" in any letter case.
        /// </summary>
        public static string outputFormat = "csv";

        static void Main(string[] args)
        {
            string errorMessage = "";
            Parser.Default.ParseArguments<Options>(args)
                .WithParsed<Options>(o => RunOptions(o))
                .WithNotParsed<Options>((errs) => HandleParseError(errs));

            if( isOK )
            {
                // Runs only after parsing, so it sees the paths and device type that RunOptions
                // stored.
                isOK = checkConsistency( out errorMessage );
                if (isOK == false)
                {
                    Console.WriteLine("ERROR found: " + errorMessage);
                    return;
                }

                Console.WriteLine("Extraction in progress...");

                // Start Extraction
                ExtractionManager manager = new ExtractionManager(inputFileName, outputFileName, deviceType, outputFormat, "APT");

                // process signals failure by returning false and passes its reason back through
                // errorMessage.
                if (manager.process(out errorMessage) == false)
                {
                    Console.WriteLine("ERROR found: "+errorMessage);
                } else {
                    Console.WriteLine("ALL DONE!");
                }
            }
        }

        /// <summary>
        /// The device type is only checked when the input file exists, so at most one problem is
        /// reported. It must equal one of the seven strings exactly; any difference in case or
        /// spacing fails.
        /// </summary>
        private static bool checkConsistency(out string errorMessage)
        {
            bool retVal = true;
            errorMessage = "";

            if (File.Exists(inputFileName) == false)
            {
                errorMessage = "Input file does not exist.";
                retVal = false;
            }

            if (retVal)
            {
                if ((deviceType != "1083.13") &&
                    (deviceType != "1083.15") &&
                    (deviceType != "1784.3") &&
                    (deviceType != "1784.4") &&
                    (deviceType != "1083.48") &&
                    (deviceType != "1083.38") &&
                    (deviceType != "1083.39")
                    )
                {
                    errorMessage = "'" + deviceType + "' is an unsupported device type.";
                    retVal = false;
                }
            }

            return retVal;
        }

        private static void RunOptions(Options o)
        {
            if (o.Verbose)
            {
                Console.WriteLine("App is in Verbose mode.");
                isVerbose = true;
            }
            if (o.Input != "")
            {
                inputFileName = o.Input;
                // The default output path is the input's folder plus its base name with ".out",
                // e.g. "data/panel.cfg" gives "data/panel.out". A bare file name has an empty
                // directory, so the output goes to the working directory.
                outputFileName = Path.Combine(Path.GetDirectoryName(o.Input), Path.GetFileNameWithoutExtension(o.Input) + ".out");
            }
            // Checked after the default is set, so an explicit --output replaces it.
            if ((o.Output != null) && (o.Output != ""))
            {
                outputFileName = o.Output;
            }
            if (o.Format != null)
            {
                // Lowercasing accepts "JSON" or "Csv"; any other value is ignored without a
                // message and keeps the earlier format.
                o.Format = o.Format.ToLower();
                if ((o.Format == "csv") || (o.Format == "json")) outputFormat = o.Format;
            }
            if (o.Device != "")
            {
                deviceType = o.Device;
            }
        }

        private static void HandleParseError(IEnumerable<Error> errs)
        {
            // The individual errors are not examined here; the flag alone stops Main.
            isOK = false;
        }

        public static void log(string s)
        {
            if (isVerbose) Console.WriteLine(s);
        }

        public class Options
        {
            [Option('v', "verbose", Required = false, HelpText = "Set output to verbose messages.")]
            public bool Verbose { get; set; }

            [Option('i', "input", Required = true, HelpText = "Set input file name.")]
            public string Input { get; set; }

            [Option('d', "device", Required = true, HelpText = "Set input device type (1083.13 | 1083.15 | 1784.3 | 1784.4 | 1083.48 | 1083.38 | 1083.39)")]
            public string Device { get; set; }

            [Option('o', "output", Required = false, HelpText = "Set output file name.")]
            public string Output { get; set; }

            [Option('f', "format", Required = false, HelpText = "Set output file format (csv | json)")]
            public string Format { get; set; }
        }

    }
}
