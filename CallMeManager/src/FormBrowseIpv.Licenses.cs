/*
 * Manages licences for avatar apartment channels in the site tree, repaints tree icons from each
 * element's avatar problem state, moves avatar licences between a site's devices, and imports a
 * site file into the selected site. The button handlers read treeViewSites.SelectedNode, whose Tag
 * holds the XML element. They pass an object array to a worker run by WaitWindow. The worker
 * returns a three-string array of status, title and message, which the handler shows. On success
 * the handler reloads dgvLicenses from LicenseManager and calls refreshTreeviewAvatarStatus so
 * that icons and the right panel match the new licence state.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using USharpShared;
using USharpShared.SharedUtils;
using FendaTia.JSONElements;
using FendaTia.Licenses;
using FendaTia.BelbedexHttp;
using FendaTia.XMLElements;
using BelbedexCustomControlsLib;

namespace CallMeManager {

    public partial class FormBrowseIpv : LocalizableForm {

        #region LICENSE MANAGEMENT

        /// <summary>
        /// Worker run inside a WaitWindow. It starts from an error result and replaces it only when
        /// the unassign request succeeds and the first element of the returned JSON array has a
        /// true SUCCESS field. The count in the message is the number of returned entries, so three
        /// entries give a message built with "3". The licence type in slot 0 is unpacked but not
        /// read.
        /// </summary>
        private void unAssignBulkLicenseWorker(Object sender, WaitWindowEventArgs e) {
            // Positions must match the array the callers pass: 0 is the licence type string, 1 is
            // the channel list and 2 is the parent device. A different order throws
            // InvalidCastException.
            List<object> args = (List<object>)e.Arguments;
            String licenseType = (String)args[0];
            List<JSONChannel> apartments = (List<JSONChannel>)args[1];
            JSONDevice device = (JSONDevice)args[2];

            // Only licences currently assigned to these channels on this device are collected.
            // With none, no request is sent and the result stays STR_UNASSIGN_IMPOSSIBLE.
            List<JSONLicenseInfo> selectedlicenseInfo = LicenseManager.Instance().getAssignedLicenseBasicInfo(apartments, device);
            String[] operationDetails = new String[] { "ERROR", T.getText("STR_ERROR"), T.getText("STR_UNASSIGN_IMPOSSIBLE") };
            if (selectedlicenseInfo.Count > 0) {
                // Blocks until the asynchronous request finishes. An exception thrown by it leaves
                // the worker without setting e.Result.
                JSONHttpResponse responseBulkLicense = BelbedexCloudLicense.DoUnAssignLicense(selectedlicenseInfo).GetAwaiter().GetResult();
                if (responseBulkLicense.isSuccess()) {
                    JArray bulkObject = responseBulkLicense.getDataAsObject<JArray>();
                    if (bulkObject.Count > 0 && (Boolean)((JObject)bulkObject[0])["SUCCESS"]) {
                        operationDetails[0] = "OK";
                        operationDetails[1] = T.getText("STR_OPERATION_COMPLETED");
                        operationDetails[2] = T.getText("STR_LICENSE_UNASSIGNED", new String[] { bulkObject.Count.ToString() });
                    }
                }
            }
            e.Result = operationDetails;
        }

        /// <summary>
        /// Unassigns the licence of the single selected apartment channel. The licence type passed
        /// is whatever tabPageApt_LabelLicensesInfo.Tag holds at that moment.
        /// </summary>
        private void btnUnAssignLicense_Click(Object sender, EventArgs e) {
            // The cast through XmlChannel throws InvalidCastException when the selected node is
            // not a channel, so this handler is only valid with a channel selected.
            List<JSONChannel> apartments = new List<JSONChannel> { (JSONChannel)(((XmlIpvElement)(XmlChannel)treeViewSites.SelectedNode.Tag).toJSONElement()) };
            String[] operationDetails = (String[])WaitWindow.Show(unAssignBulkLicenseWorker, T.getText("STR_CONNECTING"), true, new object[] {
                (string)tabPageApt_LabelLicensesInfo.Tag,
                apartments,
                (JSONDevice)((XmlIpvElement)((XmlIpvElement)(XmlChannel)treeViewSites.SelectedNode.Tag).getXmlDevice()).toJSONElement()
            });
            // Slot 0 is "OK" only when the worker reached its success branch. Anything else shows
            // the worker's title and message as an error and leaves the tree untouched.
            if (!operationDetails[0].Equals("OK")) {
                FFMessageBox.Show(this, operationDetails[2], operationDetails[1], MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The grid is reloaded before the tree refresh, so it reflects the licence just
            // released.
            dgvLicenses.DataSource = LicenseManager.Instance().getMyLicenses(this);
            // The channel is captured here so showIpvChannelTab still gets it after the tree icons
            // have been rewritten.
            XmlChannel xmlChannel = (XmlChannel)treeViewSites.SelectedNode.Tag;
            // The value that was passed as the licence type is cleared now that the channel no
            // longer holds that licence.
            tabPageApt_LabelLicensesInfo.Tag = "";
            // Icon 26 is the one refreshTreeViewStatusChildren gives a channel whose problem state
            // is nonzero but not 2. The refresh on the next line recomputes it anyway.
            treeViewSites.SelectedNode.ImageIndex = 26;
            treeViewSites.SelectedNode.SelectedImageIndex = 26;
            refreshTreeviewAvatarStatus();
            showIpvChannelTab(xmlChannel);
            FFMessageBox.Show(this, operationDetails[2], operationDetails[1], MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        /// <summary>
        /// After an Ipercom site was registered again, its last device is the intercom the cloud
        /// now knows; licences still bound to the avatar channels of the site's other devices are
        /// moved to the same channels of that one. True when licences were taken off an old device,
        /// so the caller reloads them.
        /// </summary>
        private bool IpvMoveAvatarLicensesIfNeeded(XmlIpvDocument doc, XmlSite site) {
            // Devices are taken in document order. A site with zero or one device has nothing to
            // move from, so it returns false at once.
            List<XmlDevice> devices = site.SelectNodes(XmlGlobals.NODE_DEVICE).Cast<XmlDevice>().ToList();
            if (devices.Count < 2) {
                return false;
            }
            // The last device in document order is the target, and its uid is written onto every
            // moved licence.
            JSONDevice newDevice = devices.Last().toJSONElement();
            // The leading "//" selects avatar channels (attribute value '1') from the whole
            // document, not only from this site. The licence lookup below then narrows them to
            // what is assigned on each old device.
            List<JSONChannel> avatarChannels = doc.SelectNodes("//" + XmlGlobals.NODE_CHANNEL + "[@" + XmlGlobals.ATTR_CHAN_IS_AVATAR + "='1']")
                .Cast<XmlChannel>().Select(xmlChannel => xmlChannel.toJSONElement()).ToList();
            bool moved = false;
            // Every device except the last is a source. One sharing the target's uid is skipped,
            // so duplicate entries of the same intercom are not unassigned and reassigned to
            // themselves.
            foreach (JSONDevice oldDevice in devices.Take(devices.Count - 1).Select(xmlDevice => xmlDevice.toJSONElement())) {
                if (oldDevice.device_uid == newDevice.device_uid) {
                    continue;
                }
                // Licence data for the old device is loaded before the query on the next line asks
                // which of its licences are assigned.
                LicenseManager.Instance().loadLicenseInfoFromDevice(oldDevice, null, 0, 0);
                List<JSONLicenseInfo> licenses = LicenseManager.Instance().getAssignedLicenseBasicInfo(avatarChannels, oldDevice);
                // Licences are reassigned only after the unassign call succeeded. When nothing is
                // assigned or the unassign fails, this device is left as it is and the loop goes
                // on.
                if (licenses.Count == 0 || !BelbedexCloudLicense.DoUnAssignLicense(licenses).GetAwaiter().GetResult().isSuccess()) {
                    continue;
                }
                // The same licence objects are reused with the new device uid written in place.
                // moved becomes true once the unassign succeeded, whatever DoAssignLicense
                // returns.
                licenses.ForEach(license => license.device_uid = newDevice.device_uid);
                BelbedexCloudLicense.DoAssignLicense(licenses).GetAwaiter().GetResult();
                moved = true;
            }
            return moved;
        }

        /// <summary>
        /// Recomputes the icon of every node below the first root node, then redraws the apartment
        /// tab when a channel is selected. The root node's own icon is not touched.
        /// </summary>
        private void refreshTreeviewAvatarStatus() {
            TreeNode rootNode = findRootNode(treeViewSites);
            // ToList fixes the node sequence before any icon is changed. Nodes whose Tag is not an
            // XmlIpvElement are skipped.
            foreach (TreeNode treeViewChildNode in GetChildren(rootNode).ToList()) {
                if (treeViewChildNode.Tag is XmlIpvElement) {
                    XmlIpvElement ipvElementChild = (XmlIpvElement)treeViewChildNode.Tag;
                    refreshTreeViewStatusChildren(treeViewChildNode, ipvElementChild);
                }
            }
            //elements showed on the right panel need to be refreshed if modied
            XmlIpvElement selectedNode = (XmlIpvElement)(treeViewSites.SelectedNode.Tag);
            if (selectedNode.isA(XmlGlobals.NODE_CHANNEL)) {
                showApartmentTab((JSONChannel)(selectedNode).toJSONElement(), false);
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the tree has no nodes.
        /// </summary>
        private TreeNode findRootNode(TreeView treeView) {
            // The first node is the root of the site tree (TopNode, the first visible node, is
            // another one once the tree is scrolled).
            return treeView.Nodes[0];
        }

        /// <summary>
        /// Returns all descendants of Parent, without Parent itself. Direct children come first,
        /// then each child's descendants in turn: for a root with children A (holding A1) and B, it
        /// yields A, B, A1. The sequence is lazy and is evaluated only when enumerated.
        /// </summary>
        public IEnumerable<TreeNode> GetChildren(TreeNode Parent) {
            return Parent.Nodes.Cast<TreeNode>().Concat(Parent.Nodes.Cast<TreeNode>().SelectMany(GetChildren));
        }

        /// <summary>
        /// Chooses an icon pair by element type. A removed element always gets 50. A nonzero
        /// problem state gives a per-type warning icon, and a semi-problematic state gives a second
        /// per-type icon. Otherwise the normal icon is used, with a different selected image.
        /// Elements of any other type keep their current icons.
        /// </summary>
        private void refreshTreeViewStatusChildren(TreeNode currentTreeviewNode, XmlIpvElement selectedNode) {
            try {
                String currentNode = selectedNode.Attributes["name"].InnerText.ToString();
            } catch {

            }

            if (selectedNode.isA(XmlGlobals.NODE_CHANNEL)) {
                // For channels the problem state is read once and branched on: 2 gives 46, any
                // other nonzero value gives 26, and 0 falls through to the semi-problematic check.
                int state = selectedNode.hasProblematicAvatarApartments();
                if (selectedNode.isRemoved()) {
                    currentTreeviewNode.ImageIndex = currentTreeviewNode.SelectedImageIndex = 50;
                } else if (state != 0) {
                    if (state == 2) {
                        currentTreeviewNode.ImageIndex = 46;
                        currentTreeviewNode.SelectedImageIndex = 46;
                    } else {
                        currentTreeviewNode.ImageIndex = 26;
                        currentTreeviewNode.SelectedImageIndex = 26;
                    }
                } else {
                    if (selectedNode.hasSemiProblematicAvatarApartments()) {
                        currentTreeviewNode.ImageIndex = 47;
                        currentTreeviewNode.SelectedImageIndex = 47;
                    } else {
                        // A healthy channel shows 24 and 25 when selected. Every other channel
                        // state uses one image for both.
                        currentTreeviewNode.ImageIndex = 24;
                        currentTreeviewNode.SelectedImageIndex = 25;
                    }

                }
            } else if (selectedNode.isA(XmlGlobals.NODE_FLOOR)) {
                // Floors use 50 when removed, 34 for problems, 44 for semi-problems, and 4 with 10
                // when selected otherwise.
                if (selectedNode.isRemoved()) {
                    currentTreeviewNode.ImageIndex = currentTreeviewNode.SelectedImageIndex = 50;
                } else if (selectedNode.hasProblematicAvatarApartments() != 0) {
                    currentTreeviewNode.ImageIndex = 34;
                    currentTreeviewNode.SelectedImageIndex = 34;
                } else {
                    if (selectedNode.hasSemiProblematicAvatarApartments()) {
                        currentTreeviewNode.ImageIndex = 44;
                        currentTreeviewNode.SelectedImageIndex = 44;
                    } else {
                        currentTreeviewNode.ImageIndex = 4;
                        currentTreeviewNode.SelectedImageIndex = 10;
                    }

                }
            } else if (selectedNode.isA(XmlGlobals.NODE_STAIR)) {
                // Stairs use 50 when removed, 32 for problems, 42 for semi-problems, and 3 with 9
                // when selected otherwise.
                if (selectedNode.isRemoved()) {
                    currentTreeviewNode.ImageIndex = currentTreeviewNode.SelectedImageIndex = 50;
                } else if (selectedNode.hasProblematicAvatarApartments() != 0) {
                    currentTreeviewNode.ImageIndex = 32;
                    currentTreeviewNode.SelectedImageIndex = 32;
                } else {
                    if (selectedNode.hasSemiProblematicAvatarApartments()) {
                        currentTreeviewNode.ImageIndex = 42;
                        currentTreeviewNode.SelectedImageIndex = 42;
                    } else {
                        currentTreeviewNode.ImageIndex = 3;
                        currentTreeviewNode.SelectedImageIndex = 9;
                    }
                }
            } else if (selectedNode.isA(XmlGlobals.NODE_BLOCK)) {
                // Blocks have no semi-problematic icon: removed gives 50, problems give 30, and
                // otherwise 2 with 8 when selected.
                if (selectedNode.isRemoved()) {
                    currentTreeviewNode.ImageIndex = currentTreeviewNode.SelectedImageIndex = 50;
                } else if (selectedNode.hasProblematicAvatarApartments() != 0) {
                    currentTreeviewNode.ImageIndex = 30;
                    currentTreeviewNode.SelectedImageIndex = 30;
                } else {
                    currentTreeviewNode.ImageIndex = 2;
                    currentTreeviewNode.SelectedImageIndex = 8;
                }
            } else if (selectedNode.isA(XmlGlobals.NODE_SITE)) {
                // Sites use 50 when removed, 28 for problems, 38 for semi-problems, and 1 with 7
                // when selected otherwise.
                if (selectedNode.isRemoved()) {
                    currentTreeviewNode.ImageIndex = currentTreeviewNode.SelectedImageIndex = 50;
                } else if (selectedNode.hasProblematicAvatarApartments() != 0) {
                    currentTreeviewNode.ImageIndex = 28;
                    currentTreeviewNode.SelectedImageIndex = 28;
                } else {
                    if (selectedNode.hasSemiProblematicAvatarApartments()) {
                        currentTreeviewNode.ImageIndex = 38;
                        currentTreeviewNode.SelectedImageIndex = 38;
                    } else {
                        currentTreeviewNode.ImageIndex = 1;
                        currentTreeviewNode.SelectedImageIndex = 7;
                    }
                }
            }
        }

        /// <summary>
        /// Shows licence details for the selected apartment channel. Like the unassign handler, it
        /// throws when the selected node is not a channel.
        /// </summary>
        private void buttonLicenseInfo_Click(Object sender, EventArgs e) {
            JSONChannel jsonApartment = (JSONChannel)((XmlIpvElement)(XmlChannel)treeViewSites.SelectedNode.Tag).toJSONElement();
            JSONDevice jsonParentDevice = (JSONDevice)((XmlIpvElement)((XmlIpvElement)(XmlChannel)treeViewSites.SelectedNode.Tag).getXmlDevice()).toJSONElement();
            // The using block disposes the modal form after it closes. Its dialog result is not
            // read.
            using (FormShowLicenseInfo licenseInfoForm = new FormShowLicenseInfo(LicenseManager.Instance().getAssignedLicenseDetails(jsonApartment, jsonParentDevice))) {
                licenseInfoForm.ShowDialog();
            }
        }


        /// <summary>
        /// Sorts every avatar channel under the selected node into licence categories and lets
        /// IpvFormAssignLicenses pick the channels and the operation. It then runs the assign or
        /// unassign worker and refreshes the grid and tree on success.
        /// </summary>
        private void btnLicenses_Click(Object sender, EventArgs e) {
            bool operationRefused = false, assign = true, changeToActivation = false;
            TreeNode currentNode = treeViewSites.SelectedNode;
            List<JSONChannel> monoChannelsToAssign = null, apartmentWithExpiringLicense = null, apartmentsWithAssignedLicenses = null;
            List<JSONChannel> channelsToProceed = null, allAvailableAvatarChannels = new List<JSONChannel>();

            JSONDevice parentDevice = null;

            LicenseManager.LicenseTypeInfo licenseTypeToUse = null;

            // When the Tag is not an XmlIpvElement, the three category lists and parentDevice stay
            // null and the dialog is still opened with them.
            if (currentNode.Tag is XmlIpvElement) {
                XmlIpvElement xmlIpvNode = (XmlIpvElement)currentNode.Tag;
                // descendant-or-self includes the selected node itself when it is a channel. Under
                // XPath rules a channel lacking channel_number fails the "> 0" test and is left
                // out.
                XmlNodeList xmlChannelNodeList = xmlIpvNode.SelectNodes("descendant-or-self::" + XmlGlobals.NODE_CHANNEL + "[@channel_number > 0]");
                monoChannelsToAssign = new List<JSONChannel>();
                apartmentWithExpiringLicense = new List<JSONChannel>();
                apartmentsWithAssignedLicenses = new List<JSONChannel>();
                XmlDevice xmlParentDevice = xmlIpvNode.getXmlDevice();
                if (xmlParentDevice != null) {
                    parentDevice = (JSONDevice)xmlParentDevice.toJSONElement();
                }

                // search for unlicensed apartments
                foreach (XmlChannel xmlChannel in xmlChannelNodeList.Cast<XmlChannel>().ToList()) {
                    JSONChannel ch = (JSONChannel)xmlChannel.toJSONElement();
                    // is_avatar is compared as the string "1". Channels that are not avatars are
                    // ignored entirely.
                    if (ch.is_avatar == "1") {
                        if (LicenseManager.Instance().hasAnExpiredOrExpiringLicense(ch, parentDevice)) {
                            apartmentWithExpiringLicense.Add(ch);
                        }
                        // A channel may sit in both the expiring list and the removable list. One
                        // with a removable licence is never offered for assignment, and otherwise
                        // it is offered only when getLicenseInfo finds nothing for it.
                        if (LicenseManager.Instance().hasARemovableLicense(ch, parentDevice)) {
                            apartmentsWithAssignedLicenses.Add(ch);
                        } else {
                            if (LicenseManager.Instance().getLicenseInfo(ch) == null) {
                                monoChannelsToAssign.Add(ch);
                            }
                        }
                        allAvailableAvatarChannels.Add(ch);
                    }
                }
            }

            string siteName = treeViewSites.SelectedNode.Text;

            using (IpvFormAssignLicenses formAssignLicenses = new IpvFormAssignLicenses(parentDevice, monoChannelsToAssign, apartmentWithExpiringLicense, apartmentsWithAssignedLicenses, allAvailableAvatarChannels, siteName)) {
                // OK reads the dialog's choices: selectedOP 0 means assign, 2 means change to
                // activation, and any other value leaves both flags false and so unassigns. None
                // marks the operation as refused. Cancel and any other result leave
                // channelsToProceed null, which ends the handler below.
                switch (formAssignLicenses.ShowDialog()) {
                    case DialogResult.OK:
                        channelsToProceed = formAssignLicenses.selectedChannels;
                        licenseTypeToUse = formAssignLicenses.licenseTypeToUse;
                        assign = formAssignLicenses.selectedOP == 0;
                        changeToActivation = formAssignLicenses.selectedOP == 2;
                        break;
                    case DialogResult.None:
                        operationRefused = true;
                        break;
                    case DialogResult.Cancel:
                        break;
                }
            }
            if (operationRefused) {
                // A refused operation switches to the licence tab for mUser and sends nothing.
                showLicenseTab(mUser);
                return;
            }
            if (channelsToProceed == null || channelsToProceed.Count() == 0) {
                return;
            }
            // Slot 0 starts empty and is filled only for assignment. The device is read again from
            // the selected node, which must have one or the conversion fails.
            object[] args = new object[] { "", channelsToProceed, (JSONDevice)((XmlIpvElement)((XmlIpvElement)treeViewSites.SelectedNode.Tag).getXmlDevice()).toJSONElement() };

            // Assign and change to activation both use assignBulkLicenseWorker with the chosen
            // type's LicenseType. Unassign leaves slot 0 empty, which unAssignBulkLicenseWorker
            // does not read.
            if (assign || changeToActivation) {
                args[0] = licenseTypeToUse.LicenseType;
                String[] operationDetails = (String[])WaitWindow.Show(assignBulkLicenseWorker, T.getText("STR_CONNECTING"), true, args);
                // Same three-string contract as the unassign worker: only "OK" in slot 0 leads to
                // the refresh.
                if (!operationDetails[0].Equals("OK")) {
                    FFMessageBox.Show(this, operationDetails[2], operationDetails[1], MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                dgvLicenses.DataSource = LicenseManager.Instance().getMyLicenses(this);
                refreshTreeviewAvatarStatus();
                FFMessageBox.Show(this, operationDetails[2], operationDetails[1], MessageBoxButtons.OK, MessageBoxIcon.Information);
            } else {
                String[] operationDetails = (String[])WaitWindow.Show(unAssignBulkLicenseWorker, T.getText("STR_CONNECTING"), true, args);
                if (!operationDetails[0].Equals("OK")) {
                    FFMessageBox.Show(this, operationDetails[2], operationDetails[1], MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                dgvLicenses.DataSource = LicenseManager.Instance().getMyLicenses(this);
                refreshTreeviewAvatarStatus();
                FFMessageBox.Show(this, operationDetails[2], operationDetails[1], MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
        }
        #endregion


        /// <summary>
        /// Loads a site file, encrypted or plain, and checks that its system matches the current
        /// one. It drops or adjusts unverified channels and decides between replacing an unsaved
        /// selected site and merging into a saved one with the same uid. It then sends the result
        /// to the cloud and, on success, swaps the site in mMasterDocument and in the tree.
        /// </summary>
        private void importIpercomSiteFromKxml() {
            String filePath = string.Empty;
            XmlNode newAssignedNode = null;
            XmlNode currentOldAssignedNode = null;
            bool deleteDevicesAndChannels = true;

            using (OpenFileDialog openFIleDialog = new OpenFileDialog()) {
                TreeNode selectedNode = treeViewSites.SelectedNode;
                // The selected node must be a site. The cast is outside the try block, so a wrong
                // selection throws out of this method.
                XmlSite selectedSite = (XmlSite)selectedNode.Tag;
                openFIleDialog.FilterIndex = 1;
                openFIleDialog.RestoreDirectory = true;
                // FilterIndex is 1-based, so the dialog opens on the KXML filter, the first of the
                // three.
                openFIleDialog.Filter = "KXML Files (*.kxml)|*.kxml|XML Files (*.xml)|*.xml|All Files (*.*)|*.*";
                if (openFIleDialog.ShowDialog() == DialogResult.OK) {
                    filePath = openFIleDialog.FileName;
                    try {
                        XmlIpvDocument xmlDocument = new XmlIpvDocument();
                        // The extension test is a substring match in any case, so any path
                        // containing ".kxml" or ".KXML" is decrypted first. All other files are
                        // loaded as plain XML.
                        if (filePath.IndexOf(".kxml", StringComparison.OrdinalIgnoreCase) >= 0) {
                            StreamReader sr = new StreamReader(filePath);
                            String data = sr.ReadToEnd();
                            sr.Close();
                            // The decrypted text is parsed with LoadXml. A file that does not
                            // decrypt to valid XML throws and ends in the invalid-file message of
                            // the outer catch.
                            String newdata = StringCipher.ForkDecrypt(data, "<KXML_CIPHER_KEY>");
                            xmlDocument.LoadXml(newdata);
                        } else {
                            xmlDocument.Load(filePath);
                        }
                        // Only the first site element in document order is imported. A file
                        // without one shows the invalid-file error below.
                        XmlSite xmlSite = (XmlSite)xmlDocument.SelectSingleNode("//" + XmlGlobals.NODE_SITE);
                        if (xmlSite != null) {
                            // GetAttribute returns an empty string when the attribute is absent,
                            // so such a site counts as not being of that system.
                            bool is2VoiceSite = xmlSite.GetAttribute(XmlGlobals.ATTR_SYSTEM).Equals("2VOICE");
                            if ((BelbedexSystem == BelbedexSystemType.IPERCOM) & is2VoiceSite) {
                                FFMessageBox.Show(this, T.getText("STR_IMPORT_ERROR_2VOICE_INTO_IPERCOM"), T.getText("STR_IMPORT"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            } else if (BelbedexSystem == BelbedexSystemType.TWOVOICE_XML && (!is2VoiceSite)) {
                                FFMessageBox.Show(this, T.getText("STR_IMPORT_ERROR_IPERCOM_INTO_2VOICE"), T.getText("STR_IMPORT"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            } else {
                                // Under XPath rules a channel missing verified or uptk_type fails
                                // the "!=" test and is not selected. ToList takes a snapshot so
                                // channels can be removed while iterating. These edits touch only
                                // the loaded file, not mMasterDocument.
                                xmlSite.SelectNodes("descendant-or-self::" + XmlGlobals.NODE_CHANNEL + "[@verified != 1][@uptk_type != 2]")
                                .Cast<XmlChannel>().ToList().ForEach(xmlChannel => {
                                    // Vecchia License non valide
                                    if (xmlChannel.Attributes.GetNamedItem(XmlGlobals.ATTR_CHAN_IS_AVATAR) == null) {
                                        // Channels without the avatar attribute are removed only
                                        // when the run level is "release", compared
                                        // case-insensitively. In any other run level they are
                                        // kept.
                                        if (App.getRunLevel().Equals("release", StringComparison.InvariantCultureIgnoreCase)) {
                                            xmlChannel.ParentNode.RemoveChild(xmlChannel);
                                        }
                                    } else {
                                        // Avatar channels that carry a non-empty MAC get the
                                        // doorphone attribute set to "0".
                                        if (xmlChannel.GetAttribute(XmlGlobals.ATTR_CHAN_MAC).Length > 0) {
                                            xmlChannel.SetAttribute(XmlGlobals.ATTR_CHAN_DOORPHONE, "0");
                                        }
                                    }
                                });

                                if (String.IsNullOrEmpty(selectedSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID))) {
                                    //selected node is a site that has been added but not saved
                                    deleteDevicesAndChannels = true;
                                } else {
                                    //check if devices and channels should be copied
                                    if (selectedSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID).Equals(xmlSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID))) {
                                        // Answering No, or closing the box any other way, returns
                                        // before mMasterDocument or the cloud is touched.
                                        switch (FFMessageBox.Show(this, T.getText("STR_SITE_EXISTS_REPLACE", new string[] { selectedSite.ElementName }), T.getText("STR_IMPORT"), MessageBoxButtons.YesNo, MessageBoxIcon.Question)) {
                                            case DialogResult.Yes:
                                                deleteDevicesAndChannels = false;
                                                break;
                                            case DialogResult.No:
                                            default:
                                                return;
                                        }
                                    } else {
                                        // A saved site with a different uid cannot take this file,
                                        // so the import stops here.
                                        FFMessageBox.Show(this, T.getText("STR_SITE_ID_NO_MATCH"), T.getText("STR_IMPORT"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return;
                                    }
                                }

                                // ImportNode makes a deep copy owned by mMasterDocument that is
                                // not yet attached to it. Name, description and site id are then
                                // taken from the selected site, overwriting those from the file.
                                XmlIpvElement newAssignedNodeImported = (XmlIpvElement)mMasterDocument.ImportNode((XmlIpvElement)xmlSite, true);
                                newAssignedNodeImported.SetAttribute(XmlGlobals.ATTR_NAME, selectedSite.GetAttribute(XmlGlobals.ATTR_NAME));
                                newAssignedNodeImported.SetAttribute(XmlGlobals.ATTR_DESCRIPTION, selectedSite.GetAttribute(XmlGlobals.ATTR_DESCRIPTION));
                                newAssignedNodeImported.SetAttribute(XmlGlobals.ATTR_SITE_ID, selectedSite.GetAttribute(XmlGlobals.ATTR_SITE_ID));

                                // Original document devices and channels destination: only a
                                // site saved on the cloud gives them to the import; an unsaved
                                // one is replaced.
                                if (!deleteDevicesAndChannels) {
                                // AppendChild moves each device out of selectedSite, placing it
                                // after the devices that came from the file. ToList is needed
                                // because the moves change the node set being read.
                                selectedSite.SelectNodes("descendant::" + XmlGlobals.NODE_DEVICE)
                                .Cast<XmlDevice>().ToList().ForEach(xmlDevice => {
                                    newAssignedNodeImported.AppendChild(xmlDevice);
                                });
                                }

                                // Exactly one of the two nodes handed to the worker is non-null,
                                // and it tells the worker whether to replace the site or update
                                // it.
                                if (deleteDevicesAndChannels) {
                                    //the selected node is not saved on the cloud: replace it
                                    newAssignedNode = newAssignedNodeImported;
                                } else {
                                    //the selected node is saved on the cloud: update siteNode with original document devices and channels
                                    currentOldAssignedNode = newAssignedNodeImported;
                                }

                                WaitWindow wip = WaitWindow.getNewInstance(true);
                                // The worker receives the wait window and the two nodes in this
                                // order.
                                object[] param = new object[] { wip, currentOldAssignedNode, newAssignedNode };
                                try {
                                    JSONServerResponse response = (JSONServerResponse)wip.ShowInstance(addIpvSiteToCloudWorker, T.getText("STR_SITE_SAVING"), param);
                                    if (response.isSuccess()) {
                                        System.Console.WriteLine("Site successfully added");

                                        // mMasterDocument and the tree change only after the cloud
                                        // accepted the site. The old site element and its tree
                                        // node are removed, and the imported one is added under
                                        // the first root node, sorted and selected.
                                        mMasterDocument.DocumentElement.RemoveChild(selectedSite);
                                        mMasterDocument.DocumentElement.AppendChild(newAssignedNodeImported);
                                        selectedNode.Remove();

                                        TreeNode addedTreeNode = AddIpvTreeViewChildNodes(treeViewSites, treeViewSites.Nodes[0].Nodes, newAssignedNodeImported, true);
                                        treeViewSites.Sort();
                                        treeViewSites.SelectedNode = addedTreeNode;
                                        showTabForSelectedNode();
                                    } else {
                                        // The original devices were moved into the imported site
                                        // above. On failure they go back to the selected
                                        // site, which would otherwise be left without them.
                                        if (!deleteDevicesAndChannels) {
                                            newAssignedNodeImported.SelectNodes("descendant::" + XmlGlobals.NODE_DEVICE)
                                            .Cast<XmlDevice>().ToList().ForEach(xmlDevice => {
                                                selectedSite.AppendChild(xmlDevice);
                                            });
                                        }
                                        showServerResponseErrorMessage(response);
                                        System.Console.WriteLine("Site could not be added");
                                    }
                                } catch (Exception ex) {
                                    // Exceptions thrown while saving go to
                                    // manageUnrecoverableHttpError instead of the invalid-file
                                    // message below.
                                    manageUnrecoverableHttpError(ex);
                                }
                            }
                        } else {
                            FFMessageBox.Show(this, T.getText("STR_ERROR_INVALID_FILE"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        };
                    } catch (Exception ex) {
                        // Any exception while reading, decrypting or parsing the file is written
                        // to the console and reported as an invalid file.
                        System.Console.WriteLine(ex.ToString());
                        FFMessageBox.Show(this, T.getText("STR_ERROR_INVALID_FILE"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
    }

}
