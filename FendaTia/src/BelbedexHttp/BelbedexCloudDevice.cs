using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FendaTia.JSONElements;

namespace FendaTia.BelbedexHttp
{
    /// <summary>
    /// The devices of the user's sites, by device_uid.
    /// </summary>
    public static class BelbedexCloudDevice
    {
        /// <summary>
        /// The site's devices; an empty list when the site has none, null when the call failed.
        /// </summary>
        public static async Task<List<JSONDevice>> GetSiteDevices(JSONSite site)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Get, "callmeapi/private/get_site_devices/" + site.site_id).ConfigureAwait(false);
            if (!response.isSuccess())
            {
                return null;
            }
            List<JSONDevice> devices = response.getDataAs<List<JSONDevice>>() ?? new List<JSONDevice>();
            foreach (JSONDevice device in devices)
            {
                device.parentSite = site;
                linkChannels(device);
            }
            return devices;
        }

        /// <summary>
        /// Fills device in place with the cloud's record (channels and their users included); a
        /// failed call leaves it as it was.
        /// </summary>
        public static async Task<JSONServerResponse> GetDeviceData(JSONDevice device)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Get, "callmeapi/private/get_device_data/" + uid(device)).ConfigureAwait(false);
            if (response.isSuccess() && response.hasData())
            {
                JsonConvert.PopulateObject(response.getDataAsString(), device);
                linkChannels(device);
            }
            return response;
        }

        /// <summary>
        /// The device's assignment; eNoDeviceAssigned when it belongs to no site.
        /// </summary>
        public static Task<JSONServerResponse> GetDeviceInfo(JSONDevice device)
        {
            return BelbedexHttpClient.call(HttpMethod.Get, "callmeapi/private/get_device_info/" + uid(device));
        }

        /// <summary>
        /// Reads the status into device.
        /// </summary>
        public static async Task<JSONServerResponse> GetDeviceStatus(JSONDevice device)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Get, "callmeapi/private/get_device_status/" + uid(device)).ConfigureAwait(false);
            if (response.isSuccess() && response.hasData())
            {
                device.setStatus(response.getDataAs<JObject>()["status"].ToObject<JSONDevice.EDeviceStatus>());
            }
            return response;
        }

        public static async Task<JSONServerResponse> setDeviceStatus(JSONDevice device, JSONDevice.EDeviceStatus status)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Post, "callmeapi/private/set_device_status/",
                new { device.device_uid, status = (int)status }).ConfigureAwait(false);
            if (response.isSuccess())
            {
                device.setStatus(status);
            }
            return response;
        }

        public static Task<JSONServerResponse> SetDeviceInfo(JSONDevice device)
        {
            return BelbedexHttpClient.call(HttpMethod.Post, "callmeapi/private/set_device_info/",
                new { device.device_uid, device.device_name, device.device_description });
        }

        /// <summary>
        /// Assigns the device to the site (to device.site_id when site is null). The site_id the
        /// cloud reports is copied into device also on a refusal, so that the caller can tell a
        /// device held by another site.
        /// </summary>
        public static async Task<JSONServerResponse> addNewDevice(JSONSite site, JSONDevice device)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Put, "callmeapi/private/add_device/",
                new { site_id = site != null ? site.site_id : device.site_id, device.device_uid, device.device_model, device.device_name, device.device_description }).ConfigureAwait(false);
            string siteId = reportedSiteId(response);
            if (siteId != null)
            {
                device.site_id = siteId;
            }
            if (response.isSuccess() && site != null)
            {
                device.parentSite = site;
            }
            return response;
        }

        public static Task<JSONServerResponse> DeleteDevice(JSONDevice device)
        {
            return BelbedexHttpClient.call(HttpMethod.Delete, "callmeapi/private/delete_device/" + uid(device));
        }

        /// <summary>
        /// True when the cloud has the device assigned to a site other than site.
        /// </summary>
        public static async Task<bool> IsDeviceInUseBySite(JSONDevice device, JSONSite site)
        {
            string siteId = reportedSiteId(await GetDeviceInfo(device).ConfigureAwait(false));
            return !String.IsNullOrEmpty(siteId) && siteId != site.site_id;
        }

        private static string reportedSiteId(JSONServerResponse response)
        {
            JObject data = response.hasData() ? response.getDataAs<JToken>() as JObject : null;
            return (string)data?["site_id"];
        }

        /// <summary>
        /// Channels name their device, so that the channel and sharing calls can identify them.
        /// </summary>
        private static void linkChannels(JSONDevice device)
        {
            device.channels?.ForEach(c => c.device_uid = device.device_uid);
        }

        private static string uid(JSONDevice device)
        {
            return Uri.EscapeDataString(device.device_uid ?? "");
        }
    }
}
