// Stands in for 2Voice gateways (model 1168/15) reachable over MQTT.
// Usage: TwoVoiceDevice.exe [--broker HOST:PORT] --config FILE [--config FILE ...]
// Each configuration file is one gateway (its uid is descriptor.device_uid); set_config_req writes it back.
using System;
using System.Collections.Generic;

namespace TwoVoiceDevice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string broker = "127.0.0.1:1883";
            var files = new List<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--broker")
                {
                    broker = args[i + 1];
                }
                else if (args[i] == "--config")
                {
                    files.Add(args[i + 1]);
                }
            }
            if (files.Count == 0 || args.Length % 2 != 0)
            {
                Console.Error.WriteLine("Usage: TwoVoiceDevice.exe [--broker HOST:PORT] --config FILE [--config FILE ...]");
                return 2;
            }
            string[] hostPort = broker.Split(':');
            using (var standIn = new GatewayStandIn(hostPort[0], hostPort.Length > 1 ? int.Parse(hostPort[1]) : 1883, files))
            {
                standIn.Start();
                Console.WriteLine("2Voice gateways " + string.Join(", ", standIn.Uids) + " listening on " + broker);
                standIn.WaitForDisconnection();
            }
            Console.Error.WriteLine("The connection to the broker ended");
            return 1;
        }
    }
}
