/*
 * Backs the site browser form: it localizes its controls on load, adds sites, stairs and
 * apartments to the site tree, and produces invitation letters for apartment channels. Adding a
 * node follows the same steps each time: build a data object, tag a new TreeNode with it, insert
 * and select that node, then open the editing tab for it. Printing starts in printButton_Click,
 * which asks getPrintableChannels for candidates and lets the user pick some in a system-specific
 * dialog. Sharing tokens are then requested through a WaitWindow worker, a destination is chosen,
 * and the QR payloads, names and apartment labels are handed to a second worker. The treeViewSites
 * control is the shared state: its selected node picks the branch, and its root node's tag
 * supplies the administrator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using USharpShared;
using BelbedexCustomControlsLib;
using FendaTia.JSONElements;
using FendaTia.Licenses;
using FendaTia.BelbedexHttp;
using FendaTia.XMLElements;


namespace CallMeManager
{
    public partial class FormBrowseIpv : LocalizableForm
    {
        /// <summary>
        /// Fills every visible caption from the translation table through T.getText, so switching
        /// language only changes the lookup keys and not this code.
        /// </summary>
        private void FormBrowse_Load(object sender, EventArgs e)
        {
            this.reloadButton.Text = T.getText("STR_REFRESH");
            this.btnWrapperGdpr.Text = T.getText("STR_PRIVACY");
            this.btnWrapperWallet.Text = T.getText("STR_LICENSE_POOL");
            this.btnWrapperUserProfile.Text = T.getText("STR_EDIT_PROFILE_INFORMATION");
            this.lblWelcome.Text = T.getText("STR_WELCOME");
            this.checkBoxApartmentsWithUsers.Text = T.getText("STR_SHOW_ONLY_COMPLETED_APARTMENTS");
            this.printButton.Text = T.getText("STR_PRINT_LETTERS");
            this.addNewButton.Text = T.getText("STR_PUBLIC_INFO");
            this.deleteButton.Text = T.getText("STR_DELETE");
            this.btnLicenses.Text = T.getText("STR_LICENSES");

            //panel site
            this.tabPageSite_labelName.Text = T.getText("STR_SITE_NAME") + " (*):";
            // Some labels get " (*):" appended to the translated text, while the matching labels
            // on other panels use the bare text or a plain ":" suffix.
            this.tabPageSite_labelDescr.Text = T.getText("STR_DESCRIPTION") + " (*):";
            // The save and update buttons on a panel share the STR_SAVE caption.
            this.tabPageSite_saveButton.Text = T.getText("STR_SAVE");
            this.tabPageSite_cancelButton.Text = T.getText("STR_CANCEL");
            this.tabPageSite_buttonUpdate.Text = T.getText("STR_SAVE");
            this.btnConvertSiteTo2VExtended.Text = T.getText("STR_CONVERT_SITE_TO_2VOICE_EXTENDED");
            // The convert-to-2-voice-extended button gets its caption but is hidden at load.
            this.btnConvertSiteTo2VExtended.Visible = false;

            //panel ipv site
            this.tabPageIpvSite_labelName.Text = T.getText("STR_SITE_NAME");
            this.tabPageIpvSite_labelDescr.Text = T.getText("STR_DESCRIPTION");
            this.tabIpvSite_saveButton.Text = T.getText("STR_SAVE"); ;
            this.tabIpvSite_cancelButton.Text = T.getText("STR_CANCEL");
            this.tabIpvSite_buttonUpdate.Text = T.getText("STR_SAVE");
            this.tabIpvSite_transferButton.Text = T.getText("STR_TRANSFER_SITE_OWNERSHIP");
            this.tabIpvSite_importButton.Text = T.getText("STR_LOAD_SITE_FROM_FILE");
            this.tabIpvSite_cancelSiteTransfer.Text = T.getText("STR_CANCEL_SITE_TRANSFER");
            //Installer authorization
            this.tabIpvSite_groupBoxInstallerAuthorization.Text = T.getText("STR_GRP_INSTALLER_AUTHORIZATION");
            this.lblAuthorizedInstaller.Text = T.getText("STR_AUTHORIZED_INSTALLER") + ":";
            // The installer fields start as "---" placeholders and the transfer status starts
            // blank, since no site data is read in this handler.
            this.lblCurrentInstaller.Text = "---";
            this.lblInstallerAccessAllowed.Text = T.getText("STR_INSTALLER_ACCESS_ALLOWED") + ":";
            this.lblInstallerEnabled.Text = "---";
            this.lblInstallerTransferStatus.Text = "";
            this.buttonReplaceInstaller.Text = T.getText("STR_REPLACE_INSTALLER");
            this.buttonCancelReplaceInstaller.Text = T.getText("STR_CANCEL_INSTALLER_TRANSFER");
            this.buttonDisableInstallerAccess.Text = T.getText("STR_DISABLE_INSTALLER_ACCESS");
            this.buttonEnableInstallerAccess.Text = T.getText("STR_ENABLE_INSTALLER_ACCESS");

            //panel block
            this.tabPageBlock_labelName.Text = T.getText("STR_BLOCK_NAME");
            this.tabPageBlock_labelDescr.Text = T.getText("STR_DESCRIPTION");

            //panel ipv stair
            this.tabIpvStair_labelName.Text = T.getText("STR_STAIR_NAME");
            //panel stair
            this.tabStair_labelName.Text = T.getText("STR_STAIR_NAME") + " (*):";
            this.tabStair_labelDescription.Text = T.getText("STR_DESCRIPTION");
            this.tabPageStair_buttonLoadAptFromFile.Text = T.getText("STR_LOAD_APARTMENTS_FROM_FILE");
            this.tabPageStair_cancelSaveButton.Text = T.getText("STR_CANCEL");
            this.tabPageStair_saveButton.Text = T.getText("STR_SAVE");
            this.tabPageStair_cancelButton.Text = T.getText("STR_CANCEL");
            this.tabPageStair_updateButton.Text = T.getText("STR_SAVE");

            //panel floor
            this.tabPageFloor_labelName.Text = T.getText("STR_FLOOR_NAME");
            this.tabDevices_labelDevices.Text = T.getText("STR_DEVICE_ON_THIS_STAIR");
            this.tabPageDevices_labelName.Text = T.getText("STR_NAME");
            this.tabPageDevices_labelType.Text = T.getText("STR_TYPE");
            this.tabpagedevices_labelStatus.Text = T.getText("STR_STATUS");
            this.tabpagedevices_labelEdit.Text = T.getText("STR_EDIT");
            this.tabpagedevices_labelDelete.Text = T.getText("STR_DELETE");
            this.tabPageDevices_buttonAdd.Text = T.getText("STR_ADD_DEVICE");

            //panel device
            this.tabPageDevice_labelType.Text = T.getText("STR_TYPE") + " (*):";
            this.tabPageDevice_labelName.Text = T.getText("STR_DEVICE_NAME") + " (*):";
            this.tabPageDevice_labelDescr.Text = T.getText("STR_DESCRIPTION");
            this.tabPageDevice_labelStatus.Text = T.getText("STR_STATUS") + " :";
            this.tabPageDevice_buttonCancel.Text = T.getText("STR_CANCEL");
            this.tabPageDevice_buttonSave.Text = T.getText("STR_SAVE");

            //panel apartment
            this.tabPageApartment_labelName.Text = T.getText("STR_NAME") + " :";
            this.tabPageApt_labelNumber.Text = T.getText("STR_2VOICE_NUMBER") + " :";
            this.tabPageApt_labelName.Text = T.getText("STR_NAME") + " :";
            this.tabPageApt_labelDescr.Text = T.getText("STR_DESCRIPTION") + " :";
            this.tabPageApt_cancelButton.Text = T.getText("STR_CANCEL");
            this.tabPageApt_saveButton.Text = T.getText("STR_SAVE");
            this.tabPageApt_updateButton.Text = T.getText("STR_SAVE");
            // Set last, so the wallet button's visibility follows App.isAvatarEnabled() at the
            // time the form loads.
            this.btnWrapperWallet.Visible = App.isAvatarEnabled();
        }

        /// <summary>
        /// Empties the site tree as the form closes, which drops the TreeNodes and the references
        /// their Tag objects held.
        /// </summary>
        private void FormBrowse_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.treeViewSites.Nodes != null)
            {
                this.treeViewSites.Nodes.Clear();
            }
        }

        /// <summary>
        /// Adds a child under the selected tree node, and the child's type depends on the parent's
        /// Tag: a site under the administrator, a stair under a JSONSite, an apartment under a
        /// JSONStair. Any other tag type adds nothing.
        /// </summary>
        private void addNewButton_Click(object sender, EventArgs e)
        {
            // QuanoRenVoice and 2-voice extended systems reuse this button for their residents view.
            // Only plain 2-voice reaches the tree-editing code below.
            if (BelbedexSystem == BelbedexSystemType.IPERCOM)
            {
                this.residentsButtonQuanoRenCom_Click(sender, e);
                return;
            }
            if (BelbedexSystem == BelbedexSystemType.TWOVOICE_XML)
            {
                residentsButton2VoceExt_Click(sender, e);
                return;
            }


            // SelectedNode is dereferenced directly, so the plain 2-voice path expects a node to
            // be selected.
            Object selectedTag = this.treeViewSites.SelectedNode.Tag;
            TreeNode selectedTreeNode = this.treeViewSites.SelectedNode;
            TreeNode newTreeNode = null;
            if (selectedTag is JSONAdministrator)
            {
                // FormChooseSite returns its choice as a DialogResult value that is compared with
                // the SITE_* constants below, and Cancel means no site is added.
                DialogResult siteType = FormChooseSite.SITE_2VOICE;
                using (FormChooseSite fcs = new FormChooseSite())
                {
                    siteType = fcs.ShowDialog(this);
                    fcs.Dispose();
                }

                if (siteType != DialogResult.Cancel)
                {
                    // Set before the new site node is created and inserted. The stair and
                    // apartment branches below never set it.
                    mIsAddingNewNode = true;
                    newTreeNode = new TreeNode(T.getText("STR_NEW_SITE"));

                    // QuanoRenVoice and 2-voice extended sites are both XmlSite objects created
                    // from mMasterDocument, and only the system attribute and the icon indexes
                    // (1/7 here, 20/21 below) tell them apart.
                    if (FormChooseSite.SITE_IPERVOICE == siteType)
                    {
                        XmlSite newSite = XmlSite.createNew(mMasterDocument);

                        newTreeNode.Tag = newSite;
                        newTreeNode.ImageIndex = 1;
                        newTreeNode.SelectedImageIndex = 7;
                        // The system attribute is what distinguishes an QuanoRenVoice XML site from a
                        // 2-voice extended one, since both are created the same way.
                        newSite.SetAttribute(XmlGlobals.ATTR_SYSTEM, XmlGlobals.VALUE_IPERCOM);
                        selectedTreeNode.Nodes.Add(newTreeNode);
                        this.treeViewSites.SelectedNode = newTreeNode;
                        selectedTreeNode.Expand();
                        showIpvSiteTab((XmlSite)newTreeNode.Tag);
                    }

                    if (FormChooseSite.SITE_2VOICE_EXT == siteType)
                    {
                        XmlSite newSite = XmlSite.createNew(mMasterDocument);

                        newTreeNode.Tag = newSite;
                        newTreeNode.ImageIndex = 20;
                        newTreeNode.SelectedImageIndex = 21;
                        newSite.SetAttribute(XmlGlobals.ATTR_SYSTEM, XmlGlobals.VALUE_2VOICE);
                        selectedTreeNode.Nodes.Add(newTreeNode);
                        this.treeViewSites.SelectedNode = newTreeNode;
                        selectedTreeNode.Expand();
                        showIpvSiteTab((XmlSite)newTreeNode.Tag);
                    }

                    // A plain 2-voice site is a JSONSite with an empty id and description, stamped
                    // with the current time. Its tree icons are the same 20/21 used for 2-voice
                    // extended sites.
                    if (FormChooseSite.SITE_2VOICE == siteType)
                    {
                        JSONSite newSite = new JSONSite();

                        newSite.site_id = "";
                        newSite.description = "";
                        newSite.tsupd = DateTime.Now;

                        newTreeNode.Tag = newSite;
                        newTreeNode.ImageIndex = 20;
                        newTreeNode.SelectedImageIndex = 21;
                        selectedTreeNode.Nodes.Add(newTreeNode);
                        this.treeViewSites.SelectedNode = newTreeNode;
                        selectedTreeNode.Expand();

                        // The site tab is opened on the object held in the node's Tag, so any
                        // edits made in the tab land on the object now stored in the tree.
                        this.showSiteTab((JSONSite)newTreeNode.Tag);
                    }
                }
            }
            else if (selectedTag is JSONSite)
            {
                // A new stair starts with the translated empty-stair name as both node text and
                // textbox name.
                newTreeNode = new TreeNode(T.getText("STR_STAIR_EMPTY"));
                JSONStair newStair = new JSONStair("");
                // The stair keeps a link to its parent site, taken from the selected node's Tag.
                newStair.parentSite = (JSONSite)selectedTreeNode.Tag;
                newTreeNode.Tag = newStair;
                newTreeNode.ImageIndex = 3;
                newTreeNode.SelectedImageIndex = 9;
                selectedTreeNode.Nodes.Add(newTreeNode);
                this.treeViewSites.SelectedNode = newTreeNode;
                selectedTreeNode.Expand();

                // The textboxes are filled before the save handler is called, and the handler is
                // called with null arguments, so the stair is saved at once without any user
                // input.
                this.tabStair_textBoxName.Text = T.getText("STR_STAIR_EMPTY");
                this.tabStair_textBoxDescription.Text = "";
                this.tabPageStair_saveButton_Click(null, null);
            }
            else if (selectedTag is JSONStair)
            {
                // The apartment node's text is the new-apartment label in angle brackets, for
                // example "<" + label + ">".
                newTreeNode = new TreeNode("<" + T.getText("STR_NEW_APT") + ">");
                // A placeholder channel with number 0 and empty or "0" fields, which
                // showApartmentTab then opens for editing.
                JSONChannel newApt = new JSONChannel(0, "", "", "0", "0");
                newTreeNode.Tag = newApt;
                newTreeNode.ImageIndex = 5;
                newTreeNode.SelectedImageIndex = 11;
                selectedTreeNode.Nodes.Add(newTreeNode);
                this.treeViewSites.SelectedNode = newTreeNode;
                selectedTreeNode.Expand();

                this.showApartmentTab((JSONChannel)newTreeNode.Tag, true);
            }

        }

        /// <summary>
        /// Adds a site node under the selected node, with the type given by the cloud-share enum
        /// instead of the FormChooseSite dialog. It repeats the same three site-building branches
        /// with the same icons.
        /// </summary>
        private void addNewSiteHelper(FendaTia.BelbedexHttp.BelbedexCloudShare.eSiteType siteType)
        {
            TreeNode selectedTreeNode = this.treeViewSites.SelectedNode;
            TreeNode newTreeNode = null;

            // The flag is set and a node is created whatever the value of siteType. If siteType
            // matches none of the three branches, the node is never added to the tree.
            mIsAddingNewNode = true;
            newTreeNode = new TreeNode(T.getText("STR_NEW_SITE"));

            if (BelbedexCloudShare.eSiteType.IPERVOICE == siteType)
            {
                XmlSite newSite = XmlSite.createNew(mMasterDocument);

                newTreeNode.Tag = newSite;
                newTreeNode.ImageIndex = 1;
                newTreeNode.SelectedImageIndex = 7;
                newSite.SetAttribute(XmlGlobals.ATTR_SYSTEM, XmlGlobals.VALUE_IPERCOM);
                selectedTreeNode.Nodes.Add(newTreeNode);
                this.treeViewSites.SelectedNode = newTreeNode;
                selectedTreeNode.Expand();
                showIpvSiteTab((XmlSite)newTreeNode.Tag);

            }

            //xml
            if (BelbedexCloudShare.eSiteType.TWOVOICE_XML == siteType)
            {
                XmlSite newSite = XmlSite.createNew(mMasterDocument);

                newTreeNode.Tag = newSite;
                newTreeNode.ImageIndex = 20;
                newTreeNode.SelectedImageIndex = 21;
                newSite.SetAttribute(XmlGlobals.ATTR_SYSTEM, XmlGlobals.VALUE_2VOICE);
                selectedTreeNode.Nodes.Add(newTreeNode);
                this.treeViewSites.SelectedNode = newTreeNode;
                selectedTreeNode.Expand();
                showIpvSiteTab((XmlSite)newTreeNode.Tag);
            }

            if (BelbedexCloudShare.eSiteType.TWOVOICE == siteType)
            {
                JSONSite newSite = new JSONSite();

                newSite.site_id = "";
                newSite.description = "";
                newSite.tsupd = DateTime.Now;

                newTreeNode.Tag = newSite;
                newTreeNode.ImageIndex = 20;
                newTreeNode.SelectedImageIndex = 21;
                selectedTreeNode.Nodes.Add(newTreeNode);
                this.treeViewSites.SelectedNode = newTreeNode;
                selectedTreeNode.Expand();

                this.showSiteTab((JSONSite)newTreeNode.Tag);
            }
        }

        /// <summary>
        /// Collects the channels under the selected node that may receive an invitation letter. The
        /// result is never null and may be empty. isTwoVoice is set true for JSON stair or
        /// apartment nodes, set false for QuanoRenVoice XML nodes, and left untouched for 2-voice
        /// extended nodes.
        /// </summary>
        private List<ChannelPrintInfo> getPrintableChannels(TreeNode tn, ref bool isTwoVoice)
        {
            // Stays empty when no branch below matches the node's Tag type, and the caller treats
            // an empty list as nothing to print.
            List<ChannelPrintInfo> printableApartments = new List<ChannelPrintInfo>();

            if (tn.Tag is JSONStair || tn.Tag is JSONChannel)
            {
                // An apartment node is resolved to its parent stair, so selecting one apartment
                // collects the whole stair.
                if (tn.Tag is JSONChannel) tn = tn.Parent;
                JSONStair stair = (JSONStair)tn.Tag;
                // Only the stair's first device is used. A stair with no device yields an empty
                // loop and an empty result.
                JSONDevice device = stair.hasDeviceConnected() ? stair.getDevices()[0] : null;
                foreach (JSONChannel channel in stair.hasDeviceConnected() ? stair.getDevices()[0].channels : new List<JSONChannel>())
                {
                    // The setting is read on every iteration and defaults to false. When it is
                    // true, channels with an empty channel_name are skipped.
                    if (SharedGlobal.SettingsManager.GetAppSetting("showNonEmptyApartmentsOnly", false))
                    {
                        if (channel.channel_name != "")
                        {
                            // In this branch the third ChannelPrintInfo argument is the channel
                            // number. The 2-voice extended branch passes an apartment address
                            // there and the QuanoRenVoice branch passes -1.
                            printableApartments.Add(new ChannelPrintInfo(channel, device, channel.channel_number));
                        }
                    }
                    else
                    {
                        printableApartments.Add(new ChannelPrintInfo(channel, device, channel.channel_number));
                    }
                }

                isTwoVoice = true;
            }
            else if (tn.Tag is XmlIpvElement && BelbedexSystem == BelbedexSystemType.TWOVOICE_XML)
            {
                // 2-voice extended
                XmlIpvElement currentIpvElement = (XmlIpvElement)tn.Tag;
                // The XPath selects channel elements at or below the selected element with
                // channel_number >= 0. When the non-empty setting is on, it also requires a
                // non-empty name attribute.
                XmlNodeList nl = null;
                if (SharedGlobal.SettingsManager.GetAppSetting("showNonEmptyApartmentsOnly", false))
                {
                    nl = currentIpvElement.SelectNodes("descendant-or-self::" + XmlGlobals.NODE_CHANNEL + "[@channel_number >= 0 and @name!=\"\"]");
                }
                else
                {
                    nl = currentIpvElement.SelectNodes("descendant-or-self::" + XmlGlobals.NODE_CHANNEL + "[@channel_number >= 0]");
                }

                // build set
                List<XmlChannel> channels = nl.Cast<XmlChannel>().ToList();
                foreach (XmlChannel xmlChannel in channels)
                {
                    // Each channel is paired with its own device found through getXmlDevice, so
                    // one selection can mix channels from several devices.
                    JSONDevice jsonDevice = (JSONDevice)(xmlChannel.getXmlDevice().toJSONElement());
                    JSONChannel jsonChannel = (JSONChannel)xmlChannel.toJSONElement();
                    // Unnamed channels get a zero-padded default name: channel 7 becomes
                    // "Apt-007", 42 becomes "Apt-042", and 123 stays "Apt-123".
                    if (jsonChannel.channel_name == "")
                    {
                        string s = jsonChannel.channel_number.ToString() ?? "";
                        if (s.Length == 1) s = "00" + s; else if (s.Length == 2) s = "0" + s;
                        jsonChannel.channel_name = "Apt-" + s;
                    }
                    // The value is -1 when the channel has no NODE_APT ancestor or self. Otherwise
                    // int.Parse reads that element's address attribute and throws if the attribute
                    // isn't an integer.
                    int floor = -1;
                    XmlIpvElement flr = (XmlIpvElement)xmlChannel.SelectSingleNode("ancestor-or-self::" + XmlGlobals.NODE_APT);
                    if (flr != null) floor = int.Parse(flr.GetAttribute(XmlGlobals.ATTR_ADDRESS));

                    printableApartments.Add(new ChannelPrintInfo(jsonChannel, jsonDevice, floor));
                }
            }
            else if (tn.Tag is XmlIpvElement)
            {
                // iPervoice
                XmlNodeList nl = ((XmlIpvElement)tn.Tag).SelectNodes("descendant-or-self::" + XmlGlobals.NODE_CHANNEL + "[@channel_number > 0]");
                // Here a single device, taken from the selected element, is used for every
                // channel. It stays null when the element resolves to no device.
                JSONDevice jsonDevice = null;
                XmlDevice device = ((XmlIpvElement)tn.Tag).getXmlDevice();
                if (device != null) jsonDevice = (JSONDevice)device.toJSONElement();

                // Channels are selected with channel_number > 0, so channel 0 is excluded here but
                // included in the 2-voice extended branch. The non-empty-name setting does not
                // apply in this branch.
                foreach (XmlChannel xmlChannel in nl.Cast<XmlChannel>().ToList())
                {
                    JSONChannel ch = (JSONChannel)xmlChannel.toJSONElement();

                    // A channel is kept if is_avatar is "0", if LicenseManager reports a valid
                    // license for the channel and device, or if channel_hybrid is "1". The checks
                    // run in that order and stop at the first one that holds.
                    if (ch.is_avatar == "0" || LicenseManager.Instance().hasAValidLicense(ch, jsonDevice) || ch.channel_hybrid == "1")
                    {
                        printableApartments.Add(new ChannelPrintInfo(ch, jsonDevice, -1));
                    }
                }

                isTwoVoice = false;
            }

            return printableApartments;
        }

        /// <summary>
        /// Runs the letter pipeline in order: collect candidates, let the user select, fetch
        /// sharing tokens, pick a destination, build the letter data, then generate the letters.
        /// Each step returns early on cancel or failure.
        /// </summary>
        private void printButton_Click(object sender, EventArgs e)
        {
            // Passed straight to getPrintableChannels, which reads tn.Tag, so a tree node has to
            // be selected.
            TreeNode tn = this.treeViewSites.SelectedNode;
            bool isTwoVoice = false;
            List<ChannelPrintInfo> selChannels = new List<ChannelPrintInfo>();
            List<ChannelPrintInfo> printableApartments = getPrintableChannels(tn, ref isTwoVoice);

            // An empty candidate list, for example a stair with no device, shows an error and
            // stops before any dialog opens.
            if (printableApartments == null || printableApartments.Count == 0)
            {
                FFMessageBox.Show(this, T.getText("STR_NO_CHANNELS_TO_PRINT"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // isTwoVoice is set by getPrintableChannels and selects which selection dialog to
            // show. The 2-voice extended branch leaves it at its initial false, so those sites use
            // the QuanoRenVoice dialog.
            if (isTwoVoice)
            {
                using (TwoVoicePrint tvp = new TwoVoicePrint(printableApartments))
                {
                    switch (tvp.ShowDialog())
                    {
                        case DialogResult.OK:
                            // Only an OK result replaces the empty list. Cancel leaves it empty,
                            // and the count check below then returns.
                            selChannels = tvp.selectedChannelsInfo;
                            break;
                        case DialogResult.Cancel:
                            break;
                    }
                    tvp.Dispose();
                }
            }
            else
            {
                // The QuanoRenVoice dialog also receives BelbedexSystem, so it can tell which
                // system it is listing.
                using (IpvPrint print = new IpvPrint(printableApartments, BelbedexSystem))
                {
                    switch (print.ShowDialog())
                    {
                        case DialogResult.OK:
                            selChannels = print.selectedChannelsInfo;
                            break;
                        case DialogResult.Cancel:
                            break;
                    }
                    print.Dispose();
                }
            }

            // Returns silently when the user cancelled or selected nothing.
            if (selChannels == null || selChannels.Count() == 0)
            {
                return;
            }

            // live
            Object[] args = new Object[] { selChannels };
            // Stays null if the worker throws, so after manageUnrecoverableHttpError runs, the
            // check below fails and the cloud API error message is also shown.
            JSONServerResponse serverResponse = null;

            try
            {
                // The selected channel list is passed to GetSharingTokensWorker as its single
                // argument, and the WaitWindow return value is cast to JSONServerResponse.
                serverResponse = (JSONServerResponse)WaitWindow.Show(GetSharingTokensWorker,
                    T.getText("STR_PRINT_GENERATING_LETTERS"),
                    false, args);
            }
            catch (Exception err)
            {
                manageUnrecoverableHttpError(err);
            }
            if (serverResponse != null && serverResponse.isSuccess())
            {
                //pick dir
                string destPath = "";
                DialogResult dirRes = DialogResult.OK;

                // With the single-file setting on, the user picks one PDF file path. Otherwise the
                // user picks a folder, and that folder path becomes destPath.
                if (SharedGlobal.SettingsManager.GetAppSetting("printAllLettersInASingleFile", false))
                {
                    using (SaveFileDialog saveFileDialog1 = new SaveFileDialog())
                    {
                        saveFileDialog1.Filter = "pdf files (*.pdf)|*.pdf|All files (*.*)|*.*";
                        // FilterIndex is 1-based, so 1 preselects the pdf filter.
                        saveFileDialog1.FilterIndex = 1;
                        saveFileDialog1.RestoreDirectory = true;

                        bool isFileInUse = false;

                        dirRes = saveFileDialog1.ShowDialog();

                        if (DialogResult.OK == dirRes)
                        {
                            // A file that exists and is reported in use aborts the print after an
                            // error message, so the generator is not asked to overwrite it.
                            if ((isFileInUse = App.IsFileInUse(saveFileDialog1.FileName)) == true)
                            {
                                FFMessageBox.Show(this, T.getText("STR_ERROR_FILE_IN_USE"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }

                        if (dirRes != DialogResult.OK || isFileInUse == true)
                        {
                            return;
                        }

                        destPath = saveFileDialog1.FileName;
                    }
                }
                else
                {
                    using (FolderBrowserDialog print_folder_dlg = new FolderBrowserDialog())
                    {
                        dirRes = print_folder_dlg.ShowDialog();

                        if (dirRes != DialogResult.OK)
                        {
                            return;
                        }

                        // In folder mode destPath is a directory, while in single-file mode it is
                        // a file name. The letter worker receives either one in the same slot.
                        destPath = print_folder_dlg.SelectedPath;
                    }
                }


                // The administrator comes from the root tree node's Tag and fills the "from" field
                // of every QR payload.
                if (dirRes == DialogResult.OK)
                {
                    //create letters
                    JSONAdministrator admin = (JSONAdministrator)this.treeViewSites.Nodes[0].Tag;
                    // These three lists grow together, one entry per letter, so each index refers
                    // to the same channel in all of them.
                    List<string> qrCodesList = new List<string>();
                    List<string> namesList = new List<string>();
                    List<string> aptList = new List<string>();

                    // Only channels whose sharing_token is non-null at this point get a letter.
                    // The others are dropped without a message.
                    foreach (ChannelPrintInfo selCh in selChannels.Where(ci => ci.jChannel.sharing_token != null))
                    {
                        JSONChannel channel = selCh.jChannel;
                        JSONDevice device = selCh.jDevice;
                        // Each QR payload is a JSON object string built by concatenation, holding
                        // d:1, the device model, the channel's sharing token, the administrator's
                        // full name and role "admin".
                        qrCodesList.Add("{ \"d\":1,\"m\":\"" + device.device_model + "\",\"token\":\"" + channel.sharing_token + "\",\"from\":\"" + admin.name + " " + admin.surname + "\",\"role\":\"admin\"}");
                        JSONUser user = channel.getMasterUser();
                        // usrname is reassigned in both branches below, so the value computed here
                        // never reaches namesList.
                        string usrname = user != null ? (user.surname + " " + user.name) : channel.channel_name;
                        string aptN = channel.channel_number.ToString();
                        // The apartment number is zero-padded to three digits, so channel 5 gives
                        // "<005>" in the apartment label.
                        if (aptN.Length == 1) aptN = "00" + aptN; else if (aptN.Length == 2) aptN = "0" + aptN;
                        string aptS = T.getText("STR_APARTMENT") + " <" + aptN + ">";

                        // A named channel uses its own name as the addressee and an empty
                        // apartment label. An unnamed one uses the generic client text, with the
                        // padded apartment label shown instead.
                        if (channel.channel_name != null && channel.channel_name.Length > 0)
                        {
                            usrname = channel.channel_name;
                            aptList.Add("");
                        }
                        else
                        {
                            usrname = T.getText("STR_CLIENT");
                            aptList.Add(aptS);
                        }
                        namesList.Add(usrname);
                    }

                    // The worker reads these by position: QR codes, destination, names, greeting
                    // with a trailing space, apartment labels, lower-case two-letter UI language
                    // code, and the system type.
                    Object[] parameters = new Object[] {
                        qrCodesList.ToArray(),
                        destPath,
                        namesList.ToArray(),
                        T.getText("STR_DEAR") + " ",
                        aptList.ToArray(),
                        SharedGlobal.getApplicationLanguage().cultureInfo.TwoLetterISOLanguageName.ToLower(),
                        BelbedexSystem
                        };

                    try
                    {
                        // The worker's boolean result is cast directly. False is reported as a
                        // file-in-use error, and true as success.
                        if ((bool)WaitWindow.Show(GeneratingPrintLettersWorker,
                            T.getText("STR_PRINT_GENERATING_LETTERS"),
                            false, parameters) == false)
                        {
                            FFMessageBox.Show(this, T.getText("STR_ERROR_FILE_IN_USE"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            FFMessageBox.Show(this, T.getText("STR_OPERATION_COMPLETED"), T.getText("STR_PRINT_LETTERS"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    catch
                    {
                        // Every exception from the generation step, including a failed cast, is
                        // reported with the out-of-memory message.
                        FFMessageBox.Show(this, T.getText("STR_ERROR_OUT_OF_MEMORY"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                // Reached when the token request failed, threw, or returned a response that is not
                // a success.
                FFMessageBox.Show(this, T.getText("STR_ERROR_API_CLOUD"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
