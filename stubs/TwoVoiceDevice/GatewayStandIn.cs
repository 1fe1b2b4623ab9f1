// Stands in for 2Voice gateways (model 1168/15) on the MQTT broker: each gateway listens on
// callme/<uid>/<session>/0 and answers on callme/<uid>/<session>/1, one message at a time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using MqttClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TwoVoiceDevice
{
    public class GatewayStandIn : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        private readonly Dictionary<string, Gateway> mGateways;
        private readonly BlockingCollection<Tuple<string, byte[]>> mRequests = new BlockingCollection<Tuple<string, byte[]>>();
        private readonly MqttConnection mConnection;
        private readonly ManualResetEventSlim mEnded = new ManualResetEventSlim();

        public GatewayStandIn(string host, int port, IEnumerable<string> configFiles)
        {
            mGateways = configFiles.Select(f => new Gateway(f)).ToDictionary(g => g.Uid);
            mConnection = new MqttConnection(host, port, "2voice-" + Guid.NewGuid().ToString("N").Substring(0, 12));
            mConnection.MessageReceived += (topic, payload) => mRequests.Add(Tuple.Create(topic, payload));
            mConnection.Disconnected += ex =>
            {
                mRequests.CompleteAdding();
                mEnded.Set();
            };
        }

        public IEnumerable<string> Uids => mGateways.Keys;

        /// <summary>Connects and subscribes; requests are answered on a thread of their own until the connection ends.</summary>
        public void Start()
        {
            mConnection.ConnectAsync(Timeout).GetAwaiter().GetResult();
            foreach (string uid in mGateways.Keys)
            {
                if (mConnection.SubscribeAsync("callme/" + uid + "/+/0", 1, Timeout).GetAwaiter().GetResult() > 1)
                {
                    throw new InvalidOperationException("The broker refused the subscription for " + uid);
                }
            }
            new Thread(serve) { IsBackground = true, Name = "2Voice gateways" }.Start();
        }

        /// <summary>Blocks until the connection to the broker ends.</summary>
        public void WaitForDisconnection()
        {
            mEnded.Wait();
        }

        public void Dispose()
        {
            mConnection.Disconnect();
        }

        private void serve()
        {
            foreach (var request in mRequests.GetConsumingEnumerable())
            {
                string[] levels = request.Item1.Split('/');
                try
                {
                    JObject reply = mGateways[levels[1]].Answer(levels[2], JObject.Parse(Encoding.UTF8.GetString(request.Item2)));
                    Console.WriteLine(request.Item1 + ": " + reply["message_type"] + " " + reply["return_value"]["status"]["result"]);
                    mConnection.PublishAsync("callme/" + levels[1] + "/" + levels[2] + "/1",
                        Encoding.UTF8.GetBytes(reply.ToString(Formatting.None)), 1, Timeout).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(request.Item1 + ": " + ex.Message);
                }
            }
        }
    }
}
