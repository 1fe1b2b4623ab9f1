// Stands in for the vendor cloud's HTTP front end (the multiapi/ and callmeapi/ paths the FendaTia client calls), and
// for the firmware manifest server (UASProxy) and the component server (QuanoRenComComponentManager).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FendaTia.JSONElements;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelbedexCloud
{
    public class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Body = new byte[0];
        public string Cookie;
    }

    public class Request
    {
        public string Method;
        /// <summary>
        /// The path segments after the verb, unescaped.
        /// </summary>
        public string[] Args;
        public byte[] Body;
        public string ContentType;
        public Account Account;

        public string Arg(int i)
        {
            return i < this.Args.Length ? this.Args[i] : null;
        }

        public JToken Json()
        {
            try
            {
                return JToken.Parse(Encoding.UTF8.GetString(this.Body));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public JObject JsonObject()
        {
            return this.Json() as JObject;
        }
    }

    public partial class CloudServer
    {
        public const string SessionCookie = "BLBSESSION";

        private readonly Dictionary<string, string> mSessions = new Dictionary<string, string>();
        private HttpListener mListener;
        private CloudStore mStore;

        public int Port { get; private set; }
        /// <summary>
        /// Folder of the firmware manifests, one "{model with '-' for '/'}.xml" each.
        /// </summary>
        public string FirmwareDir { get; set; }
        /// <summary>
        /// Folder of the components, "{name}/{version}.zip".
        /// </summary>
        public string ComponentsDir { get; set; }

        public CloudServer()
        {
            string home = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            this.FirmwareDir = Path.Combine(home, "firmware");
            this.ComponentsDir = Path.Combine(home, "components");
        }

        /// <summary>
        /// Serves http://127.0.0.1:port/ (port 0: a free one, then read Port) from dataFile; a missing data file starts
        /// from the seed.json next to this assembly.
        /// </summary>
        public void Start(int port, string dataFile)
        {
            string seed = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "seed.json");
            this.mStore = CloudStore.Load(dataFile, seed);
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            this.Port = port;
            this.mListener = new HttpListener();
            this.mListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            this.mListener.Start();
            Task.Run(() => this.Listen());
        }

        public void Stop()
        {
            this.mListener?.Close();
            this.mListener = null;
        }

        private async Task Listen()
        {
            HttpListener listener = this.mListener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Task.Run(() => this.Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                reply = this.Dispatch(context.Request);
            }
            catch (Exception ex)
            {
                reply = Envelope(500, EResultCodes.SERVER_ERROR, null, ex.Message);
            }
            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                if (reply.Cookie != null)
                    response.AppendHeader("Set-Cookie", reply.Cookie);
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private Reply Dispatch(HttpListenerRequest http)
        {
            string path = http.Url.AbsolutePath;
            if (path.EndsWith("/getManifest.php"))
                return this.Manifest(path);
            if (path.EndsWith("/getComponent.php") || path.EndsWith("/getComponentHash.php"))
                return this.Component(path.EndsWith("Hash.php"), http.QueryString["name"], http.QueryString["version"]);

            int start = path.IndexOf("/multiapi/", StringComparison.Ordinal);
            if (start < 0)
                start = path.IndexOf("/callmeapi/", StringComparison.Ordinal);
            if (start < 0)
                return Envelope(404, EResultCodes.Fail, null, "NotFound");
            string[] segments = path.Substring(start + 1).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            if (segments.Length < 3)
                return Envelope(404, EResultCodes.Fail, null, "NotFound");

            var request = new Request
            {
                Method = http.HttpMethod,
                Args = segments.Skip(3).ToArray(),
                ContentType = http.ContentType ?? "",
            };
            using (var body = new MemoryStream())
            {
                http.InputStream.CopyTo(body);
                request.Body = body.ToArray();
            }

            lock (this.mStore)
            {
                if (segments[1] == "private")
                {
                    Cookie cookie = http.Cookies[SessionCookie];
                    string email;
                    if (cookie == null || !this.mSessions.TryGetValue(cookie.Value, out email))
                        return Envelope(401, EResultCodes.Fail, null, "Unauthorized");
                    request.Account = this.mStore.FindAccount(email);
                }
                Reply reply = this.Route(segments[0] + "/" + segments[1] + "/" + segments[2], request);
                if (request.Method != "GET" && reply.Status < 300)
                    this.mStore.Save();
                return reply;
            }
        }

        private Reply Route(string verb, Request r)
        {
            switch (r.Method + " " + verb)
            {
                case "POST multiapi/public/user_login": return this.UserLogin(r);
                case "GET multiapi/private/get_user_profile": return Ok(Profile(r.Account));
                case "POST multiapi/private/update_user_profile": return this.UpdateUserProfile(r);
                case "POST multiapi/private/get_gdpr_status": return this.GetGdprStatus(r);
                case "POST multiapi/private/update_gdpr_status": return this.UpdateGdprStatus(r);
                case "GET multiapi/private/userdata": return this.GetBlob(r);
                case "POST multiapi/private/userdata": return this.SendBlob(r);
                case "DELETE multiapi/private/userdata": return this.DeleteBlob(r);

                case "GET callmeapi/private/get_sites": return this.GetSites(r);
                case "PUT callmeapi/private/add_site": return this.AddSite(r);
                case "POST callmeapi/private/modify_site": return this.ModifySite(r);
                case "DELETE callmeapi/private/delete_site": return this.DeleteSite(r);

                case "GET callmeapi/private/get_site_devices": return this.GetSiteDevices(r);
                case "GET callmeapi/private/get_device_data": return this.GetDevice(r, true);
                case "GET callmeapi/private/get_device_info": return this.GetDevice(r, false);
                case "GET callmeapi/private/get_device_status": return this.GetDeviceStatus(r);
                case "POST callmeapi/private/set_device_status": return this.SetDevice(r, true);
                case "POST callmeapi/private/set_device_info": return this.SetDevice(r, false);
                case "PUT callmeapi/private/add_device": return this.AddDevice(r);
                case "PUT callmeapi/private/add_device_2UC": return this.AddDevice2UC(r);
                case "DELETE callmeapi/private/delete_device": return this.DeleteDevice(r);
                case "POST callmeapi/private/add_channels_to_device": return this.AddChannels(r);

                case "POST callmeapi/private/set_channel_info": return this.SetChannelInfo(r);
                case "GET callmeapi/private/get_sharing_token": return this.GetSharingToken(r);
                case "GET callmeapi/private/get_sharing_users": return this.GetSharingUsers(r);
                case "POST callmeapi/private/set_master_user": return this.ChangeUser(r, u => u.Owner = true);
                case "POST callmeapi/private/remove_master_user": return this.ChangeUser(r, u => u.Owner = false);
                case "POST callmeapi/private/suspend_sharing": return this.ChangeUser(r, u => u.enabled = 0);
                case "POST callmeapi/private/restore_sharing": return this.ChangeUser(r, u => u.enabled = 1);
                case "DELETE callmeapi/private/remove_sharing": return this.ChangeUser(r, null);

                case "GET callmeapi/private/get_my_licenses":
                case "GET callmeapi/private/get_device_licenses": return Ok(new JArray());
                case "POST callmeapi/private/assign_licenses": return this.RefuseLicences(r, "NO_FREE_LICENSE");
                case "POST callmeapi/private/unassign_licenses": return this.RefuseLicences(r, "LICENSE_NOT_ASSIGNED");
                case "GET callmeapi/private/check_scratch_code":
                case "POST callmeapi/private/redeem_scratch_code": return Envelope(404, EResultCodes.Fail, null, "InvalidScratchCode");

                case "GET callmeapi/private/get_site_share": return this.GetSiteShare(r);
                case "GET callmeapi/private/get_site_kxml": return this.GetSiteKxml(r);
                case "POST callmeapi/private/set_site_kxml": return this.SetSiteKxml(r);
                case "POST callmeapi/private/set_installer_access": return this.SetInstallerAccess(r);
                case "POST callmeapi/private/transfer_site":
                case "POST callmeapi/private/cancel_site_transfer":
                case "POST callmeapi/private/transfer_installer":
                case "POST callmeapi/private/cancel_installer_transfer": return this.Transfer(r, verb.Substring(verb.LastIndexOf('/') + 1));
            }
            return Envelope(404, EResultCodes.Fail, null, "NotFound");
        }

        public static Reply Envelope(int status, EResultCodes code, JToken data, string message = null)
        {
            var envelope = new JObject
            {
                ["result_code"] = (int)code,
                ["result_msg"] = message ?? Text(code),
                ["data"] = data
            };
            return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(envelope.ToString(Formatting.None)) };
        }

        /// <summary>
        /// The result's name; several names share the success and the failure numbers.
        /// </summary>
        private static string Text(EResultCodes code)
        {
            switch (code)
            {
                case EResultCodes.Success: return "Success";
                case EResultCodes.Fail: return "Fail";
                case EResultCodes.RESULTCODE_DEVICE_ALREADY_ASSIGNED: return "DeviceAlreadyAssigned";
                default: return code.ToString();
            }
        }

        public static Reply Ok(JToken data)
        {
            return Envelope(200, EResultCodes.Success, data);
        }

        public static Reply BadRequest()
        {
            return Envelope(400, EResultCodes.Fail, null, "BadRequest");
        }

        private static JObject Profile(Account a)
        {
            return new JObject { ["email"] = a.email, ["name"] = a.name, ["surname"] = a.surname, ["language"] = a.language };
        }

        private Reply UserLogin(Request r)
        {
            JObject body = r.JsonObject();
            Account account = this.mStore.FindAccount((string)body?["username"]);
            if (account == null || account.password != (string)body["password"])
                return Envelope(401, EResultCodes.Fail, null, "InvalidCredentials");
            string token = Guid.NewGuid().ToString("N");
            this.mSessions[token] = account.email;
            Reply reply = Ok(Profile(account));
            reply.Cookie = SessionCookie + "=" + token + "; Path=/";
            return reply;
        }

        private Reply UpdateUserProfile(Request r)
        {
            JObject body = r.JsonObject();
            if (body == null)
                return BadRequest();
            r.Account.name = (string)body["name"] ?? r.Account.name;
            r.Account.surname = (string)body["surname"] ?? r.Account.surname;
            r.Account.language = (string)body["language"] ?? r.Account.language;
            return Ok(Profile(r.Account));
        }

        private JArray Statements(Account a, string origin)
        {
            var list = new JArray();
            foreach (Dictionary<string, string> stm in this.mStore.gdpr_statements.Where(s => s["origin"] == "" || s["origin"] == origin))
            {
                JObject item = JObject.FromObject(stm);
                string answer;
                item["is_applyed"] = a.gdpr.TryGetValue(stm["stm_id"], out answer) ? answer : "0";
                list.Add(item);
            }
            return list;
        }

        private Reply GetGdprStatus(Request r)
        {
            JObject body = r.JsonObject();
            return body == null ? BadRequest() : Ok(this.Statements(r.Account, (string)body["origin"] ?? ""));
        }

        private Reply UpdateGdprStatus(Request r)
        {
            JObject body = r.JsonObject();
            if (body == null || !(body["stm_list"] is JArray))
                return BadRequest();
            string origin = (string)body["origin"] ?? "";
            JArray statements = this.Statements(r.Account, origin);
            int i = 0;
            foreach (JToken answer in (JArray)body["stm_list"])
            {
                string id = (string)answer["stm_id"] ?? (i < statements.Count ? (string)statements[i]["stm_id"] : null);
                if (id != null)
                    r.Account.gdpr[id] = (string)answer["is_applyed"] ?? "0";
                i++;
            }
            return Ok(this.Statements(r.Account, origin));
        }

        private Reply Manifest(string path)
        {
            string[] parts = path.Split('/');
            string file = Path.Combine(this.FirmwareDir, parts[parts.Length - 2] + ".xml");
            if (!File.Exists(file))
                return new Reply { Status = 404 };
            return new Reply { ContentType = "text/xml; charset=utf-8", Body = File.ReadAllBytes(file) };
        }

        private Reply Component(bool hash, string name, string version)
        {
            string file = Path.Combine(this.ComponentsDir, name ?? "", (version ?? "") + ".zip");
            if (name == null || version == null || !File.Exists(file))
                return new Reply { Status = 404 };
            byte[] data = File.ReadAllBytes(file);
            if (!hash)
                return new Reply { ContentType = "application/zip", Body = data };
            using (MD5 md5 = MD5.Create())
            {
                string hex = BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
                return new Reply { Body = Encoding.UTF8.GetBytes(new JObject { ["md5"] = hex }.ToString(Formatting.None)) };
            }
        }
    }
}
