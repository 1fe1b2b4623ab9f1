// Stands in for the vendor cloud, the firmware manifest server and the component server, on 127.0.0.1.
// Usage: BelbedexCloud.exe PORT DATAFILE [--firmware DIR] [--components DIR]
// A missing DATAFILE starts from the seed.json next to the program; every change is saved to DATAFILE.
using System;
using System.Threading;

namespace BelbedexCloud
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 2 || args.Length % 2 != 0 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: BelbedexCloud.exe PORT DATAFILE [--firmware DIR] [--components DIR]");
                return 2;
            }
            var server = new CloudServer();
            for (int i = 2; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--firmware")
                    server.FirmwareDir = args[i + 1];
                else if (args[i] == "--components")
                    server.ComponentsDir = args[i + 1];
            }
            server.Start(port, args[1]);
            Console.WriteLine("BelbedexCloud on http://127.0.0.1:" + server.Port + "/ with " + args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
