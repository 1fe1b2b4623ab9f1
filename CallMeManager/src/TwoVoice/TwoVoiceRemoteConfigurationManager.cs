/*
 * Sends request messages over MQTT to a device, addressed by its UID, and awaits each reply
 * through a single shared handler. Every request method takes a fresh ID from a shared counter,
 * registers a TaskCompletionSource under it, publishes the message with this instance's session
 * ID, and then races the reply against a fixed timeout. ConfigMessagesHandler, registered with
 * MqttManager when the singleton is created, matches replies by ID, completes the waiting task
 * with the parsed status and removes the entry; on timeout the requester removes the entry itself.
 * Higher-level calls build on these requests to report device status and check for firmware
 * updates.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FendaTia.MQTT;
using FendaTia.BelbedexHttp;
using FendaTia.XMLElements;
using USharpShared;
using Newtonsoft.Json.Linq;

namespace CallMeManager.TwoVoice
{
    public class TwoVoiceRemoteConfigurationManager
    {

        private static TwoVoiceRemoteConfigurationManager _instance;

        /// <summary>
        /// Static and advanced only with Interlocked.Increment, so concurrent requests get distinct
        /// IDs; the first request uses 1.
        /// </summary>
        private static int _messageID = 0;
        /// <summary>
        /// Descriptor-only reads wait 15 s, full configuration reads 60 s and configuration writes
        /// 180 s.
        /// </summary>
        private static readonly TimeSpan _requestDescriptorTimeoutDuration = TimeSpan.FromSeconds(15);
        private static readonly TimeSpan _requestConfigTimeoutDuration = TimeSpan.FromSeconds(60);
        private static readonly TimeSpan _setConfigTimeoutDuration = TimeSpan.FromSeconds(180);
        private static readonly TimeSpan _requestFUPVersionTimeoutDuration = TimeSpan.FromSeconds(15);
        private static readonly TimeSpan _requestFUPStartTimeoutDuration = TimeSpan.FromSeconds(15);
        private static readonly TimeSpan _requestFUPStatusTimeoutDuration = TimeSpan.FromSeconds(15);
        private static readonly TimeSpan _setFUPDoneTimeoutDuration = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Maps outgoing message IDs to their waiting tasks; ConfigMessagesHandler completes and
        /// removes entries when a response with the same ID arrives. Replies arrive on the MQTT
        /// thread, so the dictionary is a concurrent one.
        /// </summary>
        private readonly IDictionary<int, TaskCompletionSource<ConfigStatus>> _pendingRequests = new ConcurrentDictionary<int, TaskCompletionSource<ConfigStatus>>();
        /// <summary>
        /// Generated once when the singleton is built; sent with every publish and used to build
        /// the direct communication topic.
        /// </summary>
        private string mSessionID = "";
        public static TwoVoiceRemoteConfigurationManager Instance
        {
            // Created on first access; construction also registers the reply handler, so replies
            // can only be matched after that.
            get { return _instance ?? (_instance = new TwoVoiceRemoteConfigurationManager()); }
        }
        private TwoVoiceRemoteConfigurationManager()
        {
            SessionIdHelper.SetAppID("CallMeManager");
            mSessionID = SessionIdHelper.GenerateSessionId(12);
            MqttManager.getInstance().RegisterMessageHandler(ConfigMessagesHandler);
        }
        public async Task<DeviceStatus> GetDeviceStatus(XmlDevice device)
        {
            // Defaults to online: a descriptor reply that is not successful means busy, and any
            // exception, including a timeout, means not online.
            DeviceStatus ret = DeviceStatus.DeviceOnline;
            try
            {

                // false asks for the descriptor only, so this probe waits at most 15 s.
                var cfg_status = await GetConfigWrapper(device, false);
                if (cfg_status.IsSuccess())
                {
                    // The parsed descriptor serves only to log its configuration ID.
                    var cfg = ConfigWrapper.FromJson(cfg_status.Data);
                    Logger.log($"Config ID from device config: {cfg.Descriptor.ConfigurationId}");
                }
                else
                {
                    ret = DeviceStatus.DeviceBusy;
                }

            }
            catch (Exception ex)
            {
                // No reply or a failed parse: the device is offline, or outdated when it lacks
                // remote configuration support.
                ret = device.CanBeConfiguredWithCallMeSet() ? DeviceStatus.DeviceOfflineConfigureWithCallMeSet : DeviceStatus.DeviceOutdated;
            }
            return ret;
        }
        /// <summary>
        /// Requests the device's configuration, either descriptor only or complete, and returns the
        /// device's status reply, whose Data holds the configuration JSON.
        /// </summary>
        public async Task<ConfigStatus> GetConfigWrapper(XmlDevice device, bool needCompleteConfiguration)
        {
            var messageId = Interlocked.Increment(ref _messageID);
            if (_pendingRequests.ContainsKey(messageId))
            {
                throw new Exception("A request with the same messageId is already in progress");
            }

            var tcs = new TaskCompletionSource<ConfigStatus>();

            // Registered before publishing, so a reply that arrives before the wait begins still
            // finds its entry.
            _pendingRequests[messageId] = tcs;

            var topic = device.GetUID();
            var message = BuildGetConfigDescriptorMessage(messageId, needCompleteConfiguration);
            await MqttManager.getInstance().PublishAsync(topic, message, this.mSessionID);

            // For example, needCompleteConfiguration true waits 60 s, false waits 15 s.
            var timeoutDuration = needCompleteConfiguration ? _requestConfigTimeoutDuration : _requestDescriptorTimeoutDuration;
            var timeoutTask = Task.Delay(timeoutDuration);

            var completedTask = await Task.WhenAny(tcs.Task, timeoutTask);

            if (completedTask == tcs.Task)
            {
                // Yields the status set by the handler, or rethrows the exception the handler
                // stored when the reply could not be processed.
                return await tcs.Task;
            }
            else
            {
                // Timeout occurred, remove the pending request
                _pendingRequests.Remove(messageId);
                // A reply arriving after this finds no entry for its ID and is ignored by the
                // handler.
                throw new TimeoutException("Timed out waiting for the getConfigDescriptor response");
            }
        }
        public async Task<ConfigStatus> SendConfiguration(XmlDevice device, ConfigWrapper cfgWrapper)
        {
            var messageId = Interlocked.Increment(ref _messageID);

            // Important to change Site ID to the owner site of the device
            cfgWrapper.Descriptor.SiteId = BelbedexCloudShare.getInstance().GetSiteID();
            // Both descriptor fields are overwritten on the caller's wrapper before it is
            // serialized.
            cfgWrapper.Descriptor.Source = "remote";
            if (_pendingRequests.ContainsKey(messageId))
            {
                throw new Exception("A request with the same messageId is already in progress");
            }



            var tcs = new TaskCompletionSource<ConfigStatus>();
            _pendingRequests[messageId] = tcs;

            var topic = device.GetUID();
            // Bumps the ID on the caller's object before sending, e.g. 41 becomes 42 in the sent
            // message, and the bump stays even if the request times out.
            cfgWrapper.Descriptor.ConfigurationId++;
            var message = BuildSetConfigurationMessage(messageId, cfgWrapper);
            await MqttManager.getInstance().PublishAsync(topic, message, this.mSessionID);

            // The longest wait of all requests: 180 s.
            var timeoutDuration = _setConfigTimeoutDuration;
            var timeoutTask = Task.Delay(timeoutDuration);

            var completedTask = await Task.WhenAny(tcs.Task, timeoutTask);

            if (completedTask == tcs.Task)
            {
                return await tcs.Task;
            }
            else
            {
                // Timeout occurred, remove the pending request
                _pendingRequests.Remove(messageId);
                throw new TimeoutException("Timed out waiting for the SendConfiguration response");
            }
        }
        /// <summary>
        /// Sends a close-session request and follows the same register, publish and wait pattern as
        /// the other requests.
        /// </summary>
        public async Task<ConfigStatus> CloseSession(XmlDevice device)
        {
            var messageId = Interlocked.Increment(ref _messageID);
            if (_pendingRequests.ContainsKey(messageId))
            {
                throw new Exception("A request with the same messageId is already in progress");
            }

            var tcs = new TaskCompletionSource<ConfigStatus>();

            _pendingRequests[messageId] = tcs;

            var topic = device.GetUID();
            var message = BuildCloseSessionMessage(messageId);
            await MqttManager.getInstance().PublishAsync(topic, message, this.mSessionID);

            // CloseSession reuses the 15 s descriptor timeout.
            var timeoutDuration = _requestDescriptorTimeoutDuration;
            var timeoutTask = Task.Delay(timeoutDuration);

            var completedTask = await Task.WhenAny(tcs.Task, timeoutTask);

            if (completedTask == tcs.Task)
            {
                return await tcs.Task;
            }
            else
            {
                // Timeout occurred, remove the pending request
                _pendingRequests.Remove(messageId);
                throw new TimeoutException("Timed out waiting for the CloseSession response");
            }
        }
        private string BuildGetConfigDescriptorMessage(int messageId, bool needCompleteConfiguration)
        {
            // descriptor_only is the inverse of the flag: needCompleteConfiguration true sends
            // descriptor_only false.
            var descriptorPayload = new ConfigMessage(
                ConfigMessage.MESSAGE_TYPE_GET_CONFIG_REQ,
                messageId,
                new List<JObject> { new JObject { ["descriptor_only"] = !needCompleteConfiguration } },
                null);
            return descriptorPayload.ToJsonString();
        }
        private string BuildSetConfigurationMessage(int messageId, ConfigWrapper cfgWrapper)
        {
            // The whole wrapper goes as the single payload element.
            var setConfPayload = new ConfigMessage(
                ConfigMessage.MESSAGE_TYPE_SET_CONFIG_REQ,
                messageId,
                new List<JObject> { JObject.FromObject(cfgWrapper.ToJson()) },
                null);
            return setConfPayload.ToJsonString();
        }
        private string BuildCloseSessionMessage(int messageId)
        {
            // Carries only the type and ID, with no payload.
            var closeSessionPayload = new ConfigMessage(
                ConfigMessage.MESSAGE_TYPE_CLOSE_SESSION_REQ,
                messageId,
                null,
                null);
            return closeSessionPayload.ToJsonString();
        }
        public async Task<FirmwareUpdateCheckResult> IsFirmwareUpdateAvailableFor(XmlDevice device, string realm)
        {
            // Starts empty so a non-OK version reply returns an empty list together with that
            // status; a timeout from GetFirmwareVersion is not caught and reaches the caller.
            var fups = new FUPDescriptorList(new List<FUPDescriptor>());
            var cs = await GetFirmwareVersion(device);
            if (cs.Result == ConfigStatus.RESULT_OK)
                fups = await UASProxy.GetAvailableFUPsFor(FirmwareDescriptorList.FromJson(cs.Data), realm);
            return new FirmwareUpdateCheckResult(fups, cs);
        }

        public async Task<ConfigStatus> GetFirmwareVersion(XmlDevice device)
        {
            var messageId = Interlocked.Increment(ref _messageID);
            if (_pendingRequests.ContainsKey(messageId))
            {
                throw new Exception("A request with the same messageId is already in progress");
            }

            var tcs = new TaskCompletionSource<ConfigStatus>();

            _pendingRequests[messageId] = tcs;

            var topic = device.GetUID();
            var message = BuildGetFirmwareVersionMessage(messageId);
            await MqttManager.getInstance().PublishAsync(topic, message, this.mSessionID);

            var timeoutDuration = _requestFUPVersionTimeoutDuration;
            var timeoutTask = Task.Delay(timeoutDuration);

            var completedTask = await Task.WhenAny(tcs.Task, timeoutTask);

            if (completedTask == tcs.Task)
            {
                return await tcs.Task;
            }
            else
            {
                // Timeout occurred, remove the pending request
                _pendingRequests.Remove(messageId);
                throw new TimeoutException("Timed out waiting for the GetFirmwareVersion response");
            }
        }

        private string BuildGetFirmwareVersionMessage(int messageId)
        {
            var getFirmwareVersionPayload = new ConfigMessage(
                ConfigMessage.MESSAGE_TYPE_GET_FIRMWARE_VER_REQ,
                messageId,
                null,
                null);
            return getFirmwareVersionPayload.ToJsonString();
        }

        /// <summary>
        /// Invoked by MqttManager for each incoming message once the constructor has registered it.
        /// </summary>
        public void ConfigMessagesHandler(JObject jData, string topic)
        {
            try
            {
                var cfgMessage = ConfigMessage.FromJObject(jData);
                // Completes a pending request only when the message parses and its ID is
                // registered; anything else is ignored.
                if (cfgMessage != null && _pendingRequests.TryGetValue(cfgMessage.MessageId, out var tcs))
                {
                    // A registered ID with any other message type leaves the request waiting until
                    // its timeout.
                    if (cfgMessage.MessageType == ConfigMessage.MESSAGE_TYPE_GET_CONFIG_RES ||
                        cfgMessage.MessageType == ConfigMessage.MESSAGE_TYPE_SET_CONFIG_RES ||
                        cfgMessage.MessageType == ConfigMessage.MESSAGE_TYPE_CLOSE_SESSION_RES ||
                        cfgMessage.MessageType == ConfigMessage.MESSAGE_TYPE_GET_FIRMWARE_VER_RES ||
                        cfgMessage.MessageType == ConfigMessage.MESSAGE_TYPE_START_FIRMWARE_UPGRADE_RES ||
                        cfgMessage.MessageType == ConfigMessage.MESSAGE_TYPE_QUERY_FIRMWARE_UPGRADE_RES ||
                        cfgMessage.MessageType == ConfigMessage.MESSAGE_TYPE_FIRMWARE_UPGRADE_DONE_RES)
                    {
                        // The reply must hold a status object under ReturnValue; without one the
                        // entry stays and the requester times out.
                        if (cfgMessage.ReturnValue?["status"] is JObject statusObj)
                        {
                            var cfgStatus = ConfigStatus.FromJObject(statusObj);
                            tcs.SetResult(cfgStatus);
                            _pendingRequests.Remove(cfgMessage.MessageId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The ID is read straight from the raw JSON because the parsed message may not
                // exist; without a message_id nothing is failed and the request runs into its
                // timeout.
                var messageId = jData.Value<int?>("message_id") ?? -1;
                if (messageId != -1 && _pendingRequests.TryGetValue(messageId, out var tcs))
                {
                    tcs.SetException(ex);
                    _pendingRequests.Remove(messageId);
                }
            }
        }
        public async Task<Boolean> IWantToTalkWith(XmlDevice device)
        {
            // The topic is built from the device UID and this session ID; the subscribe result is
            // returned, and the topic is logged whatever that result is.
            var topic = MqttManager.getInstance().GetDirectCommunicationTopic(device.GetUID(), this.mSessionID, 1);
            bool res = await MqttManager.getInstance().SubscribeAsync(topic);
            Logger.log("MQTT Subscribed to topic: " + topic);
            return res;
        }
    }
    /// <summary>
    /// Pairs the update list with the version reply's status, so callers can tell an empty list
    /// from a failed query.
    /// </summary>
    public class FirmwareUpdateCheckResult
    {
        public FUPDescriptorList FirmwareList { get; }
        public ConfigStatus ConfigStatus { get;  }
        public FirmwareUpdateCheckResult(FUPDescriptorList firmwareList, ConfigStatus configStatus)
        {
            this.FirmwareList = firmwareList;
            this.ConfigStatus = configStatus;
        }

    }
}
