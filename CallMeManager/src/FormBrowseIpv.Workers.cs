/*
 * Event handlers for the site-browsing form and the worker methods that they run through
 * WaitWindow. A handler reads the model object from the selected tree node's Tag, packs the
 * arguments and runs a worker. It then reads the worker's result and reloads tree nodes, tabs or
 * messages. Each worker blocks on cloud calls with GetAwaiter().GetResult() and puts its outcome
 * in e.Result. Several workers also serialize the site's stairs to JSON and upload them as a blob
 * under the site's key, so that the stored layout follows the device change. Tree tags hold either
 * JSON or XML model objects, and XML ones are converted with toJSONElement where a JSON model is
 * needed.
 */
using ApartmentsExtractor.Extraction;
using Newtonsoft.Json;
using PdfQrGenerator;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Media;
using System.Net;
using System.Net.Http;
using System.Windows.Forms;
using FendaTia.JSONElements;
using FendaTia.BelbedexHttp;
using FendaTia.XMLElements;
using BelbedexCustomControlsLib;
using USharpShared;

namespace CallMeManager
{
	public partial class FormBrowseIpv : LocalizableForm
    {
		/// <summary>
		/// Removes the device stored in the clicked control's Tag from the stair selected in the
		/// tree, then rebuilds that stair's view. Any exception from the worker goes to
		/// manageUnrecoverableHttpError and is not shown as a plain delete error.
		/// </summary>
		private void btnDeviceRemove_Click(object sender, EventArgs e)
		{
			TreeNode currNode = treeViewSites.SelectedNode;
			JSONStair parentStair = (JSONStair)currNode.Tag;
			JSONDevice delDevice = (JSONDevice)((Control)sender).Tag;

            // The order (device first, stair second) matches the indexes that DeleteDeviceWorker
            // reads.
            object[] argument = new object[2];
			argument[0] = delDevice;
			argument[1] = parentStair;
			
			try {
				JSONServerResponse response = (JSONServerResponse)WaitWindow.Show(DeleteDeviceWorker, T.getText("STR_CONNECTING"), true, argument);
				if (response.isSuccess()) {
					//reload apartments
					loadApartmentsIntoStair(currNode);
					//disable/enable node, depending on device remaining in stair
					treeViewSites_EnableApartment(currNode, parentStair.hasDeviceConnected());
					// Runs after the enable check so the tab shows the stair as it is once the
					// device is removed.
					showStairTab(parentStair, 1);
					FFMessageBox.Show(this, T.getText("STR_DEVICE_DELETE_SUCCESS"), T.getText("STR_OPERATION_COMPLETED"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					FFMessageBox.Show(this, T.getText("STR_DEVICE_DELETE_ERROR"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception exc)
			{
				manageUnrecoverableHttpError(exc);
			}
		}

		private void btnDeviceAdd_Click(object sender, EventArgs e)
		{
			// Turns on the KeyUp handlers below, which copy the typed name into the tab title and
			// the path box while a new node is being added.
			mIsAddingNewNode = true;
			JSONStair jStair = (JSONStair) treeViewSites.SelectedNode.Tag;
			// Starts as an empty device that is tied to the selected stair and its site before the
			// tab opens, so later workers can reach jStair.parentSite through it.
			JSONDevice jDevice = JSONDevice.build1083Device("", "", "");
			jDevice.parentStair = jStair;
			jDevice.parentSite = jStair.parentSite;
			showDeviceTab(jStair, jDevice);
		}

		private void btnDeviceEdit_Click(object sender, EventArgs e)
		{
			JSONStair jStair;
			// On systems other than BELBEDEX the tree holds XmlStair nodes, which are turned into
			// JSON so that the device tab can work on a single model.
			if (BelbedexSystem == BelbedexSystemType.TWOVOICE) {
				jStair = (JSONStair)treeViewSites.SelectedNode.Tag;
			}
			else {
				jStair = (JSONStair)((XmlStair)treeViewSites.SelectedNode.Tag).toJSONElement();
			}
			JSONDevice jDevice = (JSONDevice)((Control)sender).Tag;
			showDeviceTab(jStair, jDevice);
		}

		private void tabDevice_textBoxDeviceName_KeyUp(object sender, KeyEventArgs e)
		{
			// Only a new device gets a live title; an edited device keeps its own. For example,
			// FullPath "Sites\Home\Stair A" with name "Dev" gives "Sites > Home > Stair A | Dev".
			if (mIsAddingNewNode) {
				JSONStair jStair = (JSONStair) treeViewSites.SelectedNode.Tag;
				tabPageDevice.Text = jStair.name + " | " + tabDevice_textBoxDeviceName.Text;
				textBoxPath.Text = treeViewSites.SelectedNode.FullPath.Replace("\\", " > ") + " | " + tabDevice_textBoxDeviceName.Text;
		}
		}

        private void tabStair_textBoxName_KeyUp(object sender, KeyEventArgs e)
		{
            // Here the selected node is the parent of the new stair, so the typed name is appended
            // as one more " > " level.
            if (mIsAddingNewNode) {
				tabPageStair.Text = tabStair_textBoxName.Text;
				textBoxPath.Text = treeViewSites.SelectedNode.FullPath.Replace("\\", " > ") + " > " + tabStair_textBoxName.Text;
            }
		}

        private void tabPageDevices_dataGridDevices_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            
        }

        private void buttonDeleteUser_MouseEnter(object sender, EventArgs e)
        {
            // The handler expects a Button as sender; with anything else the as-cast yields null
            // and the next line throws.
            Button button = (sender as Button);
            button.BackgroundImage = Properties.Resources.del_on;
        }

        private void buttonDeleteUser_MouseLeave(object sender, EventArgs e)
        {
            Button button = (sender as Button);
            button.BackgroundImage = Properties.Resources.del;
        }

        private void FormBrowse_Shown(object sender, EventArgs e)
        {
            // A Russian UI culture gets Arial for the tree and every other culture gets Dosis.
            if (USharpShared.SharedGlobal.getApplicationLanguage().cultureInfo.Name.Equals("ru-RU", StringComparison.InvariantCultureIgnoreCase))
            {
                treeViewSites.Font = App.FONT_ARIAL_16;
            }
            else
            {
                treeViewSites.Font = App.FONT_DOSIS_16;
            }
            // Clears the tabs before loading so that no tab is shown until a node is chosen.
            tabControl.TabPages.Clear();
            // int.Parse throws if SiteId is not numeric.
            loadData(int.Parse(mSiteInfo.SiteId));
			checkBoxApartmentsWithUsers.Checked = SharedGlobal.SettingsManager.GetAppSetting<bool>("showNonEmptyApartmentsOnly", false);
			// SiteId "0" means no existing site was opened, so the new-site flow starts for the
			// given type.
			if (mSiteInfo.SiteId == "0")
            {
                addNewSiteHelper(mSiteInfo.Type);
            }
        }

		private void showServerResponseErrorMessage(JSONServerResponse response)
		{
			// The key is built from the result code. For example, a code string
			// "DeviceAlreadyAssigned" becomes "STR_RESULTCODE_DEVICEALREADYASSIGNED", and an
			// IPERCOM system then switches to its own variant of that text.
			string errResource = "STR_RESULTCODE_" + response.GetResultCodeAsString().ToUpper();
			if (errResource.Equals("STR_RESULTCODE_DEVICEALREADYASSIGNED") && BelbedexSystem == BelbedexSystemType.IPERCOM) {
				errResource = "STR_RESULTCODE_DEVICEALREADYASSIGNED_IPERCOM";
			}
            FFMessageBox.Show(this, T.getText(errResource), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Reports a reload that failed with an exception. While the message is open the auto
		/// refresh waits.
		/// </summary>
		private void showServerResponseHttpErrorMessage(Exception ex)
		{
			showingWarning = true;
			// Connection failures get the no-internet text; any other exception gets the cloud API
			// error text.
			FFMessageBox.Show(this, T.getText(ErrorHandler.isConnectionError(ex) ? "STR_NO_INTERNET_TEXT" : "STR_ERROR_API_CLOUD"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			showingWarning = false;
		}

		/// <summary>
		/// Leaves page as the only tab; null leaves none, so nothing stale stays editable.
		/// </summary>
		private void showTab(TabPage page)
		{
			tabControl.TabPages.Clear();
			if (page != null)
			{
				tabControl.TabPages.Add(page);
				tabControl.SelectTab(page);
			}
		}

		/// <summary>
		/// The handler is async void, so exceptions from loadDataAsync have to be caught here or
		/// they would reach the UI message loop.
		/// </summary>
		private async void reloadButton_Click(object sender, EventArgs e)
        {
            try
            {
                showTab(null);
                await loadDataAsync();
            }
            catch (Exception exc)
            {
				showServerResponseHttpErrorMessage(exc);
			}
        }

        /// <summary>
        /// Depth-first, pre-order search that compares full path strings and returns the first node
        /// that matches, or null. If sibling names repeat, the earlier sibling wins.
        /// </summary>
        private TreeNode findPath(TreeNode currNode, string pathToFind)
        {
			TreeNode retNode = null;
			int count = 0;
            if (pathToFind == currNode.FullPath)
            {
                retNode = currNode;
            }
			else if (currNode.Nodes != null)
            {
				while (count < currNode.Nodes.Count)
				{
					retNode = findPath(currNode.Nodes[count++], pathToFind);
					if (retNode != null)
                    {
                        break;
                    }
				}
            }
            return retNode;
        }

        #region ITALIAN OPERATORS
        /// <summary>
        /// The workers in this region take their arguments as a List&lt;object&gt; in a fixed order
        /// and return a result that the caller casts from WaitWindow.Show.
        /// </summary>
        private void UpdateUserWorker(object sender, WaitWindowEventArgs e)
        {
			List<object> argls = (List<object>)e.Arguments;
			JSONAdministrator jA = (JSONAdministrator)argls[0];
            e.Result = BelbedexCloudAuth.UpdateUserProfile(jA).GetAwaiter().GetResult();
        }

        private void DeleteDeviceWorker(object sender, WaitWindowEventArgs e)
        {
            JSONServerResponse response = null;

            List<object> argls = (List<object>)e.Arguments;
			JSONDevice delDevice = (JSONDevice)argls[0];
			JSONStair parentStair = (JSONStair)argls[1];

            // The stair is changed only after the cloud has deleted the device.
            response = BelbedexCloudDevice.DeleteDevice(delDevice).GetAwaiter().GetResult();
			if (response.isSuccess()) {
				//remove device from stair
				bool isRemoved = parentStair.RemoveDevice(delDevice);
				// Once the device is removed, the stair goes back to the empty-stair name with no
				// description.
				if (isRemoved) {
					parentStair.name = USharpShared.T.getText("STR_STAIR_EMPTY");
					parentStair.description = "";
					//update json site in cloud
					response.setHttpStatusCode(BelbedexCloudBlob.sendBlobAsync(BelbedexCloudBlob.getBlobKeyFor(delDevice.parentSite), JsonConvert.SerializeObject(parentStair.parentSite.stairs)).GetAwaiter().GetResult());
				}
			}
            e.Result = response;
        }

        private void UpdateStairWorker(object sender, WaitWindowEventArgs e)
        {
            JSONServerResponse response = new JSONServerResponse();

			List<object> argls = (List<object>)e.Arguments;
			JSONStair updatedStair = (JSONStair)argls[0];

            //update json site in cloud
			response.setHttpStatusCode(BelbedexCloudBlob.sendBlobAsync(BelbedexCloudBlob.getBlobKeyFor(updatedStair.parentSite), JsonConvert.SerializeObject(updatedStair.parentSite.stairs)).GetAwaiter().GetResult());
			// Only 200 counts as success. Any other status, including other 2xx codes, becomes
			// RESULTCODE_FAIL.
			response.setResultCode(response.getResponseCode() == HttpStatusCode.OK ? EResultCodes.RESULTCODE_OK : EResultCodes.RESULTCODE_FAIL);
			e.Result = response;
        }

        private void addNewSiteWorker(object sender, WaitWindowEventArgs e)
        {
			List<object> argls = (List<object>)e.Arguments;
			JSONSite jSite = (JSONSite)argls[0];

            e.Result = BelbedexCloudApis.AddSite(jSite).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Deletes the site's stairs blob first, and only when the user's blob list holds its key
        /// (case-insensitive). The cloud site is deleted even when the list is null or has no such
        /// blob, and only that call's response is returned.
        /// </summary>
        private void DeleteSiteWorker(object sender, WaitWindowEventArgs e)
        {
			List<object> argls = (List<object>)e.Arguments;
			JSONSite delSite = (JSONSite)argls[0];

            //first delete site from cloud
            List<BelbedexBlob> blobs = BelbedexCloudBlob.GetUserBlobs(BelbedexCloudBlob.CMMBlobFilter).GetAwaiter().GetResult();
            if (blobs != null)
            {
                string blobKey = BelbedexCloudBlob.BLOB_KEY_PREFIX + delSite.site_id;
                BelbedexBlob delBlob = blobs.FindLast(delegate (BelbedexBlob b) { return b.key.Equals(blobKey, StringComparison.OrdinalIgnoreCase); });
                if (delBlob != null)
                {
                    BelbedexCloudBlob.deleteBlobAsync(blobKey).GetAwaiter().GetResult();
                }
            }
            e.Result = BelbedexCloudApis.DeleteSite(delSite).GetAwaiter().GetResult();
        }

        private void UpdateSiteWorker(object sender, WaitWindowEventArgs e)
        {
			List<object> argls = (List<object>)e.Arguments;
			JSONSite jSite = (JSONSite)argls[0];

            e.Result = BelbedexCloudApis.ModiFySite(jSite).GetAwaiter().GetResult();
        }

		private void SetDeviceInfoWorker(object sender, WaitWindowEventArgs e)
		{
			List<object> argls = (List<object>)e.Arguments;
			JSONDevice jDevice = (JSONDevice)argls[0];

			e.Result = BelbedexCloudDevice.SetDeviceInfo(jDevice).GetAwaiter().GetResult();
		}


        /// <summary>
        /// The new status is read from jDevice itself, so callers set it on the device before
        /// running this worker.
        /// </summary>
        private void SetDeviceStatusWorker(object sender, WaitWindowEventArgs e)
        {
			List<object> argls = (List<object>)e.Arguments;
			JSONDevice jDevice = (JSONDevice)argls[0];
            JSONDevice.EDeviceStatus deviceNewStatus = jDevice.getStatus();

            e.Result = BelbedexCloudDevice.setDeviceStatus(jDevice, deviceNewStatus).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Adds a device to a stair in three guarded steps: check that it is free, add it to the
        /// site, then upload the site's stairs. Each step runs only if the one before succeeded.
        /// </summary>
        private void AddDeviceToSiteWorker(object sender, WaitWindowEventArgs e)
        {
			List<object> argls = (List<object>)e.Arguments;
			JSONDevice jDevice = (JSONDevice)argls[0];
			JSONStair jStair = (JSONStair)argls[1];

			JSONServerResponse response = BelbedexCloudDevice.GetDeviceStatus(jDevice).GetAwaiter().GetResult();
			// The check uses the status that jDevice holds after GetDeviceStatus. A 1083/83 device
			// in any status other than StockNotUsed is rejected as already assigned, with HTTP
			// 406.
			if (response.isSuccess() && jDevice.getStatus() != JSONDevice.EDeviceStatus.StockNotUsed && jDevice.device_model.Equals("1083/83")) {
                response.setResultCode(EResultCodes.RESULTCODE_DEVICE_ALREADY_ASSIGNED);
                response.setHttpStatusCode(HttpStatusCode.NotAcceptable);
            }
            e.Result = response;
            if (response.isSuccess())
            {
                response = BelbedexCloudDevice.addNewDevice(jStair.parentSite, jDevice).GetAwaiter().GetResult();
                if (response.isSuccess())
                {
                    // Refreshes the device's data from the cloud before the stair takes the
                    // device's installation name below.
                    BelbedexCloudDevice.GetDeviceData(jDevice).GetAwaiter().GetResult();
                }
			}
            // Reached with a failure when the assignment check or addNewDevice failed; the local
            // stair then stays unchanged.
            if (response.isSuccess())
            {
                //update gui
                jDevice.parentSite = jStair.parentSite;
                jStair.name = jDevice.installation_name;
                jStair.addDevice(jDevice);
                //update cloud: the upload replaces the blob, so a failed upload keeps the old one
                HttpStatusCode delReponse = BelbedexCloudBlob.sendBlobAsync(BelbedexCloudBlob.getBlobKeyFor(jDevice.parentSite), JsonConvert.SerializeObject(jDevice.parentSite.stairs)).GetAwaiter().GetResult();
                response.setHttpStatusCode(delReponse);
			}
			e.Result = response;
		}

        /// <summary>
        /// Takes five arguments in order: channel, device, site, a save-channel flag and the system
        /// type.
        /// </summary>
        private void setChannelInfoWorker(object sender, WaitWindowEventArgs e)
        {
			List<object> argls = (List<object>)e.Arguments;
			JSONChannel jChannel = (JSONChannel)argls[0];
			JSONDevice jDevice = (JSONDevice)argls[1];
            JSONSite jSite = (JSONSite)argls[2];
			bool save2Channels = (bool) argls[3];
            BelbedexSystemType belbedexSystem = (BelbedexSystemType)argls[4];
            JSONServerResponse response = null;

            // An empty topology is built from the device UID and channel number, for example "ABC"
            // and 3 give "ABC;3". It is built here because the custom-name call below is keyed by
            // it.
            if (jChannel.topology == "")
            {
                jChannel.topology = jDevice.device_uid + ";" + jChannel.channel_number.ToString();
            }
            // Custom names apply only to systems other than BELBEDEX and only where the site
            // supports customizations. The whole custom XML of the site is pushed each time a name
            // changes.
            if (belbedexSystem != BelbedexSystemType.TWOVOICE && CMMCustomDataManager.getInstance().SiteSupportsCustomizations)
            {
                CMMCustomDataManager.getInstance().setCustomNameForTopologic(jDevice.site_id, jChannel.topology, jChannel.channel_name);
				BelbedexCloudShare.getInstance().SetSiteKXMLData(CMMCustomDataManager.getInstance().getXML(jSite.site_id), jSite.ipercom_uid, false).GetAwaiter().GetResult();
            }

            // Saves the user status first; if that fails, the channel info is never sent.
            response = saveUserStatusWorker(jChannel, jDevice).GetAwaiter().GetResult();
            if (!response.isSuccess())
            {
                e.Result = response;
                return;
            }

			// Without the flag, the result is the user-status response alone.
			if (save2Channels && response.isSuccess())
			{
				response = BelbedexCloudChannel.SetChannelInfo(jChannel).GetAwaiter().GetResult();
			}

			e.Result = response;
        }

		/// <summary>
		/// Renames channels from the extracted apartment list. Each aptNumber has to match exactly
		/// one channel; zero or several matches fail the whole run with RESULTCODE_FAIL. The first
		/// failed cloud call stops the loop, and a failed loop ends the run with its result.
		/// </summary>
		private void SetChannelsInfoFromAptExtractorWorker(object sender, WaitWindowEventArgs e)
        {
			List<object> argls = (List<object>)e.Arguments;
			List<ApartmentRecord> apartments = (List<ApartmentRecord>)argls[0];
			JSONDevice jDevice = (JSONDevice)argls[1];
            JSONServerResponse response = null;

            foreach (ApartmentRecord apt in apartments)
            {
                // Matches channels on channel_number only. With apartments 1 "A" and 2 "B",
                // channels 1 and 2 are renamed.
                JSONChannel[] channels = jDevice.channels.Where(c => c.channel_number == apt.aptNumber).ToArray<JSONChannel>();
                if (channels.Length == 1)
                {
                    JSONChannel jChannel = channels[0];
                    jChannel.channel_name = apt.aptName;
                    response = BelbedexCloudChannel.SetChannelInfo(jChannel).GetAwaiter().GetResult();
                    if (!response.isSuccess())
                    {
                        break;
                    }
                }
                else
                {
                    response = new JSONServerResponse();
                    response.setResultCode(EResultCodes.RESULTCODE_FAIL);
                    break;
                }
            }
            // response stays null when the apartment list is empty, so the run goes on to the
            // cleanup pass.
            if (response != null && !response.isSuccess())
            {
                e.Result = response;
                return;
            }

            //check if there are still apartments that have been removed
            foreach (JSONChannel jChannel in jDevice.channels)
            {
                if (jChannel.channel_name != string.Empty)
                {
                    bool exists = false;
                    foreach (ApartmentRecord apt in apartments)
                    {
                        if (apt.aptNumber == jChannel.channel_number)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        //remove it
                        jChannel.channel_name = "";
                        response = BelbedexCloudChannel.SetChannelInfo(jChannel).GetAwaiter().GetResult();
                        if (!response.isSuccess())
                        {
                            break;
                        }
                    }
                }
            }

            e.Result = response;
        }

        /// <summary>
        /// Fetches sharing tokens one channel at a time and reports progress on the wait window
        /// passed as sender. e.Result holds only the last channel's response, and stays null for an
        /// empty list.
        /// </summary>
        private void GetSharingTokensWorker(object sender, WaitWindowEventArgs e)
        {
            List<object> argLs = (List<object>)e.Arguments;
            List<ChannelPrintInfo> channelInfos = (List<ChannelPrintInfo>)argLs[0];

            JSONServerResponse response = null;
            double currCount = 1;
            foreach (ChannelPrintInfo cpi in channelInfos)
            {
                // currCount is a double, so the division is not integer division. Four channels
                // give 25, 50, 75 and 100; three give 33, 66 and 100 after truncation.
                int progress = (int)(currCount / channelInfos.Count * 100);
                WaitWindowGUI waitWnd = (WaitWindowGUI)sender;
                waitWnd?.SetProgress(progress);

				string token = cpi.jChannel.sharing_token;
                waitWnd?.SetMessage(T.getText("STR_TOKEN_FOR_CHANNEL") + " " + cpi.jChannel.channel_number.ToString());
                response = BelbedexCloudChannel.GetSharingToken(cpi.jChannel).GetAwaiter().GetResult();
                currCount++;
            }
            e.Result = response;
        }

        /// <summary>
        /// Unlike the other workers, this one sets e.Result to the HttpStatusCode of the upload, so
        /// callers cast to that type.
        /// </summary>
        public void saveStairsWorker(object sender, WaitWindowEventArgs e)
        {
            List<object> argls = (List<object>)e.Arguments;
            JSONSite jSite = (JSONSite)argls[0];

			string siteStairsJson = JsonConvert.SerializeObject(jSite.stairs);
			e.Result = BelbedexCloudBlob.sendBlobAsync(BelbedexCloudBlob.getBlobKeyFor(jSite), siteStairsJson).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Takes seven arguments in order: apartment names, address, call signs, master password,
        /// tokens, language and system type. The name, call-sign and token arrays are handed on
        /// together to createPDFLetters.
        /// </summary>
        private void GeneratingPrintLettersWorker(object sender, WaitWindowEventArgs e)
        {
            List<object> argls = (List<object>)e.Arguments;
            string[] apartmentname = (string[]) argls[0];
            string customAddress = (string)argls[1];
            string[] callSigns = (string[])argls[2];
            string masterPassword = (string)argls[3];
            string[] tokens = (string[])argls[4];
            string language = (string)argls[5];
            BelbedexSystemType belbedexSystem = (BelbedexSystemType)argls[6];

            PDFMaster pDFMaster = new PDFMaster();

            // The template is chosen by the application culture, not by the language argument. For
            // example, "it-IT" gives Templates/CallMe5/Letter-it-IT.pdf with the platform's
            // separator.
            string templatePathFile = Path.Combine("Templates", "CallMe5", "Letter-" + SharedGlobal.getApplicationLanguage().cultureInfo.ToString() + ".pdf");
            string googleUrl = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";
            string appleUrl = "https://apps.apple.com/" + language + "/app/callme/idYOUR_APPLE_APP_ID";
            string fromGoogleUrl = googleUrl;
            string fromAppleUrl = appleUrl;
            // Off by default, which makes one PDF per letter unless the setting is on.
            bool printAllLettersInASingleFile = SharedGlobal.SettingsManager.GetAppSetting<bool>("printAllLettersInASingleFile", false);
            e.Result = pDFMaster.createPDFLetters(templatePathFile, fromGoogleUrl, fromAppleUrl, apartmentname,
                                              customAddress, callSigns,
                                              tokens, masterPassword,
                                              printAllLettersInASingleFile, 
                                              (WaitWindowGUI) sender, T.getText("STR_PRINT_GENERATING_LETTERS"));
        }
        #endregion

        /// <summary>
        /// For a JSON channel node the device is the first device of the parent stair. For an XML
        /// node the channel comes from selectedChannel and the device from the node's XML device.
        /// </summary>
        private async void buttonAddMasterUser_Click(object sender, EventArgs e)
        {
			JSONChannel jChannel;
			JSONDevice jDevice;
			if (treeViewSites.SelectedNode.Tag is JSONElement) {
				jChannel = (JSONChannel)treeViewSites.SelectedNode.Tag;
				jDevice = ((JSONStair)treeViewSites.SelectedNode.Parent.Tag).getDevices()[0];
			}
			else {
				jChannel = selectedChannel;
				jDevice = (JSONDevice)((XmlIpvElement)((XmlChannel)treeViewSites.SelectedNode.Tag).getXmlDevice()).toJSONElement();
			}
			//hardcoded test users
			JSONUser user = new JSONUser();
			user.userId = "95391";
			user.email = "callme_user1@test.example";
			user.enabled = 1;
			await BelbedexCloudUser.SetMasterUser(jChannel, user);
			user.userId = "95392";
			user.email = "callme_user2@test.example";
			user.enabled = 1;
			await BelbedexCloudUser.SetMasterUser(jChannel, user);
			user.userId = "95393";
			user.email = "callme_user3@test.example";
			user.enabled = 1;
			await BelbedexCloudUser.SetMasterUser(jChannel, user);
			user.userId = "95394";
			user.email = "callme_user4@test.example";
			user.enabled = 1;
			JSONServerResponse response = await BelbedexCloudUser.SetMasterUser(jChannel, user);
			if (response.isSuccess()) {
				//update users for tree view channel
				await BelbedexCloudUser.GetSharingUsers(jDevice, jChannel);
			}
			//update channel in tree view
			if (treeViewSites.SelectedNode.Tag is XmlIpvElement) {
				((XmlChannel)treeViewSites.SelectedNode.Tag).fromJSONElement(jChannel);
			}
			//setup grid
			setupUsersGrid(jChannel);  
		}

        private void tabSite_textBoxSiteName_TextChanged(object sender, EventArgs e)
        {
            // Reads both boxes, so the same rule holds whichever one changed. Save and update are
            // enabled only when name and description are both non-empty, and each empty field
            // turns its label red.
            if (tabSite_textBoxSiteName.Text == string.Empty || tabSite_textBoxSiteDescr.Text == string.Empty)
            {
                tabPageSite_saveButton.Enabled = false;
                tabPageSite_buttonUpdate.Enabled = false;
            }
            else
            {
                tabPageSite_saveButton.Enabled = true;
                tabPageSite_buttonUpdate.Enabled = true;
            }
            if (tabSite_textBoxSiteName.Text == string.Empty)
            {
                tabPageSite_labelName.ForeColor = Color.Red;
            }
            else
            {
                tabPageSite_labelName.ForeColor = Color.Black;
            }
            if (tabSite_textBoxSiteDescr.Text == string.Empty)
            {
                tabPageSite_labelDescr.ForeColor = Color.Red;
            }
            else
            {
                tabPageSite_labelDescr.ForeColor = Color.Black;
            }
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
			bool isCtrlPressed = Control.ModifierKeys.HasFlag(Keys.Control);
			bool isAltPressed = Control.ModifierKeys.HasFlag(Keys.Alt);
			// With Ctrl and Alt held, every tenth click plays a sound, opens EEForm and resets the
			// count. Clicks made without both keys open the manual and leave the count as it is.
			if (isCtrlPressed && isAltPressed) {
				mClicks++;
				if (mClicks == 10) {
					mClicks = 0;
					SystemSounds.Asterisk.Play();
					EEForm dialog = new EEForm();
					dialog.ShowDialog();
				}
			}
			else {
				// Italian and any unlisted language share the first manual; German and Dutch share
				// one, and French and Spanish another.
				if (USharpShared.SharedGlobal.getApplicationLanguage().cultureInfo.TwoLetterISOLanguageName.ToLower().StartsWith("it")) {
					openManual("LBT20787.pdf");
				}
				else if (USharpShared.SharedGlobal.getApplicationLanguage().cultureInfo.TwoLetterISOLanguageName.ToLower().StartsWith("de") ||
						 USharpShared.SharedGlobal.getApplicationLanguage().cultureInfo.TwoLetterISOLanguageName.ToLower().StartsWith("nl")) {
					openManual("LBT20862.pdf");
				}
				else if (USharpShared.SharedGlobal.getApplicationLanguage().cultureInfo.TwoLetterISOLanguageName.ToLower().StartsWith("fr") ||
						 USharpShared.SharedGlobal.getApplicationLanguage().cultureInfo.TwoLetterISOLanguageName.ToLower().StartsWith("es")) {
					openManual("LBT20861.pdf");
				}
				else {
					openManual("LBT20787.pdf");
				}
			}
		}

        /// <summary>
        /// Opens the manual from the manuals address (a setting, default the download server) with the
        /// desktop's opener: xdg-open on Linux, where Mono's shell execute finds none. Best effort.
        /// </summary>
        private void openManual(string name)
        {
            // The file name is appended directly, so the configured address must end with "/".
            string manual = SharedGlobal.SettingsManager.GetAppSetting<string>("manualsAddress", "https://downloads.example/OTATools/CallMeManager/Manuals/") + name;
            try
            {
                // On Unix the address is quoted so it reaches xdg-open as one argument. Only
                // Win32Exception is swallowed; any other exception still propagates.
                if (Environment.OSVersion.Platform == PlatformID.Unix) Process.Start("xdg-open", "\"" + manual + "\"");
                else Process.Start(manual);
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the children of every site under the new filter and then restores the
        /// selection. Treeview.Nodes[0] must exist.
        /// </summary>
        private void checkBoxApartmentsWithUsers_CheckedChanged(object sender, EventArgs e)
        {
            //save user preference
			SharedGlobal.SettingsManager.SetAppSetting("showNonEmptyApartmentsOnly", checkBoxApartmentsWithUsers.Checked);
			//get current node path
			TreeNode currNode = treeViewSites.SelectedNode;
			// The path is saved as a string because the rebuild replaces the nodes, so the old
			// node reference no longer points into the tree.
			string pathToRestore = currNode != null ? currNode.FullPath : treeViewSites.Nodes[0].FullPath;
			foreach (TreeNode site in treeViewSites.Nodes[0].Nodes)
			{
				if (site.Tag is JSONSite) {
                    foreach (TreeNode stair in site.Nodes)
					{
                        loadApartmentsIntoStair(stair);
					}
				}
                // XML sites have no per-stair reload, so their whole child list is cleared and
                // built again.
                if (site.Tag is XmlSite)
                {
                    XmlSite xmlSite = site.Tag as XmlSite;
                    site.Nodes.Clear();
                    foreach (XmlIpvElement stair in xmlSite)
                    {
                        AddIpvTreeViewChildNodes(treeViewSites, site.Nodes, stair, true);
                    }
                }
			}
			//restore previous path
			currNode = findPath(treeViewSites.Nodes[0], pathToRestore);
            // If the old node is now filtered out, for example an apartment with no users,
            // findPath returns null and the root is selected.
            treeViewSites.SelectedNode = currNode != null ? currNode : treeViewSites.Nodes[0];
            //restore tab
            showTabForSelectedNode();
        }

        private void tabIpvSite_textBoxSiteName_TextChanged(object sender, EventArgs e)
        {
            // Same rule as the site tab, applied to the IPV site tab's own buttons and labels.
            if (tabIpvSite_textBoxSiteName.Text == string.Empty || tabIpvSite_textBoxSiteDescr.Text == string.Empty)
            {
                tabIpvSite_saveButton.Enabled = false;
                tabIpvSite_buttonUpdate.Enabled = false;
            }
            else
            {
                tabIpvSite_saveButton.Enabled = true;
                tabIpvSite_buttonUpdate.Enabled = true;
            }
            if (tabIpvSite_textBoxSiteName.Text == string.Empty)
            {
                tabPageIpvSite_labelName.ForeColor = Color.Red;
            }
            else
            {
                tabPageIpvSite_labelName.ForeColor = Color.Black;
            }
            if (tabIpvSite_textBoxSiteDescr.Text == string.Empty)
            {
                tabPageIpvSite_labelDescr.ForeColor = Color.Red;
            }
            else
            {
                tabPageIpvSite_labelDescr.ForeColor = Color.Black;
            }
        }
    }
}
