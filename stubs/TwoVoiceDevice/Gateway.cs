// Stands in for a 2Voice gateway, model 1168/15: the configuration it holds and its answers to the
// remote configuration messages. The state is a JSON file:
//   {"descriptor": {protocol_version, configuration_id, device_uid, source, site_id, dip1?, dip2?},
//    "payload": {"cards_config": [bytes], "display_config": {...}}, "firmwares": [{firmware_version, flavour, hw_revision, model}]}
// One remote session at a time: a request from another session while one is open is answered "busy".
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TwoVoiceDevice
{
    public class Gateway
    {
        private static readonly TimeSpan SessionIdle = TimeSpan.FromMinutes(5);

        private readonly string mFile;
        private readonly JObject mConfig;
        private string mSession;
        private DateTime mSessionSeen;

        public Gateway(string configFile)
        {
            mFile = configFile;
            mConfig = JObject.Parse(File.ReadAllText(configFile));
        }

        public string Uid => (string)mConfig["descriptor"]["device_uid"];

        public JObject Answer(string session, JObject request)
        {
            string type = (string)request["message_type"] ?? "";
            JObject data = null;
            string error = "";
            if (mSession != null && mSession != session && DateTime.UtcNow - mSessionSeen < SessionIdle)
            {
                error = "busy";
            }
            else
            {
                mSession = session;
                mSessionSeen = DateTime.UtcNow;
                switch (type)
                {
                    case "get_config_req":
                        data = new JObject { ["descriptor"] = mConfig["descriptor"].DeepClone() };
                        if (!((bool?)request["params"]?[0]?["descriptor_only"] ?? false))
                        {
                            data["payload"] = mConfig["payload"]?.DeepClone() ?? new JObject();
                        }
                        break;
                    case "set_config_req":
                        if (request["params"]?[0]?["descriptor"] is JObject descriptor && request["params"][0]["payload"] is JObject payload)
                        {
                            descriptor["device_uid"] = Uid;
                            descriptor["configuration_id"] = (int)mConfig["descriptor"]["configuration_id"] + 1;
                            mConfig["descriptor"] = descriptor;
                            mConfig["payload"] = payload;
                            File.WriteAllText(mFile, mConfig.ToString(Formatting.Indented));
                            data = new JObject { ["descriptor"] = descriptor.DeepClone() };
                        }
                        else
                        {
                            error = "invalid configuration";
                        }
                        break;
                    case "close_session_req":
                        mSession = null;
                        break;
                    case "get_firmware_ver":
                        data = new JObject { ["firmwares"] = mConfig["firmwares"]?.DeepClone() ?? new JArray() };
                        break;
                    default:
                        error = "unknown message type";
                        break;
                }
            }
            var status = new JObject { ["result"] = error == "" ? "ok" : "ko", ["error"] = error };
            if (data != null)
            {
                status["data"] = data;
            }
            return new JObject
            {
                ["message_type"] = (type.EndsWith("_req") ? type.Substring(0, type.Length - 4) : type) + "_res",
                ["message_id"] = request["message_id"],
                ["return_value"] = new JObject { ["status"] = status }
            };
        }
    }
}
