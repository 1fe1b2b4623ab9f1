/*
 * Asks a remote firmware manifest service which updates exist for a set of installed firmwares and
 * returns them as a FUPDescriptorList. Firmwares are first grouped by model and current version,
 * so each group costs one HTTP request. The XML reply is then searched for the group's model, and
 * every release target whose flavour and hardware revision match a firmware in the group, but
 * whose version differs, produces a descriptor. The server address and region come from app
 * settings, and a failed request or parse is logged and skips only that group.
 */
using CallMeManager.TwoVoice;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Xml.Linq;
using USharpShared;

namespace CallMeManager.TwoVoice
{
    public static class UASProxy
    {
        public static async Task<FUPDescriptorList> GetAvailableFUPsFor(FirmwareDescriptorList currentFUPS, string realm)
        {
            List<FUPDescriptor> availableFUPs = new List<FUPDescriptor>();
            // The key joins model and version with an underscore, so model "M1" with version "2.0"
            // gives "M1_2.0"; firmwares that share both end up in one list.
            var groupedFirmwares = new Dictionary<string, List<FirmwareDescriptor>>();
            {
                foreach (var firmware in currentFUPS.Firmwares)
                {
                    string key = $"{firmware.Model}_{firmware.FirmwareVersion}";
                    if (!groupedFirmwares.ContainsKey(key))
                    {
                        groupedFirmwares[key] = new List<FirmwareDescriptor>();
                    }
                    groupedFirmwares[key].Add(firmware);
                }
            }
            // One client serves all requests and is disposed once every group has been queried.
            using (HttpClient client = new HttpClient())
            {
                foreach (var entry in groupedFirmwares)
                {
                    string rawModel = entry.Value.First().Model;
                    // Slashes are replaced with dashes only for the URL path; the XML lookup below
                    // still matches the unchanged model string.
                    string model = rawModel.Replace("/", "-");
                    int region = SharedGlobal.SettingsManager.GetAppSetting<int>("cloudRegion", 0);
                    string server = SharedGlobal.SettingsManager.GetAppSetting<string>("firmwareManifestServer", "https://updates.example/FIRMWARE");
                    // Builds {server}/{model}/getManifest.php with level taken from realm, pver
                    // fixed at 2 and the configured region, which defaults to 0 when unset.
                    string url = string.Format("{3}/{0}/getManifest.php?level={1}&pver=2&region={2}", model, realm, region, server);
                    try
                    {
                        HttpResponseMessage httpResponseMessage = await client.GetAsync(url);
                        if (httpResponseMessage.IsSuccessStatusCode)
                        {
                            string xmlData = await httpResponseMessage.Content.ReadAsStringAsync();
                            {
                                XDocument xmlDoc = XDocument.Parse(xmlData);

                                XElement item = xmlDoc.Descendants("item")
                                                    .FirstOrDefault(e => (string)e.Element("model") == rawModel);

                                if (item != null)
                                {
                                    foreach (XElement release in item.Elements("release"))
                                    {
                                        // The version is read from the item element, so every
                                        // release under this item is compared against the same
                                        // value.
                                        string newVersion = (string)item.Element("version") ?? "";
                                        foreach (XElement target in release.Elements("target"))
                                        {
                                            string newFlavour = (string)target.Attribute("flavour") ?? "";
                                            string newHWRevision = (string)target.Attribute("hw_revision") ?? "";
                                            foreach (FirmwareDescriptor firmware in entry.Value)
                                            {
                                                // A firmware that matches several targets or
                                                // releases adds one descriptor for each, so the
                                                // result can hold duplicates.
                                                if (firmware.Flavour == newFlavour && firmware.HwRevision == newHWRevision && firmware.FirmwareVersion != newVersion)
                                                {
                                                    string newUrl = (string)release.Element("url") ?? "";
                                                    // A missing size element becomes 0; a non-numeric
                                                    // one throws and lands in the catch below, which
                                                    // ends this group but keeps the descriptors already
                                                    // added.
                                                    int newSize = int.Parse((string)release.Element("size") ?? "0");
                                                    string newChecksum = (string)release.Element("checksum") ?? "";
                                                    availableFUPs.Add(new FUPDescriptor(rawModel, newFlavour, newHWRevision, newUrl, newSize, newChecksum, newVersion));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            Console.WriteLine($"Errore HTTP: {httpResponseMessage.StatusCode}");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and the loop moves on to the next group, so the
                        // caller gets a partial list rather than an exception.
                        Console.WriteLine($"Errore durante il download dell'XML: {ex}");
                    }
                }
            }
            // The list is empty when nothing matched or every request failed.
            return new FUPDescriptorList(availableFUPs);
        }
    }
}
