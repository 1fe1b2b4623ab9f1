using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FendaTia.JSONElements
{
    /// <summary>
    /// Result codes of the cloud. The names that mean success share one value, as do the names
    /// of a generic failure.
    /// </summary>
    public enum EResultCodes
    {
        Success = 0,
        SUCCESS = Success,
        OK = Success,
        RESULT_OK = Success,
        RESULTCODE_OK = Success,
        eEverythingOk = Success,
        JSON_OK = Success,
        Fail = 1,
        RESULTCODE_FAIL = Fail,
        JSON_ERROR = Fail,
        SERVER_ERROR = 2,
        ERROR_SQL_DELETE = 3,
        DEVICE_IS_OFFLINE = 4,
        RESULTCODE_DEVICE_ALREADY_ASSIGNED = 5,
        ePermissionDenied = 6,
        RESULT_IP_USER_HAS_NO_ACCESS_RIGHTS = 7,
        eDeviceNotWorking = 8,
        eUnknownDeviceID = 9,
        eNoDeviceAssigned = 10,
        eMaximumReached = 11
    }

    /// <summary>
    /// The outcome of a cloud call: the HTTP status plus the reply envelope
    /// {"result_code": n, "result_msg": "DeviceAlreadyAssigned", "data": ...}.
    /// </summary>
    public class JSONServerResponse
    {
        [JsonIgnore]
        private HttpStatusCode mHttpStatusCode = HttpStatusCode.OK;
        [JsonProperty("result_code")]
        private EResultCodes mResultCode = EResultCodes.Success;
        [JsonProperty("result_msg")]
        private string mResultText;
        [JsonProperty("data")]
        private JToken mData;

        public JSONServerResponse()
        {
        }

        public JSONServerResponse(HttpStatusCode code)
        {
            this.mHttpStatusCode = code;
        }

        /// <summary>
        /// A body that is not an envelope gives Fail, an empty one the code of its HTTP status.
        /// </summary>
        public static async Task<JSONServerResponse> readResponse(HttpResponseMessage response)
        {
            JSONServerResponse result = new JSONServerResponse(response.StatusCode);
            string body = response.Content == null ? "" : await response.Content.ReadAsStringAsync();

            if (string.IsNullOrWhiteSpace(body))
            {
                result.mResultCode = response.StatusCode == HttpStatusCode.OK ? EResultCodes.Success : EResultCodes.Fail;
                return result;
            }
            try
            {
                JsonConvert.PopulateObject(body, result);
            }
            catch (JsonException)
            {
                result.mResultCode = EResultCodes.Fail;
            }
            return result;
        }

        public bool isSuccess()
        {
            return this.mHttpStatusCode == HttpStatusCode.OK && this.mResultCode == EResultCodes.Success;
        }

        public bool hasData()
        {
            return this.mData != null && this.mData.Type != JTokenType.Null;
        }

        public T getDataAs<T>()
        {
            return this.hasData() ? this.mData.ToObject<T>() : default(T);
        }

        public string getDataAsString()
        {
            return this.hasData() ? this.mData.ToString(Formatting.None) : null;
        }

        public HttpStatusCode getResponseCode()
        {
            return this.mHttpStatusCode;
        }

        public void setHttpStatusCode(HttpStatusCode code)
        {
            this.mHttpStatusCode = code;
        }

        public EResultCodes GetResultCode()
        {
            return this.mResultCode;
        }

        public void setResultCode(EResultCodes code)
        {
            this.mResultCode = code;
            this.mResultText = null;
        }

        /// <summary>
        /// The cloud's own text for the result, e.g. "DeviceAlreadyAssigned"; the code's name
        /// when the cloud gave none.
        /// </summary>
        public string GetResultCodeAsString()
        {
            return string.IsNullOrEmpty(this.mResultText) ? this.mResultCode.ToString() : this.mResultText;
        }
    }

    /// <summary>
    /// The reply of the licence and privacy calls: the HTTP status and the "data" of the body.
    /// </summary>
    public class JSONHttpResponse
    {
        [JsonIgnore]
        public HttpStatusCode StatusCode { get; set; }
        [JsonProperty("data")]
        private JToken mData;

        public bool isSuccess()
        {
            return this.StatusCode == HttpStatusCode.OK;
        }

        public T getDataAsObject<T>()
        {
            return this.mData == null ? default(T) : this.mData.ToObject<T>();
        }
    }
}
