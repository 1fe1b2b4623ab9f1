using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using FendaTia.JSONElements;

namespace FendaTia.BelbedexHttp
{
    /// <summary>
    /// Binds licences of the user's pool to apartments and frees them. The reply data holds one
    /// {"SUCCESS": bool, ...} per licence sent.
    /// </summary>
    public static class BelbedexCloudLicense
    {
        public static Task<JSONHttpResponse> DoAssignLicense(List<JSONLicenseInfo> licenses)
        {
            return BelbedexHttpClient.callHttp(HttpMethod.Post, "callmeapi/private/assign_licenses/", licenses);
        }

        public static Task<JSONHttpResponse> DoUnAssignLicense(List<JSONLicenseInfo> licenses)
        {
            return BelbedexHttpClient.callHttp(HttpMethod.Post, "callmeapi/private/unassign_licenses/", licenses);
        }
    }
}
