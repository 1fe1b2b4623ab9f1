/*
 * Builds the installer's site tree and pushes a two-voice site to the cloud, then rebuilds the
 * site's channel elements from what the cloud returns. Tree building gives each site, block,
 * stair, floor and channel element an icon pair based on its removed and avatar-problem state,
 * then passes the element's children to AddIpvTreeViewChildNodes. The cloud workers run behind a
 * WaitWindow, read their sites from the argument list, call import2VITXmlSite or the cloud site
 * and device calls synchronously, and then pass the site and the response to a save worker.
 * import2VITXmlSite removes the site's channels, registers devices in order of topology length,
 * and rebuilds channels under apartments from the cloud's channel lists. User-facing errors are
 * posted to the UI thread with BeginInvoke, so the worker does not wait on a message box.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;

using Newtonsoft.Json.Linq;
using PdfQrGenerator;
using FendaTia.XMLElements;
using BelbedexCustomControlsLib;
using USharpShared;
using ApartmentsExtractor;
using FendaTia.JSONElements;
using FendaTia.BelbedexHttp;

namespace CallMeManager
{
    public partial class FormBrowseIpv : LocalizableForm
    {
        /// <summary>
        /// Creates the tree node for one XML element and returns it, or returns null when no branch
        /// matches. The five isA checks are separate ifs, each of which builds a new node, so a
        /// node is created only for site, block, stair, floor or numbered-channel elements. For
        /// each type, removed elements get icon 50 and elements with problematic avatars get a
        /// type-specific icon. Otherwise semi-problematic elements get a second type-specific icon,
        /// and the rest get a normal/selected pair. For example, a healthy block shows 2 and
        /// switches to 8 when selected.
        /// </summary>
        private TreeNode Add2VoiceInstallerToolTreeViewChildNodes(TreeNodeCollection treeNodes, XmlIpvElement xmlNode, bool includePassedNode=false)
        {
            TreeNode currentParentNode = null;
            TreeNodeCollection currentChildCollection;

            if (xmlNode.isA(XmlGlobals.NODE_SITE))
            {
                currentParentNode = new TreeNode(xmlNode.ElementName);
                currentParentNode.Tag = xmlNode;
                if (xmlNode.isRemoved())
                {
                    // TreeNode icons used to indicate configuration errors on the server
                    currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 50;
                }
                else
                {
                    // hasProblematicAvatarApartments returns a code rather than a bool, and any
                    // non-zero value counts as a problem. The channel branch below tells 0x02
                    // apart from the other non-zero codes.
                    int problematicApartments = xmlNode.hasProblematicAvatarApartments();
                    if(problematicApartments != 0)
                    {
                        // We have found that some apartments in this node
                        // are avatars and have invalid configuration
                        currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 28;
                    }
                    else if(xmlNode.hasSemiProblematicAvatarApartments())
                    {
                        // There are some avatar apartments that are not on F2 or F3 in this node
                        currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 48;
                    }
                    else
                    {
                        currentParentNode.ImageIndex = 1;
                        currentParentNode.SelectedImageIndex = 7;
                    }
                }
            }
            if (xmlNode.isA(XmlGlobals.NODE_BLOCK))
            {
                currentParentNode = new TreeNode(xmlNode.ElementName);
                currentParentNode.Tag = xmlNode;
                if (xmlNode.isRemoved())
                {
                    // TreeNode icons used to indicate configuration errors on the server
                    currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 50;
                }
                else
                {
                    int problematicApartments = xmlNode.hasProblematicAvatarApartments();
                    if (problematicApartments != 0)
                    {
                        // We have found that some apartments in this node
                        // are avatars and have invalid configuration
                        currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 30;
                    }
                    else if (xmlNode.hasSemiProblematicAvatarApartments())
                    {
                        // There are some avatar apartments that are not on F2 or F3 in this node
                        currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 40;
                    }
                    else
                    {
                        currentParentNode.ImageIndex = 2;
                        currentParentNode.SelectedImageIndex = 8;
                    }
                }
            }
            if (xmlNode.isA(XmlGlobals.NODE_STAIR))
            {
                currentParentNode = new TreeNode(xmlNode.ElementName);
                currentParentNode.Tag = xmlNode;
                if (xmlNode.isRemoved())
                {
                    // TreeNode icons used to indicate configuration errors on the server
                    currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 50;
                }
                else
                {
                    int problematicApartments = xmlNode.hasProblematicAvatarApartments();
                    if(problematicApartments != 0)
                    {
                        // We have found that some apartments in this node
                        // are avatars and have invalid configuration
                        currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 32;
                    }
                    else if(xmlNode.hasSemiProblematicAvatarApartments())
                    {
                        // There are some avatar apartments that are not on F2 or F3 in this node
                        currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 42;
                    }
                    else
                    {
                        currentParentNode.ImageIndex = 3;
                        currentParentNode.SelectedImageIndex = 9;
                    }
                }
            }
            if (xmlNode.isA(XmlGlobals.NODE_FLOOR))
            {
                currentParentNode = new TreeNode(xmlNode.ElementName);
                currentParentNode.Tag = xmlNode;
                if (xmlNode.isRemoved())
                {
                    // TreeNode icons used to indicate configuration errors on the server
                    currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 50;
                }
                else {
                    int problematicApartments = xmlNode.hasProblematicAvatarApartments();
                    if (problematicApartments != 0)
                    {
                        // We have found that some apartments in this node
                        // are avatars and have invalid configuration
                        currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 34;
                    }
                    else if(xmlNode.hasSemiProblematicAvatarApartments())
                    {
                        // There are some avatar apartments that are not on F2 or F3 in this node
                        currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 44;
                    }
                    else
                    {
                        currentParentNode.ImageIndex = 4;
                        currentParentNode.SelectedImageIndex = 10;
                    }
                }
            }
            // A channel only gets a node when its channel-number attribute exists and parses to
            // more than zero. A channel numbered 0, or one without the attribute, is skipped, and
            // so are its children. Int32.Parse throws on text that is not a number.
            if (xmlNode.isA(XmlGlobals.NODE_CHANNEL))
            {
                // Workaround for devices with not yet apartment assigned
                // F3 do not have an apartment assigned but having a device associated
                // we need those too
                if (xmlNode.HasAttribute(XmlGlobals.ATTR_CHAN_NUMBER) &&
                    0 < Int32.Parse(xmlNode.Attributes[XmlGlobals.ATTR_CHAN_NUMBER].Value))
                {
                    currentParentNode = new TreeNode(xmlNode.ElementName);
                    currentParentNode.Tag = xmlNode;
                    // The type text is read here, but it is only parsed into devType in the
                    // non-apartment branch. Under an apartment the icon depends only on the
                    // removed and avatar flags.
                    String strDevType = xmlNode.Attributes[XmlGlobals.ATTR_CHAN_TYPE].Value;
                    XmlGlobals.EDeviceType devType = XmlGlobals.EDeviceType.eUnknown;
                    
                    bool isVitAvatar = false;
                    // GetNamedItem is checked first because the indexer returns null for a missing
                    // attribute. An avatar flag is only set by the exact value "1".
                    if((xmlNode.Attributes.GetNamedItem(XmlGlobals.ATTR_CHAN_IS_AVATAR) != null) &&
                        (xmlNode.Attributes[XmlGlobals.ATTR_CHAN_IS_AVATAR].Value == "1"))
                    {
                        isVitAvatar = true;
                    }

                    // Channels directly under an apartment are terminal devices and use the
                    // apartment icon set. All other channels are drawn by device type.
                    if(((FendaTia.XMLElements.XmlIpvElement)xmlNode.ParentNode).isA(XmlGlobals.NODE_APT))
                    {
                        // term devices connected to an apartment
                        if (xmlNode.isRemoved())
                        {
                            // TreeNode icons used to indicate configuration errors on the server
                            currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 50;
                        }
                        else if(isVitAvatar)
                        {
                            int addressOnFloor = xmlNode.hasProblematicAvatarApartments();
                            if (addressOnFloor != 0)
                            {
                                // The return code 0x02 gets icon 46. Any other non-zero code gets
                                // 26, so a channel can show two different problem icons.
                                if (addressOnFloor == 0x02)
                                {
                                    currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 46;
                                }
                                else
                                {
                                    currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 26;
                                }
                            }
                            else if (xmlNode.hasSemiProblematicAvatarApartments())
                            {
                                currentParentNode.ImageIndex = currentParentNode.SelectedImageIndex = 47;
                            }
                            else
                            {
                                currentParentNode.ImageIndex = 24;
                                currentParentNode.SelectedImageIndex = 25;
                            }
                        }
                        else
                        {
                            currentParentNode.ImageIndex = 5;
                            currentParentNode.SelectedImageIndex = 11;
                        }
                    }
                    else
                    {
                        // An empty type attribute leaves devType as eUnknown. That value falls to
                        // the default case and uses the same 16/17 pair as eDevJACTerminal.
                        if (0 < strDevType.Length)
                        {
                            devType = (XmlGlobals.EDeviceType)Int32.Parse(xmlNode.Attributes[XmlGlobals.ATTR_CHAN_TYPE].Value);
                        }
                        // The avatar flag takes priority over the device type, so an avatar
                        // channel gets 22/23 whatever its type.
                        if(isVitAvatar)
                        {
                            // Logic for avatar and potential avatar APARTMENTS

                            currentParentNode.ImageIndex = 22;
                            currentParentNode.SelectedImageIndex = 23;

                        }
                        else switch (devType)
                        {
                            case XmlGlobals.EDeviceType.eDevJACTerminal:
                                currentParentNode.ImageIndex = 16;
                                currentParentNode.SelectedImageIndex = 17;
                                break;
                            case XmlGlobals.EDeviceType.eDevEmbeddedPhone:
                                currentParentNode.ImageIndex = 14;
                                currentParentNode.SelectedImageIndex = 15;
                                break;
                            case XmlGlobals.EDeviceType.eDevPic250F4:
                                currentParentNode.ImageIndex = 12;
                                currentParentNode.SelectedImageIndex = 13;
                                break;
                            default:
                                currentParentNode.ImageIndex = 16;
                                currentParentNode.SelectedImageIndex = 17;
                                break;
                        }
                    }
                }
            }

            // Elements with no node of their own, such as apartments or unnumbered channels, add
            // nothing to the passed collection.
            if(currentParentNode != null)
            {
                treeNodes.Add(currentParentNode);
            }

            // Apartment elements have no node of their own, so their children are added to the
            // caller's collection and appear directly under the floor. For any other element
            // without a node, currentParentNode is null, the ?. returns null, and the child loop
            // below is skipped.
            currentChildCollection = xmlNode.isA(XmlGlobals.NODE_APT) ? treeNodes : currentParentNode?.Nodes;

            if (currentChildCollection != null && 0 < xmlNode.ChildNodes.Count)
            {
                foreach (XmlIpvElement childNode in xmlNode.ChildNodes)
                {
                    // Each child goes through AddIpvTreeViewChildNodes with treeViewSites, not
                    // through this method, so deeper levels follow that method's icon rules.
                    AddIpvTreeViewChildNodes(treeViewSites, currentChildCollection, childNode, true);
                }
            }

            return currentParentNode;
        }



        /// <summary>
        /// Argument order is the wait window, the new site, then the extended site. When both sites
        /// are given the extended one is imported, so the new site is used only when no extended
        /// site exists.
        /// </summary>
        protected void addTwoVoiceInstallerSiteToCloudWorker(object sender, WaitWindowEventArgs e)
        {
            List<object> args = e.Arguments as List<object>;
            WaitWindow w = (WaitWindow)args[0];
            XmlSite newSite = (XmlSite)args[1];
            XmlSite extendedSite = (XmlSite)args[2];
            // This OK response is only a starting value, because both branches below replace it
            // with the result of the import.
            JSONServerResponse response = new JSONServerResponse(HttpStatusCode.OK);
            response.setResultCode(EResultCodes.eEverythingOk);
            if (extendedSite != null)
            {
                // Both flags are true: apartment names overwrite the channel names from the cloud,
                // and every device error is queued as a message box.
                response = import2VITXmlSite(extendedSite, true, true);
                // The save worker is given a null sender and the import response, so it can see
                // whether the import ended in failure.
                saveTwoVoiceExtendedXmlDocumentWorker(null, w, extendedSite, response);
            }
            else
            {
                response = import2VITXmlSite(newSite, true, true);
                saveTwoVoiceExtendedXmlDocumentWorker(null, w, newSite, response);
            }

            // The caller reads e.Result after the wait window closes. It holds whatever response
            // the import returned last.
            e.Result = response;
        }

        /// <summary>
        /// The Ipercom twin of addTwoVoiceInstallerSiteToCloudWorker. Arguments: the wait window,
        /// then either the site replacing the one of the same UID or the site filling one that had
        /// none. The site takes its UID in the cloud, the intercom is registered and given the
        /// channels, and the configuration is stored as the site's KXML and blob. The master
        /// document and the tree are left to the caller.
        /// </summary>
        protected void addIpvSiteToCloudWorker(object sender, WaitWindowEventArgs e)
        {
            List<object> args = e.Arguments as List<object>;
            WaitWindow w = (WaitWindow)args[0];
            // The replacing site in args[1] wins when both sites are given. args[2] is used only
            // when args[1] is null.
            XmlSite site = (XmlSite)args[1] ?? (XmlSite)args[2];
            JSONSite jSite = (JSONSite)site.toJSONElement();

            // An empty site_id means the cloud has no record of the site yet, so it is added. A
            // site that already has an id is modified through ModiFySite instead.
            JSONServerResponse response = string.IsNullOrEmpty(jSite.site_id)
                ? BelbedexCloudApis.AddSite(jSite).GetAwaiter().GetResult()
                : BelbedexCloudApis.ModiFySite(jSite).GetAwaiter().GetResult();
            if (response.isSuccess())
            {
                // The JSON site is copied back into the XML so the identifiers assigned in the
                // cloud are in place before the device calls use the site.
                site.fromJSONElement(jSite);
                // Progress moves to 20 here, and the channel step below is given 40. The wait
                // window may be null, which the ?. allows.
                w?.setProgress(20);

                // The site's first device stands for the intercom; a site without one gets a new one.
                XmlDevice xmlDevice = (XmlDevice)site.SelectSingleNode(XmlGlobals.NODE_DEVICE);
                if (xmlDevice == null)
                {
                    xmlDevice = XmlDevice.createNew((XmlIpvDocument)site.OwnerDocument);
                    site.AppendChild(xmlDevice);
                }
                // Channels are only pushed after the device registers successfully. Each later
                // step runs only while response still reports success, so e.Result ends up holding
                // the first failure.
                response = FendaTia.BelbedexIpvHttp.BelbedexCloudIpvDevice.addDevice2UC(site, xmlDevice, true).GetAwaiter().GetResult();
                if (response.isSuccess())
                {
                    response = FendaTia.BelbedexIpvHttp.BelbedexCloudIpvDevice.addChannelsToDevice(site, xmlDevice, w, 40).GetAwaiter().GetResult();
                }
                if (response.isSuccess())
                {
                    // The site is deep-copied into a new document, so the site in the form's own
                    // document is not moved. The copy is encrypted with KEF_SEED and stored under
                    // the site's UID attribute.
                    XmlIpvDocument kxmlDocument = new XmlIpvDocument();
                    kxmlDocument.DocumentElement.AppendChild(kxmlDocument.ImportNode(site, true));
                    // The result of SetSiteKXMLData is not assigned to response, so the save
                    // worker below receives the channel step's response.
                    BelbedexCloudShare.getInstance().SetSiteKXMLData(USharpShared.SharedUtils.StringCipher.ForkEncrypt(kxmlDocument.OuterXml, KEF_SEED), site.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID), true).GetAwaiter().GetResult();
                    saveXmlDocumentWorker(sender, w, site, response);
                }
            }

            e.Result = response;
        }

        protected JSONServerResponse import2VITXmlSite(XmlSite newSite, bool overWriteAdministratorData, bool reportErrors)
        {
            JSONServerResponse response = new JSONServerResponse(HttpStatusCode.OK);
            response.setResultCode(EResultCodes.eEverythingOk);

            // Remove existing avatar channels from the passed newSite
            // so we are sure the site structure reflects the one on the BM. The list is taken
            // first: removing nodes while the selection is read would stop it early.
            foreach (XmlNode avatarChannel in newSite.SelectNodes("descendant::" + XmlGlobals.NODE_CHANNEL).Cast<XmlNode>().ToList())
            {
                avatarChannel.ParentNode.RemoveChild(avatarChannel);
            }

            // List devices ordered by topology
            // We need to assign first 1st level devices then the 2nd level ones
            List<XmlDevice> orderedDevices = newSite.SelectNodes(("descendant-or-self::" + XmlGlobals.NODE_DEVICE)).Cast<XmlDevice>().ToList();
            // The sort compares only the length of the topology attribute. A device with an empty
            // topology (length 0) comes before one whose topology is three characters long.
            // List.Sort is not stable, so devices with equal lengths may change order.
            orderedDevices.Sort(new Comparison<XmlDevice>((c1, c2) => ((XmlElement)c1).GetAttribute(XmlGlobals.ATTR_TOPOLOGY).Length - ((XmlElement)c2).GetAttribute(XmlGlobals.ATTR_TOPOLOGY).Length));

            foreach (XmlDevice device in orderedDevices)
            {
                // New API site
                JSONSite jSite = (JSONSite)newSite.toJSONElement();
                JSONDevice jDevice = (JSONDevice)device.toJSONElement();
                bool addNetworkDevice = false;
                // Devices whose uid starts with "GEN" or "48" are never assigned to the site.
                // Setting addNetworkDevice makes the stairwell branch below skip the device
                // entirely.
                if (jDevice.device_uid.StartsWith("GEN") || jDevice.device_uid.StartsWith("48"))
                {
                    addNetworkDevice = true;
                }
                // Before assigning the device check if it is still in other site
                else if (!BelbedexCloudDevice.IsDeviceInUseBySite(jDevice, jSite).GetAwaiter().GetResult())
                {
                    try
                    {
                        // Update site (and report errors)
                        response = this.addDevicetoIITSiteWorker(jSite, jDevice);

                        // Check we could add the device
                        if (!response.isSuccess())
                        {
                            // Permission denied, unknown device, and any other failure except
                            // eDeviceNotWorking mark the device as a network device.
                            // eDeviceNotWorking does so only for model "1083/83"; other models
                            // with that code go on to the stairwell and apartment handling.
                            if (response.GetResultCode() == EResultCodes.ePermissionDenied)
                            {
                                addNetworkDevice = true;

                                if (reportErrors)
                                {
                                    // En-queue error message
                                    this.BeginInvoke(new MethodInvoker(() =>
                                    {
                                        // jDevice and jSite are declared inside the loop, so each
                                        // queued message keeps the values of its own device.
                                        string[] msgArgs = { jDevice.device_uid, jDevice.device_name, jDevice.device_model, jSite.name };

                                        FFMessageBox.Show(this, T.getText("STR_DEVICE_PERMISSION_DENIED", msgArgs), jSite.name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }));
                                }
                            }
                            else if (response.GetResultCode() == EResultCodes.eDeviceNotWorking)
                            {
                                if (jDevice.device_model.Equals("1083/83"))
                                {
                                    addNetworkDevice = true;

                                    if (reportErrors)
                                    {
                                        // En-queue error message
                                        this.BeginInvoke(new MethodInvoker(() =>
                                        {
                                            string[] msgArgs = { jDevice.device_uid, jDevice.device_name, jDevice.device_model, jSite.name };

                                            FFMessageBox.Show(this, T.getText("STR_RESULTCODE_DEVICENOTWORKING_EXTENDED", msgArgs), jSite.name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }));
                                    }
                                }
                            }
                            else if (response.GetResultCode() == EResultCodes.eUnknownDeviceID)
                            {
                                addNetworkDevice = true;

                                if (reportErrors)
                                {
                                    // En-queue error message
                                    this.BeginInvoke(new MethodInvoker(() =>
                                    {
                                        string[] msgArgs = { jDevice.device_uid, jDevice.device_name, jDevice.device_model, jSite.name };

                                        FFMessageBox.Show(this, T.getText("STR_RESULTCODE_UNKNOWN_DEVICE_ID_EXTENDED", msgArgs), jSite.name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }));
                                }
                            }
                            else if (response.GetResultCode() != EResultCodes.eEverythingOk)
                            {
                                addNetworkDevice = true;

                                if (reportErrors)
                                {
                                    // The lambda runs later on the UI thread, while response is
                                    // reassigned by later devices. Copying it into a local
                                    // declared in this block keeps the failure that triggered this
                                    // message.
                                    JSONServerResponse failedResponse = response;

                                    // En-queue error message
                                    this.BeginInvoke(new MethodInvoker(() =>
                                    {
                                        this.showServerResponseErrorMessage(failedResponse);
                                    }));
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception from the assignment call is posted to the UI thread as an
                        // unrecoverable HTTP error. The loop goes on with the next part of this
                        // device, and addNetworkDevice stays false.
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            this.manageUnrecoverableHttpError(e);
                        }));
                    }
                }

                // Add TERM devs (on F3 stats and conf can be retrieved)
                if (device.ParentNode.Name.Equals(XmlGlobals.NODE_STAIR, StringComparison.OrdinalIgnoreCase))
                {
                    // The stairwell device's info, data and status are fetched in this order.
                    // devNotAssigned is saved first because response is overwritten by the two
                    // calls after it.
                    if (!addNetworkDevice)
                    {
                        response = BelbedexCloudDevice.GetDeviceInfo(jDevice).GetAwaiter().GetResult();
                        bool devNotAssigned = 
                            response.GetResultCode() == EResultCodes.eNoDeviceAssigned;

                        response = BelbedexCloudDevice.GetDeviceData(jDevice).GetAwaiter().GetResult();
                        response = BelbedexCloudDevice.GetDeviceStatus(jDevice).GetAwaiter().GetResult();
                        // The checks run in order: not assigned, no channel list, anomalous, then
                        // the rebuild. Only the rebuild adds channels, and only for a device that
                        // passes the first three checks.
                        if (devNotAssigned)
                        {
                            if (reportErrors)
                            {
                                this.BeginInvoke(new MethodInvoker(() =>
                                {
                                    string[] msgArgs = { (device.Attributes["device_uid"].Value), (device.Attributes["name"].Value), (device.Attributes["device_model"].Value), newSite.GetAttribute(XmlGlobals.ATTR_NAME) };
                                    FFMessageBox.Show(this, T.getText("STR_DEVICE_NO_LONGER_ASSIGNED", msgArgs), newSite.GetAttribute(XmlGlobals.ATTR_NAME), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }));
                            }
                        }
                        else if (jDevice.channels == null)
                        {
                            if (reportErrors)
                            {
                                this.BeginInvoke(new MethodInvoker(() =>
                                {
                                    string[] args = { device.Attributes["device_uid"].Value, device.Attributes["name"].Value, device.Attributes["device_model"].Value };
                                    FFMessageBox.Show(this, T.getText("STR_DEVICE_UNKNOWN", args), newSite.GetAttribute(XmlGlobals.ATTR_NAME), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }));
                            }
                        }
                        else if (jDevice.isAnomalous())
                        {
                            if (reportErrors)
                            {
                                this.BeginInvoke(new MethodInvoker(() =>
                                {
                                    string[] msgArgs = { device.Attributes["device_uid"].Value, device.Attributes["name"].Value, device.Attributes["device_model"].Value };
                                    FFMessageBox.Show(this, T.getText("STR_DEVICE_NOT_CONFIGURED2", msgArgs), newSite.GetAttribute(XmlGlobals.ATTR_NAME), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }));
                            }
                        }
                        else
                        {
                            // Avatar channels are configured at the end of the stairwell device configuration
                            // On 2018.04 avatar channels are attached directly to device node
                            // Only the active ones are present in device conf
                            foreach (JSONChannel channel in jDevice.channels)
                            {
                                // Each cloud channel becomes a new channel element. It is matched
                                // to the apartment under this stairwell whose address equals the
                                // channel number; for example, channel number 5 matches an
                                // apartment with address='5'.
                                XmlChannel avatarChan = (XmlChannel)XmlIpvElement.createNew((XmlIpvDocument)device.OwnerDocument, XmlGlobals.NODE_CHANNEL);
                                avatarChan.fromJSONElement(channel);

                                XmlIpvElement avatarApt = (XmlIpvElement)device.ParentNode.SelectSingleNode("descendant-or-self::" + XmlGlobals.NODE_APT + "[@address='" + avatarChan.GetAttribute(XmlGlobals.ATTR_CHAN_NUMBER) + "']");
                                if (avatarApt != null)
                                {
                                    // When overwriting is allowed, the apartment name replaces the
                                    // cloud's channel name. The cloud is only updated when the two
                                    // names differ.
                                    if (overWriteAdministratorData)
                                    {
                                        // Use the server assigned value
                                        avatarChan.SetAttribute(XmlGlobals.ATTR_CHAN_NAME, avatarApt.GetAttribute(XmlGlobals.ATTR_NAME));
                                        avatarChan.SetAttribute(XmlGlobals.ATTR_NAME, avatarApt.GetAttribute(XmlGlobals.ATTR_NAME));
                                        if (channel.channel_name != avatarChan.GetAttribute(XmlGlobals.ATTR_NAME))
                                        {
                                            // Propagate name change to the API
                                            BelbedexCloudChannel.SetChannelInfo((JSONChannel)avatarChan.toJSONElement()).GetAwaiter().GetResult();
                                        }
                                    }
                                    // The channel is attached only to an apartment that has no
                                    // device of its own. Channels with no matching apartment are
                                    // dropped.
                                    if (avatarApt.SelectSingleNode(XmlGlobals.NODE_DEVICE) == null)
                                    {
                                        avatarApt.AppendChild(avatarChan);
                                    }
                                }
                            }
                        }

                        // This is necessary to update the added devices
                        device.fromJSONElement(jDevice);
                        newSite.fromJSONElement(jSite);
                    }
                }
                else if (device.ParentNode.Name.Equals(XmlGlobals.NODE_APT, StringComparison.OrdinalIgnoreCase))
                {
                    // Only apartment devices whose address attribute is exactly "0" are handled.
                    // Info and data are fetched for them even when addNetworkDevice is true, but
                    // the results are only used when it is false.
                    if (device.GetAttribute(XmlGlobals.ATTR_ADDRESS).Equals("0"))
                    {
                        response = BelbedexCloudDevice.GetDeviceInfo(jDevice).GetAwaiter().GetResult();
                        bool devNotAssigned = 
                            response.GetResultCode() == EResultCodes.eNoDeviceAssigned;

                        response =
                            BelbedexCloudDevice.GetDeviceData(jDevice).GetAwaiter().GetResult();

                        if (!addNetworkDevice)
                        {
                            if (devNotAssigned)
                            {
                                if (reportErrors)
                                {
                                    this.BeginInvoke(new MethodInvoker(() =>
                                    {
                                        string[] msgArgs = { (device.Attributes["device_uid"].Value), (device.Attributes["name"].Value), (device.Attributes["device_model"].Value), newSite.GetAttribute(XmlGlobals.ATTR_NAME) };
                                        FFMessageBox.Show(this, T.getText("STR_DEVICE_NO_LONGER_ASSIGNED", msgArgs), newSite.GetAttribute(XmlGlobals.ATTR_NAME), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    }));
                                }
                            }
                            else if (jDevice.channels == null)
                            {
                                if (reportErrors)
                                {
                                    this.BeginInvoke(new MethodInvoker(() =>
                                    {
                                        string[] args = { device.Attributes["device_uid"].Value, device.Attributes["name"].Value, device.Attributes["device_model"].Value };

                                        FFMessageBox.Show(this, T.getText("STR_DEVICE_UNKNOWN", args), newSite.GetAttribute(XmlGlobals.ATTR_NAME), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    }));
                                }
                            }
                            else if (jDevice.channels.Count == 0)
                            {
                                if (reportErrors)
                                {
                                    this.BeginInvoke(new MethodInvoker(() =>
                                    {
                                        string[] msgArgs = { device.Attributes["device_uid"].Value, device.Attributes["name"].Value, device.Attributes["device_model"].Value };

                                        FFMessageBox.Show(this, T.getText("STR_DEVICE_NOT_CONFIGURED", msgArgs), newSite.GetAttribute(XmlGlobals.ATTR_NAME), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    }));
                                }
                                // A device with an empty channel list still has its JSON written
                                // back, so the XML matches the cloud's device data.
                                device.fromJSONElement(jDevice);
                                newSite.fromJSONElement(jSite);
                            }
                            else
                            {
                                foreach (JSONChannel channel in jDevice.channels)
                                {
                                    XmlChannel pairedChan = (XmlChannel)XmlIpvElement.createNew((XmlIpvDocument)device.OwnerDocument, XmlGlobals.NODE_CHANNEL);
                                    pairedChan.fromJSONElement(channel);

                                    XmlIpvElement newApt = (XmlIpvElement)device.ParentNode;
                                    // A negative channel number leaves the channel unused. Number
                                    // 0 and above is attached to the device's parent apartment.
                                    if (newApt != null && 0 <= channel.channel_number)
                                    {
                                        // The apartment's first channel descendant, if it has one,
                                        // is replaced in place by the new channel. Otherwise the
                                        // new channel is appended.
                                        System.Xml.XmlNode oldChannel = newApt.SelectSingleNode(("descendant::" + XmlGlobals.NODE_CHANNEL));

                                        // Restore apartment name
                                        string newName = pairedChan.GetAttribute(XmlGlobals.ATTR_NAME);
                                        // A named apartment gives its name to the channel. An
                                        // unnamed one gets "Apt-" plus its code; for example, code
                                        // "12" gives "Apt-12". That name is also written onto the
                                        // apartment.
                                        if (0 < newApt.GetAttribute(XmlGlobals.ATTR_NAME).Length)
                                        {
                                            newName = newApt.GetAttribute(XmlGlobals.ATTR_NAME);
                                            pairedChan.SetAttribute(XmlGlobals.ATTR_CHAN_NAME, newName);
                                            pairedChan.SetAttribute(XmlGlobals.ATTR_NAME, newName);
                                        }
                                        else
                                        {
                                            newName = "Apt-" + newApt.GetAttribute(XmlGlobals.ATTR_CODE);
                                            pairedChan.SetAttribute(XmlGlobals.ATTR_CHAN_NAME, newName);
                                            pairedChan.SetAttribute(XmlGlobals.ATTR_NAME, newName);

                                            // This is necessary so "SetChannelInfo" request isn't rejected
                                            newApt.SetAttribute(XmlGlobals.ATTR_NAME, newName);
                                        }
                                        // Update database
                                        BelbedexCloudChannel.SetChannelInfo((JSONChannel)pairedChan.toJSONElement()).GetAwaiter().GetResult();

                                        if (oldChannel != null)
                                        {
                                            newApt.ReplaceChild(pairedChan, oldChannel);
                                        }
                                        else
                                        {
                                            newApt.AppendChild(pairedChan);
                                        }
                                    }
                                }

                                // This is necessary to update the added devices
                                device.fromJSONElement(jDevice);
                                newSite.fromJSONElement(jSite);
                            }
                        }
                    }
                }
                else
                {
                    // A device whose parent is neither a stairwell nor an apartment, but which has
                    // channels, sets eMaximumReached. setResultCode changes whatever response
                    // object was assigned last.
                    if (jDevice.channels != null &&
                        0 < jDevice.channels.Count)
                    {
                        response.setResultCode(EResultCodes.eMaximumReached);
                    }
                }
            }

            // The response returned is whichever was assigned or changed last, so a failure from
            // an earlier device can be replaced by a later device's successful call.
            return response;
        }
    }
}
