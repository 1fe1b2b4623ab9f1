/*
 * Publishes JSON requests to devices and receives their replies over a single shared MQTT
 * connection. PublishAsync and SubscribeAsync both obtain the connection through connect, which is
 * serialized by a semaphore and opens a new connection only when none is up. Granted topics are
 * remembered in mTopics, so a new connection can subscribe to them again. The broker callback only
 * queues the raw topic and payload. The dispatch thread drains that queue, so slow handlers never
 * hold up receiving.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MqttClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using USharpShared;

namespace FendaTia.MQTT
{
    /// <summary>
    /// The application's connection to the MQTT broker that relays the direct communication with the
    /// devices. It connects on first use to the broker of the settings "mqttBrokerHost" and
    /// "mqttBrokerPort", and again (subscribing anew) after the connection was lost. Every message
    /// received is parsed as a JSON object and handed, with its topic, to each registered handler,
    /// one message at a time on a single thread.
    /// </summary>
    public class MqttManager
    {
        private const string TOPIC_ROOT = "callme";
        private const int QOS = 1;
        private static readonly TimeSpan mAckTimeout = TimeSpan.FromSeconds(10);
        private static readonly object mInstanceLock = new object();
        private static MqttManager mInstance = null;

        private readonly SemaphoreSlim mConnectLock = new SemaphoreSlim(1, 1);
        private readonly HashSet<string> mTopics = new HashSet<string>();
        private readonly List<Action<JObject, string>> mHandlers = new List<Action<JObject, string>>();
        private readonly BlockingCollection<Tuple<string, byte[]>> mReceived = new BlockingCollection<Tuple<string, byte[]>>();
        private MqttConnection mConnection;

        public static MqttManager getInstance()
        {
            lock (mInstanceLock)
            {
                // The instance is created lazily under the lock, so at most one manager and one
                // dispatch thread exist.
                return mInstance ?? (mInstance = new MqttManager());
            }
        }

        private MqttManager()
        {
            // A background thread does not keep the process alive on exit. It blocks in dispatch
            // until messages are queued.
            new Thread(dispatch) { IsBackground = true, Name = "MQTT dispatch" }.Start();
        }

        public void RegisterMessageHandler(Action<JObject, string> handler)
        {
            lock (mHandlers)
            {
                mHandlers.Add(handler);
            }
        }

        /// <summary>
        /// callme/&lt;device uid&gt;/&lt;session id&gt;/&lt;direction&gt;: direction 0 carries the
        /// requests of this application to the device, 1 the device's replies.
        /// </summary>
        public string GetDirectCommunicationTopic(string deviceUid, string sessionId, int direction)
        {
            // For example, device "abc", session "s1" and direction 0 give "callme/abc/s1/0".
            return TOPIC_ROOT + "/" + deviceUid + "/" + sessionId + "/" + direction;
        }

        public async Task PublishAsync(string deviceUid, string message, string sessionId)
        {
            MqttConnection connection = await connect().ConfigureAwait(false);
            // Unlike SubscribeAsync, connection, socket and timeout failures propagate to the
            // caller.
            await connection.PublishAsync(GetDirectCommunicationTopic(deviceUid, sessionId, 0), Encoding.UTF8.GetBytes(message), QOS, mAckTimeout).ConfigureAwait(false);
        }

        /// <summary>
        /// True when the broker granted the subscription; false when it refused it or cannot be reached.
        /// </summary>
        public async Task<bool> SubscribeAsync(string topic)
        {
            try
            {
                MqttConnection connection = await connect().ConfigureAwait(false);
                // A returned value above the requested QoS of 1, such as the MQTT refusal code
                // 128, counts as refused.
                if (await connection.SubscribeAsync(topic, QOS, mAckTimeout).ConfigureAwait(false) > QOS)
                {
                    Logger.log("MQTT subscription refused: " + topic);
                    return false;
                }
                lock (mTopics)
                {
                    // A topic is recorded only after the broker grants it. The set keeps repeated
                    // subscriptions once, and connect replays them.
                    mTopics.Add(topic);
                }
                return true;
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is System.Net.Sockets.SocketException || ex is TimeoutException)
            {
                Logger.log("MQTT subscription to " + topic + " failed: " + ex.Message);
                return false;
            }
        }

        private async Task<MqttConnection> connect()
        {
            // Serializing stops concurrent first callers from each opening a connection. A caller
            // that waited finds IsConnected true and reuses the one just made.
            await mConnectLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (mConnection != null && mConnection.IsConnected)
                {
                    return mConnection;
                }
                string host = SharedGlobal.SettingsManager.GetAppSetting<string>("mqttBrokerHost", "127.0.0.1");
                int port = SharedGlobal.SettingsManager.GetAppSetting<int>("mqttBrokerPort", 1883);
                // Ten hex characters of a fresh GUID give each connection its own client id.
                var connection = new MqttConnection(host, port, "CallMeManager-" + Guid.NewGuid().ToString("N").Substring(0, 10));
                // The callback only queues the message, so parsing and handlers run later on the
                // dispatch thread, in arrival order.
                connection.MessageReceived += (topic, payload) => mReceived.Add(Tuple.Create(topic, payload));
                await connection.ConnectAsync(mAckTimeout).ConfigureAwait(false);
                Logger.log("MQTT connected to " + host + ":" + port);
                string[] topics;
                lock (mTopics)
                {
                    // The snapshot avoids holding the lock across awaits while SubscribeAsync may
                    // add topics.
                    topics = mTopics.ToArray();
                }
                foreach (string topic in topics)
                {
                    // The granted values of these replays are not checked. A throw here leaves
                    // mConnection as it was, so the next call tries to connect again.
                    await connection.SubscribeAsync(topic, QOS, mAckTimeout).ConfigureAwait(false);
                }
                mConnection = connection;
                return connection;
            }
            finally
            {
                mConnectLock.Release();
            }
        }

        private void dispatch()
        {
            // This blocks until a message is queued.
            foreach (Tuple<string, byte[]> message in mReceived.GetConsumingEnumerable())
            {
                JObject payload;
                try
                {
                    // Invalid JSON, or JSON that is not an object such as "[1]", throws
                    // JsonReaderException and is dropped.
                    payload = JObject.Parse(Encoding.UTF8.GetString(message.Item2));
                }
                catch (JsonReaderException)
                {
                    Logger.log("MQTT message on " + message.Item1 + " is not a JSON object: dropped");
                    continue;
                }
                Action<JObject, string>[] handlers;
                lock (mHandlers)
                {
                    // A copy lets handlers run outside the lock and keeps registrations during
                    // dispatch from changing the list being iterated.
                    handlers = mHandlers.ToArray();
                }
                foreach (Action<JObject, string> handler in handlers)
                {
                    try
                    {
                        // A handler that throws is logged, and the remaining handlers and the
                        // thread carry on.
                        handler(payload, message.Item1);
                    }
                    catch (Exception ex)
                    {
                        Logger.log("MQTT message handler failed on " + message.Item1 + ": " + ex.Message);
                    }
                }
            }
        }
    }
}
