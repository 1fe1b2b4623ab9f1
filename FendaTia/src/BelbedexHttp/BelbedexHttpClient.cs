using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using FendaTia.JSONElements;
using USharpShared;

namespace FendaTia.BelbedexHttp
{
    /// <summary>
    /// The one HttpClient of every cloud call. Its cookie container keeps the session opened by
    /// BelbedexCloudAuth.UserLogin for the calls that follow.
    /// </summary>
    public static class BelbedexHttpClient
    {
        private const string CLOUD_ADDRESS_SETTING = "cloudAddress";
        private static readonly object mLock = new object();
        private static HttpClient mClient;

        public static HttpClient Client
        {
            get
            {
                lock (mLock)
                {
                    if (mClient == null)
                    {
                        mClient = create(SharedGlobal.SettingsManager.GetAppSetting<string>(CLOUD_ADDRESS_SETTING, null));
                    }
                    return mClient;
                }
            }
        }

        /// <summary>
        /// Points the client at hosts[region] (0 EU, 1 CN) unless the setting "cloudAddress" names
        /// another address; pathPrefix is appended to it. A new client is made each time, since the
        /// base address of a client cannot change once it has sent a request; the session of the
        /// old one is dropped.
        /// </summary>
        public static void setBelbedexHttpClientBase(string[] hosts, int region, string pathPrefix)
        {
            string address = SharedGlobal.SettingsManager.GetAppSetting<string>(CLOUD_ADDRESS_SETTING, "https://" + hosts[region] + "/");
            lock (mLock)
            {
                mClient = create(withSlash(address) + pathPrefix);
            }
        }

        /// <summary>
        /// Scheme, host and port of the cloud, e.g. "https://cloud.example"; "" when no address is
        /// set.
        /// </summary>
        public static string getBelbedexHttpClientOrigin()
        {
            Uri address = Client.BaseAddress;
            return address == null ? "" : address.GetLeftPart(UriPartial.Authority);
        }

        /// <summary>
        /// Sends body (if any) as JSON and reads the reply envelope; error statuses come back in
        /// the response, transport errors are thrown.
        /// </summary>
        internal static async Task<JSONServerResponse> call(HttpMethod method, string path, object body = null)
        {
            using (HttpResponseMessage response = await send(method, path, body).ConfigureAwait(false))
            {
                return await JSONServerResponse.readResponse(response).ConfigureAwait(false);
            }
        }

        internal static async Task<JSONHttpResponse> callHttp(HttpMethod method, string path, object body)
        {
            using (HttpResponseMessage response = await send(method, path, body).ConfigureAwait(false))
            {
                JSONHttpResponse result = new JSONHttpResponse { StatusCode = response.StatusCode };
                string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                try
                {
                    if (!String.IsNullOrWhiteSpace(text))
                        JsonConvert.PopulateObject(text, result);
                }
                catch (JsonException)
                {
                    Logger.log("Unreadable reply of " + path + ": " + text);
                }
                return result;
            }
        }

        private static Task<HttpResponseMessage> send(HttpMethod method, string path, object body)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, path);
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            return Client.SendAsync(request);
        }

        private static HttpClient create(string address)
        {
            HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), UseCookies = true });
            if (!String.IsNullOrEmpty(address))
            {
                client.BaseAddress = new Uri(withSlash(address));
            }
            return client;
        }

        private static string withSlash(string address)
        {
            return address.EndsWith("/") ? address : address + "/";
        }
    }
}
