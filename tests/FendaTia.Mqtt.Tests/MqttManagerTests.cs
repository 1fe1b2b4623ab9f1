/*
 * Checks MqttManager against a broker and an in-process GatewayStandIn that serves one
 * configuration file. A get_config request published for a session has to come back through the
 * registered handler on the session's direct topic, and unparseable traffic has to be filtered
 * out. Each test instance makes its own UID and session name and registers a handler that keeps
 * only topics containing that UID. Results are then read from a blocking queue with a timeout.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using FendaTia.MQTT;
using MqttClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TwoVoiceDevice;
using Xunit;

namespace FendaTia.Mqtt.Tests
{
    // Needs mosquitto on 127.0.0.1:1883 (the test command starts it); a 2Voice gateway stand-in runs in-process.
    public class MqttManagerTests : IDisposable
    {
        /// <summary>
        /// The UID and session are random, so messages from other runs on the same broker do not
        /// reach this instance's queue.
        /// </summary>
        private readonly string mUid = "T" + Guid.NewGuid().ToString("N").Substring(0, 10);
        private readonly string mSession = "_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        private readonly string mFile = Path.GetTempFileName();
        private readonly BlockingCollection<Tuple<JObject, string>> mReceived = new BlockingCollection<Tuple<JObject, string>>();
        private readonly GatewayStandIn mGateway;

        public MqttManagerTests()
        {
            File.WriteAllText(mFile, new JObject
            {
                ["descriptor"] = new JObject { ["protocol_version"] = 1, ["configuration_id"] = 7, ["device_uid"] = mUid, ["source"] = "local", ["site_id"] = 0 },
                ["payload"] = new JObject { ["cards_config"] = new JArray(1, 2, 3) }
            }.ToString());
            mGateway = new GatewayStandIn("127.0.0.1", 1883, new[] { mFile });
            mGateway.Start();
            // The handler is added to the shared singleton, and the topic filter keeps other
            // instances' messages out.
            MqttManager.getInstance().RegisterMessageHandler((payload, topic) =>
            {
                if (topic.Contains(mUid))
                {
                    mReceived.Add(Tuple.Create(payload, topic));
                }
            });
        }

        public void Dispose()
        {
            mGateway.Dispose();
            File.Delete(mFile);
        }

        private Tuple<JObject, string> next()
        {
            // Waits up to 10 s and fails with a message instead of hanging.
            Assert.True(mReceived.TryTake(out var message, 10000), "no message reached the handler");
            return message;
        }

        [Fact]
        public async Task GetConfigRequestIsAnsweredThroughTheHandler()
        {
            MqttManager mqtt = MqttManager.getInstance();
            // The gateway answers for session mSession on this topic, so it is subscribed before
            // the request goes out.
            string replyTopic = mqtt.GetDirectCommunicationTopic(mUid, mSession, 1);
            Assert.True(await mqtt.SubscribeAsync(replyTopic));

            await mqtt.PublishAsync(mUid, "{\"message_type\":\"get_config_req\",\"message_id\":41,\"params\":[{\"descriptor_only\":false}]}", mSession);

            var reply = next();
            Assert.Equal(replyTopic, reply.Item2);
            Assert.Equal("get_config_res", (string)reply.Item1["message_type"]);
            // The reply echoes message_id 41, and the file's cards_config [1,2,3] arrives at
            // return_value.status.data.payload.
            Assert.Equal(41, (int)reply.Item1["message_id"]);
            Assert.Equal("[1,2,3]", reply.Item1.SelectToken("return_value.status.data.payload.cards_config").ToString(Formatting.None));
        }

        [Fact]
        public async Task OtherMessagesReachTheHandlerWithTheirTopicAndNonJsonIsDropped()
        {
            MqttManager mqtt = MqttManager.getInstance();
            string replyTopic = mqtt.GetDirectCommunicationTopic(mUid, mSession, 1);
            Assert.True(await mqtt.SubscribeAsync(replyTopic));

            using (var other = new MqttConnection("127.0.0.1", 1883, "test-" + mUid))
            {
                await other.ConnectAsync(TimeSpan.FromSeconds(10));
                // The invalid text is published first. Since the first item in the queue is the
                // JSON message, the text was dropped before reaching the handler.
                await other.PublishAsync(replyTopic, Encoding.UTF8.GetBytes("not json"), 1, TimeSpan.FromSeconds(10));
                await other.PublishAsync(replyTopic, Encoding.UTF8.GetBytes("{\"message_type\":\"firmware_upgrade_status_res\",\"message_id\":5}"), 1, TimeSpan.FromSeconds(10));
            }

            var message = next();
            Assert.Equal(replyTopic, message.Item2);
            Assert.Equal("firmware_upgrade_status_res", (string)message.Item1["message_type"]);
        }
    }
}
