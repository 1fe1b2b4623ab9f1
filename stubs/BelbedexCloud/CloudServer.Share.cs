// Stands in for the vendor cloud's channels, sharing users, licences (an empty pool: every request is refused) and the
// site share of XML sites (owner and installer state, the per-site KXML store).
using System;
using System.Linq;
using FendaTia.JSONElements;
using Newtonsoft.Json.Linq;

namespace BelbedexCloud
{
    public partial class CloudServer
    {
        /// <summary>
        /// The channel named by the path id, else by the body's channel_id or device_uid + channel_number, in a device
        /// the user reaches. Null when found; else the refusal.
        /// </summary>
        private Reply CheckChannel(string channelId, string deviceUid, string channelNumber, Account a, out Channel channel)
        {
            Device device = null;
            channel = this.mStore.FindChannel(channelId, deviceUid, channelNumber, out device);
            if (channel == null)
                return Envelope(404, EResultCodes.Fail, null, "UnknownChannel");
            return this.CheckDevice(device.device_uid, a, out device);
        }

        private Reply CheckChannel(JObject body, Account a, out Channel channel)
        {
            channel = null;
            if (body == null)
                return BadRequest();
            return this.CheckChannel((string)body["channel_id"], (string)body["device_uid"], (string)body["channel_number"], a, out channel);
        }

        private Reply SetChannelInfo(Request r)
        {
            JObject body = r.JsonObject();
            Channel channel;
            Reply refused = this.CheckChannel(body, r.Account, out channel);
            if (refused != null)
                return refused;
            channel.channel_name = (string)body["channel_name"] ?? channel.channel_name;
            channel.channel_description = (string)body["channel_description"] ?? channel.channel_description;
            return Ok(null);
        }

        private Reply GetSharingToken(Request r)
        {
            Channel channel;
            Reply refused = this.CheckChannel(r.Arg(0), null, null, r.Account, out channel);
            if (refused != null)
                return refused;
            if (channel.sharing_token == null)
                channel.sharing_token = Guid.NewGuid().ToString("N");
            return Ok(new JObject { ["sharing_token"] = channel.sharing_token });
        }

        private Reply GetSharingUsers(Request r)
        {
            Channel channel;
            Reply refused = this.CheckChannel(r.Arg(1), null, null, r.Account, out channel);
            if (refused != null && refused.Status == 404 && r.Arg(0) != null)
                refused = this.CheckChannel(null, r.Arg(0), r.Arg(1), r.Account, out channel);
            return refused ?? Ok(JArray.FromObject(channel.users));
        }

        /// <summary>
        /// change null removes the user from the channel.
        /// </summary>
        private Reply ChangeUser(Request r, Action<User> change)
        {
            JObject body = r.Method == "DELETE" ? new JObject { ["channel_id"] = r.Arg(0), ["user_id"] = r.Arg(1) } : r.JsonObject();
            Channel channel;
            Reply refused = this.CheckChannel(body, r.Account, out channel);
            if (refused != null)
                return refused;
            User user = channel.users.FirstOrDefault(u => u.userId == (string)body["user_id"]) ??
                channel.users.FirstOrDefault(u => body["email"] != null && u.email == (string)body["email"]);
            if (user == null)
                return Envelope(404, EResultCodes.Fail, null, "UnknownUser");
            if (change == null)
            {
                channel.users.Remove(user);
                return Ok(null);
            }
            bool wasOwner = user.Owner;
            change(user);
            if (user.Owner && !wasOwner)
                channel.users.Where(u => u != user).ToList().ForEach(u => u.Owner = false);
            return Ok(JObject.FromObject(user));
        }

        private Reply RefuseLicences(Request r, string error)
        {
            JArray licences = r.Json() as JArray;
            if (licences == null)
                return BadRequest();
            return Ok(new JArray(licences.Select(l => new JObject { ["SUCCESS"] = false, ["ERROR"] = error })));
        }

