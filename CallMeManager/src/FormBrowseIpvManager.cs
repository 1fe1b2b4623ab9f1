/*
 * Event handlers and helpers for a Windows Forms window that shows sites in a tree view and
 * changes them on a server. The password and profile handlers open modal dialogs and keep their
 * result only on the right outcome, and an Abort from the profile dialog is passed on to this
 * form. The conversion handler rebuilds the selected JSON site, its stairs, devices and channels
 * as a new XML document. It uploads that document, deletes the old site only if the upload
 * succeeded, and then reloads. The form state these handlers share is mUser, treeViewSites and
 * selectedChannel.
 */
using System;
using System.Windows.Forms;
using FendaTia.JSONElements;
using FendaTia.XMLElements;
using USharpShared;

namespace CallMeManager
{
    public partial class FormBrowseIpv : BelbedexCustomControlsLib.LocalizableForm
    {
        private void btnChangePwd_Click(object sender, EventArgs e)
        {
            // The dialog gets the value read through GetEncryptedAppSetting. The setting is
            // overwritten only when the dialog returns OK, so Cancel leaves the stored password
            // unchanged.
            using (var dlg = new FormChangePassword(USharpShared.SharedGlobal.SettingsManager.GetEncryptedAppSetting("password")))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                    SharedGlobal.SettingsManager.SetEncryptedAppSetting("password", dlg.NewPassword);
            }
        }

        private void btnWrapperUserProfile_Click(object sender, EventArgs e)
        {
            using (var dlg = new FormUserProfile(mUser, true, Properties.Resources.CallMeManagerIcon, true))
            {
                // Abort from the profile dialog becomes this form's own DialogResult and skips the
                // refresh below. Any other result reloads the user, renames the root node to the
                // email and shows the wrapper tab.
                if (dlg.ShowDialog(this) == DialogResult.Abort)
                {
                    DialogResult = DialogResult.Abort;
                    return;
                }
                mUser = dlg.getUserData();
                treeViewSites.Nodes[0].Text = mUser.email;
                showWrapperTab(mUser);
            }
        }

        private string GetDeviceLabel(string model)
        {
            string ret = model;
            // For example, "1760/16" becomes "1760/15, 16, 18, 19". Any other model, null
            // included, is returned as it is.
            if (model == "1760/31")
                ret = "1760/31A, 32A, 33A";
            else if (model == "1760/16")
                ret = "1760/15, 16, 18, 19";
            return ret;
        }

        private void btnConvertSiteTo2VExtended_Click(object sender, EventArgs e)
        {
            XmlIpvDocument doc = new XmlIpvDocument();
            JSONSite site = (JSONSite)treeViewSites.SelectedNode.Tag;
            // A selected node with a null Tag ends the handler before anything is built or sent.
            if (null == site) return;
            XmlSite newSite = XmlSite.createNew(doc);
            newSite.fromJSONElement(site);
            // The new site is marked as a 2Voice system.
            newSite.SetAttribute(XmlGlobals.ATTR_SYSTEM, XmlGlobals.VALUE_2VOICE);
            doc.appendSite(newSite);
            // Each child node of the selected site node is read as a stair, and its Tag is cast to
            // JSONStair.
            foreach (TreeNode nodest in treeViewSites.SelectedNode.Nodes)
            {
                JSONStair jsonStair = (JSONStair)nodest.Tag;
                XmlStair stair = XmlStair.createNew(doc);
                stair.fromJSONElement(jsonStair);
                newSite.AppendChild(stair);
                if (jsonStair.hasDeviceConnected())
                {
                    foreach (JSONDevice jsonDevice in jsonStair.getDevices())
                    {
                        XmlDevice device = XmlDevice.createNew(doc);
                        device.fromJSONElement(jsonDevice);
                        // Each copied device gets its subtype and address set to "0".
                        device.SetAttribute("subtype", "0");
                        device.SetAttribute(XmlGlobals.ATTR_ADDRESS, "0");
                        stair.AppendChild(device);
                        foreach (JSONChannel jsonChannel in jsonDevice.channels)
                        {
                            XmlChannel channel = XmlChannel.createNew(doc);
                            channel.fromJSONElement(jsonChannel);
                            // Each channel is wrapped in its own apartment element under the
                            // stair, named after the channel.
                            XmlIpvElement apt = XmlIpvElement.createNew(doc, XmlGlobals.NODE_APT);
                            apt.SetAttribute(XmlGlobals.ATTR_NAME, jsonChannel.channel_name);
                            var num = jsonChannel.channel_number.ToString();
                            apt.SetAttribute(XmlGlobals.ATTR_ADDRESS, num);
                            // The code is the channel number padded to three digits. For example,
                            // 7 gives "007", while 1234 stays "1234" because PadLeft never
                            // shortens a string.
                            apt.SetAttribute(XmlGlobals.ATTR_CODE, num.PadLeft(3, '0'));
                            apt.AppendChild(channel);
                            stair.AppendChild(apt);
                        }
                    }
                }
            }
            try
            {
                // The old site is deleted only after the upload succeeded, so a failed
                // upload leaves the original site in place.
                var jser = (JSONServerResponse)BelbedexCustomControlsLib.WaitWindow.Show(UpdateIpvSiteWorker, T.getText("STR_ADDING_SUPPORT_FOR_INSTALLER_TOOL"), true, new object[] { newSite });
                if (jser.isSuccess())
                {
                    var dres = (JSONServerResponse)BelbedexCustomControlsLib.WaitWindow.Show(DeleteSiteWorker, T.getText("STR_DELETING_OLD_2VOICE_SITE"), true, new object[] { site });
                    if (!dres.isSuccess())
                    {
                        showServerResponseErrorMessage(dres);
                        return;
                    }
                    BelbedexCustomControlsLib.FFMessageBox.Show(this, T.getText("STR_CONVERSION_COMPLETED_CLICK_TO_RELOAD"), USharpShared.T.getText("STR_OPERATION_COMPLETED"),
                                            MessageBoxButtons.OK, MessageBoxIcon.Information, null);
                    // The reload runs only after both the upload and the delete succeed.
                    reloadButton_Click(null, null);
                }
                else
                {
                    BelbedexCustomControlsLib.FFMessageBox.Show(this, T.getText("STR_CONVERSION_FAILED"), USharpShared.T.getText("STR_ERROR"),
                                            MessageBoxButtons.OK, MessageBoxIcon.Error, null);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either server call end up here.
                manageUnrecoverableHttpError(ex);
            }
        }

        private void tabPageApt_SizeChanged(object sender, EventArgs e)
        {
            // The users grid is rebuilt for the new size only while a channel is selected.
            if (null != selectedChannel)
                setupUsersGrid(selectedChannel);
        }

        private void rearrangeTreeviewButtons()
        {
            // Layout is suspended so that all the column changes are applied in one pass.
            tableLayoutPanel_treeView.SuspendLayout();
            
            // Columns are matched to the controls in row 0. Visible ones each get 100 percent and
            // share the width equally, so three visible of four each take a third. Empty or hidden
            // ones collapse to zero.
            for (int i = 0; i < tableLayoutPanel_treeView.ColumnCount;i++ )
            {
                Control c = tableLayoutPanel_treeView.GetControlFromPosition(i, 0);
                if (null != c && c.Visible)
                    tableLayoutPanel_treeView.ColumnStyles[i] = new ColumnStyle(SizeType.Percent, 100);
                else
                    tableLayoutPanel_treeView.ColumnStyles[i] = new ColumnStyle(SizeType.Absolute, 0);
            }
            tableLayoutPanel_treeView.ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            // The designer's components are disposed only on an explicit dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
