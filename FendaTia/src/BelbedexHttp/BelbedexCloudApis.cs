/*
 * Wraps the cloud's site endpoints over the shared BelbedexHttpClient session. GetSites appends
 * the reply to a list the caller supplies. AddSite and ModiFySite go through send, which writes
 * the reply data back into the same JSONSite, so the caller's object holds the cloud's record.
 * DeleteSite only returns the response.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using FendaTia.JSONElements;

namespace FendaTia.BelbedexHttp
{
    /// <summary>
    /// The sites of the logged-in user.
    /// </summary>
    public static class BelbedexCloudApis
    {
        /// <summary>
        /// Adds every site of the user to sites when the call succeeds.
        /// </summary>
        public static async Task<JSONServerResponse> GetSites(List<JSONSite> sites)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Get, "callmeapi/private/get_sites/").ConfigureAwait(false);
            if (response.isSuccess() && response.hasData())
            {
                // Appends rather than replaces, so entries already in the list stay and calling
                // twice with the same list adds every site again.
                sites.AddRange(response.getDataAs<List<JSONSite>>());
            }
            return response;
        }

        /// <summary>
        /// On success the site takes the cloud's record, its site_id included.
        /// </summary>
        public static Task<JSONServerResponse> AddSite(JSONSite site)
        {
            return send(HttpMethod.Put, "callmeapi/private/add_site/", site);
        }

        public static Task<JSONServerResponse> ModiFySite(JSONSite site)
        {
            return send(HttpMethod.Post, "callmeapi/private/modify_site/", site);
        }

        public static Task<JSONServerResponse> DeleteSite(JSONSite site)
        {
            // The site_id becomes the last path segment, and no body is sent.
            return BelbedexHttpClient.call(HttpMethod.Delete, "callmeapi/private/delete_site/" + site.site_id);
        }

        private static async Task<JSONServerResponse> send(HttpMethod method, string path, JSONSite site)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(method, path, site).ConfigureAwait(false);
            if (response.isSuccess() && response.hasData())
            {
                // PopulateObject sets only the fields present in the reply data; a failed call or
                // an empty reply leaves site as it was.
                JsonConvert.PopulateObject(response.getDataAsString(), site);
            }
            return response;
        }
    }
}
