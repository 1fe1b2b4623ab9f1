/*
 * Drives the site page's cloud-ownership panel, the installer access and replacement dialogs, the
 * external residents editor and the reloading of the site tree in FormBrowseIpv. Button handlers
 * run their cloud calls through WaitWindow workers, which take inputs from e.Arguments and hand
 * back e.Result. Afterwards the handlers call checkSiteTransferStatus, so the panel reads the
 * shared BelbedexCloudShare instance again. That status method, like the replace, debug and
 * residents handlers, works from the node currently selected in treeViewSites. loadDataAsync
 * rebuilds the tree through loadData and selects the previous node again by its path. The timer
 * from startAutoRefresh triggers reloads only while the user is idle in this window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using CallMeManager.Properties;
using BelbedexCustomControlsLib;
using FendaTia.BelbedexHttp;
using FendaTia.XMLElements;
using FendaTia.JSONElements;
using USharpShared;
using USharpShared.SharedUtils;
using CallMeManager.Utils;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;

namespace CallMeManager
{
    public partial class FormBrowseIpv : LocalizableForm
    {
        /// <summary>
        /// Rebuilds every control of the site-transfer panel from the selected node's parent site
        /// and from the cloud share's ownership and installer status, so it can be called again
        /// after any change.
        /// </summary>
        private void checkSiteTransferStatus()
        {
            // BeginInvoke queues the update on the UI thread's message loop, so it runs after the
            // current handler returns rather than inside it.
            BeginInvoke((MethodInvoker)(() =>
            {
                XmlSite nodeSite = null;
                try
                {
                    // Any selection without an XmlIpvElement tag or without a parent site throws
                    // here, and the panel is then left exactly as it was.
                    nodeSite = ((XmlIpvElement)this.treeViewSites.SelectedNode.Tag).getParentSite();
                }
                catch (Exception)
                {
                    return; // silently fail.
                }

                if (nodeSite.isKXMLSyncEnabled())
                {
                    // The chained assignment turns on the status label, both transfer buttons and
                    // the installer group at once. The lines below then narrow that down.
                    this.labelSiteTransferStatus.Visible = this.tabIpvSite_transferButton.Visible = this.tabIpvSite_cancelSiteTransfer.Visible = this.tabIpvSite_groupBoxInstallerAuthorization.Visible = true;
                    this.tabIpvSite_importButton.Visible = false;
                    this.tabIpvSite_transferButton.Visible = true;
                    // The transfer button starts disabled, and only the NO_OWNER branch enables
                    // it. The final else branch shows it but leaves it disabled.
                    this.tabIpvSite_transferButton.Enabled = false;
                    if (BelbedexCloudShare.getInstance() != null)
                    {
                        this.tabIpvSite_transferButton.Visible = true;
                        this.tabIpvSite_cancelSiteTransfer.Visible = false;

                        string quanoRenComUID = nodeSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID);
                        string siteName = BelbedexCloudShare.getInstance().GetSiteName();
                        this.tabIpvSite_textBoxSiteName.Text = siteName;

                        // SET UI STATE FOR INSTALLER SITE TRANSFER
                        BelbedexCloudShare.TransferStatus transferStatus = BelbedexCloudShare.getInstance().CanSiteBetransferred(quanoRenComUID);
                        // Builds the owner text as "name (id)", for example "Site Admin (42)", and
                        // reuses it in several of the status messages below.
                        string[] awr = { transferStatus.currentOwnerName + " (" + transferStatus.currentOwner + ")" };
                        if (transferStatus.status == BelbedexCloudShare.TransferStatus.eTransferStatus.NO_OWNER)
                        {
                            this.labelSiteTransferStatus.Text = T.getText("STR_SITE_OWNED_BY", awr) + ". " + T.getText("STR_SITE_CAN_BE_TRANSFERRED");
                            this.tabIpvSite_transferButton.Visible = true;
                            this.tabIpvSite_cancelSiteTransfer.Visible = false;
                            this.tabIpvSite_transferButton.Enabled = true;
                            this.labelSiteTransferStatus.Visible = true;
                        }
                        else if (transferStatus.status == BelbedexCloudShare.TransferStatus.eTransferStatus.IN_TRANSFER)
                        {
                            // In a transfer the message shows both the current owner from awr and
                            // the proposed owner in the same "name (id)" form.
                            string[] args = { transferStatus.proposedOwnerName + " (" + transferStatus.proposedOwner + ")" };
                            this.labelSiteTransferStatus.Text = T.getText("STR_SITE_OWNED_BY", awr) + ". " + T.getText("STR_SITE_IS_IN_TRANSFER", args);
                            this.tabIpvSite_cancelSiteTransfer.Visible = true;
                            this.tabIpvSite_transferButton.Visible = false;
                            this.labelSiteTransferStatus.Visible = true;
                        }
                        else if (transferStatus.status == BelbedexCloudShare.TransferStatus.eTransferStatus.ASSIGNED)
                        {
                            this.labelSiteTransferStatus.Text = T.getText("STR_SITE_OWNED_BY", awr) + ".";
                            this.tabIpvSite_transferButton.Visible = false;
                            this.tabIpvSite_cancelSiteTransfer.Visible = false;
                            this.labelSiteTransferStatus.Visible = true;
                        }
                        else if (transferStatus.status == BelbedexCloudShare.TransferStatus.eTransferStatus.ERROR)
                        {
                            this.labelSiteTransferStatus.Text = T.getText("STR_ERROR");
                            this.tabIpvSite_transferButton.Visible = false;
                            this.tabIpvSite_cancelSiteTransfer.Visible = false;
                            this.labelSiteTransferStatus.Visible = true;
                        }
                        else if (transferStatus.status == BelbedexCloudShare.TransferStatus.eTransferStatus.NO_OWNER_PRESENT)
                        {
                            this.labelSiteTransferStatus.Text = T.getText("STR_ERROR_NO_OWNER");
                            this.tabIpvSite_transferButton.Visible = false;
                            this.tabIpvSite_cancelSiteTransfer.Visible = false;
                            this.labelSiteTransferStatus.Visible = true;
                        }
                        else
                        {
                            this.tabIpvSite_transferButton.Visible = true;
                            this.tabIpvSite_cancelSiteTransfer.Visible = false;
                            this.labelSiteTransferStatus.Text = T.getText("STR_SITE_MUST_BE_CONFIGURED_YET");
                            this.labelSiteTransferStatus.Visible = true;
                        }

                        // SET UI STATE FOR INSTALLER AUTHORIZATION AND INSTALLER TRANSFER
                        BelbedexCloudShare.InstallerTransferStatus installerStatus = BelbedexCloudShare.getInstance().CanInstallerMakeChangesEx(quanoRenComUID);
                        // Built before the null check, because a missing installer id would
                        // otherwise show as "name ()". The check below replaces the whole text
                        // with STR_NONE instead.
                        string currentInstaller = installerStatus.currentInstallerName + " (" + installerStatus.currentInstaller + ")";
                        // The label colour is reset on every call so that red from an earlier site
                        // without an installer does not stay on the label.
                        lblCurrentInstaller.ForeColor = Color.Black;
                        if (installerStatus.currentInstaller == null)
                        {
                            currentInstaller = T.getText("STR_NONE");
                            lblCurrentInstaller.ForeColor = Color.Red;
                        }
                        this.lblCurrentInstaller.Text = currentInstaller;
                        this.lblInstallerEnabled.Text = (installerStatus.installerEnabled ? T.getText("STR_YES") : T.getText("STR_NO"));
                        // Exactly one of the enable and disable buttons is visible, chosen by the
                        // current access flag. Both sit at the same spot, as set in
                        // panelSiteTransfer_Resize.
                        this.buttonEnableInstallerAccess.Visible = (!installerStatus.installerEnabled);
                        this.buttonDisableInstallerAccess.Visible = (installerStatus.installerEnabled);

                        if (installerStatus.status == BelbedexCloudShare.InstallerTransferStatus.eInstallerTransferStatus.IN_TRANSFER)
                        {
                            // Unlike the owner messages, this one passes the raw installer ids,
                            // not "name (id)" strings.
                            string[] args = { installerStatus.currentInstaller, installerStatus.proposedInstaller };
                            this.lblInstallerTransferStatus.Text = T.getText("STR_INSTALLER_TRANSFER_ONGOING", args);
                            // Replace and cancel-replace are never visible together, which lets
                            // them share one X position on resize.
                            this.buttonReplaceInstaller.Visible = false;
                            this.buttonCancelReplaceInstaller.Visible = true;
                        }
                        else
                        {
                            this.lblInstallerTransferStatus.Text = T.getText("STR_NO_TRANSFER_IN_PROGRESS");
                            this.buttonReplaceInstaller.Visible = true;
                            this.buttonCancelReplaceInstaller.Visible = false;
                        }
                    }
                }
                else
                {
                    // Sites without KXML sync get no cloud transfer or installer controls at all.
                    // They get the import button instead, unless a new node is still being added.
                    this.labelSiteTransferStatus.Visible = this.tabIpvSite_transferButton.Visible = this.tabIpvSite_cancelSiteTransfer.Visible = this.tabIpvSite_groupBoxInstallerAuthorization.Visible = false;
                    this.tabIpvSite_importButton.Visible = (!mIsAddingNewNode);
                }
            }));
        }

        /// <summary>
        /// Runs under WaitWindow and expects Arguments as a list: [0] the bool access state, [1]
        /// the JSONSite. SetQuanoRenComUID must come first so the access change targets this site. The
        /// reload comes last so the following checkSiteTransferStatus reads the new state.
        /// </summary>
        private void toggleInstallerAccessWorker(object sender, WaitWindowEventArgs e)
        {
            // Positions are fixed: index 0 must be the bool and index 1 the site. A different type
            // or order throws an InvalidCastException here.
            bool state = (bool)((List<object>)e.Arguments)[0];
            JSONSite targetJsonSite = (JSONSite)((List<object>)e.Arguments)[1];

            // GetAwaiter().GetResult() blocks until each task is done, so the three calls run
            // strictly one after another.
            BelbedexCloudShare.getInstance().SetQuanoRenComUID(targetJsonSite.ipercom_uid, targetJsonSite.name, null).GetAwaiter().GetResult();
            // site_id is parsed with Int32.Parse, so a non-numeric id throws. The returned
            // TransferResult becomes the WaitWindow result that the button handlers cast.
            e.Result = BelbedexCloudShare.getInstance().AllowInstallerAccess(Int32.Parse(targetJsonSite.site_id), state).GetAwaiter().GetResult();
            BelbedexCloudShare.getInstance().ReloadTransferStatus().GetAwaiter().GetResult();
        } // toggleInstallerAccessWorker()

        /// <summary>
        /// Turns installer access on for the current site, then refreshes the panel only if the
        /// call succeeded. Failures show the error text from the result.
        /// </summary>
        private void buttonEnableInstallerAccess_Click(object sender, EventArgs e)
        {
            if (BelbedexCloudShare.getInstance() != null)
            {
                object[] objs = new object[2];
                objs[0] = true; // state
                objs[1] = getCurrentSite();
                // The cast assumes the worker always sets e.Result to a TransferResult. Nothing is
                // shown if the cloud share instance is null.
                BelbedexCloudShare.TransferResult result = (BelbedexCloudShare.TransferResult)WaitWindow.Show(toggleInstallerAccessWorker, T.getText("STR_CONNECTING"), true, objs);
                if (result.IsSuccess())
                {
                    FFMessageBox.Show(this, T.getText("STR_INSTALLER_ACCESS_ENABLED"), T.getText("STR_OPERATION_COMPLETED"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, null);
                    checkSiteTransferStatus();
                }
                else
                {
                    FFMessageBox.Show(this, result.GetError(), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, null);
                }
            }
        } // buttonEnableInstallerAccess_Click()

        /// <summary>
        /// Opens the cloud share's cancel-transfer dialog modally and reads the status again once
        /// it closes, whatever the dialog's outcome.
        /// </summary>
        private void buttonCancelReplaceInstaller_Click(object sender, EventArgs e)
        {
            if (BelbedexCloudShare.getInstance() != null)
            {
                var cancelForms = BelbedexCloudShare.getInstance().ShowCancelInstallerTransferForm();
                cancelForms.ShowDialog();
                this.checkSiteTransferStatus();
            }
        } // buttonCancelReplaceInstaller_Click()

        /// <summary>
        /// Mirror of the enable handler with state false. The two share toggleInstallerAccessWorker
        /// and differ only in the flag and the confirmation text.
        /// </summary>
        private void buttonDisableInstallerAccess_Click(object sender, EventArgs e)
        {
            if (BelbedexCloudShare.getInstance() != null)
            {
                object[] objs = new object[2];
                objs[0] = false; // state
                objs[1] = getCurrentSite();
                BelbedexCloudShare.TransferResult result = (BelbedexCloudShare.TransferResult)WaitWindow.Show(toggleInstallerAccessWorker, T.getText("STR_CONNECTING"), true, objs);
                if (result.IsSuccess())
                {
                    FFMessageBox.Show(this, T.getText("STR_INSTALLER_ACCESS_DISABLED"), T.getText("STR_OPERATION_COMPLETED"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, null);
                    checkSiteTransferStatus();
                }
                else
                {
                    FFMessageBox.Show(this, result.GetError(), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, null);
                }
            }
        } // buttonDisableInstallerAccess_Click()

        /// <summary>
        /// Collects the installer blob names the site lists in its cloud KXML and passes them to
        /// the replace-installer dialog. When no fetch applies, null is passed instead of a list.
        /// </summary>
        private void buttonReplaceInstaller_Click(object sender, EventArgs e)
        {
            if (BelbedexCloudShare.getInstance() != null)
            {
                object[] objs = new object[1];
                // This hard cast throws if the selected node is not an XmlSite. The button is
                // therefore only meaningful on a site node.
                XmlSite xmlSite = (XmlSite)this.treeViewSites.SelectedNode.Tag;
                objs[0] = xmlSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID);
                List<string> installerBlobNames = null;
                // quanoRenCom sites fetch names only when their family attribute exists and parses
                // as at least 3.6.0. A family missing or below that gives null. 2Voice sites fetch
                // only with KXML sync on, and any other system gets null.
                if (xmlSite.System == XmlGlobals.VALUE_IPERCOM)
                {
                    if (xmlSite.HasAttribute(XmlGlobals.ATTR_IPERCOM_FAMILY))
                    {
                        // Version.Parse throws on text that is not a version, such as an empty
                        // family attribute.
                        Version siteFamilyVersion = Version.Parse(xmlSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_FAMILY));
                        Version V3_6_0 = Version.Parse("3.6.0");
                        // Compares as versions, not strings, so "3.10.0" counts as newer than
                        // "3.6.0". Older quanoRenCom families skip the fetch and pass null to the
                        // form.
                        if (siteFamilyVersion.CompareTo(V3_6_0) >= 0)
                        {
                            installerBlobNames = (List<string>)WaitWindow.Show(loadFreshInstallerBlobNamesWorker, T.getText("STR_SYNCHRONIZING"), true, objs);
                        }
                    }
                }
                else if (xmlSite.System == XmlGlobals.VALUE_2VOICE && xmlSite.isKXMLSyncEnabled())
                {
                    installerBlobNames = (List<string>)WaitWindow.Show(loadFreshInstallerBlobNamesWorker, T.getText("STR_SYNCHRONIZING"), true, objs);
                }

                // After the modal dialog closes, the status is read again so that a transfer
                // started in it shows up at once.
                Form replaceForm = BelbedexCloudShare.getInstance().ShowTransferInstallerForm(installerBlobNames);
                replaceForm.ShowDialog();
                this.checkSiteTransferStatus();
            }
        }

        /// <summary>
        /// Returns an empty list, not null, when the UID is empty, no KXML is stored or the site
        /// element has no blob attribute. Callers can therefore tell "fetched, none found" apart
        /// from the null of the skipped case.
        /// </summary>
        private void loadFreshInstallerBlobNamesWorker(object sender, WaitWindowEventArgs e)
        {
            List<string> installerBlobNames = new List<string>();
            string quanorenComUID = (string)((List<object>)e.Arguments)[0];
            if (quanorenComUID != "")
            {
                // The KXML comes back encrypted and is decrypted with KEF_SEED before parsing.
                // Failures in decryption or LoadXml are not caught in this method.
                string xmlString = BelbedexCloudShare.getInstance().GetSiteKXMLData(quanorenComUID, true).GetAwaiter().GetResult();
                if (xmlString != string.Empty)
                {
                    xmlString = StringCipher.ForkDecrypt(xmlString, KEF_SEED);
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xmlString);
                    // "//site" takes the first site element at any depth in the document.
                    XmlNode site = doc.SelectSingleNode("//site");
                    if (site is XmlElement)
                    {
                        try
                        {
                            // Only the attribute lookup and split are inside the try, so a problem
                            // reading the attribute yields whatever names were added so far.
                            if (site.Attributes[XmlGlobals.ATTR_INSTALLER_CONFIG_BLOBS.ToString()] != null)
                            {
                                //V3.6.0 allows multiple installer data blobs due to different configuration designs
                                string[] blobNames = site.Attributes[XmlGlobals.ATTR_INSTALLER_CONFIG_BLOBS.ToString()].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
                                // Splitting before trimming: "a, b,,c" gives "a", " b" and "c",
                                // which trim to "a", "b" and "c". The empty entry between the
                                // commas is dropped.
                                installerBlobNames.AddRange(blobNames);
                            }
                        }
                        catch { }
                    }
                }
            }
            e.Result = installerBlobNames;
        }

        /// <summary>
        /// Registers the selected site with the DiagnosticInfo singleton in a wait window, then
        /// opens its debug form for that site's id.
        /// </summary>
        private void debugTool_Click(object sender, EventArgs e)
        {
            object[] args = new object[1];
            args[0] = (XmlSite)this.treeViewSites.SelectedNode.Tag;
            string diagnostictInfoFilename = (string)WaitWindow.Show(debugPreloadWorker, "Please wait...", true, args);
            DiagnosticInfo diagInfo = DiagnosticInfo.GetInstance();
            diagInfo.ShowDebugForm(((XmlSite)this.treeViewSites.SelectedNode.Tag).GetAttribute(XmlGlobals.ATTR_SITE_ID));
        }

        private void debugPreloadWorker(object sender, WaitWindowEventArgs e)
        {
            XmlSite xmlSite = (XmlSite)((List<object>)e.Arguments)[0];
            DiagnosticInfo diagInfo = DiagnosticInfo.GetInstance();
            // Converts the XmlSite to its JSON form so the diagnostics store gets a JSONSite. The
            // cast throws if the conversion yields another type.
            diagInfo.addSite((JSONSite)((XmlIpvElement)xmlSite).toJSONElement(), 0);
        }

        /// <summary>
        /// Stretches the installer group to 10 px above the panel bottom and pins its buttons 10 px
        /// above the group's bottom edge. For example, panel height 400, group top 150 and button
        /// height 23 give a group height of 240 and a button Y of 207.
        /// </summary>
        private void panelSiteTransfer_Resize(object sender, EventArgs e)
        {
            this.tabIpvSite_groupBoxInstallerAuthorization.Height = this.panelSiteTransfer.Height - this.tabIpvSite_groupBoxInstallerAuthorization.Top - 10;
            // Enable and disable share the exact spot, because only one of them is visible at a
            // time.
            this.buttonEnableInstallerAccess.Location = new System.Drawing.Point(9, (tabIpvSite_groupBoxInstallerAuthorization.Height - this.buttonEnableInstallerAccess.Height - 10));
            this.buttonDisableInstallerAccess.Location = new System.Drawing.Point(9, (tabIpvSite_groupBoxInstallerAuthorization.Height - this.buttonEnableInstallerAccess.Height - 10));
            this.buttonCancelReplaceInstaller.Location = new System.Drawing.Point(this.buttonCancelReplaceInstaller.Location.X, (tabIpvSite_groupBoxInstallerAuthorization.Height - this.buttonEnableInstallerAccess.Height - 10));
            // All four buttons use the enable button's height for Y. Replace takes the cancel
            // button's X, so the two, which are never shown together, overlap.
            this.buttonReplaceInstaller.Location = new System.Drawing.Point(this.buttonCancelReplaceInstaller.Location.X, (tabIpvSite_groupBoxInstallerAuthorization.Height - this.buttonEnableInstallerAccess.Height - 10));
        }

        private void tabPageIpvSite_Resize(object sender, EventArgs e)
        {
            // Resize can fire before panelSiteTransfer exists.
            if (this.panelSiteTransfer != null)
            {
                this.panelSiteTransfer.Width = tabPageIpvSite.Width;
                // Leaves 70 px of the tab page below the panel.
                this.panelSiteTransfer.Height = tabPageIpvSite.Height - panelSiteTransfer.Top - 70;
            }
        }

        /// <summary>
        /// Launches ResidentsWorker.exe with all site and login parameters packed into one argument
        /// string. The form stays disabled until the helper exits or fails to start.
        /// </summary>
        private async void residentsButtonQuanoRenCom_Click(object sender, EventArgs e)
        {
            // Selections that are not XmlSite nodes do nothing.
            if (this.treeViewSites.SelectedNode.Tag is XmlSite xmlSite)
            {
                // Falls back to "release" and region 0 when these settings are absent, and both
                // are handed to the helper unchanged.
                string runLevel = SharedGlobal.SettingsManager.GetAppSetting<string>("runLevel", "release");
                int cloudRegion = SharedGlobal.SettingsManager.GetAppSetting<int>("cloudRegion", 0);

                // int.Parse of the system id throws if the attribute is missing or not numeric.
                // For quanoRenCom sites, isRemoteResidentsEditingEnabled requires it to be
                // present.
                var parameters = new ResidentsWorkerParams
                {
                    SystemId = int.Parse(xmlSite.GetAttribute(XmlGlobals.ATTR_SYSTEM_ID)),
                    AdminPwd = xmlSite.GetAttribute(XmlGlobals.ATTR_ADMIN_PASSWORD),
                    InstallerPwd = xmlSite.GetAttribute(XmlGlobals.ATTR_INSTALLER_PASSWORD),
                    Family = xmlSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_FAMILY),
                    IpercomUID = xmlSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID),
                    Language = SharedGlobal.getApplicationLanguage().cultureInfo.ToString(),
                    UPTKVersion = xmlSite.GetAttribute(XmlGlobals.ATTR_UPTK_VERSION),
                    SCLVersion = xmlSite.GetAttribute(XmlGlobals.ATTR_SCL_VERSION),
                    Username = FormLogin.LastUsedUserName,
                    Password = FormLogin.LastUsedPassword,
                    Environment = runLevel,
                    CloudRegion = cloudRegion
                };

                // All fields, including the last login's password, go into the single argument
                // string that the helper receives.
                string param = ResidentsWorkerInterchange.Pack(parameters);
                // The whole form is disabled from here until the helper ends or fails to start, so
                // the user cannot act while it runs.
                this.Enabled = false;

                string basePath = AppDomain.CurrentDomain.BaseDirectory;
                // The helper must sit next to the application in its base directory.
                string workerExePath = Path.Combine(basePath, "ResidentsWorker.exe");
                // Redirecting output requires UseShellExecute = false. CreateNoWindow keeps a
                // console from appearing.
                var psi = new ProcessStartInfo
                {
                    FileName = workerExePath,
                    Arguments = param,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                using (var proc = new Process())
                {
                    proc.StartInfo = psi;
                    // Without EnableRaisingEvents, Exited never fires and the awaited task would
                    // never complete.
                    proc.EnableRaisingEvents = true;

                    // The TaskCompletionSource turns the Exited event into a task the handler can
                    // await without blocking the UI thread.
                    var tcs = new TaskCompletionSource<int>();
                    proc.Exited += (s, ev) =>
                    {
                        // Only the low byte survives the sbyte cast: exit code 2 stays 2, while
                        // 255 becomes -1 and 300 becomes 44.
                        try { tcs.TrySetResult((sbyte)proc.ExitCode); }
                        catch (Exception ex) { tcs.TrySetException(ex); }
                    };

                    // A helper that is missing or cannot start gives the form back with the error.
                    try { proc.Start(); }
                    catch (Exception ex)
                    {
                        this.Enabled = true;
                        FFMessageBox.Show(this, T.getText("STR_EDITING_RESIDENTS_FAILED") + "\n" + ex.Message, T.getText("STR_ERROR"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error, null);
                        return;
                    }

                    // The output is drained to the end before waiting for exit. With redirected
                    // output, an unread pipe can fill and stall the helper.
                    await proc.StandardOutput.ReadToEndAsync();

                    int exitCode = await tcs.Task;

                    // Restore UI
                    this.Enabled = true;
                    this.Activate();

                    // Non-negative codes count as success except 2, which ends without a message.
                    // Negative values after the cast, such as 255 read as -1, show nothing.
                    if (exitCode >= 0 || exitCode == -1073741819) // 0xC0000005
                    {
                        if (exitCode != 2)
                        {
                            FFMessageBox.Show(this,
                                T.getText("STR_EDITING_RESIDENTS_SUCCESSFUL"),
                                T.getText("STR_SUCCESS"),
                                MessageBoxButtons.OK, MessageBoxIcon.Information, null);
                        }
                    }

                    // Directory.Delete without recursion removes the folder only if it is empty.
                    // In any other case it throws, and the empty catch ignores that.
                    try { Directory.Delete(Path.Combine(basePath, "smartconfiglib_tmp")); }
                    catch { /* silencioso */ }
                }
            }
        }   // residentsButtonQuanoRenCom_Click

        /// <summary>
        /// Returns false for anything other than a site or a stair. quanoRenCom sites need all six
        /// attributes that the residents helper reads. 2Voice sites check only the model of their
        /// first direct child device. Stairs need a 2Voice parent site and at least one matching
        /// device at any depth.
        /// </summary>
        bool isRemoteResidentsEditingEnabled()
        {
            bool isEnabled = false;

            // Any tag other than a site, such as a device, leaves the as-cast null and falls
            // through to the stair check.
            XmlSite xmlSite = this.treeViewSites.SelectedNode.Tag as XmlSite;
            if (xmlSite != null)
            {
                if (xmlSite.System == XmlGlobals.VALUE_IPERCOM)
                {
                    isEnabled = xmlSite.HasAttribute(XmlGlobals.ATTR_SYSTEM_ID) &&
                                xmlSite.HasAttribute(XmlGlobals.ATTR_ADMIN_PASSWORD) &&
                                xmlSite.HasAttribute(XmlGlobals.ATTR_INSTALLER_PASSWORD) &&
                                xmlSite.HasAttribute(XmlGlobals.ATTR_IPERCOM_UID) &&
                                xmlSite.HasAttribute(XmlGlobals.ATTR_UPTK_VERSION) &&
                                xmlSite.HasAttribute(XmlGlobals.ATTR_SCL_VERSION);
                }
                else if (xmlSite.System == XmlGlobals.VALUE_2VOICE)
                {
                    // "child::" limits the search to devices directly under the site. Devices
                    // nested in stairs are not considered here.
                    List<XmlDevice> childDevices = xmlSite.SelectNodes("child::" + XmlGlobals.NODE_DEVICE).Cast<XmlDevice>().ToList();
                    if (childDevices.Count > 0)
                    {
                        // Only the first direct device decides. A site whose first device has
                        // another model is disabled, even if later ones match.
                        isEnabled = childDevices.First().GetAttribute(XmlGlobals.ATTR_DEVICE_MODEL).ToString() == "1168/15";
                    }
                }

            }
            else
            {
                var xmlStair = this.treeViewSites.SelectedNode.Tag as XmlStair;
                if (xmlStair != null)
                {
                    // The stair's direct parent must itself be a site. A stair nested under any
                    // other node is disabled.
                    var parentSite = xmlStair.ParentNode as XmlSite;
                    if (parentSite != null && parentSite.System == XmlGlobals.VALUE_2VOICE)
                    {
                        // "descendant-or-self" searches the whole stair subtree, and the
                        // null-conditional keeps a device without a model attribute from throwing.
                        isEnabled = xmlStair.SelectNodes("descendant-or-self::" + XmlGlobals.NODE_DEVICE)
                            .Cast<XmlDevice>()
                            .ToList().Any(d => d.GetAttribute(XmlGlobals.ATTR_DEVICE_MODEL)?.ToString() == "1168/15");
                    }
                }
            }
            return isEnabled;
        }

        /// <summary>
        /// Loads the tree through loadIpvTreeNodesWorker, with siteId defaulting to -1. It then
        /// sorts the tree, selects and shows the root, expands everything and reports newly found
        /// sites.
        /// </summary>
        private void loadData(int siteId = -1)
        {
            try
            {
                // Layout and tree painting are held back until the new nodes are added and sorted,
                // so the tree is redrawn once.
                SuspendLayout();
                this.treeViewSites.BeginUpdate();
                // Cleared before loading, so a non-empty value checked at the end comes from this
                // load.
                this.mNewSitesFound = string.Empty;
                // The worker may return null. In that case the tree stays empty and nothing is
                // selected.
                TreeNode node = (TreeNode)WaitWindow.Show(loadIpvTreeNodesWorker, T.getText("STR_LOADING_DATA"), false, new object[] { siteId });
                if (node != null)
                {
                    this.treeViewSites.Nodes.Add(node);
                }
                // Sorting happens after the root is added, so the whole loaded tree is ordered by
                // TreeViewNodeSorter.
                this.treeViewSites.TreeViewNodeSorter = new TreeViewNodeSorter();
                this.treeViewSites.Sort();
                if (node != null)
                {
                    this.treeViewSites.SelectedNode = this.treeViewSites.Nodes[0];
                    this.treeViewSites.SelectedNode.Expand();
                    this.textBoxPath.Text = this.treeViewSites.SelectedNode.FullPath;
                    // The root node's tag is cast to JSONAdministrator, so the worker's root node
                    // must carry one.
                    this.showWrapperTab((JSONAdministrator)this.treeViewSites.SelectedNode.Tag);
                }
                this.treeViewSites.EndUpdate();
                ResumeLayout();
                // Deferred with BeginInvoke so the expansion runs after EndUpdate and
                // ResumeLayout. It walks depth-first with an explicit stack rather than by
                // recursion, so every node at every depth is expanded.
                BeginInvoke((MethodInvoker)(() =>
                {
                    var stack = new Stack<TreeNode>();

                    foreach (TreeNode root in treeViewSites.Nodes)
                        stack.Push(root);

                    while (stack.Count > 0)
                    {
                        TreeNode current = stack.Pop();
                        current.Expand();

                        foreach (TreeNode child in current.Nodes)
                            stack.Push(child);
                    }
                }));
                if (this.mNewSitesFound != string.Empty)
                {
                    string[] args = { this.mNewSitesFound };
                    FFMessageBox.Show(this, T.getText("STR_NEW_SITES_FOUND_DESCRIPTION", args), T.getText("STR_NEW_SITES_FOUND_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, null);
                }
            }
            catch (Exception exc)
            {
                // Any exception in the load, including ones from the worker passed through
                // WaitWindow, goes to manageUnrecoverableHttpError.
                this.manageUnrecoverableHttpError(exc);
            }
        }

        /// <summary>
        /// Reloads the window's site from the cloud and selects again the node that was selected.
        /// The reload runs in a modal wait window, so it is over when this returns.
        /// </summary>
        private Task loadDataAsync()
        {
            // The path is taken before the tree is cleared, because the selected node is gone
            // afterwards.
            string pathToRestore = this.treeViewSites.SelectedNode?.FullPath;
            // A window opened to create a site reloads the site created in it.
            if (mSiteInfo.SiteId == "0" && this.treeViewSites.Nodes.Count > 0)
            {
                // Walks the children of the root. If several carry ids, the last non-empty one
                // wins: ids "", "17" and "23" leave SiteId as "23".
                foreach (TreeNode siteNode in this.treeViewSites.Nodes[0].Nodes)
                {
                    // Site nodes may carry a JSONSite or an XmlElement tag, and the id is read
                    // from whichever one is present.
                    string siteId = siteNode.Tag is JSONSite ? ((JSONSite)siteNode.Tag).site_id : (siteNode.Tag as XmlElement)?.GetAttribute(XmlGlobals.ATTR_SITE_ID);
                    if (!string.IsNullOrEmpty(siteId))
                    {
                        mSiteInfo.SiteId = siteId;
                    }
                }
            }

            // The tree and the master document are both replaced before loadData, so the new load
            // does not build on old nodes.
            this.treeViewSites.Nodes.Clear();
            mMasterDocument = new XmlIpvDocument();
            // int.Parse throws if SiteId is not numeric, which includes the "0" case only when no
            // id was found above.
            loadData(int.Parse(mSiteInfo.SiteId));

            if (pathToRestore != null && this.treeViewSites.Nodes.Count > 0)
            {
                // Matching is done by full path text, so a renamed or removed node is not found,
                // and the root selected by loadData stays selected.
                TreeNode node = findPath(this.treeViewSites.Nodes[0], pathToRestore);
                if (node != null)
                {
                    this.treeViewSites.SelectedNode = node;
                    showTabForSelectedNode();
                }
            }
            // All the work above is synchronous, so the returned task is already complete.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Created once by startAutoRefresh and added to this.components, so it is disposed
        /// together with the form's components.
        /// </summary>
        private System.Windows.Forms.Timer autoRefreshTimer;

        /// <summary>
        /// From the first call on, the site is reloaded every AUTO_REFRESH_TIME, except while
        /// something is added or edited (or typed into a box of the page), a warning or another
        /// window of the program is open, or the window is busy.
        /// </summary>
        private void startAutoRefresh()
        {
            // The flag keeps repeated calls from creating a second timer and doubling the reloads.
            if (autoRefreshOn)
            {
                return;
            }
            autoRefreshOn = true;
            // Timer.Interval is in milliseconds. A Windows Forms timer raises Tick on the UI
            // thread, so the checks below can read controls directly.
            autoRefreshTimer = new System.Windows.Forms.Timer(this.components) { Interval = AUTO_REFRESH_TIME };
            autoRefreshTimer.Tick += (sender, e) =>
            {
                // Apartment edits count only while the apartment tab was the last page and its
                // channel data differs from what was loaded.
                bool aptEdited = prevTabPage == tabPageApt && selectedChannel != null && hasAptDataChanged(selectedChannel);
                // When the application itself is not focused, ActiveForm is null, so this check
                // does not block a reload.
                bool otherWindow = Form.ActiveForm != null && Form.ActiveForm != this;
                // Only text boxes inside tabControl count as typing. Focus elsewhere, such as in
                // the path box, does not hold off a reload.
                bool typing = ActiveControl is TextBoxBase && tabControl.Contains(ActiveControl);
                if (mIsAddingNewNode || mIsEditingDevice || showingWarning || aptEdited || typing || otherWindow || !this.Enabled || WaitWindow.Instance != null)
                {
                    return;
                }
                // Calls the reload button's handler directly with null sender and arguments, the
                // same as a user click without event data.
                reloadButton_Click(null, null);
            };
            autoRefreshTimer.Start();
        }
    }
}
