// Stands in for the vendor cloud's user data store (multiapi/private/userdata), sites and devices (callmeapi).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using FendaTia.JSONElements;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelbedexCloud
{
    public partial class CloudServer
    {
        private static bool Owns(Site s, Account a)
        {
            return string.Equals(s.owner, a.email, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The owner, or the site's installer while the owner lets him in.
        /// </summary>
        private static bool Reaches(Site s, Account a)
        {
            return Owns(s, a) || (s.installer_enabled && string.Equals(s.installer, a.email, StringComparison.OrdinalIgnoreCase));
        }

        private static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private Reply GetBlob(Request r)
        {
            List<Blob> blobs = this.mStore.BlobsOf(r.Account.email);
            string key = r.Arg(0);
            if (key == null)
            {
                var list = new JArray(blobs.Select(b =>
                {
                    byte[] data = Convert.FromBase64String(b.data);
                    using (MD5 md5 = MD5.Create())
                    {
                        return new JObject
                        {
                            ["key"] = b.key,
                            ["size"] = data.Length,
                            ["md5"] = BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant(),
                            ["creation_date"] = b.creation_date
                        };
                    }
                }));
                return new Reply { Body = Encoding.UTF8.GetBytes(list.ToString(Formatting.None)) };
            }
            Blob blob = blobs.FirstOrDefault(b => b.key == key);
            if (blob == null)
                return new Reply { Status = 404 };
            return new Reply { ContentType = "application/octet-stream", Body = Convert.FromBase64String(blob.data) };
        }

        private Reply SendBlob(Request r)
        {
            string key = r.Arg(0);
            byte[] data = key == null ? null : FormPart(r, key);
            if (data == null)
                return new Reply { Status = 400 };
            List<Blob> blobs = this.mStore.BlobsOf(r.Account.email);
            blobs.RemoveAll(b => b.key == key);
            blobs.Add(new Blob { key = key, data = Convert.ToBase64String(data), creation_date = Now() });
            return new Reply();
        }

        /// <summary>
        /// Idempotent: the window deletes a site's blob after the load has already removed it.
        /// </summary>
        private Reply DeleteBlob(Request r)
        {
            this.mStore.BlobsOf(r.Account.email).RemoveAll(b => b.key == r.Arg(0));
            return new Reply();
        }

        /// <summary>
        /// The content of the multipart/form-data part with that name; null when there is none.
        /// </summary>
        private static byte[] FormPart(Request r, string name)
        {
            Match m = Regex.Match(r.ContentType, "boundary=\"?([^\";]+)\"?");
            if (!r.ContentType.StartsWith("multipart/form-data") || !m.Success)
                return null;
            byte[] body = r.Body;
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + m.Groups[1].Value);
            int at = IndexOf(body, delimiter, 0);
            while (at >= 0)
            {
                int headersStart = at + delimiter.Length + 2;
                int next = IndexOf(body, delimiter, headersStart);
                int headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), headersStart);
                if (next < 0 || headersEnd < 0 || headersEnd > next)
                    return null;
                string headers = Encoding.UTF8.GetString(body, headersStart, headersEnd - headersStart);
                Match partName = Regex.Match(headers, "(?:^|;)\\s*name=\"?([^\";\\r\\n]*)\"?", RegexOptions.Multiline);
                if (partName.Success && partName.Groups[1].Value == name)
                {
                    var data = new byte[next - 2 - (headersEnd + 4)];
                    Array.Copy(body, headersEnd + 4, data, 0, data.Length);
                    return data;
                }
                at = next;
            }
            return null;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        private Reply GetSites(Request r)
        {
            return Ok(new JArray(this.mStore.sites.Where(s => Reaches(s, r.Account)).Select(CloudStore.SiteRecord)));
        }

        private Reply AddSite(Request r)
        {
            JObject body = r.JsonObject();
            if (body == null)
                return BadRequest();
            var site = new Site
            {
                site_id = this.mStore.next_site_id++,
                owner = r.Account.email,
                name = (string)body["name"] ?? "",
                description = (string)body["description"] ?? "",
                ipercom_uid = (string)body["ipercom_uid"] ?? "",
                system_id = (string)body["system_id"] ?? "",
                tsupd = DateTime.UtcNow
            };
            this.mStore.sites.Add(site);
            return Ok(CloudStore.SiteRecord(site));
        }

        /// <summary>
        /// Null when the user reaches the site; else the refusal.
        /// </summary>
        private Reply CheckSite(string siteId, Account a, bool ownerOnly, out Site site)
        {
            int id;
            site = int.TryParse(siteId, out id) ? this.mStore.FindSite(id) : null;
            if (site == null)
                return Envelope(404, EResultCodes.Fail, null, "UnknownSite");
            if (ownerOnly ? !Owns(site, a) : !Reaches(site, a))
                return Envelope(403, EResultCodes.ePermissionDenied, null);
            return null;
        }

        private Reply ModifySite(Request r)
        {
            JObject body = r.JsonObject();
            Site site = null;
            Reply refused = body == null ? BadRequest() : this.CheckSite((string)body["site_id"], r.Account, false, out site);
            if (refused != null)
                return refused;
            site.name = (string)body["name"] ?? site.name;
            site.description = (string)body["description"] ?? site.description;
            site.ipercom_uid = (string)body["ipercom_uid"] ?? site.ipercom_uid;
            site.system_id = (string)body["system_id"] ?? site.system_id;
            site.tsupd = DateTime.UtcNow;
            return Ok(CloudStore.SiteRecord(site));
        }

        private Reply DeleteSite(Request r)
        {
            Site site = null;
            Reply refused = this.CheckSite(r.Arg(0), r.Account, true, out site);
            if (refused != null)
                return refused;
            foreach (Device d in this.mStore.devices.Where(d => d.site_id == site.site_id))
                d.site_id = 0;
            this.mStore.sites.Remove(site);
            return Ok(null);
        }

        private Reply GetSiteDevices(Request r)
        {
            Site site = null;
            Reply refused = this.CheckSite(r.Arg(0), r.Account, false, out site);
            if (refused != null)
                return refused;
            return Ok(new JArray(this.mStore.devices.Where(d => d.site_id == site.site_id).Select(d => this.mStore.DeviceRecord(d, false))));
        }

        /// <summary>
        /// Null when the device is in a site the user reaches; else the refusal.
        /// </summary>
        private Reply CheckDevice(string uid, Account a, out Device device)
        {
            device = uid == null ? null : this.mStore.FindDevice(uid);
            if (device == null)
                return Envelope(404, EResultCodes.eUnknownDeviceID, null);
            Site site = this.mStore.FindSite(device.site_id);
            if (site == null)
                return Envelope(404, EResultCodes.eNoDeviceAssigned, this.mStore.DeviceRecord(device, false));
            if (!Reaches(site, a))
                return Envelope(403, EResultCodes.RESULT_IP_USER_HAS_NO_ACCESS_RIGHTS, ForeignDevice(device));
            return null;
        }

        private static JObject ForeignDevice(Device d)
        {
            return new JObject { ["device_uid"] = d.device_uid, ["device_model"] = d.device_model, ["site_id"] = d.site_id.ToString() };
        }

        private Reply GetDevice(Request r, bool withChannels)
        {
            Device device = null;
            return this.CheckDevice(r.Arg(0), r.Account, out device) ?? Ok(this.mStore.DeviceRecord(device, withChannels));
        }

        /// <summary>
        /// Any known device, in a site or not: the client reads it before adding the device.
        /// </summary>
        private Reply GetDeviceStatus(Request r)
        {
            Device device = r.Arg(0) == null ? null : this.mStore.FindDevice(r.Arg(0));
            return device == null ? Envelope(404, EResultCodes.eUnknownDeviceID, null) : Ok(new JObject { ["status"] = device.status });
        }

        private Reply SetDevice(Request r, bool status)
        {
            JObject body = r.JsonObject();
            Device device = null;
            Reply refused = body == null ? BadRequest() : this.CheckDevice((string)body["device_uid"], r.Account, out device);
            if (refused != null)
                return refused;
            if (status)
            {
                int value;
                if (!int.TryParse((string)body["status"], out value) || !Enum.IsDefined(typeof(JSONDevice.EDeviceStatus), value))
                    return BadRequest();
                device.status = value;
            }
            else
            {
                device.device_name = (string)body["device_name"] ?? device.device_name;
                device.device_description = (string)body["device_description"] ?? device.device_description;
            }
            return Ok(this.mStore.DeviceRecord(device, false));
        }

        /// <summary>
        /// Puts a known device into a site of the user; idempotent.
        /// </summary>
        private Reply Assign(string uid, string siteId, Account a, out Device device)
        {
            device = uid == null ? null : this.mStore.FindDevice(uid);
            if (device == null)
                return Envelope(404, EResultCodes.eUnknownDeviceID, null);
            Site site = null;
            Reply refused = this.CheckSite(siteId, a, false, out site);
            if (refused != null)
                return refused;
            if (!device.working)
                return Envelope(409, EResultCodes.eDeviceNotWorking, null);
            Site current = this.mStore.FindSite(device.site_id);
            if (current != null && current != site)
            {
                if (!Reaches(current, a))
                    return Envelope(403, EResultCodes.RESULT_IP_USER_HAS_NO_ACCESS_RIGHTS, ForeignDevice(device));
                return Envelope(409, EResultCodes.RESULTCODE_DEVICE_ALREADY_ASSIGNED, this.mStore.DeviceRecord(device, false));
            }
            device.site_id = site.site_id;
            return null;
        }

        private Reply AddDevice(Request r)
        {
            JObject body = r.JsonObject();
            if (body == null)
                return BadRequest();
            Device device = null;
            Reply refused = this.Assign((string)body["device_uid"], (string)body["site_id"], r.Account, out device);
            if (refused != null)
                return refused;
            device.device_name = (string)body["device_name"] ?? device.device_name;
            device.device_description = (string)body["device_description"] ?? device.device_description;
            return Ok(this.mStore.DeviceRecord(device, false));
        }

        private Reply AddDevice2UC(Request r)
        {
            JObject body = r.JsonObject();
            if (body == null)
                return BadRequest();
            string uid = (string)body["ipercom_uid"];
            Device device = null;
            if ((string)body["set_ownership"] == "true")
            {
                Reply refused = this.Assign(uid, (string)body["site_id"], r.Account, out device);
                if (refused != null)
                    return refused;
                Site site = this.mStore.FindSite(device.site_id);
                if (string.IsNullOrEmpty(site.ipercom_uid))
                    site.ipercom_uid = uid;
            }
            else
            {
                Reply refused = this.CheckDevice(uid, r.Account, out device);
                if (refused != null)
                    return refused;
            }
            return Ok(this.mStore.DeviceRecord(device, false));
        }

        private Reply DeleteDevice(Request r)
        {
            Device device = null;
            Reply refused = this.CheckDevice(r.Arg(0), r.Account, out device);
            if (refused != null)
                return refused;
            device.site_id = 0;
            return Ok(null);
        }

        private Reply AddChannels(Request r)
        {
            JObject body = r.JsonObject();
            Device device = null;
            Reply refused = body == null || !(body["channels"] is JArray) ? BadRequest() : this.CheckDevice((string)body["device_uid"], r.Account, out device);
            if (refused != null)
                return refused;
            foreach (JObject item in ((JArray)body["channels"]).OfType<JObject>())
            {
                int number = (int?)item["channel_number"] ?? 0;
                Channel channel = device.channels.FirstOrDefault(c => c.channel_number == number);
                if (channel == null)
                {
                    channel = new Channel { channel_number = number };
                    device.channels.Add(channel);
                }
                channel.channel_name = (string)item["channel_name"] ?? "";
                channel.channel_description = (string)item["channel_description"] ?? "";
                channel.channel_type = (int?)item["channel_type"] ?? 0;
                channel.is_avatar = (string)item["is_avatar"] ?? "0";
                channel.channel_hybrid = (string)item["channel_hybrid"] ?? "0";
                channel.topology = (string)item["topology"] ?? "";
            }
            device.channels.Sort((a, b) => a.channel_number.CompareTo(b.channel_number));
            return Ok(null);
        }
    }
}
