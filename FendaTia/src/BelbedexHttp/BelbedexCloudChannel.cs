using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using FendaTia.JSONElements;

namespace FendaTia.BelbedexHttp
{
    /// <summary>
    /// The apartments (channels) of a device. A channel is known to the cloud as
    /// "&lt;device_uid&gt;_&lt;channel_number&gt;".
    /// </summary>
    public static class BelbedexCloudChannel
    {
        public static Task<JSONServerResponse> SetChannelInfo(JSONChannel channel)
        {
            return BelbedexHttpClient.call(HttpMethod.Post, "callmeapi/private/set_channel_info/", new
            {
                channel_id = getChannelId(channel),
                channel.device_uid,
                channel.channel_number,
                channel.channel_name,
                channel.channel_description
            });
        }

        /// <summary>
        /// Stores the channel's sharing token in channel.sharing_token.
        /// </summary>
        public static async Task<JSONServerResponse> GetSharingToken(JSONChannel channel)
        {
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Get,
                "callmeapi/private/get_sharing_token/" + Uri.EscapeDataString(getChannelId(channel))).ConfigureAwait(false);
            if (response.isSuccess() && response.hasData())
            {
                channel.sharing_token = (string)response.getDataAs<JObject>()["sharing_token"];
            }
            return response;
        }

        internal static string getChannelId(JSONChannel channel)
        {
            return channel.device_uid + "_" + channel.channel_number;
        }
    }

    /// <summary>
    /// The users sharing an apartment.
    /// </summary>
    public static class BelbedexCloudUser
    {
        public static Task<JSONServerResponse> SetMasterUser(JSONChannel channel, JSONUser user)
        {
            return userCall("set_master_user/", channel, user);
        }

        public static Task<JSONServerResponse> RemoveMasterUser(JSONChannel channel, JSONUser user)
        {
            return userCall("remove_master_user/", channel, user);
        }

        public static Task<JSONServerResponse> SuspendSharing(JSONChannel channel, JSONUser user)
        {
            return userCall("suspend_sharing/", channel, user);
        }

        public static Task<JSONServerResponse> RestoreSharing(JSONChannel channel, JSONUser user)
        {
            return userCall("restore_sharing/", channel, user);
        }

        public static Task<JSONServerResponse> RemoveSharing(JSONChannel channel, JSONUser user)
        {
            return BelbedexHttpClient.call(HttpMethod.Delete, "callmeapi/private/remove_sharing/" +
                Uri.EscapeDataString(BelbedexCloudChannel.getChannelId(channel)) + "/" + Uri.EscapeDataString(user.userId ?? ""));
        }

        /// <summary>
        /// Replaces channel.users with the cloud's list, with no edit pending.
        /// </summary>
        public static async Task<JSONServerResponse> GetSharingUsers(JSONDevice device, JSONChannel channel)
        {
            string deviceUid = device?.device_uid ?? channel.device_uid;
            JSONServerResponse response = await BelbedexHttpClient.call(HttpMethod.Get, "callmeapi/private/get_sharing_users/" +
                Uri.EscapeDataString(deviceUid ?? "") + "/" + Uri.EscapeDataString(deviceUid + "_" + channel.channel_number)).ConfigureAwait(false);
            if (response.isSuccess())
            {
                channel.users = response.getDataAs<List<JSONUser>>() ?? new List<JSONUser>();
                channel.users.ForEach(u => u.resetUserStatus());
            }
            return response;
        }

        private static Task<JSONServerResponse> userCall(string verb, JSONChannel channel, JSONUser user)
        {
            return BelbedexHttpClient.call(HttpMethod.Post, "callmeapi/private/" + verb, new
            {
                channel_id = BelbedexCloudChannel.getChannelId(channel),
                channel.device_uid,
                channel.channel_number,
                user_id = user.userId,
                user.email
            });
        }
    }
}