        /// <summary>
        /// The site with that intercom uid of which the user is owner or installer; else the refusal.
        /// </summary>
        private Reply CheckShare(string uid, Account a, bool reach, out Site site)
        {
            site = this.mStore.sites.FirstOrDefault(s => !string.IsNullOrEmpty(uid) && s.ipercom_uid == uid &&
                (Owns(s, a) || string.Equals(s.installer, a.email, StringComparison.OrdinalIgnoreCase)));
            if (site == null)
                return Envelope(404, EResultCodes.Fail, null, "UnknownSite");
            return reach && !Reaches(site, a) ? Envelope(403, EResultCodes.ePermissionDenied, null) : null;
        }

        private string DisplayName(string email)
        {
            Account a = email == null ? null : this.mStore.FindAccount(email);
            return a == null ? email : (a.name + " " + a.surname).Trim();
        }

        /// <summary>
        /// owner.status is seen from the caller: NO_OWNER when he owns the site and may transfer it, ASSIGNED when
        /// someone else owns it.
        /// </summary>
        private Reply GetSiteShare(Request r)
        {
            Site site = null;
            Reply refused = this.CheckShare(r.Arg(0), r.Account, false, out site);
            if (refused != null)
                return refused;
            return Ok(new JObject
            {
                ["site_id"] = site.site_id,
                ["name"] = site.name,
                ["owner"] = new JObject
                {
                    ["status"] = site.proposed_owner != null ? "IN_TRANSFER" : string.IsNullOrEmpty(site.owner) ? "NO_OWNER_PRESENT" :
                        Owns(site, r.Account) ? "NO_OWNER" : "ASSIGNED",
                    ["current_owner"] = site.owner,
                    ["current_owner_name"] = this.DisplayName(site.owner),
                    ["proposed_owner"] = site.proposed_owner,
                    ["proposed_owner_name"] = this.DisplayName(site.proposed_owner)
                },
                ["installer"] = new JObject
                {
                    ["status"] = site.proposed_installer != null ? "IN_TRANSFER" : "NONE",
                    ["current_installer"] = site.installer,
                    ["current_installer_name"] = this.DisplayName(site.installer),
                    ["proposed_installer"] = site.proposed_installer,
                    ["installer_enabled"] = site.installer_enabled
                }
            });
        }

        private Reply GetSiteKxml(Request r)
        {
            Site site = null;
            Reply refused = this.CheckShare(r.Arg(0), r.Account, true, out site);
            if (refused != null)
                return refused;
            return Ok((r.Arg(1) == "custom" ? site.custom : site.kxml) ?? "");
        }

        private Reply SetSiteKxml(Request r)
        {
            JObject body = r.JsonObject();
            Site site = null;
            Reply refused = body == null ? BadRequest() : this.CheckShare(r.Arg(0), r.Account, true, out site);
            if (refused != null)
                return refused;
            if (r.Arg(1) == "custom")
                site.custom = (string)body["data"] ?? "";
            else
                site.kxml = (string)body["data"] ?? "";
            site.tsupd = DateTime.UtcNow;
            return Ok(null);
        }

        private Reply SetInstallerAccess(Request r)
        {
            JObject body = r.JsonObject();
            Site site = null;
            Reply refused = body == null ? BadRequest() : this.CheckSite((string)body["site_id"], r.Account, true, out site);
            if (refused != null)
                return refused;
            site.installer_enabled = (bool?)body["enabled"] ?? false;
            return Ok(null);
        }

        private Reply Transfer(Request r, string verb)
        {
            JObject body = r.JsonObject();
            Site site = null;
            Reply refused = body == null ? BadRequest() : this.CheckShare((string)body["ipercom_uid"], r.Account, true, out site);
            if (refused == null && !Owns(site, r.Account))
                refused = Envelope(403, EResultCodes.ePermissionDenied, null);
            if (refused != null)
                return refused;
            switch (verb)
            {
                case "transfer_site":
                    site.proposed_owner = (string)body["new_owner"];
                    break;
                case "cancel_site_transfer":
                    site.proposed_owner = null;
                    break;
                case "transfer_installer":
                    site.proposed_installer = (string)body["new_installer"];
                    site.installer_blobs = body["blobs"]?.ToObject<System.Collections.Generic.List<string>>();
                    break;
                default:
                    site.proposed_installer = null;
                    site.installer_blobs = null;
                    break;
            }
            return Ok(null);
        }
    }
}
