/*
 * Checks the site model against its XML and JSON forms. A site is either parsed from text through
 * Load or assembled from createNew factories, then turned into JSON element objects and checked
 * after a round trip through text. Other tests cover how server reply envelopes are parsed and
 * judged, isA name checks, the added-to-cloud XPath query, avatar apartment rules and the stair
 * JSON shape. Most tests share the SiteXml fixture, so their index-based assertions depend on its
 * document order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Xml;
using Newtonsoft.Json;
using FendaTia.JSONElements;
using FendaTia.XMLElements;
using UrmetAvatarApartments;
using Xunit;

public class ModelTests
{
    /// <summary>
    /// One site with device U1 and a stair, floor and two apartments. Apartment 1 holds avatar
    /// channel 1 and channel 2, which carries uptk_type; apartment 2 holds avatar channel 3, which
    /// has one user. Selecting descendant channels yields channel numbers 1, 2, 3 as indexes 0, 1,
    /// 2.
    /// </summary>
    const string SiteXml =
        "<buildingStructure><site name='S' site_id='12' family='3.6.0'>" +
        "<device device_uid='U1' name='Gw' device_model='1060'/>" +
        "<stair name='A'><floor name='F1'>" +
        "<apt name='1'><channel channel_number='1' name='Rossi' is_avatar='1'/><channel channel_number='2' name='Rossi T' uptk_type='1'/></apt>" +
        "<apt name='2'><channel channel_number='3' name='Bianchi' is_avatar='1'><user user_id='7' email='b@x' enabled='1' sharing_permissions='0'/></channel></apt>" +
        "</floor></stair></site></buildingStructure>";

    /// <summary>
    /// DocumentLoadedFromTextGivesTypedElements expects the parsed nodes to come out as XmlSite,
    /// XmlChannel and the other subclasses, so parsing must happen on an XmlIpvDocument rather than
    /// a plain XmlDocument.
    /// </summary>
    static XmlIpvDocument Load(string xml)
    {
        var doc = new XmlIpvDocument();
        doc.LoadXml(xml);
        return doc;
    }

    [Fact]
    public void SiteBuiltWithCreateNewSurvivesTheTripToJsonAndBack()
    {
        // Every element is created on the same document and filled from its JSON object before it
        // is appended; the site goes in through appendSite and the rest through AppendChild.
        var doc = new XmlIpvDocument();
        XmlSite site = XmlSite.createNew(doc);
        site.fromJSONElement(new JSONSite { site_id = "12", name = "S", description = "D", ipercom_uid = "UID", system_id = "5" });
        doc.appendSite(site);
        XmlStair stair = XmlStair.createNew(doc);
        stair.fromJSONElement(new JSONStair("A") { description = "SD" });
        site.AppendChild(stair);
        // Apartments have no class of their own here, so a generic XmlIpvElement named NODE_APT
        // stands in the chain.
        XmlIpvElement apt = XmlIpvElement.createNew(doc, XmlGlobals.NODE_APT);
        stair.AppendChild(apt);
        XmlChannel channel = XmlChannel.createNew(doc);
        // device_uid U1 matches the device added below, and the user list checks that users are
        // written out as child nodes and read back.
        var jsonChannel = new JSONChannel(7, "Rossi", "CD", "1", "1") { channel_type = 2, topology = "1.2", device_uid = "U1",
            users = new List<JSONUser> { new JSONUser { userId = "9", email = "r@x", enabled = 1, relation_name = "n", relation_type = "t", sharing_permissions = 3, surname = "R", name = "M" } } };
        channel.fromJSONElement(jsonChannel);
        apt.AppendChild(channel);
        XmlDevice device = XmlDevice.createNew(doc);
        device.fromJSONElement(new JSONDevice { device_uid = "U1", device_id = "44", device_name = "Gw", device_description = "GD", device_model = "1060" });
        site.AppendChild(device);

        // Reparsing OuterXml into a fresh document makes the assertions read parsed nodes, not the
        // instances built above.
        var back = Load(doc.OuterXml);
        var jSite = (JSONSite)((XmlSite)back.SelectSingleNode("//site")).toJSONElement();
        var jStair = (JSONStair)((XmlStair)back.SelectSingleNode("//stair")).toJSONElement();
        JSONDevice jDevice = ((XmlDevice)back.SelectSingleNode("//device")).toJSONElement();
        Assert.Equal("12 S D UID 5", string.Join(" ", jSite.site_id, jSite.name, jSite.description, jSite.ipercom_uid, jSite.system_id));
        Assert.Equal("A SD", jStair.name + " " + jStair.description);
        // site_id "12" was never set on the JSONDevice, so the device's JSON takes it from its
        // enclosing site.
        Assert.Equal("U1 44 Gw GD 1060 12", string.Join(" ", jDevice.device_uid, jDevice.device_id, jDevice.device_name, jDevice.device_description, jDevice.device_model, jDevice.site_id));
        // The channel sits under the apartment, not the device, yet it must come back in the
        // device's channel list. Comparing serialized text checks every field, including the
        // nested user.
        Assert.Equal(JsonConvert.SerializeObject(jsonChannel), JsonConvert.SerializeObject(jDevice.channels.Single()));
        Assert.Equal("Rossi", back.SelectSingleNode("//channel").Attributes[XmlGlobals.ATTR_CHAN_NAME].Value);
    }

    [Fact]
    public void DocumentLoadedFromTextGivesTypedElements()
    {
        var doc = Load(SiteXml);
        // Cast and Single throw if the node is not an XmlSite or if more than one site exists.
        var site = doc.SelectNodes("//site").Cast<XmlSite>().Single();
        Assert.IsType<XmlStair>(doc.SelectSingleNode("//stair"));
        Assert.IsType<XmlIpvElement>(doc.SelectSingleNode("//apt"));
        Assert.IsType<XmlUser>(doc.SelectSingleNode("//user"));
        var channels = site.SelectNodes("descendant::channel").Cast<XmlChannel>().ToList();
        Assert.Equal(3, channels.Count);
        // Channel 3 has no device_uid in SiteXml, yet it resolves to the site's only device, U1.
        Assert.Equal("U1", channels[2].getXmlDevice().GetUID());
        Assert.Same(site, channels[0].getParentSite());
        // SiteXml gives the channel no attribute for this, so the constant is what System reports
        // by default.
        Assert.Equal(XmlGlobals.VALUE_IPERCOM, channels[0].System);
        Assert.Equal("b@x", channels[2].toJSONElement().users.Single().email);
        // Importing into another document and deep cloning must both keep the typed XmlDevice
        // subclass on the children.
        var imported = (XmlSite)new XmlIpvDocument().ImportNode(site, true);
        Assert.IsType<XmlDevice>(imported.CloneNode(true).SelectSingleNode("device"));
    }

    [Fact]
    public void ReplyEnvelopeParsesIntoSuccessOrFailureWithItsData()
    {
        // Success envelope: result_code 0 with a data array of one device, whose status 3 must
        // read back as ONLINE.
        var ok = Read(HttpStatusCode.OK, "{\"result_code\":0,\"data\":[{\"device_uid\":\"U1\",\"status\":3,\"channels\":[{\"channel_number\":4,\"channel_name\":\"R\"}]}]}");
        Assert.True(ok.isSuccess() && ok.hasData());
        var device = ok.getDataAs<List<JSONDevice>>().Single();
        Assert.Equal(JSONDevice.EDeviceStatus.ONLINE, device.getStatus());
        // The reply omits topology, and it reads back as an empty string, not null.
        Assert.Equal("", device.channels.Single().topology);
        var local = new JSONDevice { channels = new List<JSONChannel> { new JSONChannel(4, "old", "", "0", "0") } };
        // After merging the server copy over a local device, the test expects one channel carrying
        // the server name, not the old channel plus a new one.
        JsonConvert.PopulateObject(JsonConvert.SerializeObject(device), local);
        Assert.Equal("R", local.channels.Single().channel_name);

        // A refusal has a nonzero result_code, a message and null data, so hasData is false as
        // well.
        var refused = Read(HttpStatusCode.OK, "{\"result_code\":5,\"result_msg\":\"DeviceAlreadyAssigned\",\"data\":null}");
        Assert.False(refused.isSuccess() || refused.hasData());
        Assert.Equal(EResultCodes.RESULTCODE_DEVICE_ALREADY_ASSIGNED, refused.GetResultCode());
        Assert.Equal("DeviceAlreadyAssigned", refused.GetResultCodeAsString());
        // A non-JSON body with HTTP 500 yields EResultCodes.Fail instead of an exception.
        Assert.Equal(EResultCodes.Fail, Read(HttpStatusCode.InternalServerError, "<html/>").GetResultCode());
    }

    static JSONServerResponse Read(HttpStatusCode code, string body)
    {
        // Blocks on the async readResponse so the facts can stay synchronous.
        return JSONServerResponse.readResponse(new HttpResponseMessage(code) { Content = new StringContent(body) }).GetAwaiter().GetResult();
    }

    [Fact]
    public void IsSuccessTakesEverySuccessSpellingOnlyWithHttpOk()
    {
        // Each of these spellings counts as success only while the HTTP status is OK. A new
        // response passes straight after setResultCode, so its default HTTP status counts as OK.
        foreach (var code in new[] { EResultCodes.Success, EResultCodes.SUCCESS, EResultCodes.OK, EResultCodes.RESULT_OK,
                                     EResultCodes.RESULTCODE_OK, EResultCodes.eEverythingOk, EResultCodes.JSON_OK })
        {
            var response = new JSONServerResponse();
            response.setResultCode(code);
            Assert.True(response.isSuccess());
            response.setHttpStatusCode(HttpStatusCode.NotAcceptable);
            Assert.False(response.isSuccess());
        }
        // The opposite case: HTTP OK with a failure code still fails.
        var failed = new JSONServerResponse(HttpStatusCode.OK);
        failed.setResultCode(EResultCodes.RESULTCODE_FAIL);
        Assert.False(failed.isSuccess());
    }

    [Fact]
    public void IsAComparesTheNameOnElementsAndPlainNodes()
    {
        var doc = Load(SiteXml);
        var channel = (XmlIpvElement)doc.SelectSingleNode("//channel");
        Assert.True(channel.isA(XmlGlobals.NODE_CHANNEL));
        Assert.True(channel.ParentNode.isA(XmlGlobals.NODE_APT));
        // isA also works on plain XmlNode values: the document node and the buildingStructure root
        // are not NODE_SITE.
        Assert.False(((XmlNode)doc).isA(XmlGlobals.NODE_SITE));
        Assert.False(doc.DocumentElement.isA(XmlGlobals.NODE_SITE));
    }

    [Fact]
    public void AddedToCloudMarkerSelectsChannelsNotUploadedOrRenamed()
    {
        // The query of BelbedexCloudIpvDevice.addChannelsToDevice.
        string query = String.Concat("descendant::", XmlGlobals.NODE_CHANNEL, "[not(@", XmlGlobals.ATTR_CHAN_ADDED_TO_CLOUD, ") or @",
                                     XmlGlobals.ATTR_CHAN_ADDED_TO_CLOUD, " != @", XmlGlobals.ATTR_CHAN_NAME, "]");
        // The query picks channels that have no added-to-cloud marker, or whose marker differs
        // from the current channel name.
        var site = (XmlSite)Load(SiteXml).SelectSingleNode("//site");
        var channels = site.SelectNodes("descendant::channel").Cast<XmlChannel>().ToList();
        // A JSON round trip must not set the marker, so all three channels are still selected
        // afterwards.
        channels.ForEach(ch => ch.fromJSONElement(ch.toJSONElement()));
        Assert.Equal(3, site.SelectNodes(query).Cast<XmlChannel>().Count());
        // Copying each name into the marker reproduces the state after an upload, which leaves
        // nothing to select.
        channels.ForEach(ch => ch.SetAttribute(XmlGlobals.ATTR_CHAN_ADDED_TO_CLOUD, ch.GetAttribute(XmlGlobals.ATTR_CHAN_NAME)));
        Assert.Empty(site.SelectNodes(query));
        // fromJSONElement renames channel 2 but leaves its marker holding the old name, so only
        // that channel is selected again.
        channels[1].fromJSONElement(new JSONChannel(2, "Verdi", "", "0", "0"));
        Assert.Same(channels[1], site.SelectNodes(query).Cast<XmlChannel>().Single());
    }

    [Fact]
    public void AvatarRuleFlagsAnApartmentMixingAvatarAndTerminal()
    {
        var doc = Load(SiteXml);
        var site = (XmlSite)doc.SelectSingleNode("//site");
        var channels = site.SelectNodes("descendant::channel").Cast<XmlChannel>().ToList();
        // Apartment 1 mixes an avatar channel with a channel that carries uptk_type, so the site
        // reports MIXED. Channel 3 sits alone in apartment 2 and reports IDLE.
        AvatarApartmentRule rule = site.hasProblematicAvatarApartments();
        Assert.True(rule == AvatarApartmentRule.MIXED);
        Assert.Equal(AvatarApartmentRule.MIXED, channels[0].hasProblematicAvatarApartments());
        Assert.Equal(AvatarApartmentRule.IDLE, channels[2].hasProblematicAvatarApartments());
        Assert.False(site.hasSemiProblematicAvatarApartments());
        // Only the family attribute changes, from 3.6.0 to 1.2, and that alone turns the
        // semi-problematic check true.
        site.SetAttribute(XmlGlobals.ATTR_IPERCOM_FAMILY, "1.2");
        Assert.True(site.hasSemiProblematicAvatarApartments());
    }

    [Fact]
    public void ClassicBlobOfStairsReadsAndWritesItsShape()
    {
        var site = new JSONSite { site_id = "12" };
        // siteId is numeric and device_ids holds strings; the reserialized text must match field
        // order and types exactly.
        var stairs = JsonConvert.DeserializeObject<List<JSONStair>>("[{\"device_ids\":[\"44\"],\"siteId\":12,\"name\":\"A\",\"description\":\"D\"}]");
        site.addStair(stairs[0]);
        // One listed device id is enough for the stair to count as connected.
        Assert.True(stairs[0].hasDeviceConnected());
        Assert.Equal("[{\"device_ids\":[\"44\"],\"siteId\":12,\"name\":\"A\",\"description\":\"D\"}]", JsonConvert.SerializeObject(site.stairs));
    }
}
