/*
 * Handles XML-based sites in the browse form. It copies an imported site into mMasterDocument and
 * reloads the devices of its sites from the cloud. It fills the tab pages for site, stair, block,
 * floor, apartment and 2Voice channel nodes, and replaces a selected site with one read from a
 * .kxml or .xml file. The show methods share one pattern: record prevTabPage and prevSelectedNode,
 * clear tabControl, add the node's page and an optional devices page, set the tree icon, then set
 * the toolbar buttons and call rearrangeTreeviewButtons. State shared across methods includes
 * mMasterDocument, treeViewSites.SelectedNode, mIsAddingNewNode and the toolbar buttons. Cloud
 * calls are blocked on with GetAwaiter().GetResult(), some inside Task.Run, and delete prompts are
 * queued on the UI thread with BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using FendaTia.JSONElements;
using FendaTia.BelbedexHttp;
using FendaTia.BelbedexIpvHttp;
using FendaTia.XMLElements;
using BelbedexCustomControlsLib;
using USharpShared;

namespace CallMeManager
{
    public partial class FormBrowseIpv : LocalizableForm
    {
        #region World

        /// <summary>
        /// Copies the site from tempDocument into mMasterDocument, reloads the device children of
        /// every site in the master document from the cloud, and then adds the imported site to the
        /// tree under rootNode. The cloud calls are blocked on, so the calling thread waits for
        /// each one. The WaitWindow progress goes to 62, then 65, then through the device range up
        /// to 100. rootNode is passed by ref but is only read here.
        /// </summary>
        private bool injectQuanoRenComSiteIntoTreeView(XmlIpvDocument tempDocument, ref TreeNode rootNode, JSONSite jsonSite = null)
        {
            // retVal is not assigned again, so every path that does not throw returns true.
            bool            retVal = true;
            // response is shared by the loop and the queued prompts; each cloud call in the loop
            // overwrites it, so after the loop it holds the last result the loop received.
            JSONServerResponse response = new JSONServerResponse();

            // Progress is only reported when a wait window instance exists; with none open these
            // steps are skipped.
            if (WaitWindow.Instance != null)
            {
                WaitWindow.Instance.setProgress(62);
            }

            // import site from json
            XmlSite tempSite = (XmlSite)tempDocument.SelectSingleNode("//" + XmlGlobals.NODE_SITE);
            // ImportNode with deep set to true copies the site and all its descendants into
            // mMasterDocument; the copy has no parent until it is appended below, and tempSite
            // stays in tempDocument.
            XmlSite importedSite = (XmlSite)mMasterDocument.ImportNode(tempSite, true);

            if (jsonSite != null)
            {
                // A description from the cloud record replaces the one in the file; with no
                // jsonSite the file's description is kept.
                importedSite.SetAttribute(XmlGlobals.ATTR_DESCRIPTION, jsonSite.description);
            }
            mMasterDocument.DocumentElement.AppendChild(importedSite);

            // Every site in the master document is reloaded here, not only the imported one;
            // ToList takes a snapshot, so the loop works on the sites present at this point.
            mMasterDocument.SelectNodes("//" + XmlGlobals.NODE_SITE).Cast<XmlSite>()
            .ToList().ForEach(xmlSite =>
            {
                // The device children are dropped first so the cloud calls below decide which
                // devices the site has; ToList copies the selection so that removing nodes does
                // not disturb the node list while it is walked.
                xmlSite.SelectNodes(XmlGlobals.NODE_DEVICE).Cast<XmlNode>()
                .ToList().ForEach(device =>
                {
                    xmlSite.RemoveChild(device);
                });

                if (WaitWindow.Instance != null)
                {
                    WaitWindow.Instance.setProgress(65);
                }

                // A null list and an empty list lead to different paths: null goes on to the IPV
                // device fetch below, while an empty list leads to the delete prompt.
                List<JSONDevice> jsonDevices = BelbedexCloudDevice.GetSiteDevices(xmlSite.toJSONElement() as JSONSite).GetAwaiter().GetResult();

                // Example: a site whose cloud record lists no devices gets Count 0, so the prompt
                // is queued and no further loading is done for this site.
                if (jsonDevices != null && jsonDevices.Count == 0)
                {
                    // BeginInvoke queues the prompt on the UI thread, so it runs after this method
                    // has returned. Setting response inside it does not change retVal. The prompt
                    // names and deletes the site that was checked.
                    BeginInvoke((MethodInvoker)(() =>
                    {
                        var abortMessage = T.getText(@"STR_SITE_DEVICE_DOES_NOT_EXIST_DELETE_SITE", new string[] { xmlSite.GetAttribute(XmlGlobals.ATTR_NAME) });
                        if (DialogResult.Yes == FFMessageBox.Show(this, abortMessage, T.getText(@"STR_ERROR"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                        {
                            response = WaitWindow.Show(DeleteIpvSiteWorker, T.getText("STR_CONNECTING"), true, xmlSite) as JSONServerResponse;
                            if (response.isSuccess())
                            {
                                xmlSite.ParentNode.RemoveChild(xmlSite);
                            }
                            else
                            {
                                showServerResponseErrorMessage(response);
                            }
                        }
                    }));
                    // This return only leaves the lambda for this site; ForEach continues with the
                    // next site, and the method carries on after the loop.
                    return;
                }
                // On success, each device element then present under xmlSite has its data fetched,
                // one after another.
                response = BelbedexCloudIpvDevice.GetIpvSiteDevices(xmlSite).GetAwaiter().GetResult();
                if (response.isSuccess())
                {
                    xmlSite.SelectNodes(XmlGlobals.NODE_DEVICE).Cast<XmlDevice>().ToList()
                    .ForEach(ipvDevice =>
                    {
                        // The progress arguments are 65 and Math.Abs(65 - 100) = 35, the room
                        // between the 65 already shown and the 100 set after the loop. response is
                        // replaced for each device, so only the last device's result is kept.
                        response = BelbedexCloudIpvDevice.GetIpvDeviceData(ipvDevice, WaitWindow.Instance, 65, Math.Abs(65 - 100)).GetAwaiter().GetResult();
                    });
                }
            });

            if (WaitWindow.Instance != null)
            {
                WaitWindow.Instance.setProgress(100);
            }

            // add modified nodes to treeview
            if (importedSite.SelectNodes(XmlGlobals.NODE_DEVICE).Cast<XmlNode>().ToList().Count() > 0)
            {
                // Reached when the imported site has at least one device after the reload. Only
                // the imported site is added to the tree by this method; the other reloaded sites
                // get no new tree node here.
                AddIpvTreeViewChildNodes(this.treeViewSites, rootNode.Nodes, importedSite, true);
            }
            else
            {
                // A site with an QuanoRenCom UID exists in the cloud, so having no devices leads to a
                // delete prompt. A site without one is still added to the tree.
                if (tempSite.HasAttribute(XmlGlobals.ATTR_IPERCOM_UID))
                {
                    // This is the same prompt as in the loop, but for the imported site. That site
                    // was never added to the tree, so a successful delete only removes its XML
                    // element.
                    BeginInvoke((MethodInvoker)(() =>
                    {
                        var deleteSiteMessage = T.getText(@"STR_SITE_DEVICE_DOES_NOT_EXIST_DELETE_SITE", new string[] { importedSite.GetAttribute(XmlGlobals.ATTR_NAME) });
                        if (DialogResult.Yes == FFMessageBox.Show(this, deleteSiteMessage, T.getText(@"STR_ERROR"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                        {
                            response = WaitWindow.Show(DeleteIpvSiteWorker, T.getText("STR_CONNECTING"), true, importedSite) as JSONServerResponse;
                            if (response.isSuccess())
                            {
                                importedSite.ParentNode.RemoveChild(importedSite);
                            }
                            else
                            {
                                showServerResponseErrorMessage(response);
                            }
                        }
                    }));
                }
                else
                {
                    AddIpvTreeViewChildNodes(this.treeViewSites, rootNode.Nodes, importedSite, true);
                }
            }
            Thread.Sleep(500);
            return retVal;
        }

        /// <summary>
        /// Fills and shows the site tab for a 2Voice extended site. The semaphore lets only one
        /// call run the body at a time; a second call waits at WaitAsync until finally releases the
        /// lock. Because the method is async void, it returns to its caller at the first await that
        /// does not complete at once. Any exception in the body is swallowed by the outer catch,
        /// and the lock is still released.
        /// </summary>
        private async void show2VoiceExtSiteTab(XmlIpvElement node, int tabToFocusOn = 0)
        {
            await _show2VoiceExtSiteTabLock.WaitAsync();
            try
            {
                // Records the page and tree node being shown, as the show methods here do before
                // they change the tabs.
                prevTabPage = tabPageIpvSite;
                prevSelectedNode = treeViewSites.SelectedNode;

                var hashSiteId = node.GetAttribute("site_id");
                tabIpvSite_textBoxID.Text = hashSiteId;
                tabIpvSite_textBoxSiteName.Text = node.ElementName;
                tabIpvSite_textBoxSiteDescr.Text = node.GetAttribute("description");
                // The name cannot be edited while KXML sync is on. If node is not an XmlSite, the
                // as cast gives null and this line throws, which ends in the outer catch.
                tabIpvSite_textBoxSiteName.Enabled = !(node as XmlSite).isKXMLSyncEnabled();
                tabIpvSite_labelType.Text = T.getText("STR_NEW_SITE_TWOVOICE_EXT");
                tabIpvSite_importButton.Visible = true;
                labelSiteTransferStatus.Visible = tabIpvSite_transferButton.Visible = false;
                debugTool.Visible = false;
                tabIpvSite_labelTypeLabel.Text = T.getText("STR_TYPE");
                // All pages are removed first, so the tab control ends up holding only the pages
                // added below.
                tabControl.TabPages.Clear();
                if (mIsAddingNewNode) // is the tab that is shown is used for creating a new node
                {
                    tabPageIpvSite.Text = T.getText("STR_NEW_SITE");
                    textBoxPath.Text += " > " + T.getText("STR_NEW_SITE");
                    if (tabControl.TabPages.Contains(tabPageWrapper))
                    {
                        tabControl.TabPages.Remove(tabPageWrapper);
                    }
                }
                else
                {
                    // The tree path uses backslash separators, which are shown as " > ", so
                    // "Sites\Home" becomes "Sites > Home".
                    textBoxPath.Text = this.treeViewSites.SelectedNode.FullPath.Replace("\\", " > ");
                    // try to get name of site to display in tab
                    tabPageIpvSite.Text = node.ElementName; 
                }
                var selectedTreeNode = this.treeViewSites.SelectedNode;
                if (node.isRemoved())
                {
                    // Removed nodes use image 50 for both states, as in the other show methods;
                    // otherwise 20 and 21 are used for normal and selected.
                    selectedTreeNode.ImageIndex = selectedTreeNode.SelectedImageIndex = 50;
                }
                else
                {
                    selectedTreeNode.ImageIndex         = 20; 
                    selectedTreeNode.SelectedImageIndex = 21;
                }

                // This sets the path from the selected tree node whether or not a node is being
                // added, and replaces the text built in either branch above.
                textBoxPath.Text = this.treeViewSites.SelectedNode.FullPath.Replace("\\", " > ");
                // An empty name keeps the tab title set above, so a new site with no name yet
                // keeps the new-site title.
                if (node.ElementName.Length > 0)
                {
                    tabPageIpvSite.Text = node.ElementName;
                }
                tabControl.TabPages.Add(tabPageIpvSite);
                tabControl.SelectTab(tabPageIpvSite);
                // The save buttons show only while a node is being added. The update button, the
                // ID box and its label show only for an existing site, and the ID box is never
                // editable.
                tabIpvSite_Buttons.Visible       = mIsAddingNewNode;
                tabIpvSite_buttonUpdate.Visible  = !mIsAddingNewNode;
                tabIpvSite_textBoxID.Enabled     = false;
                tabIpvSite_textBoxID.Visible     = !mIsAddingNewNode;
                tabPageIpvSite_labelSiteId.Visible = !mIsAddingNewNode;
                applyGuiChangesForEditMode();

                // Runs the name box's change handler once by hand with a null sender and null
                // args, so the handler must not depend on either.
                tabIpvSite_textBoxSiteName_TextChanged(null, null);

                var jsonSite = node.toJSONElement() as JSONSite;

                labelSiteTransferStatus.Visible = tabIpvSite_transferButton.Visible =
                tabIpvSite_cancelSiteTransfer.Visible = tabIpvSite_groupBoxInstallerAuthorization.Visible = false;

                // The await waits for the continuation task, so checkSiteTransferStatus has
                // finished before the devices tab is built. ContinueWith with no options also runs
                // when SetQuanoRenComUID fails, and the continuation task then completes normally,
                // so such a failure reaches neither catch.
                try
                {
                    await Task.Run(() =>
                    {
                        // The blocking cloud call runs on a thread-pool task, so the wait stays
                        // off the UI thread. The code after the await resumes on the UI thread
                        // through the WinForms synchronization context.
                        return BelbedexCloudShare.getInstance().SetQuanoRenComUID(jsonSite.ipercom_uid, jsonSite.name, null).GetAwaiter().GetResult();
                    })
                    .ContinueWith((result) =>
                    {
                        checkSiteTransferStatus();
                    });
                }
                catch (Exception)
                {
                }

                // Every device child of the site is collected. The devices tab is only added when
                // there is at least one, and a tabToFocusOn of 1 then selects it.
                var SITE_NODES = node.SelectNodes(XmlGlobals.NODE_DEVICE);
                var ipvDevices = new List<JSONDevice>();
                foreach (XmlIpvElement ipvDevice in SITE_NODES)
                {
                    ipvDevices.Add(ipvDevice.toJSONElement() as JSONDevice);
                }
                if (0 < ipvDevices.Count)
                {
                    showDevicesTab(ipvDevices);
                    if (tabToFocusOn == 1)
                    {
                        tabControl.SelectTab(tabPageDevices);
                    }
                    else
                    {
                        tabControl.SelectTab(tabPageIpvSite);
                    }
                }

                // 2VOICE system
                addNewButton.Visible = addNewButton.Enabled = isRemoteResidentsEditingEnabled();
                // Deleting here depends only on the debugEnabled app setting, which is false when
                // it is not set.
                deleteButton.Visible = deleteButton.Enabled = SharedGlobal.SettingsManager.GetAppSetting<bool>("debugEnabled", false);
                // Printing needs a system attribute other than "2VOICE" and at least one channel;
                // a removed site turns it off again just below.
                printButton.Visible = printButton.Enabled = !node.GetAttribute("system").Equals("2VOICE") && node.hasChannels();
                if (node.isRemoved())
                {
                    printButton.Visible = printButton.Enabled = false;
                }
                btnLicenses.Visible = btnLicenses.Enabled = false;

                // The transfer button hidden above is shown again for an existing site.
                tabIpvSite_transferButton.Visible = !mIsAddingNewNode;

                rearrangeTreeviewButtons();
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                _show2VoiceExtSiteTabLock.Release();
            }
        }

        /// <summary>
        /// Fills and shows the stair tab for a 2Voice extended stair. Unlike showIpvStairTab, it
        /// builds the devices tab even when the stair has no devices, and sets the buttons itself.
        /// </summary>
        private void show2VoiceExtStairTab(XmlIpvElement node, int tabToFocusOn = 0)
        {
            prevTabPage = tabPageIpvStair;
            prevSelectedNode = treeViewSites.SelectedNode;

            tabIpvStair_textBoxName.Text = node.ElementName;
            tabIpvStair_textBoxDescription.Text = node.GetAttribute(XmlGlobals.ATTR_DESCRIPTION);
            tabIpvStair_labelDescription.Text = T.getText("STR_DESCRIPTION");
            tabControl.TabPages.Clear();
            this.textBoxPath.Text = this.treeViewSites.SelectedNode.FullPath.Replace("\\", " > ");

            tabPageIpvStair.Text = node.ElementName;
            tabControl.TabPages.Add(tabPageIpvStair);
            deleteButton.Visible = deleteButton.Enabled = false;

            // This is overwritten near the end of the method with the result of
            // isRemoteResidentsEditingEnabled.
            addNewButton.Visible = addNewButton.Enabled = false;
            printButton.Visible = printButton.Enabled = true;
            btnLicenses.Visible = btnLicenses.Enabled = node.hasAvatarApartments() && App.isAvatarEnabled();
            var selectedTreeNode = this.treeViewSites.SelectedNode;
            // The icon is chosen in this order: removed (50), then a nonzero count of problematic
            // apartments (32), then semi-problematic ones (42), otherwise 3 and 9 for normal and
            // selected.
            if (node.isRemoved())
            {
                selectedTreeNode.ImageIndex = selectedTreeNode.SelectedImageIndex = 50;
            }
            else
            {
                if (node.hasProblematicAvatarApartments() != 0)
                {
                    selectedTreeNode.ImageIndex = 32;
                    selectedTreeNode.SelectedImageIndex = 32;
                }
                else if (node.hasSemiProblematicAvatarApartments())
                {
                    selectedTreeNode.ImageIndex = 42;
                    selectedTreeNode.SelectedImageIndex = 42;
                }
                else
                {
                    selectedTreeNode.ImageIndex = 3;
                    selectedTreeNode.SelectedImageIndex = 9;
                }
            }

            var SITE_NODES = node.SelectNodes(XmlGlobals.NODE_DEVICE);
            var devicesList = new List<JSONDevice>();
            foreach (XmlIpvElement devicesNode in SITE_NODES)
            {
                devicesList.Add(devicesNode.toJSONElement() as JSONDevice);
            }
            showDevicesTab(devicesList);

            // Any value other than 1, including the default 0, selects the stair page.
            if (tabToFocusOn == 1)
            {
                tabControl.SelectTab(tabPageDevices);
            }
            else
            {
                tabControl.SelectTab(tabPageIpvStair);
            }


            addNewButton.Visible = addNewButton.Enabled = isRemoteResidentsEditingEnabled();
            rearrangeTreeviewButtons();
        }

        /// <summary>
        /// Shows a 2Voice extended channel through showIpvChannelTab, then lists the devices of the
        /// parent element whose address is 0. If node is not an XmlChannel, the as cast passes
        /// null.
        /// </summary>
        private void show2VoiceExtChannelTab(XmlIpvElement node, int tabToFocusOn = 0)
        {
            showIpvChannelTab(node as XmlChannel);
            var SITE_NODES = node.ParentNode.SelectNodes(XmlGlobals.NODE_DEVICE);
            var tempNodeList = new List<JSONDevice>();
            foreach (XmlIpvElement tempNode in SITE_NODES)
            {
                // int.Parse throws FormatException on an empty or non-numeric address, and this
                // method does not catch it. Example: device addresses "0" and "3" give a list
                // holding only the first device.
                if (int.Parse(tempNode.GetAttribute(XmlGlobals.ATTR_ADDRESS)) == 0)
                {
                    tempNodeList.Add(tempNode.toJSONElement() as JSONDevice);
                }
            }
            // With no address-0 device, no devices tab is built and the selection made by
            // showIpvChannelTab is left as it is.
            if (0 < tempNodeList.Count)
            {
                showDevicesTab(tempNodeList);
                if (tabToFocusOn == 1)
                {
                    tabControl.SelectTab(tabPageDevices);
                }
                else
                {
                    tabControl.SelectTab(tabPageApt);
                }
            }
        }

        /// <summary>
        /// Fills and shows the site tab of an XML site, existing or being added. A 2Voice extended
        /// site is shown by show2VoiceExtSiteTab; an Ipercom site gets its transfer status read
        /// in the background, and the add button opens its residents.
        /// </summary>
        private void showIpvSiteTab(XmlIpvElement node)
        {
            // Any system other than the Ipercom value, including an empty or null one, takes the
            // 2Voice path. That call is async void, so it can return here before its tab is
            // filled.
            if (!XmlGlobals.VALUE_IPERCOM.Equals(node.System))
            {
                show2VoiceExtSiteTab(node, 0);
                return;
            }

            prevTabPage = tabPageIpvSite;
            prevSelectedNode = treeViewSites.SelectedNode;

            tabIpvSite_textBoxID.Text = node.GetAttribute(XmlGlobals.ATTR_SITE_ID);
            tabIpvSite_textBoxSiteName.Text = node.ElementName;
            tabIpvSite_textBoxSiteDescr.Text = node.GetAttribute(XmlGlobals.ATTR_DESCRIPTION);
            tabIpvSite_textBoxSiteName.Enabled = !(node as XmlSite).isKXMLSyncEnabled();
            tabIpvSite_labelTypeLabel.Text = T.getText("STR_TYPE");
            tabIpvSite_labelType.Text = T.getText("STR_NEW_SITE_IPERCOM");
            // Import and the debug tool are offered only for an existing site, never while one is
            // being added.
            tabIpvSite_importButton.Visible = debugTool.Visible = !mIsAddingNewNode;
            labelSiteTransferStatus.Visible = tabIpvSite_transferButton.Visible =
            tabIpvSite_cancelSiteTransfer.Visible = tabIpvSite_groupBoxInstallerAuthorization.Visible = false;
            tabControl.TabPages.Clear();
            if (mIsAddingNewNode)
            {
                tabPageIpvSite.Text = T.getText("STR_NEW_SITE");
                textBoxPath.Text += " > " + T.getText("STR_NEW_SITE");
            }
            else
            {
                textBoxPath.Text = this.treeViewSites.SelectedNode.FullPath.Replace("\\", " > ");
                tabPageIpvSite.Text = node.ElementName;
            }

            var selectedTreeNode = this.treeViewSites.SelectedNode;
            // The removed state is checked before the apartment checks; site icons are 28 and 38
            // for problems, and 1 and 7 for normal and selected.
            if (node.isRemoved())
            {
                selectedTreeNode.ImageIndex = selectedTreeNode.SelectedImageIndex = 50;
            }
            else if (node.hasProblematicAvatarApartments() != 0)
            {
                selectedTreeNode.ImageIndex = selectedTreeNode.SelectedImageIndex = 28;
            }
            else if (node.hasSemiProblematicAvatarApartments())
            {
                selectedTreeNode.ImageIndex = selectedTreeNode.SelectedImageIndex = 38;
            }
            else
            {
                selectedTreeNode.ImageIndex = 1;
                selectedTreeNode.SelectedImageIndex = 7;
            }

            tabControl.TabPages.Add(tabPageIpvSite);
            tabControl.SelectTab(tabPageIpvSite);
            tabIpvSite_Buttons.Visible = mIsAddingNewNode;
            tabIpvSite_buttonUpdate.Visible = !mIsAddingNewNode;
            tabIpvSite_textBoxID.Enabled = false;
            tabIpvSite_textBoxID.Visible = !mIsAddingNewNode;
            tabPageIpvSite_labelSiteId.Visible = !mIsAddingNewNode;
            applyGuiChangesForEditMode();
            tabIpvSite_textBoxSiteName_TextChanged(null, null);

            if (!mIsAddingNewNode)
            {
                // The cloud share is pointed at this site before its transfer status is read.
                var jsonSite = (JSONSite)node.toJSONElement();
                // The task is not awaited, so this method sets the buttons and finishes before the
                // status check runs. checkSiteTransferStatus still runs if SetQuanoRenComUID
                // fails, and nothing here observes either task.
                Task.Run(() => BelbedexCloudShare.getInstance().SetQuanoRenComUID(jsonSite.ipercom_uid, jsonSite.name, null).GetAwaiter().GetResult())
                    .ContinueWith(result => checkSiteTransferStatus());
            }

            addNewButton.Visible = addNewButton.Enabled = isRemoteResidentsEditingEnabled();
            // A site that is being added cannot be deleted; printing needs a site that is not
            // removed and has channels.
            deleteButton.Visible = deleteButton.Enabled = !mIsAddingNewNode;
            printButton.Visible = printButton.Enabled = !node.isRemoved() && node.hasChannels();
            btnLicenses.Visible = btnLicenses.Enabled = node.hasAvatarApartments() && App.isAvatarEnabled();
            rearrangeTreeviewButtons();
        }

        /// <summary>
        /// Fills and shows the stair tab of an Ipercom stair with the devices below it.
        /// </summary>
        private void showIpvStairTab(XmlIpvElement node, int tabToFocusOn)
        {
            prevTabPage = tabPageIpvStair;
            prevSelectedNode = treeViewSites.SelectedNode;

            tabIpvStair_textBoxName.Text = node.ElementName;
            tabIpvStair_textBoxDescription.Text = node.GetAttribute(XmlGlobals.ATTR_DESCRIPTION);
            tabIpvStair_textBoxID.Text = node.GetAttribute(XmlGlobals.ATTR_CODE);
            tabIpvStair_labelDescription.Text = T.getText("STR_DESCRIPTION");
            tabControl.TabPages.Clear();
            this.textBoxPath.Text = this.treeViewSites.SelectedNode.FullPath.Replace("\\", " > ");
            tabPageIpvStair.Text = node.ElementName;
            tabControl.TabPages.Add(tabPageIpvStair);

            var selectedTreeNode = this.treeViewSites.SelectedNode;
            if (node.isRemoved())
            {
                selectedTreeNode.ImageIndex = selectedTreeNode.SelectedImageIndex = 50;
            }
            else if (node.hasProblematicAvatarApartments() != 0)
            {
                selectedTreeNode.ImageIndex = selectedTreeNode.SelectedImageIndex = 32;
            }
            else if (node.hasSemiProblematicAvatarApartments())
            {
                selectedTreeNode.ImageIndex = selectedTreeNode.SelectedImageIndex = 42;
            }
            else
            {
                selectedTreeNode.ImageIndex = 3;
                selectedTreeNode.SelectedImageIndex = 9;
            }

            // The devices tab is built only when there are devices. The selection below falls back
            // to the stair page when tabToFocusOn is 1 but the list is empty, because no devices
            // page was added after the clear.
            var devicesList = new List<JSONDevice>();
            foreach (XmlIpvElement devicesNode in node.SelectNodes(XmlGlobals.NODE_DEVICE))
            {
                devicesList.Add(devicesNode.toJSONElement() as JSONDevice);
            }
            if (0 < devicesList.Count)
            {
                showDevicesTab(devicesList);
            }
            tabControl.SelectTab(tabToFocusOn == 1 && 0 < devicesList.Count ? tabPageDevices : tabPageIpvStair);

            showIpvNodeButtons(node);
        }

        /// <summary>
        /// Fills and shows the block tab of an Ipercom block.
        /// </summary>
        private void showIpvBlockTab(XmlIpvElement node)
        {
            tabPageBlock_textBoxName.Text = node.ElementName;
            tabPageBlock_textBoxDescr.Text = node.GetAttribute(XmlGlobals.ATTR_DESCRIPTION);
            tabPageBlock_textBoxID.Text = node.GetAttribute(XmlGlobals.ATTR_CODE);
            // The page, path and buttons are set before the tree icon. Removed (50) is checked
            // first; block icons are 30 and 40 for problems, and 2 and 8 for normal and selected.
            showIpvNodeTab(tabPageIpvBlock, node);

            var selectedTreeNode = this.treeViewSites.SelectedNode;
            if (node.isRemoved())
            {
                selectedTreeNode.ImageIndex = selectedTreeNode.SelectedImageIndex = 50;
            }
            else if (node.hasProblematicAvatarApartments() != 0)
            {
                selectedTreeNode.ImageIndex = selectedTreeNode.SelectedImageIndex = 30;
            }
            else if (node.hasSemiProblematicAvatarApartments())
            {
                selectedTreeNode.ImageIndex = selectedTreeNode.SelectedImageIndex = 40;
            }
            else
            {
                selectedTreeNode.ImageIndex = 2;
                selectedTreeNode.SelectedImageIndex = 8;
            }
        }

        /// <summary>
        /// Fills and shows the floor tab of an Ipercom floor.
        /// </summary>
        private void showIpvFloorTab(XmlIpvElement node)
        {
            tabPageFloor_textBoxName.Text = node.ElementName;
            tabPageFloor_textBoxDescr.Text = node.GetAttribute(XmlGlobals.ATTR_DESCRIPTION);
            // Unlike the block and stair methods, this one leaves the tree node images as they
            // are.
            showIpvNodeTab(tabPageFloor, node);
        }

        /// <summary>
        /// Fills and shows the apartment tab of an apartment element (the tree builders show the
        /// channels of an apartment in its place).
        /// </summary>
        private void showIpvAptTab(XmlIpvElement node)
        {
            tabPageApartment_textBoxName.Text = node.ElementName;
            tabPageApartment_textBoxDescr.Text = node.GetAttribute(XmlGlobals.ATTR_DESCRIPTION);
            showIpvNodeTab(tabPageIpvApt, node);
        }

        /// <summary>
        /// Shows page alone for the selected node, as the block, floor and apartment tabs do.
        /// </summary>
        private void showIpvNodeTab(TabPage page, XmlIpvElement node)
        {
            // The page is shown through showTab, and the node buttons are set last, which includes
            // applyGuiChangesForEditMode.
            prevTabPage = page;
            prevSelectedNode = treeViewSites.SelectedNode;
            this.textBoxPath.Text = this.treeViewSites.SelectedNode.FullPath.Replace("\\", " > ");
            page.Text = node.ElementName;
            showTab(page);
            showIpvNodeButtons(node);
        }

        /// <summary>
        /// Below the site only printing and the licences of the apartments underneath are offered.
        /// </summary>
        private void showIpvNodeButtons(XmlIpvElement node)
        {
            addNewButton.Visible = addNewButton.Enabled = false;
            deleteButton.Visible = deleteButton.Enabled = false;
            printButton.Visible = printButton.Enabled = !node.isRemoved() && node.hasChannels();
            btnLicenses.Visible = btnLicenses.Enabled = node.hasAvatarApartments() && App.isAvatarEnabled();
            rearrangeTreeviewButtons();
            applyGuiChangesForEditMode();
        }

        /// <summary>
        /// Replaces the contents of the selected site with a site read from a .kxml or .xml file.
        /// The file's system must match the form's, and the cloud UIDs must agree. The cloud update
        /// runs in a wait window, and the XML and the tree change only when it succeeds. An
        /// exception while reading or parsing shows the invalid-file message.
        /// </summary>
        private void tabSite_importSiteFromFile(object sender, EventArgs e)
        {
            string fileName = string.Empty;
            var foundSite = default(XmlSite);
            var replacedSite = default(XmlNode);
            var siteFromOpenFileDialogue = default(XmlNode);
            bool addSite = true;
            using (var fileDialog = new OpenFileDialog())
            {
                var selNode = this.treeViewSites.SelectedNode;
                XmlSite currentSite = XmlSite.createNew(mMasterDocument);
                // A tree node tagged with a JSON element is a cloud-only site, so a new XmlSite is
                // built from it. Otherwise the tag must be an XmlSite; any other type fails the
                // cast here, outside the try below.
                if (selNode.Tag is JSONElement)
                {
                    currentSite.fromJSONElement((JSONSite)selNode.Tag);
                }
                else
                {
                    currentSite = (XmlSite)selNode.Tag;
                }


                // FilterIndex is 1-based, so the .kxml filter is selected first; RestoreDirectory
                // sets the working directory back after the dialog closes.
                fileDialog.FilterIndex = 1;
                fileDialog.RestoreDirectory = true;
                fileDialog.Filter = "KXML Files (*.kxml)|*.kxml|XML Files (*.xml)|*.xml|All Files (*.*)|*.*";
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    fileName = fileDialog.FileName;

                    try
                    {
                        XmlIpvDocument tempDocument = new XmlIpvDocument();
                        // With no resolver, no external resources such as DTDs are fetched while
                        // the document loads.
                        tempDocument.XmlResolver = null;
                        // This is a substring check anywhere in the path, in any case, so
                        // "a.KXML" is decrypted too.
                        if (fileName.IndexOf(".kxml", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            string encryptedContent;
                            using (var reader = new StreamReader(fileName))
                            {
                                encryptedContent = reader.ReadToEnd();
                            }
                            // The whole file is read as text and decrypted before it is parsed; if
                            // decrypting or LoadXml throws, the outer catch shows the invalid-file
                            // message.
                            tempDocument.LoadXml(USharpShared.SharedUtils.StringCipher.ForkDecrypt(encryptedContent, "<KXML_CIPHER_KEY>"));
                        }
                        else
                        {
                            tempDocument.Load(fileName);
                        }

                        foundSite = (XmlSite)tempDocument.SelectSingleNode("//" + XmlGlobals.NODE_SITE);
                        foundSite.disableKXMLSync();
                        if (foundSite != null)
                        {
                            // True when the file's site is marked "2VOICE". A missing attribute
                            // gives an empty string, so such a file is treated like an Ipercom
                            // one.
                            var foundSiteSystem = foundSite.GetAttribute(XmlGlobals.ATTR_SYSTEM).Equals("2VOICE");

                            // Import is not possible between Ipercom and Two-Voice
                            if (BelbedexSystem == BelbedexSystemType.IPERCOM && foundSiteSystem)
                            {
                                // Reached when the form works with Ipercom but the file holds a
                                // 2VOICE site; the next branch covers the opposite case, and any
                                // other form system passes both checks.
                                FFMessageBox.Show(this, T.getText("STR_IMPORT_ERROR_2VOICE_INTO_IPERCOM"),
                                    T.getText("STR_IMPORT"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            else if (BelbedexSystem == BelbedexSystemType.TWOVOICE_XML && !foundSiteSystem)
                            {
                                FFMessageBox.Show(this, T.getText("STR_IMPORT_ERROR_IPERCOM_INTO_2VOICE"),
                                    T.getText("STR_IMPORT"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }

                            // With no Ipercom UID, the selected site takes the file as a new site.
                            // A UID equal to the file's leads to a replace prompt, and a different
                            // UID stops the import. Example: selected "A1" with file "A1" asks;
                            // with file "B2" it shows the no-match error.
                            if (string.IsNullOrEmpty(currentSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID)))
                            {
                                // proceed with import
                                addSite = true;
                            }
                            else
                            {
                                if (currentSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID)
                                    .Equals(foundSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID)))
                                {
                                    switch (FFMessageBox.Show(this, T.getText("STR_SITE_EXISTS_REPLACE", new string[] { currentSite.ElementName }), T.getText("STR_IMPORT"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                    {
                                        case DialogResult.Yes:
                                            // A false addSite means the site is replaced rather
                                            // than added; No, or closing the box, ends the import.
                                            addSite = false;
                                            break;
                                        case DialogResult.No:
                                        default:
                                            return;
                                    }
                                }
                                else
                                {
                                    FFMessageBox.Show(this, T.getText("STR_SITE_ID_NO_MATCH"), T.getText("STR_IMPORT"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                            }

                            // compose new site element
                            var siteNode = mMasterDocument.ImportNode(foundSite as XmlIpvElement, true);
                            // The file supplies the contents, but the name, description and site
                            // ID are those of the selected site, so the import does not change how
                            // the site is identified.
                            siteNode.SetAttribute(XmlGlobals.ATTR_NAME, currentSite.GetAttribute(XmlGlobals.ATTR_NAME));
                            siteNode.SetAttribute(XmlGlobals.ATTR_DESCRIPTION, currentSite.GetAttribute(XmlGlobals.ATTR_DESCRIPTION));
                            siteNode.SetAttribute(XmlGlobals.ATTR_SITE_ID, currentSite.GetAttribute(XmlGlobals.ATTR_SITE_ID));

                            if (addSite)
                            {
                                siteFromOpenFileDialogue = siteNode;
                            }
                            else
                            {
                                replacedSite = siteNode;
                            }

                            // get waitwindow instance
                            var waitwindow = WaitWindow.getNewInstance(true);
                            // Only one of replacedSite and siteFromOpenFileDialogue is set,
                            // depending on addSite; the other stays null. Both are passed to the
                            // worker in this order, after the wait window.
                            var waitWindowParameters = new object[] { waitwindow, replacedSite, siteFromOpenFileDialogue };

                            try
                            {
                                // The worker runs in the wait window, and its result is read as a
                                // JSONServerResponse. An exception here goes to
                                // manageUnrecoverableHttpError, not to the invalid-file message.
                                var response = waitwindow.ShowInstance(addTwoVoiceInstallerSiteToCloudWorker,
                                    T.getText(@"STR_SITE_SAVING"), waitWindowParameters) as JSONServerResponse;
                                if (response.isSuccess())
                                {
                                    // On success, the selected site's element is swapped for the
                                    // imported one in the master document. Its tree node is then
                                    // replaced under the tree's first root node, the tree is
                                    // sorted, and the new node is selected so
                                    // showTabForSelectedNode shows it.
                                    Console.WriteLine("Site successfully added");
                                    // add new
                                    mMasterDocument.DocumentElement.RemoveChild(currentSite);
                                    mMasterDocument.DocumentElement.AppendChild(siteNode);

                                    selNode.Remove();

                                    var newSiteNode = AddIpvTreeViewChildNodes(this.treeViewSites, treeViewSites.Nodes[0].Nodes, siteNode, true);

                                    treeViewSites.Sort();

                                    treeViewSites.SelectedNode = newSiteNode;
                                    showTabForSelectedNode();
                                }
                                else
                                {
                                    showServerResponseErrorMessage(response);
                                    Console.WriteLine("Site could not be added");
                                }
                            }
                            catch (Exception ex) 
                            {
                                manageUnrecoverableHttpError(ex);
                            }
                        }
                        else
                        {
                            FFMessageBox.Show(this, T.getText("STR_ERROR_INVALID_FILE"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other exception while reading, parsing or checking the file ends
                        // here and is reported as an invalid file.
                        Console.WriteLine(ex.ToString());
                        FFMessageBox.Show(this, T.getText("STR_ERROR_INVALID_FILE"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        #endregion
    }
}
