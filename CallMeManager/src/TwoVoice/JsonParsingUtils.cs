/*
 * Defines the JSON messages for configuration exchanges on top of Json.NET. A shared base turns
 * each object's ToJson tree into a compact string. Each subclass pairs a static parser with a
 * ToJson that writes the same snake_case keys. A wrapper nests a descriptor under "descriptor"
 * with an optional raw "payload". Status objects carry result, error and data, and messages carry
 * a type, an id, a params array and a return value. Optional fields are written only when set and
 * are read back as null when absent, so a parse followed by ToJson leaves them out.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CallMeManager.TwoVoice
{
    /// <summary>
    /// Rappresenta un oggetto generico parsato con Json.NET che può essere serializzato in un oggettino Json
    /// </summary>
    public abstract class ConfigObject
    {
        /// <summary>
        /// Each subclass builds a new JSON tree from its current property values, and ToJsonString
        /// serializes that tree.
        /// </summary>
        public abstract JObject ToJson();

        public string ToJsonString()
        {
            // Formatting.None gives a single line with no indentation, e.g.
            // {"result":"ok","error":""}.
            return ToJson().ToString(Newtonsoft.Json.Formatting.None);
        }
    }

    /// <summary>
    /// Pairs a typed descriptor with an untyped payload object, so the payload's shape is left to
    /// whoever reads it.
    /// </summary>
    public class ConfigWrapper : ConfigObject
    {
        public ConfigDescriptor Descriptor { get; set; }
        public JObject Payload { get; set; }

        public ConfigWrapper(ConfigDescriptor descriptor, JObject payload = null)
        {
            Descriptor = descriptor;
            Payload = payload;
        }

        /// <summary>
        /// The descriptor is read from the "descriptor" key and handed to
        /// ConfigDescriptor.FromJson.
        /// </summary>
        public static ConfigWrapper FromJson(JObject json)
        {
            // Estrai il descriptor
            ConfigDescriptor descriptor = ConfigDescriptor.FromJson(json["descriptor"] as JObject);

            // Estrai il payload se esiste
            JObject payload = null;
            if (json.ContainsKey("payload"))
            {
                // A payload that is present but is not an object, such as an array or a string, is
                // dropped and Payload stays null.
                JObject payloadValue = json["payload"] as JObject;
                if (payloadValue != null)
                {
                    payload = payloadValue;
                }
            }

            return new ConfigWrapper(descriptor, payload);
        }

        public override JObject ToJson()
        {
            var json = new JObject
            {
                ["descriptor"] = Descriptor.ToJson()
            };

            // A null payload leaves the key out instead of writing a JSON null, which matches how
            // FromJson treats a missing payload.
            if (Payload != null)
            {
                json["payload"] = Payload;
            }

            return json;
        }
    }

    public class ConfigDescriptor : ConfigObject
    {
        public int ProtocolVersion { get; set; }
        public int ConfigurationId { get; set; }
        public string DeviceUid { get; set; }
        public string Source { get; set; }
        public int SiteId { get; set; }
        public int? Dip1 { get; set; }
        public int? Dip2 { get; set; }

        public ConfigDescriptor(int protocolVersion, int configurationId, string deviceUid, string source, int siteId,
            int? dip1 = null, int? dip2 = null)
        {
            ProtocolVersion = protocolVersion;
            ConfigurationId = configurationId;
            DeviceUid = deviceUid;
            Source = source;
            SiteId = siteId;
            Dip1 = dip1;
            Dip2 = dip2;
        }

        public static ConfigDescriptor FromJson(JObject json)
        {
            // For required fields, a missing key yields the type's default, 0 or null, instead of
            // an error.
            int protocolVersion = json.Value<int>("protocol_version");
            int configurationId = json.Value<int>("configuration_id");
            string deviceUid = json.Value<string>("device_uid");
            string source = json.Value<string>("source");
            int siteId = json.Value<int>("site_id");
            // The dip values are optional: an absent key gives null, and ToJson writes them back
            // only when they have a value.
            int? dip1 = json["dip1"] != null ? json.Value<int>("dip1") : (int?)null;
            int? dip2 = json["dip2"] != null ? json.Value<int>("dip2") : (int?)null;

            return new ConfigDescriptor(protocolVersion, configurationId, deviceUid, source, siteId, dip1, dip2);
        }

        public override JObject ToJson()
        {
            var json = new JObject
            {
                ["protocol_version"] = ProtocolVersion,
                ["configuration_id"] = ConfigurationId,
                ["device_uid"] = DeviceUid,
                ["source"] = Source,
                ["site_id"] = SiteId
            };

            if (Dip1.HasValue)
            {
                json["dip1"] = Dip1.Value;
            }

            if (Dip2.HasValue)
            {
                json["dip2"] = Dip2.Value;
            }

            return json;
        }
    }

    public class ConfigStatus : ConfigObject
    {
        public const string RESULT_OK = "ok";
        public const string RESULT_ERROR = "ko";

        public string Result { get; set; }
        public string Error { get; set; }
        public JObject Data { get; set; }

        public ConfigStatus(string result, string error = "",
            JObject data = null)
        {
            Result = result;
            Error = error;
            Data = data;
        }

        /// <summary>
        /// A null input gives a null status instead of an object, so callers must check the result
        /// before calling IsSuccess.
        /// </summary>
        public static ConfigStatus FromJObject(JObject json)
        {
            if (json == null)
                return null;

            // A missing result or error becomes an empty string, so a status built here never
            // holds null in these two fields.
            string result = json.Value<string>("result") ?? "";
            string error = json.Value<string>("error") ?? "";
            // Data stays null when the key is absent, and ToJson then leaves it out.
            JObject data = json.Value<JObject>("data");

            return new ConfigStatus(result, error, data);
        }

        public override JObject ToJson()
        {
            var json = new JObject
            {
                ["result"] = Result,
                ["error"] = Error
            };

            if (Data != null)
            {
                json["data"] = Data;
            }

            return json;
        }

        public bool IsSuccess()
        {
            // This is an exact, case-sensitive match on "ok". Any other value, including the empty
            // result from a parse with no "result" key, counts as failure.
            return Result == RESULT_OK;
        }
    }

    // Classe per rappresentare il messaggio di configurazione
    public class ConfigMessage : ConfigObject
    {
        /// <summary>
        /// These are the request and response type strings. Not every request ends in "_req" (e.g.
        /// "get_firmware_ver"), so compare against these constants instead of building names.
        /// </summary>
        public const string MESSAGE_TYPE_GET_CONFIG_REQ = "get_config_req";
        public const string MESSAGE_TYPE_GET_CONFIG_RES = "get_config_res";
        public const string MESSAGE_TYPE_SET_CONFIG_REQ = "set_config_req";
        public const string MESSAGE_TYPE_SET_CONFIG_RES = "set_config_res";
        public const string MESSAGE_TYPE_CLOSE_SESSION_REQ = "close_session_req";
        public const string MESSAGE_TYPE_CLOSE_SESSION_RES = "close_session_res";
        public const string MESSAGE_TYPE_GET_FIRMWARE_VER_REQ = "get_firmware_ver";
        public const string MESSAGE_TYPE_GET_FIRMWARE_VER_RES = "get_firmware_ver_res";
        public const string MESSAGE_TYPE_START_FIRMWARE_UPGRADE_REQ = "start_firmware_upgrade";
        public const string MESSAGE_TYPE_START_FIRMWARE_UPGRADE_RES = "start_firmware_upgrade_res";
        public const string MESSAGE_TYPE_QUERY_FIRMWARE_UPGRADE_REQ = "query_firmware_upgrade_status";
        public const string MESSAGE_TYPE_QUERY_FIRMWARE_UPGRADE_RES = "firmware_upgrade_status_res";
        public const string MESSAGE_TYPE_FIRMWARE_UPGRADE_DONE_REQ = "firmware_upgrade_done";
        public const string MESSAGE_TYPE_FIRMWARE_UPGRADE_DONE_RES = "firmware_upgrade_done_res";

        public string MessageType { get; set; }
        public int MessageId { get; set; }
        public List<JObject> Params { get; set; }
        public JObject ReturnValue { get; set; }

        public ConfigMessage(string messageType, int messageId, List<JObject> @params = null,
            JObject returnValue = null)
        {
            MessageType = messageType;
            MessageId = messageId;
            Params = @params;
            ReturnValue = returnValue;
        }

        public static ConfigMessage FromJObject(JObject json)
        {
            string messageType = json.Value<string>("message_type");
            // A missing message_id reads as 0.
            int messageId = json.Value<int>("message_id");
            List<JObject> parameters = null;

            // An absent params key, or one that is not an array, gives a null list. An array gives
            // a list, possibly empty, with non-object entries skipped, e.g. [{"a":1}, 2] yields
            // one entry.
            var paramsList = json["params"] as JArray;
            if (paramsList != null)
            {
                parameters = new List<JObject>();
                foreach (var param in paramsList)
                {
                    if (param is JObject paramObj)
                    {
                        parameters.Add(paramObj);
                    }
                }
            }

            // The return value is kept only when it is an object; anything else becomes null.
            var returnValue = json["return_value"] as JObject;

            return new ConfigMessage(messageType, messageId, parameters, returnValue);
        }

        public override JObject ToJson()
        {
            var json = new JObject
            {
                ["message_type"] = MessageType,
                ["message_id"] = MessageId
            };

            // Null Params leaves the key out, while an empty list writes "params": [], so the
            // difference seen while parsing survives a round trip.
            if (Params != null)
            {
                var paramsArray = new JArray();
                foreach (var param in Params)
                {
                    // JObject.FromObject serializes each stored object into a new JObject before
                    // it is added to the array.
                    paramsArray.Add(JObject.FromObject(param));
                }

                json["params"] = paramsArray;
            }

            if (ReturnValue != null)
            {
                json["return_value"] = JObject.FromObject(ReturnValue);
            }

            return json;
        }
    }
}
