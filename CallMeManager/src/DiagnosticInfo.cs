/*
 * Collects and displays a per-site snapshot of what the cloud API returns. addSite walks the
 * site's devices and, optionally, each channel's sharing users through blocking GETs made by call,
 * which logs every request and reply. The finished snapshot then replaces the site's entry in one
 * shared, locked dictionary. ShowDebugForm reads that entry into a non-modal window of three list
 * tabs, so addSite must run for a site first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using BelbedexCustomControlsLib;
using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using USharpShared;

namespace CallMeManager
{
    /// <summary>
    /// A debug aid: reads what the cloud holds for a site (its devices, their channels and the
    /// users sharing them), keeping every API call made with its request and reply, and shows
    /// it for the site in a window.
    /// </summary>
    public class DiagnosticInfo
    {
        /// <summary>
        /// One snapshot per read. It holds the devices as finally read and every call made, in call
        /// order, failed calls included.
        /// </summary>
        private class SiteDiagnostics
        {
            public JSONSite Site;
            public List<JSONDevice> Devices = new List<JSONDevice>();
            public List<ApiCallLog> Calls = new List<ApiCallLog>();
        }

        private static readonly DiagnosticInfo mInstance = new DiagnosticInfo();
        /// <summary>
        /// Keyed by site_id, with a null id stored under the empty string. ShowDebugForm applies
        /// the same mapping when it looks a site up.
        /// </summary>
        private readonly Dictionary<string, SiteDiagnostics> mSites = new Dictionary<string, SiteDiagnostics>();

        public static DiagnosticInfo GetInstance()
        {
            return mInstance;
        }

        /// <summary>
        /// Reads the site's devices and each device's record with its channels; with level above
        /// 0 also the users sharing each channel. Replaces what was read before for the site.
        /// </summary>
        public void addSite(JSONSite site, int level)
        {
            // A fresh snapshot each time, so a second read of a site replaces the first instead of
            // adding to it.
            SiteDiagnostics diagnostics = new SiteDiagnostics { Site = site };
            // A listing that yields nothing becomes an empty list. The snapshot then has no
            // devices but still has the logged call.
            List<JSONDevice> devices = call(diagnostics, "callmeapi/private/get_site_devices/" + site.site_id).getDataAs<List<JSONDevice>>() ?? new List<JSONDevice>();
            foreach (JSONDevice listed in devices)
            {
                // If the detail read yields nothing, the listed entry is kept. The device still
                // appears, with whatever the listing carried.
                JSONDevice device = call(diagnostics, "callmeapi/private/get_device_data/" + Uri.EscapeDataString(listed.device_uid)).getDataAs<JSONDevice>() ?? listed;
                diagnostics.Devices.Add(device);
                // Level 0 makes no sharing calls. With a level above 0, two devices of three
                // channels each cost 1 + 2 + 6 = 9 calls.
                foreach (JSONChannel channel in level > 0 && device.channels != null ? device.channels : new List<JSONChannel>())
                {
                    // The last segment is the device uid, an underscore and the channel number,
                    // escaped as one segment: ABC and 2 give ABC_2.
                    channel.users = call(diagnostics, "callmeapi/private/get_sharing_users/" + Uri.EscapeDataString(device.device_uid) + "/" +
                        Uri.EscapeDataString(device.device_uid + "_" + channel.channel_number)).getDataAs<List<JSONUser>>();
                }
            }
            // Only the store is locked. The calls run outside the lock and the snapshot is
            // published whole, so a reader sees either the old entry or the new one.
            lock (mSites)
            {
                mSites[site.site_id ?? ""] = diagnostics;
            }
        }

        /// <summary>
        /// A GET of the cloud API, logged with its request and reply; a failed call gives an empty
        /// reply.
        /// </summary>
        private static JSONServerResponse call(SiteDiagnostics diagnostics, string path)
        {
            // The entry is added before sending, so a call that throws is still logged with its
            // start time.
            ApiCallLog log = new ApiCallLog { Timestamp = DateTime.Now, Method = "GET", RequestPayload = "" };
            diagnostics.Calls.Add(log);
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, path))
                {
                    log.RequestUri = BelbedexHttpClient.Client.BaseAddress + path;
                    log.RequestHeaders = request.Headers.ToString().Trim();
                    // Blocks until the reply arrives. GetResult rethrows the original exception,
                    // which the catch below records.
                    using (HttpResponseMessage response = BelbedexHttpClient.Client.SendAsync(request).GetAwaiter().GetResult())
                    {
                        log.ResponseStatusCode = response.StatusCode;
                        log.ResponseHeaders = (response.Headers.ToString() + response.Content.Headers.ToString()).Trim();
                        log.ResponsePayload = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                        // A non-success status is not treated as a failure here. It is logged and
                        // the body is still parsed.
                        return JSONServerResponse.readResponse(response).GetAwaiter().GetResult();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, from sending to parsing, ends here. The calls tab then shows the
                // exception's message in place of a status.
                log.Exception = ex;
                return new JSONServerResponse(0);
            }
        }

        /// <summary>
        /// Shows what addSite read for the site; a site not read yet is reported.
        /// </summary>
        public void ShowDebugForm(string siteId)
        {
            SiteDiagnostics diagnostics;
            lock (mSites)
            {
                mSites.TryGetValue(siteId ?? "", out diagnostics);
            }
            // A site never passed to addSite gets an information box and no window.
            if (diagnostics == null)
            {
                FFMessageBox.Show(null, T.getText("STR_NO_DIAGNOSTIC_DATA"), T.getText("STR_DIAGNOSTICS"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            ListView devices = newList("listViewDevices", "device_uid", "device_model", "device_name", "status", "site_id", "channels");
            ListView channels = newList("listViewChannels", "device_uid", "channel_number", "channel_name", "topology", "is_avatar", "users");
            ListView calls = newList("listViewCalls", "time", "method", "uri", "status");
            foreach (JSONDevice device in diagnostics.Devices)
            {
                devices.Items.Add(new ListViewItem(new[] { device.device_uid, device.device_model, device.device_name, device.getStatus().ToString(), device.site_id, (device.channels?.Count ?? 0).ToString() }));
                foreach (JSONChannel channel in device.channels ?? new List<JSONChannel>())
                {
                    channels.Items.Add(new ListViewItem(new[] { device.device_uid, channel.channel_number.ToString(), channel.channel_name, channel.topology, channel.is_avatar,
                        channel.users == null ? "" : string.Join(", ", channel.users.Select(u => u.email + (u.Owner ? " *" : ""))) }));
                }
            }
            TextBox callText = new TextBox { Dock = DockStyle.Bottom, Height = 220, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9F) };
            foreach (ApiCallLog log in diagnostics.Calls)
            {
                // The status column shows the exception message for a failed call, or otherwise
                // the numeric status, such as 200. Tag keeps the log for the detail box.
                calls.Items.Add(new ListViewItem(new[] { log.Timestamp.ToString("HH:mm:ss.fff"), log.Method, log.RequestUri, log.Exception != null ? log.Exception.Message : ((int)log.ResponseStatusCode).ToString() }) { Tag = log });
            }
            // The detail box shows the selected log's ToString. A multiline TextBox breaks lines
            // only on CR LF, which is why \n is replaced.
            calls.SelectedIndexChanged += (sender, e) => callText.Text = calls.SelectedItems.Count == 0 ? "" : calls.SelectedItems[0].Tag.ToString().Replace("\n", Environment.NewLine);

            TabControl tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add(newPage(T.getText("STR_DEVICES") + " (" + devices.Items.Count + ")", devices));
            tabs.TabPages.Add(newPage(T.getText("STR_APARTMENTS") + " (" + channels.Items.Count + ")", channels));
            tabs.TabPages.Add(newPage(T.getText("STR_API_CALLS") + " (" + calls.Items.Count + ")", calls, callText));

            LocalizableForm form = new LocalizableForm(false, null, true)
            {
                Text = T.getText("STR_DIAGNOSTICS") + " - " + diagnostics.Site.name + " (" + siteId + ")",
                Font = new Font("Dosis", 10F),
                ClientSize = new Size(900, 600),
                StartPosition = FormStartPosition.CenterScreen
            };
            form.Controls.Add(tabs);
            // Show is non-modal. The method returns at once, and several diagnostic windows can be
            // open together.
            form.Show();
        }

        private static ListView newList(string name, params string[] columns)
        {
            ListView list = new ListView { Name = name, Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true, MultiSelect = false };
            foreach (string column in columns)
            {
                list.Columns.Add(column, column == "uri" ? 520 : 140);
            }
            return list;
        }

        private static TabPage newPage(string text, params Control[] controls)
        {
            TabPage page = new TabPage(text);
            // Docking takes the last control added first, so the filling list goes in first.
            page.Controls.AddRange(controls);
            return page;
        }
    }
}
