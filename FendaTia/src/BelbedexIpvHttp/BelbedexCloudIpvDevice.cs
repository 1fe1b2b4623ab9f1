/*
 * Moves device and channel data between the local site XML tree and the cloud service through one
 * shared HTTP client, using relative routes of a private API. Reads turn JSON payloads into XML
 * elements through fromJSONElement, and writes turn XML elements into JSON through toJSONElement.
 * Every call returns its JSONServerResponse, so the caller decides what a failure means. Channel
 * uploads mark each sent channel with an attribute that holds its name at send time. Later uploads
 * pick only channels whose mark is missing or differs from the current name, so a renamed channel
 * is sent again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Newtonsoft.Json;
using FendaTia.JSONElements;
using FendaTia.BelbedexHttp;
using FendaTia.XMLElements;
using BelbedexCustomControlsLib;
using FendaTia.Licenses;

namespace FendaTia.BelbedexIpvHttp
{
    public class BelbedexCloudIpvDevice
    {
        /// <summary>
        /// Channel number that disconnectAllUsersFromAvatarTestChannel looks for in the device data
        /// fetched from the cloud.
        /// </summary>
        public const int AVATAR_TEST_CHANNEL = 32767;

        /// <summary>
        /// Asks the cloud for all devices of the site, using the site's site-id attribute, and
        /// appends one new device element under the site for each device returned; device elements
        /// already under the site are left as they are.
        /// </summary>
        public static async Task<JSONServerResponse> GetIpvSiteDevices(XmlSite site)
        {

            List<JSONDevice> jsonDevices = null;
            HttpResponseMessage response = null;

            JSONServerResponse responseJObj = new JSONServerResponse();
            // Stays Fail when the HTTP status is not a success, because the body is then never
            // read.
            responseJObj.setResultCode(EResultCodes.Fail);

            response = await BelbedexHttpClient.Client.GetAsync(String.Concat("callmeapi/private/get_site_devices/", site.GetAttribute(XmlGlobals.ATTR_SITE_ID)));

            if (response.IsSuccessStatusCode)
            {
                // From here the parsed server response replaces the Fail placeholder, whatever
                // result code it carries.
                responseJObj = await JSONServerResponse.readResponse(response);

                // Needs both an OK response code and a data payload; an OK response with no data
                // adds nothing.
                if (HttpStatusCode.OK == responseJObj.getResponseCode() && responseJObj.hasData())
                {
                    jsonDevices = responseJObj.getDataAs<List<JSONDevice>>();

                    if (jsonDevices != null)
                    {
                        foreach (JSONDevice jsonDevice in jsonDevices)
                        {
                            // The cast needs the site to belong to an XmlIpvDocument, or it
                            // throws.
                            XmlDevice xmlDevice = XmlDevice.createNew((XmlIpvDocument)site.OwnerDocument);
                            xmlDevice.fromJSONElement(jsonDevice);

                            site.AppendChild(xmlDevice);
                        }
                    }
                }
            }

            return responseJObj;
        }

        /// <summary>
        /// Registers the device with the cloud by the site's uid attribute; on success with data,
        /// it copies the device record the server returns into ipvDevice.
        /// </summary>
        public static async Task<JSONServerResponse> addDevice2UC(XmlSite ipvSite, XmlDevice ipvDevice, bool setOwnership)
        {
            JSONServerResponse responseJObj = null;
            Dictionary<string, string> requestParams = new Dictionary<string, string>();
            requestParams.Add(XmlGlobals.ATTR_IPERCOM_UID, ipvSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID));
            
            // The site id is sent only when ownership is to be set, while set_ownership is sent
            // either way.
            if (setOwnership == true)
            {
                requestParams.Add(XmlGlobals.ATTR_SITE_ID, ipvSite.GetAttribute(XmlGlobals.ATTR_SITE_ID));
            }
            
            requestParams.Add("model", "1060");
            // bool.ToString gives True or False, so the value is lowercased; it still goes out as
            // a string, because the dictionary holds strings.
            requestParams.Add("set_ownership", setOwnership.ToString().ToLower());

            // Serializing a string dictionary gives one flat JSON object, keyed by the names added
            // above.
            var content = new StringContent(JsonConvert.SerializeObject(requestParams), Encoding.UTF8, "application/json");

            Console.WriteLine(await content.ReadAsStringAsync());
            
            // Replacing the header drops the charset parameter that StringContent added and leaves
            // only the bare media type.
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            
            responseJObj = await JSONServerResponse.readResponse(await BelbedexHttpClient.Client.PutAsync("callmeapi/private/add_device_2UC/", content));

            // Local attributes change only on success with data, so a failure leaves ipvDevice
            // untouched.
            if (responseJObj.isSuccess() && responseJObj.hasData())
            {
                JSONDevice jsonDevice = responseJObj.getDataAs<JSONDevice>();

                ipvDevice.fromJSONElement(jsonDevice);
            }
            return responseJObj;
        }

        /// <summary>
        /// Sends the same request as addDevice2UC, but from plain id strings, and updates no local
        /// element; the HTTP response goes to readResponse whatever its status.
        /// </summary>
        public static async Task<JSONServerResponse> addDevice2UCQuick(String site_id, String ipercomUID, bool setOwnership)
        {
            Dictionary<string, string> requestParams = new Dictionary<string, string>();
            requestParams.Add(XmlGlobals.ATTR_IPERCOM_UID, ipercomUID);

            if (setOwnership == true)
            {
                requestParams.Add(XmlGlobals.ATTR_SITE_ID, site_id);
            }

            requestParams.Add("model", "1060");
            requestParams.Add("set_ownership", setOwnership.ToString().ToLower());

            var content = new StringContent(JsonConvert.SerializeObject(requestParams), Encoding.UTF8, "application/json");

            Console.WriteLine(await content.ReadAsStringAsync());

            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            
            var response = await BelbedexHttpClient.Client.PutAsync("callmeapi/private/add_device_2UC/", content);
            
            return await JSONServerResponse.readResponse(response);
        }

        /// <summary>
        /// Sends the same request again, with ownership set unless the caller passes false.
        /// </summary>
        public static async Task<JSONServerResponse> CreateNewDeviceIntoUC(String siteid, String ipercomuid, bool setOwnership = true)
        {
            Dictionary<string, string> requestParams = new Dictionary<string, string>();
            requestParams.Add(XmlGlobals.ATTR_IPERCOM_UID, ipercomuid);

            if (setOwnership == true)
            {
                requestParams.Add(XmlGlobals.ATTR_SITE_ID, siteid);
            }

            requestParams.Add("model", "1060");
            requestParams.Add("set_ownership", setOwnership.ToString().ToLower());

            var content = new StringContent(JsonConvert.SerializeObject(requestParams), Encoding.UTF8, "application/json");

            Console.WriteLine(await content.ReadAsStringAsync());

            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            return await JSONServerResponse.readResponse(await BelbedexHttpClient.Client.PutAsync("callmeapi/private/add_device_2UC/", content));
        }

        /// <summary>
        /// Sends one POST per batch of up to 200 channels. A failed batch stops the loop and its
        /// response is returned. Batches already accepted stay marked, so a later call sends only
        /// the rest.
        /// </summary>
        public static async Task<JSONServerResponse> addChannelsToDevice(XmlSite site, XmlDevice device, WaitWindow w=null, int baseProgress=0)
        {
            JSONServerResponse responseJObj = null;

            List<XmlChannel> xmlChannels;
            HttpResponseMessage response;
            StringContent content;
            List<JSONChannel> channels;

            try
            {
                // add channels that do not already exist in the cloud
                XmlNodeList nodeList = site.SelectNodes(String.Concat("descendant::", XmlGlobals.NODE_CHANNEL, "[not(@",
                                                            XmlGlobals.ATTR_CHAN_ADDED_TO_CLOUD, ") or @", XmlGlobals.ATTR_CHAN_ADDED_TO_CLOUD,
                                                            " != @", XmlGlobals.ATTR_CHAN_NAME, "]"));
                // The cast throws if a selected node is not an XmlChannel, and the catch below
                // turns that into an InternalServerError result.
                xmlChannels = nodeList?.Cast<XmlChannel>().ToList();
                // Nothing pending counts as success, and no request is made.
                if (xmlChannels == null || xmlChannels.Count == 0)
                {
                    responseJObj = new JSONServerResponse();
                    responseJObj.setHttpStatusCode(HttpStatusCode.OK);
                    responseJObj.setResultCode(EResultCodes.Success);
                    return responseJObj;
                }

                // channels and xmlChannels share indices, which lets each batch range be taken
                // from both lists at once.
                channels = xmlChannels.Select(channel => channel.toJSONElement()).ToList();

                // Spreads the progress left above baseProgress evenly over the batches. For
                // example, baseProgress 40 and 450 channels give availableProgress 60 and
                // totalBatches 3. Before each batch the window then shows 60, 80 and 100, because
                // the multiplication comes before the integer division.
                int availableProgress = Math.Max(0, 100 - baseProgress);
                // Ceiling division: 450 channels give (450 + 199) / 200 = 3 batches.
                int totalBatches = (channels.Count + 200 - 1) / 200;
                int currentBatchIndex = 0;

                for (int i = 0; i < channels.Count; i += 200)
                {
                    currentBatchIndex++;
                    if (w != null)
                    {
                        int batchBasedProgress = baseProgress + (availableProgress * currentBatchIndex / totalBatches);
                        w.setProgress(Math.Min(100, batchBasedProgress));
                    }

                    // The last batch takes only what remains; with 450 channels, i = 400 gives
                    // count 50.
                    int count = Math.Min(200, channels.Count - i);
                    List<JSONChannel> batch = channels.GetRange(i, count);
                    List<XmlChannel> xmlBatch = xmlChannels.GetRange(i, count);

                    var requestBody = device.serializeToAddChannels(batch).ToString();
                    content = new StringContent(requestBody, Encoding.UTF8, "application/json");
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                    Console.WriteLine(requestBody);

                    response = await BelbedexHttpClient.Client.PostAsync("callmeapi/private/add_channels_to_device/", content);
                    responseJObj = await JSONServerResponse.readResponse(response);


                    // A null or failed response returns at once and leaves this batch and all
                    // later ones unmarked.
                    if (responseJObj == null || responseJObj.isSuccess() == false)
                    {
                        return responseJObj;
                    }

                    // The mark is the channel name at upload time, which the selection above
                    // compares with the current name.
                    xmlBatch.ForEach(ch => ch.SetAttribute(XmlGlobals.ATTR_CHAN_ADDED_TO_CLOUD, ch.GetAttribute(XmlGlobals.ATTR_CHAN_NAME)));
                }
            }
            catch (Exception )
            {
                // Any exception, whether from the cast, the serializer or the HTTP call, becomes a
                // Fail result with InternalServerError; marks set by earlier batches remain.
                responseJObj = new JSONServerResponse();
                responseJObj.setHttpStatusCode(HttpStatusCode.InternalServerError);
                responseJObj.setResultCode(EResultCodes.Fail);
            }
            
            // After the loop, this holds the response of the last batch.
            return responseJObj;
        }

        /// <summary>
        /// Runs the same batched upload as addChannelsToDevice, but only for pending channels
        /// numbered zero or less or equal to testChannelNo. Other pending channels stay unmarked
        /// for a full upload.
        /// </summary>
        public static async Task<JSONServerResponse> addNegativeAndAvatarTestChannelsToDevice(XmlSite site, XmlDevice device, int testChannelNo, WaitWindow w = null, int baseProgress = 0)
        {
            JSONServerResponse responseJObj = null;

            List<XmlChannel> xmlChannels = new List<XmlChannel>();
            HttpResponseMessage response;
            StringContent content;
            List<JSONChannel> channels = new List<JSONChannel>();

            try
            {
                List<XmlChannel> missingXmlChannels = site.SelectNodes(String.Concat("descendant::", XmlGlobals.NODE_CHANNEL, "[not(@",
                                                         XmlGlobals.ATTR_CHAN_ADDED_TO_CLOUD, ") or @", XmlGlobals.ATTR_CHAN_ADDED_TO_CLOUD,
                                                         " != @", XmlGlobals.ATTR_CHAN_NAME, "]"))?.Cast<XmlChannel>().ToList();

                if (missingXmlChannels == null || missingXmlChannels.Count == 0)
                {
                    responseJObj = new JSONServerResponse();
                    responseJObj.setHttpStatusCode(HttpStatusCode.OK);
                    responseJObj.setResultCode(EResultCodes.Success);
                    return responseJObj;
                }

                foreach (XmlChannel xmlChannel in missingXmlChannels)
                {
                    JSONChannel ch = xmlChannel.toJSONElement();
                    // Example: with testChannelNo 5, pending channels numbered 0, -1, 5 and 12
                    // give a batch of the first three.
                    if (ch.channel_number <= 0 || ch.channel_number == testChannelNo)
                    {
                        xmlChannels.Add(xmlChannel);
                        channels.Add(ch);
                    }
                }

                // Pending channels exist but none match the filter, which still counts as success.
                if (channels.Count == 0)
                {
                    responseJObj = new JSONServerResponse();
                    responseJObj.setHttpStatusCode(HttpStatusCode.OK);
                    responseJObj.setResultCode(EResultCodes.Success);
                    return responseJObj;
                }

                int availableProgress = Math.Max(0, 100 - baseProgress);
                int totalBatches = (channels.Count + 200 - 1) / 200;
                int currentBatchIndex = 0;

                for (int i = 0; i < channels.Count; i += 200)
                {
                    currentBatchIndex++;
                    if (w != null)
                    {
                        int batchBasedProgress = baseProgress + (availableProgress * currentBatchIndex / totalBatches);
                        w.setProgress(Math.Min(100, batchBasedProgress));
                    }

                    int count = Math.Min(200, channels.Count - i);
                    List<JSONChannel> batch = channels.GetRange(i, count);
                    // xmlChannels and channels were filled in the same loop, so their indices line
                    // up.
                    List<XmlChannel> xmlBatch = xmlChannels.GetRange(i, count);

                    var requestBody = device.serializeToAddChannels(batch).ToString();
                    content = new StringContent(requestBody, Encoding.UTF8, "application/json");
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                    Console.WriteLine(requestBody);

                    response = await BelbedexHttpClient.Client.PostAsync("callmeapi/private/add_channels_to_device/", content);
                    responseJObj = await JSONServerResponse.readResponse(response);


                    if (responseJObj == null || responseJObj.isSuccess() == false)
                    {
                        return responseJObj;
                    }

                    xmlBatch.ForEach(ch => ch.SetAttribute(XmlGlobals.ATTR_CHAN_ADDED_TO_CLOUD, ch.GetAttribute(XmlGlobals.ATTR_CHAN_NAME)));
                }
            }
            catch (Exception )
            {
                responseJObj = new JSONServerResponse();
                responseJObj.setHttpStatusCode(HttpStatusCode.InternalServerError);
                responseJObj.setResultCode(EResultCodes.Fail);
            }

            return responseJObj;
        }

        /// <summary>
        /// Removes every user from the cloud copy of the test channel: first as master user if they
        /// are the owner, then as a sharing user. If removing the master user fails, removing the
        /// sharing is skipped for that user, yet the loop goes on with the next user; the returned
        /// result is the first failure, else that of the last call made.
        /// </summary>
        public static async Task<JSONServerResponse> disconnectAllUsersFromAvatarTestChannel(XmlSite site, XmlDevice device, int testChannelNo)
        {
            // This Success is replaced by the GetDeviceData result before it is ever read.
            JSONServerResponse result = new JSONServerResponse();
            result.setResultCode(EResultCodes.Success);
            
            JSONDevice dev = new JSONDevice();
            dev.device_uid = device.GetAttribute(XmlGlobals.ATTR_DEVICE_UID);
            // The channel list is read from dev after this call, so the code relies on the call to
            // fill it.
            result = await BelbedexCloudDevice.GetDeviceData(dev);
            if (result.isSuccess())
            {
                // Only the first channel with that number is handled.
                var chs = dev.channels.Where(c=>c.channel_number == AVATAR_TEST_CHANNEL).ToArray();
                if(chs.Length != 0)
                {
                    JSONChannel avatarTestChannel = chs[0];
                    if(avatarTestChannel.users != null)
                    {
                        // Walks a copy, because each user is removed from users during the loop.
                        foreach (JSONUser aptUser in avatarTestChannel.users.ToList())
                        {
                            JSONServerResponse removed = null;
                            if (aptUser.Owner)
                            {
                                removed = await BelbedexCloudUser.RemoveMasterUser(avatarTestChannel, aptUser);
                            }
                            if (!aptUser.Owner || removed.isSuccess())
                            {
                                removed = await BelbedexCloudUser.RemoveSharing(avatarTestChannel, aptUser);
                            }
                            if (result.isSuccess())
                                result = removed;
                            // The user is dropped from the in-memory channel whether or not the
                            // cloud calls succeeded.
                            avatarTestChannel.users.Remove(aptUser);
                        }
                    }
                }
            }
            
            return result;
        }
        
        /*
         * responsible for sync'ing cloud device db with locally configured device data and vice versa if no locally configured data found.
        */
        public static async Task<JSONServerResponse> GetIpvDeviceData(XmlDevice ipvDevice, WaitWindow w=null, int baseProgress=0, int progressContrib=0)
        {
            JSONServerResponse responseJObj = null;
            // Starts from the local data, so local values remain wherever the server response
            // lacks them.
            JSONDevice device = ipvDevice.toJSONElement();

            responseJObj = await JSONServerResponse.readResponse(await BelbedexHttpClient.Client.GetAsync(String.Concat("callmeapi/private/get_device_data/", device.device_uid)));

            if (HttpStatusCode.OK == responseJObj.getResponseCode() && responseJObj.hasData())
            {
                // PopulateObject writes only the properties present in the response JSON onto the
                // local object.
                JsonConvert.PopulateObject(responseJObj.getDataAsString(), device);

                // license info
                LicenseManager.Instance().loadLicenseInfoFromDevice(device, w, baseProgress, progressContrib);

                // Runs after license loading and writes the merged device back into the XML
                // element.
                ipvDevice.fromJSONElement(device);
            }

            // update local IPV network data based on cloud channel info
            XmlSite site = (XmlSite)ipvDevice.ParentNode;

            // Runs even when the request failed, and then uses the channels from the local data.
            // Each channel is matched to a local channel element by number, and a number with no
            // match is skipped.
            foreach (JSONChannel jsonChannel in device.channels)
            {
                ((XmlChannel)site.SelectSingleNode(String.Format("descendant::channel[@channel_number = {0}]", jsonChannel.channel_number)))?.fromJSONElement(jsonChannel);
            }
            
            return responseJObj;
        }

        /// <summary>
        /// Collects every channel element under the device's parent site as JSON objects, in
        /// document order, not only the channels tied to this device. The parent must be an
        /// XmlSite, or the cast throws.
        /// </summary>
        public static List<JSONChannel> GetJSonChannels(XmlDevice device)
        {
            List<JSONChannel> jSonChannels = new List<JSONChannel>();
            XmlSite site = (XmlSite)device.ParentNode;

            XmlNodeList nodeList = site.SelectNodes(String.Concat("descendant-or-self::", XmlGlobals.NODE_CHANNEL));
            foreach (XmlNode xmlChannel in nodeList)
            {
                jSonChannels.Add(((XmlChannel)xmlChannel).toJSONElement());
            }

            return jSonChannels;
        }
    }
}
