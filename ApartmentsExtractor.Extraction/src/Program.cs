/*
 * Command-line entry point: the options below are parsed, and on success an ExtractionManager runs
 * with them and any failure message is logged. Input, output and device type are required, while
 * format and default name fall back to "csv" and "APT".
 */
using System;
using CommandLine;

namespace ApartmentsExtractor.Extraction
{
    class Options
    {
        [Option('i', "input", Required = true, HelpText = "Input file to be processed.")]
        public string InputFilename { get; set; }

        [Option('o', "output", Required = true, HelpText = "Set output file name.")]
        public string OutputFileName { get; set; }

        [Option('t', "type", Required = true, HelpText = "Set the device type (eg: 1083.13)")]
        public string DeviceType { get; set; }

        [Option('f', "format", Required = false, Default = "csv", HelpText = "Output the data in \"csv\" or \"json\" format.")]
        public string OutputFormat { get; set; }

        [Option('n', "apt-name", Required = false, Default = "APT", HelpText = "Name to to be used for default apartment names")]
        public string DefaultAprtName { get; set; }

    }
    class Program
    {
        public static void log(string message)
        {
            // Every message is written to standard output with the same prefix.
            Console.WriteLine("ApartmentsExtractor - " + message);
        }
        static void Main(string[] args)
        {
            CommandLine.Parser.Default.ParseArguments<Options>(args)
                    .WithParsed<Options>(o =>
                    {

                        // Runs only when argument parsing succeeds.
                        ExtractionManager em = new ExtractionManager(
                            o.InputFilename, 
                            o.OutputFileName, 
                            o.DeviceType, 
                            o.OutputFormat,
                            o.DefaultAprtName);

                        string rMessage;
                        bool result = em.process(out rMessage);

                        // Failures are only logged; Main returns normally either way.
                        if (!result)
                        {
                            Program.log("Error: " + rMessage);
                        }
                    });


        }
    }
}
