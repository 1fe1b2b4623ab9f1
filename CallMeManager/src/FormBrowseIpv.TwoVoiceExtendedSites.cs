/*
 * Handles the 2Voice extended sites in the site browser form. It registers a device on a cloud
 * site after checking its status. It uploads an XML site, without its channels, as a cloud blob.
 * It deletes a site's devices, then the site, then its blob. It also edits the residents and cards
 * configuration of a 1168/15 device. The cloud and device workers run under WaitWindow.Show: each
 * reads its inputs from a List<object> in e.Arguments and hands back e.Result. The tree view
 * handlers share treeViewSites' selection, prevSelectedNode and prevTabPage to decide which tab to
 * show and when to offer saving edited apartment data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Security.AccessControl;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ApartmentsExtractor.Extraction;
using CallMeManager.TwoVoice;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PdfQrGenerator;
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
        /// Runs three cloud calls in order: status query, add, then set info. Each call runs only
        /// if the previous response succeeded, and the first failing response is returned
        /// unchanged. A device of model "1083/83" that is not ONLINE is stopped before the add and
        /// gets DEVICE_IS_OFFLINE with 406 NotAcceptable. Any other model goes on even when
        /// offline.
        /// </summary>
        private JSONServerResponse addDevicetoIITSiteWorker(JSONSite jSite, JSONDevice jDevice)
        {
            JSONServerResponse ret = new JSONServerResponse(HttpStatusCode.OK);

            ret = BelbedexCloudDevice.GetDeviceStatus(jDevice).GetAwaiter().GetResult();
            // The status is read from jDevice after GetDeviceStatus returns. Example: model
            // "1083/83" with any status but ONLINE returns here; model "1168/15" offline carries
            // on to addNewDevice.
            if (ret.isSuccess() && jDevice.getStatus() != JSONDevice.EDeviceStatus.ONLINE)
            {
                if (jDevice.device_model.Equals("1083/83"))
                {
                    ret.setResultCode(EResultCodes.DEVICE_IS_OFFLINE);
                    ret.setHttpStatusCode(HttpStatusCode.NotAcceptable);
                    return ret;
                }
            }

            if(ret.isSuccess())
            {
                // The target site is taken from the device's own parentSite field.
                ret = BelbedexCloudDevice.addNewDevice(jDevice.parentSite, jDevice).GetAwaiter().GetResult();
                if (ret.isSuccess())
                {
                    ret = BelbedexCloudDevice.SetDeviceInfo(jDevice).GetAwaiter().GetResult();
                }
            }

            return ret;
        }

        
        
        /// <summary>
        /// Classifies the selected tree node. Any JSONElement tag gives TWOVOICE. Otherwise the tag
        /// is cast to XmlIpvElement: IPERCOM when its System equals VALUE_IPERCOM, else
        /// TWOVOICE_XML. A null selection throws NullReferenceException, and a tag of any other
        /// type throws InvalidCastException.
        /// </summary>
        public BelbedexSystemType BelbedexSystem
        {
            get
            {
                if(treeViewSites.SelectedNode.Tag is FendaTia.JSONElements.JSONElement)
                {
                    return BelbedexSystemType.TWOVOICE;
                } 
                else if(((XmlIpvElement)treeViewSites.SelectedNode.Tag).System.Equals(XmlGlobals.VALUE_IPERCOM))
                {
                    return BelbedexSystemType.IPERCOM;
                }
                
                return BelbedexSystemType.TWOVOICE_XML;
            }
        }



        XmlIpvDocument mMasterDocument = new XmlIpvDocument();

        #region inner fields
        #region 2VoiceXML config sources
        string transferStatusHash = "";
        string installerTransferStatusHash = "";
        
        #endregion

        #region text-based gateway config

        private bool useMQTT = true;

        #endregion

        string mNewSitesFound = "";

        #endregion

        #region Constructors
        /// <summary>
        /// DialogResult is preset to OK. The tree switches to OwnerDrawText so that node text is
        /// painted by treeViewSites_DrawNode, which the next line hooks up.
        /// </summary>
        public FormBrowseIpv(SiteInfo siteInfo) : base(false, null,true)
        {
            this.InitializeComponent();
            base.DialogResult = System.Windows.Forms.DialogResult.OK;

            mSiteInfo = siteInfo;

            treeViewSites.DrawMode = TreeViewDrawMode.OwnerDrawText;
            treeViewSites.DrawNode += new DrawTreeNodeEventHandler(treeViewSites_DrawNode);
        }
        #endregion

        /// <summary>
        /// Builds a fresh document holding a deep copy of the site with every channel element
        /// removed. It serialises the document to memory and uploads it under the 2Voice extended
        /// blob key of the site id, whatever the site's System value. The upload status and a
        /// SUCCESS or SERVER_ERROR code are then written into response.
        /// </summary>
        protected void saveTwoVoiceExtendedXmlDocumentWorker(object sender, BelbedexCustomControlsLib.WaitWindow ww, XmlSite site, JSONServerResponse response)
        {
            XmlIpvDocument xmlDocument = new XmlIpvDocument();
            // ImportNode with deep=true copies the site into the new document, so removing
            // channels below does not change the site held by the tree.
            XmlNode siteNode = xmlDocument.ImportNode(site, true);
            // The matches are copied into a list before any removal, so the removals do not
            // disturb the node selection while it is being walked.
            siteNode.SelectNodes("descendant::" + XmlGlobals.NODE_CHANNEL).Cast<XmlNode>().ToList().ForEach(n => n.ParentNode.RemoveChild(n));
            xmlDocument.DocumentElement.AppendChild(siteNode);

            // 32768 is only the initial capacity; the stream grows if the XML is larger.
            MemoryStream str = new MemoryStream(32768);
            xmlDocument.Save(str);
            // Rewinds after Save so the upload reads from the first byte; left at the end, the
            // blob would be sent empty.
            str.Seek(0, System.IO.SeekOrigin.Begin);

            System.Net.HttpStatusCode rv = BelbedexCloudBlob.sendBlobAsync(BelbedexCloudBlob.getTwoVoiceExtendedBlobKeyFor(site.GetAttribute(XmlGlobals.ATTR_SITE_ID)), str).GetAwaiter().GetResult();
            
            if (rv == System.Net.HttpStatusCode.OK)
            {
                Console.WriteLine("Salvataggio OK");
            }
            else
            {
                Console.WriteLine("Salvataggio NON OK");
            }

            if(response==null)
            {
                response = new JSONServerResponse();
            }

            response.setHttpStatusCode(rv);
            // Only 200 OK maps to SUCCESS; any other status, such as 404 or 500, gives
            // SERVER_ERROR.
            response.setResultCode((HttpStatusCode.OK == rv) ? EResultCodes.SUCCESS : EResultCodes.SERVER_ERROR);
        }

        /// <summary>
        /// The site without its channels is stored as the blob of its site id that its delete worker
        /// removes: the 2Voice extended blob for a 2VOICE site, else the IPV blob; the outcome is
        /// written into response.
        /// </summary>
        protected void saveXmlDocumentWorker(object sender, BelbedexCustomControlsLib.WaitWindow ww, XmlSite site, JSONServerResponse response)
        {
            XmlIpvDocument xmlDocument = new XmlIpvDocument();
            XmlNode siteNode = xmlDocument.ImportNode(site, true);
            siteNode.SelectNodes("descendant::" + XmlGlobals.NODE_CHANNEL).Cast<XmlNode>().ToList().ForEach(n => n.ParentNode.RemoveChild(n));
            xmlDocument.DocumentElement.AppendChild(siteNode);

            MemoryStream str = new MemoryStream(32768);
            xmlDocument.Save(str);
            str.Seek(0, System.IO.SeekOrigin.Begin);

            string siteId = site.GetAttribute(XmlGlobals.ATTR_SITE_ID);
            // The key is picked by comparing the site's System with VALUE_2VOICE. The serialised
            // XML is the same for both kinds of key.
            HttpStatusCode rv = BelbedexCloudBlob.sendBlobAsync(site.System == XmlGlobals.VALUE_2VOICE ? BelbedexCloudBlob.getTwoVoiceExtendedBlobKeyFor(siteId) : BelbedexCloudBlob.getIPVBlobKeyFor(siteId), str).GetAwaiter().GetResult();
            // With a null response the upload still happens, but its outcome is not reported
            // anywhere.
            if (response != null)
            {
                response.setHttpStatusCode(rv);
                response.setResultCode((HttpStatusCode.OK == rv) ? EResultCodes.SUCCESS : EResultCodes.SERVER_ERROR);
            }
        }

        /// <summary>
        /// e.Arguments[0] must be the XmlSite. Its devices are deleted from the cloud one by one,
        /// then the site itself, then the 2Voice extended blob named from the prefix plus site_id.
        /// Each stage runs only after the previous one succeeds. The last response is returned in
        /// e.Result.
        /// </summary>
        private void Delete2VoiceExtSiteWorker(object sender, BelbedexCustomControlsLib.WaitWindowEventArgs e)
        {
            JSONServerResponse serverResponse = new JSONServerResponse();
            serverResponse.setHttpStatusCode(HttpStatusCode.OK);
            serverResponse.setResultCode(EResultCodes.SUCCESS);

            XmlSite site = (XmlSite)((List<object>)e.Arguments)[0];
            JSONSite jSite = (JSONSite)site.toJSONElement();
            try
            {
                // Cast<XmlDevice> throws InvalidCastException if a device node is not an
                // XmlDevice; the catch below turns that into SERVER_ERROR.
                List<XmlDevice> devices = site.SelectNodes("descendant::" + XmlGlobals.NODE_DEVICE).Cast<XmlDevice>().ToList();
                foreach (XmlDevice xmlDevice in devices)
                {
                    JSONDevice jDevice = (JSONDevice)xmlDevice?.toJSONElement();
                    // The check reads the response of the previous deletion before starting the
                    // next one. Example: with three devices, if the second deletion returns 500,
                    // the third pass sets SERVER_ERROR and breaks. A failure on the last device is
                    // only seen by the isSuccess check after the loop.
                    if (HttpStatusCode.OK == serverResponse.getResponseCode())
                    {
                        // A device that converts to null is skipped without changing the response.
                        if (jDevice != null)
                        {
                            serverResponse = BelbedexCloudDevice.DeleteDevice(jDevice).GetAwaiter().GetResult();
                        }
                    }
                    else
                    {
                        serverResponse.setResultCode(EResultCodes.SERVER_ERROR);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from listing or deleting devices is reduced to a SERVER_ERROR
                // result code before the site deletion step is checked.
                serverResponse.setResultCode(EResultCodes.SERVER_ERROR);
            }

            if (serverResponse.isSuccess())
            {

                serverResponse = BelbedexCloudApis.DeleteSite(jSite).GetAwaiter().GetResult();
            }

            if (serverResponse.isSuccess())
            {
                // Only the HTTP status is replaced by the blob deletion's status; the result code
                // stays the one returned by DeleteSite.
                serverResponse.setHttpStatusCode(FendaTia.BelbedexHttp.BelbedexCloudBlob.deleteBlobAsync(FendaTia.BelbedexHttp.BelbedexCloudBlob.BLOB_TWOVOICE_EXTENDED_PREFIX + jSite.site_id).GetAwaiter().GetResult());
            }

            e.Result = serverResponse;
        }

        /// <summary>
        /// Works on a selected site or stair and looks only at its direct child devices (child::
        /// axis) of model "1168/15". None gives a message, one is used as is, and several are
        /// offered in DeviceSelectionForm. The device configuration is then fetched. A payload with
        /// display_config opens the mixed editor. One with only cards_config opens the cards
        /// editor. Anything else reports failure.
        /// </summary>
        private void residentsButton2VoceExt_Click(object sender, EventArgs e)
        {
            // Verifica se la selezione è valida
            if (treeViewSites.SelectedNode.Tag is XmlSite || treeViewSites.SelectedNode.Tag is XmlStair)
            {
                // Filtra i dispositivi di tipo 1168/15
                List<XmlDevice> compatibleDevices = ((treeViewSites.SelectedNode.Tag as XmlElement)
                    .SelectNodes("child::" + XmlGlobals.NODE_DEVICE)
                    .Cast<XmlDevice>()
                    .ToList())
                    .Where(dev => dev.GetAttribute(XmlGlobals.ATTR_DEVICE_MODEL) == "1168/15")
                    .ToList();

                // Reached also when the node has devices but none of model "1168/15".
                if (compatibleDevices.Count == 0)
                {
                    // Nessun dispositivo compatibile trovato
                    MessageBox.Show("Nessun dispositivo 1168/15 trovato.");
                    return;
                }

                XmlDevice selectedDevice;

                // A cancelled selection dialog returns without contacting the device.
                if (compatibleDevices.Count == 1)
                {
                    // Se esiste solo un dispositivo, usalo direttamente
                    selectedDevice = compatibleDevices[0];
                }
                else
                {
                    // Se esistono più dispositivi, mostra la finestra di selezione
                    using (var deviceSelectionForm = new DeviceSelectionForm(compatibleDevices))
                    {
                        if (deviceSelectionForm.ShowDialog(this) != DialogResult.OK)
                        {
                            // Se l'utente annulla, interrompi l'operazione
                            return;
                        }

                        selectedDevice = deviceSelectionForm.SelectedDevice;
                    }
                }

                // Procedi con la configurazione remota
                if (selectedDevice != null)
                {
                    // The two extra arguments reach getRemoteConfigurationWorker as e.Arguments[0]
                    // (device) and [1] (this form). A refused session, an offline or busy device,
                    // or a failed request all give null, which ends in the failure message at the
                    // bottom.
                    ConfigWrapper config = (ConfigWrapper)WaitWindow.Show(getRemoteConfigurationWorker, T.getText("STR_PLEASE_WAIT"), false, selectedDevice, this);
                    if (config != null && config.Payload.ContainsKey("display_config") && config.Payload["display_config"] != null)
                    {
                        // The cards extractor is filled only when cards_config exists; otherwise
                        // it is passed to the editor without loaded data.
                        ECardsDataExtractor eDataExtractor = new ECardsDataExtractor();
                        if (config != null && config.Payload.ContainsKey("cards_config") && config.Payload["cards_config"] != null)
                        {
                            string cardsConfigStr = config.Payload["cards_config"].ToString();
                            eDataExtractor.loadConfigurationString(cardsConfigStr);
                        }

                        AlphaJSONDataExtractor extractor = new AlphaJSONDataExtractor();
                        string configurationStr = config.Payload["display_config"].ToString();
                        // Only the display configuration's load result and validity decide whether
                        // the editor opens; the cards load result is not checked.
                        bool loadConfigSuccess = extractor.loadConfigurationString(configurationStr);

                        using (SmartEditor smartEditor = new SmartEditor(ExtendedApartmentRecord.eDataType.MIXED, eDataExtractor, extractor))
                        {
                            if (loadConfigSuccess && extractor.isValidInput())
                            {
                                smartEditor.LoadMixedConfiguration();
                                // The handler is attached before ShowDialog so that each save made
                                // in the editor is sent to the device right away. configs[0] holds
                                // the cards and configs[1] the display. Each is written back only
                                // under a key that was already present and non-null, and the send
                                // is tried once.
                                smartEditor.ConfigSaved += (s, configs) =>
                                {
                                    if (config.Payload.ContainsKey("cards_config") && config.Payload["cards_config"] != null)
                                    {
                                        config.Payload["cards_config"] = JArray.Parse(configs[0]);
                                    }

                                    if (configs.Count > 1)
                                    {
                                        if (config.Payload.ContainsKey("display_config") && config.Payload["display_config"] != null)
                                        {
                                            config.Payload["display_config"] = JObject.Parse(configs[1]);
                                        }
                                    }

                                    // The unboxing cast relies on setRemoteConfigurationWorker
                                    // putting a bool in e.Result on every path.
                                    if ((bool)WaitWindow.Show(setRemoteConfigurationWorker, T.getText("STR_PLEASE_WAIT"), false, selectedDevice, config))
                                    {
                                        FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_SUCCESSFUL"),
                                            T.getText("STR_OPERATION_COMPLETED"), MessageBoxButtons.OK,
                                            MessageBoxIcon.Asterisk);
                                    }
                                    else
                                    {
                                        FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED"),
                                            T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                };
                                smartEditor.ShowDialog(this);
                            }
                            else
                            {
                                FFMessageBox.Show(this, T.getText("STR_ERROR_INVALID_CONFIGURATION_RECEIVED"),
                                    T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    else if (config != null && config.Payload.ContainsKey("cards_config") && config.Payload["cards_config"] != null)
                    {
                        // The cards-only path applies when the payload has no usable
                        // display_config.
                        ECardsDataExtractor eDataExtractor = new ECardsDataExtractor();
                        using (SmartEditor smartEditor = new SmartEditor(ExtendedApartmentRecord.eDataType.CARDS,
                                   eDataExtractor))
                        {
                            string configurationStr = config.Payload["cards_config"].ToString();
                            if (eDataExtractor.loadConfigurationString(configurationStr) && eDataExtractor.isValidInput())
                            {
                                smartEditor.LoadConfiguration();
                                // Unlike the mixed path, a failed send is retried with the same
                                // payload for as long as the user answers Yes to the busy prompt.
                                // The loop ends on success or on No.
                                smartEditor.ConfigSaved += (s, configs) =>
                                {
                                    bool success = true;
                                    while (success)
                                    {
                                        // With an empty configs list the payload is not touched,
                                        // so the cards configuration received from the device is
                                        // sent back.
                                        if(configs.Count > 0)
                                        {
                                            config.Payload["cards_config"] = JArray.Parse(configs[0]);
                                        }

                                        var retSet = WaitWindow.Show(setRemoteConfigurationWorker,
                                            T.getText("STR_PLEASE_WAIT"), false, selectedDevice, config);
                                        if ((bool)retSet)
                                        {
                                            FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_SUCCESSFUL"),
                                                T.getText("STR_OPERATION_COMPLETED"), MessageBoxButtons.OK,
                                                MessageBoxIcon.Asterisk);
                                            success = false;
                                        }
                                        else
                                        {
                                            if (DialogResult.No ==
                                                FFMessageBox.Show(this, T.getText("STR_ERROR_DEVICE_BUSY_RETRY"),
                                                    T.getText("STR_ERROR"), MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Error))
                                            {
                                                success = false;
                                            }
                                        }
                                    }
                                };
                                smartEditor.ShowDialog(this);
                            }
                            else
                            {
                                FFMessageBox.Show(this, T.getText("STR_ERROR_INVALID_CONFIGURATION_RECEIVED"),
                                    T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    else
                    {
                        // Covers a null config as well as a payload that has neither
                        // display_config nor cards_config.
                        FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED"),
                            T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Expects e.Arguments as [XmlDevice, ConfigWrapper]. e.Result starts as false and any
        /// exception from sending also leaves false, so callers always get a bool. It is true only
        /// when the returned ConfigStatus reports success.
        /// </summary>
        protected void setRemoteConfigurationWorker(object sender, WaitWindowEventArgs e)
        {
            e.Result = false;

            WaitWindow.Instance.setProgress(20);
            WaitWindow.Instance.setText(T.getText("STR_CONNECTING_REMOTE_DEVICE"));

            XmlDevice device = (XmlDevice)((List<object>)e.Arguments)[0];
            ConfigWrapper payload = (ConfigWrapper)((List<object>)e.Arguments)[1];
            try
            {
                ConfigStatus rv = TwoVoiceRemoteConfigurationManager.Instance.SendConfiguration(device, payload).GetAwaiter().GetResult();
                e.Result = rv.IsSuccess();
            }
            catch
            {
                e.Result = false;
            }

            WaitWindow.Instance.setProgress(100);
            // Holds the completed progress bar on screen for one second before the wait window
            // closes.
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Expects e.Arguments as [XmlDevice, Form]. It asks for a session, checks that the device
        /// is online, then requests the configuration. On success e.Result is the ConfigWrapper
        /// parsed from the returned data; on every other path it stays null. Error messages are
        /// posted to the form through BeginInvoke, so they run on that form's UI thread rather than
        /// inside the worker.
        /// </summary>
        protected void getRemoteConfigurationWorker(object sender, WaitWindowEventArgs e)
        {
            e.Result = null;

            WaitWindow.Instance.setProgress(20);
            WaitWindow.Instance.setText(T.getText("STR_CONNECTING_REMOTE_DEVICE"));

            XmlDevice device = (XmlDevice)((List<object>)e.Arguments)[0];
            Form form = (Form)((List<object>)e.Arguments)[1];

            bool wantToTalk = TwoVoiceRemoteConfigurationManager.Instance.IWantToTalkWith(device).GetAwaiter().GetResult();
            // A refused session leaves the result null and ends the worker before the status query
            // and config request.
            if (!wantToTalk)
            {
                WaitWindow.Instance.setProgress(100);
                e.Result = null;
                return;
            }

            DeviceStatus deviceStatus = TwoVoiceRemoteConfigurationManager.Instance.GetDeviceStatus(device)
                .GetAwaiter().GetResult();
            if (deviceStatus == DeviceStatus.DeviceOnline)
            {
                WaitWindow.Instance.setProgress(50);
                WaitWindow.Instance.setText(T.getText("STR_REMOTE_DEVICE_ONLINE_REQUESTING_CONFIG"));

                ConfigStatus ret;
                try
                {
                    // Only a TimeoutException is caught here; it becomes a RESULT_ERROR status
                    // carrying the exception message, so it takes the same failure path as an
                    // unsuccessful reply.
                    ret = TwoVoiceRemoteConfigurationManager.Instance.GetConfigWrapper(device, true).GetAwaiter().GetResult();
                }
                catch (TimeoutException ex)
                {
                    ret = new ConfigStatus(ConfigStatus.RESULT_ERROR, ex.Message);
                }
                if (ret.IsSuccess())
                {

                    ConfigWrapper confWrapper = ConfigWrapper.FromJson(ret.Data);

                    WaitWindow.Instance.setProgress(100);
                    WaitWindow.Instance.setText(T.getText("STR_RESIDENTS_LIST_RECEIVED_SUCCESSFULLY"));
                    Thread.Sleep(1000);
                    e.Result = confWrapper;
                }
                else
                {
                    // On failure the message shown is always the timeout text, whatever error the
                    // status carries.
                    WaitWindow.Instance.setProgress(100);
                    form.BeginInvoke(new MethodInvoker(() =>
                    {
                        FFMessageBox.Show(this, T.getText("STR_TIMED_OUT"), T.getText("STR_ERROR"), MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }));
                }
            }
            else
            {
                WaitWindow.Instance.setProgress(100);
                var strError = T.getText("STR_ERROR_DEVICE_OFFLINE");
                // Every status other than DeviceOnline shows the offline text, except DeviceBusy,
                // which gets its own message.
                switch (deviceStatus)
                {
                    case DeviceStatus.DeviceBusy:
                        strError = T.getText("STR_ERROR_DEVICE_BUSY");
                        break;
                }

                // The session opened by IWantToTalkWith is closed here, when the device is not
                // online.
                TwoVoiceRemoteConfigurationManager.Instance.CloseSession(device);
                form.BeginInvoke(new MethodInvoker(() =>
                {
                    FFMessageBox.Show(this, strError, T.getText("STR_ERROR"), MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }));
            }
        }

        private void treeViewSites_DrawNode(System.Object sender, System.Windows.Forms.DrawTreeNodeEventArgs e)
        {
            //el color del texto
            Font font = e.Node.TreeView.Font; 
            // Text is drawn with WindowText in every state, including over the highlight.
            Brush brush = System.Drawing.SystemBrushes.WindowText; 
            // Mono leaves the selection highlight to the owner.
            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Highlight, e.Bounds);
            }
            e.Graphics.DrawString(e.Node.Text, font, brush, e.Bounds.Location);
        }

        /// <summary>
        /// Changes the icons of the stair's direct children only. Enabled nodes show image 5, or 11
        /// when selected; disabled nodes show image 19 in both states.
        /// </summary>
        private void treeViewSites_EnableApartment(TreeNode stairNode, bool enabled)
        {
            foreach (TreeNode node in stairNode.Nodes)
            {
                node.ImageIndex = enabled ? 5 : 19;
                node.SelectedImageIndex = enabled ? 11 : 19;
            }
        }
        /// <summary>
        /// Does the same work as treeViewSites_AfterSelect when a collapse leaves a new node
        /// selected, and then collapses the previously selected node. Nothing happens if the
        /// selection did not change.
        /// </summary>
        private void treeViewSites_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            if (prevSelectedNode == treeViewSites.SelectedNode)
            {
                return;
            }

            // Programmatic changes arrive with TreeViewAction.Unknown and are ignored here; this
            // is what lets the save sequence below switch the selection without re-entering.
            if (e.Action != TreeViewAction.Unknown)
            {
                DialogResult dlgDiscard = DialogResult.Yes;
                TreeNode selectedNode = treeViewSites.SelectedNode;

                if (selectedNode == prevSelectedNode)
                {
                    return;
                }

                if (null != prevTabPage && prevTabPage == tabPageApt)
                {
                    JSONChannel jsonChannel = null;
                    // For an XML node the apartment edits are checked against the selectedChannel
                    // field. Otherwise the previous node's tag must be a JSONChannel, or the cast
                    // throws.
                    if (prevSelectedNode.Tag is XmlIpvElement)
                    {
                        jsonChannel = selectedChannel;
                    }
                    else
                    {
                        jsonChannel = (JSONChannel)prevSelectedNode.Tag;
                    }

                    if (hasAptDataChanged(jsonChannel))
                    {
                        dlgDiscard = FFMessageBox.Show(this, T.getText("STR_SAVE_CHANGES"),
                            T.getText("STR_WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        if (DialogResult.Yes == dlgDiscard)
                        {
                            // The previous node is reselected so that the save handler works on
                            // the apartment being left, and the new selection is restored
                            // afterwards. Answering No drops the edits and navigation goes on.
                            treeViewSites.SelectedNode = prevSelectedNode;
                            tabPageApt_saveButton_Click(null, null);
                            treeViewSites.SelectedNode = selectedNode;
                        }
                    }
                }

                showTabForSelectedNode();
                treeViewSites.Focus();

                // Collapses the node that was selected before; the tab shown is already the one
                // for the current selection.
                prevSelectedNode.Collapse();
            }

        }

        /// <summary>
        /// For each user-driven selection change, it offers to save changed apartment data if the
        /// apartment tab was showing, then shows the tab for the new node. Programmatic selections
        /// (TreeViewAction.Unknown), including the ones made during the save, are ignored.
        /// </summary>
        private void treeViewSites_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Action != TreeViewAction.Unknown)
            {
                DialogResult dlgDiscard = DialogResult.Yes;
                TreeNode selectedNode = treeViewSites.SelectedNode;

                if (selectedNode == prevSelectedNode)
                {
                    return;
                }

                if (null != prevTabPage && prevTabPage == tabPageApt)
                {
                    JSONChannel jsonChannel = null;
                    if (prevSelectedNode.Tag is XmlIpvElement)
                    {
                        jsonChannel = selectedChannel;
                    }
                    else
                    {
                        // Same rule as in treeViewSites_AfterCollapse: a non-XML previous node
                        // must carry a JSONChannel tag.
                        jsonChannel = (JSONChannel)prevSelectedNode.Tag;
                    }

                    if (hasAptDataChanged(jsonChannel))
                    {
                        dlgDiscard = FFMessageBox.Show(this, T.getText("STR_SAVE_CHANGES"),
                            T.getText("STR_WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        if (DialogResult.Yes == dlgDiscard)
                        {
                            // The temporary reselection lets tabPageApt_saveButton_Click save the
                            // previous apartment before the new node's tab is built.
                            treeViewSites.SelectedNode = prevSelectedNode;
                            tabPageApt_saveButton_Click(null, null);
                            treeViewSites.SelectedNode = selectedNode;
                        }
                    }
                }

                showTabForSelectedNode();
                treeViewSites.Focus();
            }

        }

        /// <summary>
        /// Updates the path box, then expands the selected node and collapses its siblings, or just
        /// expands it if it is a root. It then picks a tab from the tag. JSON tags cover
        /// administrator, site, stair and channel. IPERCOM XML covers site, block, stair, floor,
        /// apartment and channel. Other XML covers site, stair, apartment (through the IPV
        /// apartment tab) and channel. The checks are independent ifs, so a tag matching none of
        /// them leaves the tabs unchanged.
        /// </summary>
        private void showTabForSelectedNode()
        {
            TreeNode selectedNode = null;

            selectedNode = treeViewSites.SelectedNode;
            if (selectedNode == null)
            {
                return;
            }

            // FullPath joins node texts with the tree's path separator; replacing the backslash
            // turns "Site\Stair A" into "Site > Stair A".
            textBoxPath.Text = selectedNode.FullPath.Replace("\\", " > ");
            if (selectedNode.Parent != null)
            {
                foreach (TreeNode n in selectedNode.Parent.Nodes)
                {
                    if (n == selectedNode)
                    {
                        selectedNode.Expand();
                    }
                    else
                    {
                        n.Collapse();
                    }
                }
            }
            else
            {
                selectedNode.Expand();
            }

            if (selectedNode.Tag is JSONElement)
            {
                {

                    if (selectedNode.Tag is JSONAdministrator)
                    {
                        showWrapperTab((JSONAdministrator)selectedNode.Tag);
                    }

                    if (selectedNode.Tag is JSONSite)
                    {
                        showSiteTab((JSONSite)selectedNode.Tag);
                    }

                    if (selectedNode.Tag is JSONStair)
                    {
                        showStairTab((JSONStair)selectedNode.Tag, 0);
                    }

                    if(selectedNode.Tag  is JSONChannel)
                    {
                        showApartmentTab((JSONChannel)selectedNode.Tag, true);
                    }
                }
            }
            else
            {
                // Any tag that is not a JSONElement must be an XmlIpvElement, or this cast throws.
                XmlIpvElement element = (XmlIpvElement)selectedNode.Tag;

                if (XmlGlobals.VALUE_IPERCOM.Equals(element.System))
                {

                    if (element.isA(XmlGlobals.NODE_SITE))
                    {
                        showIpvSiteTab(element);
                    }

                    if (element.isA(XmlGlobals.NODE_BLOCK))
                    {
                        showIpvBlockTab(element);
                    }

                    if (element.isA(XmlGlobals.NODE_STAIR))
                    {
                        showIpvStairTab((XmlIpvElement)element, 0);
                    }

                    if (element.isA(XmlGlobals.NODE_FLOOR))
                    {
                        showIpvFloorTab(element);
                    }

                    if (element.isA(XmlGlobals.NODE_APT))
                    {
                        showIpvAptTab(element);
                    }

                    if (element.isA(XmlGlobals.NODE_CHANNEL))
                    {
                        showIpvChannelTab((XmlChannel)element);
                    }
                }
                else
                {
                    /* 2Voice XML - based, only for updating to the 2VoiceExtended format the installation */
                    if(element.isA(XmlGlobals.NODE_SITE))
                    {
                        show2VoiceExtSiteTab(element, 0);
                    }
                    if (element.isA(XmlGlobals.NODE_STAIR))
                    {
                        show2VoiceExtStairTab((XmlIpvElement)element, 0);
                    }

                    if (element.isA(XmlGlobals.NODE_APT))
                    {
                        showIpvAptTab(element);
                    }

                    if (element.isA(XmlGlobals.NODE_CHANNEL))
                    {
                        show2VoiceExtChannelTab((XmlChannel)element, 0);
                    }
                }

                
            }
        }

        /// <summary>
        /// Records this node and the wrapper tab as the previous selection, which the selection
        /// handlers compare against. Because prevTabPage is not the apartment tab, leaving this
        /// node never prompts to save. It then stores the administrator as mUser and starts auto
        /// refresh. Finally it shows only the wrapper tab titled with the administrator's email,
        /// hides and disables the delete, add, print and licenses buttons, rearranges the tree
        /// buttons and applies edit-mode GUI changes.
        /// </summary>
        private void showWrapperTab(JSONAdministrator wrapper)
        {
            textBoxPath.Text = treeViewSites.SelectedNode.FullPath.Replace("\\", " > ");
            prevTabPage = tabPageWrapper;
            prevSelectedNode = treeViewSites.SelectedNode;

            this.mUser = wrapper;

            startAutoRefresh();

            tabPageWrapper.Text = wrapper.email;

            tabControl.TabPages.Clear();
            tabControl.TabPages.Add(tabPageWrapper);
            tabControl.SelectTab(tabPageWrapper);
            deleteButton.Visible = deleteButton.Enabled = false;
            addNewButton.Visible = addNewButton.Enabled = false;
            printButton.Visible = printButton.Enabled = false;
            this.btnLicenses.Visible = this.btnLicenses.Enabled = false;
            addNewButton.Text = T.getText("STR_PUBLIC_INFO");
            this.rearrangeTreeviewButtons();

            applyGuiChangesForEditMode();
        }

    }
}
