/*
 * Handles the edit, save, cancel and delete buttons of the site tree's detail tabs for sites,
 * stairs, devices and apartments. Each save handler copies text box values into the model object
 * held in the selected tree node's Tag. It then packs its arguments into an object array, runs a
 * worker through WaitWindow.Show, and updates the tree or restores the model according to the
 * returned JSONServerResponse or HttpStatusCode. Exceptions from these calls go to
 * manageUnrecoverableHttpError. The handlers share the mIsAddingNewNode and mIsEditingDevice flags
 * with the rest of the form, and either the BelbedexSystem value or the Tag's type decides whether
 * JSON or Xml elements and tabs apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using USharpShared;

using BelbedexCustomControlsLib;
using ApartmentsExtractor;

using static FendaTia.JSONElements.JSONDevice;

using FendaTia.JSONElements;
using FendaTia.XMLElements;
using System.Windows.Forms.VisualStyles;
using static CallMeManager.FormApartmentsList;
using System.Resources;
using System.Media;
using System.Management;

namespace CallMeManager
{
    // ====================================================================================
    // FormBrowseIpv Class      
    // ====================================================================================
    public partial class FormBrowseIpv : LocalizableForm
    {
        // ====================================================================================
        // Private member functions
        // ====================================================================================
        #region PrivateMemberFunctions


        // ********************** AdminetTreeView *************************************
        private void deleteButton_Click(object sender, EventArgs e)
        {
            // The confirmation names the selected node's text in quotes. Both branches below
            // assume a node is selected, and its Tag decides whether a stair or a site is deleted.
            var msg = T.getText("STR_DELETE_ARE_YOU_SURE", "\"" + treeViewSites.SelectedNode.Text + "\"");
            var title = "CallMeManager";
            JSONServerResponse response = null;


            if (DialogResult.Yes != FFMessageBox.Show(this, msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                return;

            var nodeTag = treeViewSites.SelectedNode.Tag;

            // A stair with a connected device is refused before anything changes. Otherwise it is
            // removed from its site's list and the site is saved as a whole.
            if (nodeTag is JSONStair)
            {
                // STAIR
                var stair = (JSONStair)nodeTag;
                if (stair.hasDeviceConnected())
                {
                    FFMessageBox.Show(this, T.getText("STR_STAIR_DELETE_NOT_EMPTY"), T.getText("STR_DELETE"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                var site = stair.parentSite;
                site.stairs.Remove(stair);
                var objList = new object[1] { site };
                try
                {
                    // The stair is already removed from the site's list, so saveStairsWorker sends
                    // the site's remaining stairs; a non-OK answer puts it back, as its tree node
                    // stays.
                    if (HttpStatusCode.OK == (HttpStatusCode)WaitWindow.Show(saveStairsWorker,
                                                  T.getText("STR_SAVING"),
                                                  true,
                                                  objList))
                    {

                        var selectedNode = treeViewSites.SelectedNode;
                        treeViewSites.SelectedNode = treeViewSites.SelectedNode.Parent;
                        selectedNode.Remove();

                        // After the stair node is removed, the parent site node is the selected
                        // node, so its Tag is the JSONSite to show.
                        showSiteTab((JSONSite)treeViewSites.SelectedNode.Tag); ;
                    }
                    else
                    {
                        // Put the stair back into the model so that it matches the tree node,
                        // which was never removed.
                        site.addStair(stair);
                        FFMessageBox.Show(this,
                                     T.getText("STR_ERROR_API_CLOUD"),
                                     T.getText("STR_DELETE"),
                                     MessageBoxButtons.OK,
                                     MessageBoxIcon.Stop);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // The same rollback as the non-OK branch, done before the error is handed to
                    // the shared HTTP error handler.
                    site.addStair(stair);
                    manageUnrecoverableHttpError(ex);
                    return;
                }
            }

            if (nodeTag is JSONSite)
            {
                var site = (JSONSite)nodeTag;
                // A null stairs list counts as empty. A site with one or more stairs must have
                // them deleted first.
                if (site.stairs != null && 0 < site.stairs.Count)
                {
                    FFMessageBox.Show(this, T.getText("STR_SITE_DELETE_ERROR"), T.getText("STR_DELETE"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                var objList = new object[1] { nodeTag };

                try
                {
                    mIsAddingNewNode = true;
                    // DeleteSiteWorker returns a JSONServerResponse, and only an HTTP 200 code
                    // counts as success here.
                    response = (JSONServerResponse)WaitWindow.Show(DeleteSiteWorker,
                                                  T.getText("STR_CONNECTING"),
                                                  true,
                                                  objList);


                    if (HttpStatusCode.OK == response.getResponseCode())
                    {
                        var selectedNode = treeViewSites.SelectedNode;
                        treeViewSites.SelectedNode = treeViewSites.SelectedNode.Parent;

                        selectedNode.Remove();
                        FFMessageBox.Show(this,
                                          T.getText("STR_SITE_DELETED_SUCCESSFULLY"),
                                         T.getText("STR_DELETE"),
                                          MessageBoxButtons.OK,
                                          MessageBoxIcon.Information);
                        // A successful site deletion closes the whole form rather than returning
                        // to the tree.
                        Close();                      

                    }
                    else
                    {
                        FFMessageBox.Show(this,
                                     T.getText("STR_ERROR_API_CLOUD"),
                                       T.getText("STR_DELETE"),
                                     MessageBoxButtons.OK,
                                     MessageBoxIcon.Stop);
                        // The flag is cleared only on the non-OK path. The success path closes the
                        // form.
                        mIsAddingNewNode = false;
                    }
                }
                catch (Exception ex)
                {                    
                    manageUnrecoverableHttpError(ex);
                }
            }

            return;
        }

        // ********************** TabDevice *************************************
        // TAB DEVICE DETAILS
        private void tabPageDevice_Cancel_Click(object sender, EventArgs e)
        {
            // Both flags are cleared so that the next save on the device tab is not treated as an
            // add.
            mIsEditingDevice = false;
            mIsAddingNewNode = false;
            // A TWOVOICE system keeps JSONStair objects in the node Tags. Any other system keeps
            // XmlIpvElement objects, so the matching stair view is reopened.
            if (BelbedexSystemType.TWOVOICE == BelbedexSystem)
            {
                showStairTab((JSONStair)(treeViewSites.SelectedNode.Tag), 1);
            }
            else
            {
                show2VoiceExtStairTab((XmlIpvElement)(treeViewSites.SelectedNode.Tag), 1);
            }
        }
        
        private void tabPageDevice_buttonSave_Click(object sender, EventArgs e)
        {
            mIsEditingDevice = false;
            // mIsAddingNewNode, set elsewhere when a device is being added, decides between adding
            // the device to the selected stair and updating an existing one.
            if (mIsAddingNewNode)
            {
                addDeviceToSite();
            }
            else
            {
                updateDevice();
            }
        }

        /// <summary>
        /// Fills the pending JSONDevice held in tabPageDevice.Tag from the form, sends it with the
        /// selected stair to AddDeviceToSiteWorker, and then refreshes the stair view whether the
        /// call succeeded or not.
        /// </summary>
        private void addDeviceToSite()
        {
            var node = treeViewSites.SelectedNode;
            var stair = (JSONStair)node.Tag;
            var dev = (JSONDevice)tabPageDevice.Tag;
            var oldSite = stair.parentSite;            
            // The add flag is cleared before the server call, so a failure does not leave the form
            // in add mode.
            mIsAddingNewNode = false;

            dev.device_uid = tabDevice_textBoxDeviceId.Text;
            dev.device_name = tabDevice_textBoxDeviceName.Text;
            dev.device_description = tabDevice_textBoxDeviceDescr.Text;
            // The status comes from the combo box position, so the item order must match the
            // EDeviceStatus values. SelectedIndex is -1 when nothing is selected.
            dev.setStatus((EDeviceStatus)tabDevice_comboBoxDeviceStatus.SelectedIndex);


            var objList = new object[2] { dev, stair };
            try
            {
                var httpResult = (JSONServerResponse)WaitWindow.Show(AddDeviceToSiteWorker,
                                                                                              T.getText("STR_CONNECTING"),
                                                                                              true,
                                                                                              objList);
                if (!httpResult.isSuccess())
                {
                    // A no-access-rights result for a device whose site_id differs from the
                    // stair's site gets a specific message naming the device uid, name, model and
                    // the stair's site name. Every other failure uses the generic server error
                    // message.
                    if (httpResult.GetResultCode() == EResultCodes.RESULT_IP_USER_HAS_NO_ACCESS_RIGHTS &&
                        oldSite.site_id != dev.site_id)
                    {
                        var objs = new string[] { dev.device_uid, dev.device_name, dev.device_model, oldSite.name };
                        FFMessageBox.Show(this, T.getText("STR_DEVICE_PERMISSION_DENIED", objs), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    else
                    {
                        showServerResponseErrorMessage(httpResult);
                    }                  
                }
            }
            catch (Exception ex)
            {
                manageUnrecoverableHttpError(ex);
            }

            // Reached after success, failure or an exception: the apartments are reloaded and the
            // apartment nodes enabled only when the stair has at least one device.
            loadApartmentsIntoStair(node);
            treeViewSites_EnableApartment(node, (0 < stair.getDevices().Count));
            showStairTab(stair, 1);
        }


        /// <summary>
        /// Updates name, description and status of the device shown on the device tab in up to two
        /// server calls. Info is sent first, and status only after the info step succeeded. A
        /// JSONDevice copy carries the new values so that the original changes only when a call
        /// succeeds.
        /// </summary>
        private void updateDevice()

        {
            var dev = (JSONDevice)tabPageDevice.Tag;
            var newDev = new JSONDevice();

            newDev.device_uid = dev.device_uid;
            newDev.device_name = tabDevice_textBoxDeviceName.Text;
            newDev.device_description = tabDevice_textBoxDeviceDescr.Text;
            newDev.setStatus((EDeviceStatus)tabDevice_comboBoxDeviceStatus.SelectedIndex);
            var objList = new object[1] { newDev };
            // Pre-seeding RESULT_OK lets an unchanged name and description skip the info call and
            // still reach the status step. Example: only the status changed, so
            // SetDeviceInfoWorker is skipped and SetDeviceStatusWorker runs.
            var httpResult = new JSONServerResponse();
            httpResult.setResultCode(EResultCodes.RESULT_OK);
            try
            {
                // Equals is called on the text box values, so a name or description differing only
                // in letter case still counts as a change.
                if (!newDev.device_name.Equals(dev.device_name) ||
                    !newDev.device_description.Equals(dev.device_description))
                {
                    httpResult = (JSONServerResponse)WaitWindow.Show(SetDeviceInfoWorker,
                                                                                                  T.getText("STR_CONNECTING"),
                                                                                                  true,
                                                                                                  objList);
                }

                if (httpResult.isSuccess())
                { 
                    // The info is copied into the original device before the status call, so a
                    // failed status call leaves the new name and description in place with the old
                    // status.
                    dev.device_name = newDev.device_name;
                    dev.device_description = newDev.device_description;

                    if (dev.getStatus() != newDev.getStatus())
                    {
                        // The same objList is reused. newDev carries the uid, and the new status
                        // as well as the info.
                        httpResult = (JSONServerResponse)WaitWindow.Show(SetDeviceStatusWorker,
                                                                                                        T.getText("STR_CONNECTING"),
                                                                                                        true,
                                                                                                       objList);
                        if (httpResult.isSuccess())
                        {
                            dev.setStatus(newDev.getStatus());
                            FFMessageBox.Show(this,
                                                 T.getText("STR_DEVICE_UPDATE_SUCCESS"),
                                                T.getText("STR_OPERATION_COMPLETED"),
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                        }
                    }
                    else
                    {
                        FFMessageBox.Show(this,
                                            T.getText("STR_DEVICE_UPDATE_SUCCESS"),
                                           T.getText("STR_OPERATION_COMPLETED"),
                                           MessageBoxButtons.OK,
                                           MessageBoxIcon.Information);
                    }
                }

                // One check covers both calls. httpResult holds whichever response came last, so
                // at most one error message is shown.
                if (!httpResult.isSuccess())
                {
                    showServerResponseErrorMessage(httpResult);
                }

                mIsEditingDevice = false;
                mIsAddingNewNode = false;

                // The view shown after the update depends on the system type. For Xml systems a
                // stair node is first reloaded through reloadButton_Click, while any other Xml
                // node opens the channel tab.
                if (BelbedexSystemType.TWOVOICE == BelbedexSystem)
                {
                    showStairTab((JSONStair)(treeViewSites.SelectedNode.Tag), 1);
                }
                else
                {
                    if (((XmlIpvElement)(treeViewSites.SelectedNode.Tag)).isA(XmlGlobals.NODE_STAIR))
                    {
                        reloadButton_Click(null, null);
                        show2VoiceExtStairTab((XmlIpvElement)(treeViewSites.SelectedNode.Tag), 1);
                    }
                    else
                    {
                        show2VoiceExtChannelTab((XmlIpvElement)(treeViewSites.SelectedNode.Tag), 1);
                    }

                }
            }
            catch (Exception ex)
            {
                manageUnrecoverableHttpError(ex);
            }
        }

        // ********************** TabSite *************************************
        // TAB SITE DETAILS SECTION                                                                                        
        private void tabPageSite_Cancel_Click(object sender, EventArgs e)
        {
            // Cancelling a new site discards its tree node and returns to the parent node, whose
            // Tag must be a JSONAdministrator.
            var oldNode = treeViewSites.SelectedNode;
            mIsAddingNewNode = false;
            treeViewSites.SelectedNode = oldNode.Parent;
            oldNode.Remove();
            showWrapperTab((JSONAdministrator)treeViewSites.SelectedNode.Tag);
        }

        // SAVE SITE
        private void tabPageSite_Save_Click(object sender, EventArgs e)

        {
            var node = treeViewSites.SelectedNode;
            var site = (JSONSite)node.Tag;
            var response = (JSONServerResponse)null;

            // The new site's name and description are written into the model and the node before
            // the server call. The failure path does not undo them.
            mIsAddingNewNode = false;
            site.name = tabSite_textBoxSiteName.Text;
            site.description = tabSite_textBoxSiteDescr.Text;

            node.Text = ((JSONSite)node.Tag).name;

            var objs = new object[] { site };

            try
            {
                response = (JSONServerResponse)WaitWindow.Show(addNewSiteWorker, T.getText("STR_CONNECTING"), true, objs);

                if (HttpStatusCode.OK == response.getResponseCode())
                {
                    FFMessageBox.Show(this, T.getText("STR_SITE_ADD_OK"), T.getText("STR_OPERATION_COMPLETED"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    node.Text = site.name;
                    // Sorting can move the node, so it is selected again before its tab is shown.
                    treeViewSites.Sort();
                    treeViewSites.SelectedNode = node;
                    showSiteTab((JSONSite)treeViewSites.SelectedNode.Tag);
                }
                else
                {
                    showServerResponseErrorMessage(response);
                }
            }
            catch (Exception ex)
            {
                manageUnrecoverableHttpError(ex);
            }
        }

        // UPDATE SITE
        private void tabPageSite_buttonUpdate_Click(object sender, EventArgs e)
        {
            var node = treeViewSites.SelectedNode;
            var site = (JSONSite)node.Tag;
            var response = (JSONServerResponse)null;
            // A snapshot is taken before the edits so that a non-OK answer can restore both the
            // model and the text boxes.
            var tempSite = JSONSite.CopyFrom(site);

            site.name = tabSite_textBoxSiteName.Text;
            site.description = tabSite_textBoxSiteDescr.Text;

            try
            {
                var objs = new object[] { site };
                response = (JSONServerResponse)WaitWindow.Show(UpdateSiteWorker,
                                                               T.getText("STR_CONNECTING"),
                                                               true,
                                                               objs);

                if (HttpStatusCode.OK == response.getResponseCode())
                {
                    treeViewSites.SelectedNode.Text = site.name;
                    // As in the site save, the node is selected again after sorting because its
                    // position may have changed.
                    treeViewSites.Sort();
                    treeViewSites.SelectedNode = node;
                    showTabForSelectedNode();
                    FFMessageBox.Show(this, T.getText("STR_SITE_UPDATE_SUCCESS"), T.getText("STR_OPERATION_COMPLETED"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // Rollback: the chained assignment restores the model field and the text box
                    // to the snapshot value in one statement.
                    tabSite_textBoxSiteName.Text = site.name = tempSite.name;
                    tabSite_textBoxSiteDescr.Text = site.description = tempSite.description;
                    showServerResponseErrorMessage(response);
                }
            }
            catch (Exception ex)
            {
                manageUnrecoverableHttpError(ex);
            }
        }

        // ********************** TabApartment *************************************
        private void tabPageApt_cancelButton_Click(object sender, EventArgs e)
        {
            // Cancel reloads the apartment view from the Tag: JSONChannel in the JSON tree,
            // XmlChannel otherwise, discarding unsaved edits in the text boxes.
            if (treeViewSites.SelectedNode.Tag is JSONChannel)
            {
                showApartmentTab((JSONChannel)treeViewSites.SelectedNode.Tag, true);
            }
            else
            {
                showIpvChannelTab((XmlChannel)(treeViewSites.SelectedNode.Tag));
            }            
        }

        /// <summary>
        /// Saves the apartment (channel) name and description. In the JSON tree the channel node
        /// sits under a stair node under a site node, and the stair's first device is used. In the
        /// Xml tree the channel comes from selectedChannel, and the device and site are converted
        /// with toJSONElement.
        /// </summary>
        private void tabPageApt_saveButton_Click(object sender, EventArgs e)
        {
            var xmlSite = (XmlSite)null;
            JSONChannel newChannel = null;
            JSONDevice device;
            JSONSite site = null;

            if (treeViewSites.SelectedNode.Tag is JSONElement)
            {
                newChannel = (JSONChannel)treeViewSites.SelectedNode.Tag;
                device = ((JSONStair)(treeViewSites.SelectedNode.Parent.Tag)).getDevices()[0];
                site = (JSONSite)(treeViewSites.SelectedNode.Parent.Parent.Tag);
            }
            else
            {
                xmlSite = ((XmlChannel)treeViewSites.SelectedNode.Tag).getParentSite();
                newChannel = selectedChannel;
                device = (JSONDevice)((XmlIpvElement)((XmlChannel)treeViewSites.SelectedNode.Tag).getXmlDevice()).toJSONElement();
                site = (JSONSite)xmlSite.toJSONElement();
            }


            // A channel that still has users to keep must have a name. The box is reset to the
            // stored name and nothing is sent.
            if (0 < newChannel.getNumberOfUsersNotToBeDeleted() && string.IsNullOrEmpty(tabApartment_textBoxName.Text))
            {
                FFMessageBox.Show(this, T.getText("STR_ERROR_APT_NAME_CANNOT_BE_EMPTY"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                tabApartment_textBoxName.Text = newChannel.channel_name;
                return;
            }

            var oldName = newChannel.channel_name == String.Empty ? "" : newChannel.channel_name;
            var oldDescr = newChannel.channel_description == String.Empty ? "" : newChannel.channel_description;
            // Tells setChannelInfoWorker whether name or description changed. Example: stored "A"
            // with empty description and boxes "A" and "" give false, while "B" gives true.
            var bNewChannelInfo = oldName != tabApartment_textBoxName.Text || oldDescr != tabApartment_textBoxDescription.Text;

            // The model and tab caption take the new values before the call. A failure restores
            // the view through the cancel handler.
            newChannel.channel_name = tabApartment_textBoxName.Text;
            newChannel.channel_description = tabApartment_textBoxDescription.Text;
            tabPageApt.Text = tabApartment_textBoxName.Text;

            try
            {
                var objs = new object[5] { newChannel, device, site, bNewChannelInfo, BelbedexSystem };

                var response = (JSONServerResponse)WaitWindow.Show(setChannelInfoWorker,
                                                               T.getText("STR_CONNECTING"),
                                                               true,
                                                               objs);
                if (!response.isSuccess())
                {    
                    // Impossible to Save -> update UI with old data
                    this.BeginInvoke(new Action(() =>
                    {
                        tabPageApt_cancelButton_Click(null, null);
                    }));
                    setupUsersGrid(newChannel);
                    return;                                        
                }

                if (treeViewSites.SelectedNode.Tag is XmlIpvElement)
                {
                    // Voice_BX384_Extended system save
                    var xmlChannel = (XmlChannel)treeViewSites.SelectedNode.Tag;
                    // On the Xml tree the saved values are copied back into the XmlChannel, with
                    // the name written to both the name and channel_name attributes.
                    xmlChannel.fromJSONElement(newChannel);
                    xmlChannel.SetAttribute("name", newChannel.channel_name);
                    xmlChannel.SetAttribute("channel_name", newChannel.channel_name);
                    treeViewSites.SelectedNode.Tag = xmlChannel;
                    // The nearest ancestor-or-self element named XmlGlobals.NODE_APT also receives
                    // the new name and description. When there is none, it is left alone.
                    var xmlParentStair = (XmlElement)((XmlElement)treeViewSites.SelectedNode.Tag).SelectSingleNode("ancestor-or-self::" + XmlGlobals.NODE_APT);

                    if (null != xmlParentStair)
                    { 
                        xmlParentStair.SetAttribute("name", newChannel.channel_name);
                        xmlParentStair.SetAttribute("description", newChannel.channel_description);
                    }    
                }

                // Update ApartmentTreeview first, in case a save from the backoffice (which is slow)
                updateApartmentInTreeview(newChannel);

                // JSON trees are saved by the channel call alone. Xml trees also need the whole
                // site sent through UpdateIpvSiteWorker, and its result decides which message is
                // shown.
                var remoteSaveIsDone = true;
                if (treeViewSites.SelectedNode.Tag is XmlIpvElement)
                {
                    var objsIpv = new object[1] { xmlSite };
                    var httpResultIpv = (JSONServerResponse)WaitWindow.Show(UpdateIpvSiteWorker,
                                                                   T.getText("STR_CONNECTING"),
                                                                   true,
                                                                   objsIpv);
                    remoteSaveIsDone = httpResultIpv.isSuccess();            
                }

                if (remoteSaveIsDone)
                {                    
                    FFMessageBox.Show(this
                        , T.getText("STR_APARTMENT_UPDATE_SUCCESS")
                        , T.getText("STR_OPERATION_COMPLETED")
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Information);
                }
                else
                {
                    FFMessageBox.Show(this,
                        T.getText("STR_APARTMENT_UPDATE_ERROR"),
                        T.getText("STR_ERROR"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Stop);
                }

                setupUsersGrid(newChannel);
            }
            catch (Exception ex)
            {
                manageUnrecoverableHttpError(ex);
                return;
            }
        }

        /// <summary>
        /// Refreshes the selected apartment node's caption after a save and keeps textBoxPath on
        /// the selected node. An unnamed apartment can be hidden by reloading its stair.
        /// </summary>
        private void updateApartmentInTreeview(JSONChannel apt)
        {
            // The setting defaults to false when it is not stored, in which case emptied
            // apartments keep their node.
            var showNonEmptyApartmentsOnly = SharedGlobal.SettingsManager.GetAppSetting("showNonEmptyApartmentsOnly", false);

            if (String.IsNullOrEmpty(apt.channel_name))
            {
                // An unnamed apartment is captioned from its number padded to three digits. For
                // example, channel_number 7 gives "Apt-007".
                treeViewSites.SelectedNode.Text = string.Format("Apt-{0:D3}", apt.channel_number);
            }
            else
            {
                treeViewSites.SelectedNode.Text = apt.channel_name;
            }

            if (showNonEmptyApartmentsOnly && String.IsNullOrEmpty(apt.channel_name))
            {
                // The apartment has become empty: reload the containing stair to remove it from the treeview
                treeViewSites.SelectedNode = treeViewSites.SelectedNode.Parent;
                // The stair's child nodes are cleared before reloading so the apartments are not
                // added twice.
                treeViewSites.SelectedNode.Nodes.Clear();
                loadApartmentsIntoStair(treeViewSites.SelectedNode);
                showStairTab((JSONStair)treeViewSites.SelectedNode.Tag, 0);
            }

            // The selected node may now be the stair, so the path shows whichever node ended up
            // selected.
            textBoxPath.Text = treeViewSites.SelectedNode.FullPath;
        }

        // ********************** TabStair *************************************
        // CANCEL NEW APT ASSIGN
        private void tabPageStair_cancelButton_Click(object sender, EventArgs e)
        {
            // Cancelling an apartment assignment just reopens the stair view with the second
            // argument 0.
            var stair = (JSONStair)treeViewSites.SelectedNode.Tag;
            showStairTab(stair, 0);
        }

        // Cancel save: remove new stair node from treeview
        private void tabPageStair_cancelSaveButton_Click(object sender, EventArgs e)
        {
            // Discards an unsaved new stair node and returns to its site. The site view is shown
            // from the parent node's Tag.
            var node = treeViewSites.SelectedNode;
            mIsAddingNewNode = false;
            var stair = (JSONStair)node.Tag;
            var site = (JSONSite)node.Parent.Tag;

            treeViewSites.SelectedNode = node.Parent;
            node.Remove();
            // Tree path separators are shown as " > " in the path box.
            textBoxPath.Text = treeViewSites.SelectedNode.FullPath.Replace("\\", " > ");
            showSiteTab((JSONSite)treeViewSites.SelectedNode.Tag);
        }

        // SAVE NEW STAIR NODE BUTTON
        private void tabPageStair_saveButton_Click(object sender, EventArgs e)
        {
            var node = treeViewSites.SelectedNode;
            var stair = (JSONStair)node.Tag;                      
            // The add flag is cleared before saving, so a failed save is not retried as an add.
            mIsAddingNewNode = false;            

            stair.name = tabStair_textBoxName.Text;
            stair.description = tabStair_textBoxDescription.Text;

            node.Text = stair.name;

            var site = (JSONSite)node.Parent.Tag;
            // The stair joins the site's list before the call because saveStairsWorker is given
            // the site. On a non-OK answer it is removed again, while its tree node stays.
            site.addStair(stair);

            textBoxPath.Text = treeViewSites.SelectedNode.FullPath;

            var objs = new object[] { stair.parentSite };

            try
            {
                if (HttpStatusCode.OK == (HttpStatusCode)WaitWindow.Show(saveStairsWorker,
                                               T.getText("STR_SAVING"),
                                               true,
                                               objs))
                {      
                    // After a successful save the new stair's apartments are loaded, its node
                    // expanded and the stair view shown.
                    loadApartmentsIntoStair(node);
                    node.Expand();
                    showStairTab((JSONStair)treeViewSites.SelectedNode.Tag, 0);
                }
                else
                {
                    site.stairs.Remove(stair);
                    FFMessageBox.Show(this,
                             T.getText("STR_ERROR_SAVING_DATA"),
                             T.getText("STR_ERROR"),
                             MessageBoxButtons.OK,
                             MessageBoxIcon.Stop);
                }

            }
            catch (Exception ex)
            {
                manageUnrecoverableHttpError(ex);
            }
        }

        // UPDATE STAIR BUTTON
        private void tabPageStair_updateButton_Click(object sender, EventArgs e)
        {
            // The edited name and description go into the stair model before the call. The node
            // text, tab caption and path are refreshed only on success.
            var node = treeViewSites.SelectedNode;
            var stair = (JSONStair)node.Tag;
            stair.name = tabStair_textBoxName.Text;
            stair.description = tabStair_textBoxDescription.Text;

            var objs = new object[] { stair };

            try
            {
                if (((JSONServerResponse)WaitWindow.Show(UpdateStairWorker,
                                               T.getText("STR_CONNECTING"),
                                               true,
                                               objs)).isSuccess())
                    {
                        node.Text = stair.name;
                        tabPageStair.Text = stair.name;
                        textBoxPath.Text = node.FullPath;
                        FFMessageBox.Show(this, 
                            T.getText("STR_STAIR_UPDATE_SUCCESS"), 
                            T.getText("STR_OPERATION_COMPLETED"), 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Information);
                    }
                    else
                    {
                        FFMessageBox.Show(this,
                                  T.getText("STR_ERROR_SAVING_DATA"),
                                  T.getText("STR_ERROR"),
                                  MessageBoxButtons.OK,
                                  MessageBoxIcon.Stop);

                    }
            }
            catch (Exception ex)
            {
                manageUnrecoverableHttpError(ex);
            }
        }


        // LOAD APARTMENTS INTO STAIR FROM APARTMENT EXTRACTRACTOR LIST
        private void tabPageStair_buttonLoadAptFromFile_Click(object sender, EventArgs e)
        {
            // Imports apartments chosen in FormLoadApartments onto the stair's first device. A
            // stair without a connected device returns without opening the dialog.
            var node = treeViewSites.SelectedNode;
            var stair = ((JSONStair)node.Tag);
            JSONDevice device = null;
            if (!stair.hasDeviceConnected())
            {
                return;
            }

            device = stair.getDevices()[0];

            using (var formLoadAps = new FormLoadApartments())
            {
                if (DialogResult.OK == formLoadAps.ShowDialog())
                {
                    // A null selection from the dialog sends nothing. Cancelling the dialog does
                    // the same.
                    var selectedApts = formLoadAps.selectedApts;
                    if (null != selectedApts)
                    {
                        var objs = new object[2] { selectedApts, device };
                        try
                        {

                            var response = (JSONServerResponse)WaitWindow.Show(SetChannelsInfoFromAptExtractorWorker,
                                                                               T.getText("STR_CONNECTING"),
                                                                               true,
                                                                               objs);
                            // The stair's apartments are reloaded before the response is checked,
                            // so the tree is refreshed even when the update failed.
                            loadApartmentsIntoStair(node);

                            if (!response.isSuccess())
                            {
                                FFMessageBox.Show(this, T.getText("STR_APT_UPDATE_FAIL"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }

                        }
                        catch (Exception ex)
                        {
                            manageUnrecoverableHttpError(ex);
                        }
                    }
                }
            }
        }

        // ********************** TAB DEVICE *************************************

        // DELETE DEVICE PROCEDURE
        private void tabPageDevice_buttonDelete_Click(object sender, EventArgs e)
        {
            // Removes the device shown on the device tab from the selected stair's device list.
            // This handler makes no server call.
            mIsEditingDevice = false;
            var selectedTreeNode = treeViewSites.SelectedNode;
            var stair = (JSONStair)selectedTreeNode.Tag;
            var dev = (JSONDevice)tabPageDevice.Tag;

            stair.getDevices().Remove(dev);

            // Apartment nodes stay enabled only while the stair still has a connected device after
            // the removal.
            treeViewSites_EnableApartment(selectedTreeNode, stair.hasDeviceConnected());

            showStairTab(stair, 0);        
        }
        #endregion PrivateMemberFunctions
    }
}
