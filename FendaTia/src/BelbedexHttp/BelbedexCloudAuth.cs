using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using FendaTia.JSONElements;

namespace FendaTia.BelbedexHttp
{
    public static class BelbedexCloudAuth
    {
        /// <summary>
        /// Opens the session; on OK the session cookie stays in BelbedexHttpClient.Client.
        /// </summary>
        public static async Task<HttpStatusCode> UserLogin(string username, string password)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Post, "multiapi/public/user_login/", new { username, password }).ConfigureAwait(false);
            return response.getResponseCode();
        }

        /// <summary>
        /// Null when there is no session or the call failed.
        /// </summary>
        public static async Task<JSONAdministrator> GetUserProfile()
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Get, "multiapi/private/get_user_profile/").ConfigureAwait(false);
            return response.isSuccess() ? response.getDataAs<JSONAdministrator>() : null;
        }

        public static Task<JSONServerResponse> UpdateUserProfile(JSONAdministrator user)
        {
            return BelbedexHttpClient.call(HttpMethod.Post, "multiapi/private/update_user_profile/", user);
        }
    }

    public static class BelbedexCloudGpdr
    {
        /// <summary>
        /// The privacy statements of the origin (stm_id, title, text, language, Mandatory "1"/"0")
        /// with the user's answer in is_applyed ("1" accepted, "-1" refused, "0" none yet); null
        /// when the call failed.
        /// </summary>
        public static async Task<List<Dictionary<string, string>>> GetGpdrStatus(string origin)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Post, "multiapi/private/get_gdpr_status/", new { origin }).ConfigureAwait(false);
            return response.isSuccess() ? response.getDataAs<List<Dictionary<string, string>>>() : null;
        }

        public static Task<JSONHttpResponse> UpdateGpdrStatus(JSONGPDR_Update update)
        {
            return BelbedexHttpClient.callHttp(HttpMethod.Post, "multiapi/private/update_gdpr_status/", update);
        }
    }
}
