/*
 * Drives the right-hand tab area of the site browser: each show method clears tabControl and adds
 * only the pages for the kind of node selected in treeViewSites (license pool, site, stair with
 * its devices, or a single device), fills their controls and sets the toolbar buttons.
 * mIsAddingNewNode switches those pages between "new" and "edit" layouts, and mIsEditingDevice
 * together with it decides in applyGuiChangesForEditMode whether the tree column collapses.
 * showLicenseTab stores the user in mUser, whose language the GDPR flow later passes to FormGpdr.
 * That flow loops, fetching statements, showing them and sending the answers through a WaitWindow
 * worker until the user closes the dialog or an upload succeeds. loadApartmentsIntoStair rebuilds
 * a stair's apartment child nodes from its first device's channels, or from placeholders when no
 * device is connected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;

using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using FendaTia.Licenses;
using USharpShared;
using BelbedexCustomControlsLib;

namespace CallMeManager
{
    public partial class FormBrowseIpv : LocalizableForm
    {
        #region ShowLicenseTab
        /// <summary>
        /// Shows the license pool as the only tab and stores wrapper in mUser for later use by
        /// showGPDRForm. The path box is built from the selected node's FullPath with each
        /// backslash replaced by " &gt; ", so "Site1\Stair2" becomes "Site1 &gt; Stair2"; a node
        /// must be selected.
        /// </summary>
        private void showLicenseTab(JSONAdministrator wrapper)
        {
            textBoxPath.Text = treeViewSites.SelectedNode.FullPath.Replace("\\", " > ");

            // The license, site and stair methods all record the page and node they show in
            // prevTabPage and prevSelectedNode before rebuilding the tabs.
            this.prevTabPage = this.tabPageIpvLicenses;
            this.prevSelectedNode = this.treeViewSites.SelectedNode;

            mUser = wrapper;

            tabPageIpvLicenses.Text = T.getText("STR_LICENSE_POOL");
            tabControl.TabPages.Clear();
            tabControl.TabPages.Add(tabPageIpvLicenses);
            tabControl.SelectTab(tabPageIpvLicenses);


            btnBack.Text = T.getText("STR_BACK");
            gbUnlockBundle.Text = T.getText("STR_UNLOCK_BUNDLE");
            lblEnterCode.Text = T.getText("STR_ENTER_CODE") + ":";
            btnValidateCode.Text = T.getText("STR_VALIDATE");
            btnUnlock.Text = T.getText("STR_UNLOCK");

            // The grid is bound directly to the list returned by the LicenseManager singleton.
            dgvLicenses.DataSource = LicenseManager.Instance().getMyLicenses(this);
        }
        #endregion
        #region GPDR
        /// <summary>
        /// Repeats until showGPDRForm returns true, fetching the current statements again on every
        /// pass. The loop ends when the dialog closes without OK or after a successful upload;
        /// choosing to review again, a non-OK response or an exception all cause another pass.
        /// </summary>
        private void btnWrapperGdpr_Click(object sender, EventArgs e)
        {
            bool closeForm = false;

            while (!closeForm)
            {
                List<Dictionary<string, string>> ListOfStm = null;
                FormGpdr.checkForGpdrUpdates(out ListOfStm, this);

                closeForm = showGPDRForm(ListOfStm);
            }
        }
        /// <summary>
        /// Shows the statements modally and centred on this form, then sends the answers. Returns
        /// true when the dialog result is not OK or the update succeeded, false otherwise. mUser
        /// must already be set, since its language is passed to FormGpdr.
        /// </summary>
        private bool showGPDRForm(List<Dictionary<string, string>> ListOfStm)
        {
            using (new CenterWinDialog(this))
            {
                DialogResult res = DialogResult.OK;

                using (FormGpdr frm = new FormGpdr(ListOfStm, mUser.language, false))
                {
                    res = frm.ShowDialog(this);
                    // The applied list is read from the form before it is disposed.
                    List<StmApplied> listOfStmApplied = frm.StmAppliedList;
                    frm.Dispose();

                    if (res == DialogResult.OK)
                    {
                        // The payload is the client origin plus the user's answers, wrapped in an
                        // argument array for the WaitWindow worker.
                        object[] args = new object[] {
                                            new JSONGPDR_Update() { origin = BelbedexHttpClient.getBelbedexHttpClientOrigin(),  stm_list = listOfStmApplied },
                                                   };

                        // check if is mandatory
                        int countCancel = 0;
                        // Counts mandatory statements the user declined, those with is_applyed
                        // "-1" and Mandatory "1"; two declined mandatory statements give
                        // countCancel 2, and any nonzero count raises the warning below.
                        for (int n = 0; n < listOfStmApplied.Count; n++)
                        {
                            var stm = listOfStmApplied[n];
                            if (stm.is_applyed == "-1" && stm.Mandatory == "1")
                            {
                                countCancel++;
                            }
                        }

                        if (countCancel > 0)
                        {
                            string[] buttonsText = { T.getText("STR_OK"), T.getText("STR_GDPR_REVIEW_AGAIN") };
                            // Cancel returns false so the outer loop reopens the statements; OK
                            // goes on and still sends the answers.
                            if (FFMessageBox.Show(this,
                                                     T.getText("STR_GPRD_CANNOT_CONTINUE"),
                                                     T.getText("STR_ERROR"),
                                                     MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation,
                                                     buttonsText) == DialogResult.Cancel)
                            {
                                return false;
                            }
                        }

                        try
                        {
                            // WaitWindow.Show runs updateGpdrStatusWorker with args and returns
                            // what the worker stores in e.Result, cast here to JSONHttpResponse.
                            JSONHttpResponse response = (JSONHttpResponse)WaitWindow.Show(updateGpdrStatusWorker, T.getText("STR_CONNECTING"), true, args);
                            if (response.StatusCode != HttpStatusCode.OK)
                            {
                                FFMessageBox.Show(this, T.getText("STR_ERROR_API_CLOUD"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }
                            // Reached only after the server accepted the answers: if any mandatory
                            // statement was declined the process ends here with exit code 0.
                            if (countCancel > 0)
                            {
                                Environment.Exit(0);
                            }
                        }
                        catch (Exception)
                        {
                            FFMessageBox.Show(this, T.getText("STR_ERROR_API_CLOUD"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// WaitWindow worker: takes the JSONGPDR_Update built in showGPDRForm as the first
        /// argument, blocks on the asynchronous cloud call with GetAwaiter().GetResult(), and
        /// stores the response in e.Result for the caller.
        /// </summary>
        public void updateGpdrStatusWorker(object sender, WaitWindowEventArgs e)
        {
            JSONGPDR_Update param1 = (JSONGPDR_Update)((List<object>)(e.Arguments))[0];

            e.Result = BelbedexCloudGpdr.UpdateGpdrStatus(param1).GetAwaiter().GetResult();
        }
        #endregion
        #region showSiteTab
        /// <summary>
        /// Shows the site page; site may be null only in add mode, because the edit branch reads
        /// site.name. The toolbar add button becomes "new stair", print is hidden and delete is
        /// enabled.
        /// </summary>
        void showSiteTab(JSONSite site)
        {
            this.prevTabPage = this.tabPageSite;
            this.prevSelectedNode = this.treeViewSites.SelectedNode;

            if (site != null)
            {
                // Only applicable to modify or delete nodes - not for adding new nodes
                this.tabSite_textBoxID.Text = site.site_id;
                this.tabSite_textBoxSiteName.Text = site.name;
                this.tabSite_textBoxSiteDescr.Text = site.description;
                this.tabPageSite_labelTypeLabel.Text = T.getText("STR_TYPE");
            }
            tabControl.TabPages.Clear();

            if (mIsAddingNewNode)
            {
                tabPageSite.Text = T.getText("STR_NEW_SITE");
                // In add mode the path keeps the parent's text and gains a " > " suffix instead of
                // being rebuilt from the tree.
                textBoxPath.Text += " > " + T.getText("STR_NEW_SITE");
                if (tabControl.TabPages.Contains(tabPageWrapper)) tabControl.TabPages.Remove(tabPageWrapper);
            }
            else
            {
                this.textBoxPath.Text = treeViewSites.SelectedNode.FullPath.Replace("\\", " > ");
                this.tabPageSite.Text = site.name;
            }

            tabControl.TabPages.Add(tabPageSite);
            tabControl.SelectTab(tabPageSite);

            this.addNewButton.Visible = this.addNewButton.Enabled = true;
            this.printButton.Visible = false;
            this.deleteButton.Visible = this.deleteButton.Enabled = true;
            this.addNewButton.Text = T.getText("STR_NEW_STAIR");
            rearrangeTreeviewButtons();

            // Add mode shows the save/cancel group, edit mode only the update button; the ID box
            // and its label stay hidden in both.
            this.tabPageSite_Buttons.Visible = mIsAddingNewNode;
            this.tabPageSite_buttonUpdate.Visible = !mIsAddingNewNode;
            tabSite_textBoxID.Enabled = false;
            tabSite_textBoxID.Visible = false;
            this.tabPageSite_labelSiteId.Visible = false;

            applyGuiChangesForEditMode();
            // Calls the name handler once so it sees the text just loaded.
            tabSite_textBoxSiteName_TextChanged(null, null);
        }
        #endregion

        #region showStairTab
        /// <summary>
        /// Shows the stair page and, when editing, its devices page; stair must not be null.
        /// tabToFocusOn 1 selects the devices page, any other value the stair page; in add mode no
        /// page is selected explicitly.
        /// </summary>
        void showStairTab(JSONStair stair, int tabToFocusOn = 0)
        {
            this.prevTabPage = this.tabPageStair;
            this.prevSelectedNode = this.treeViewSites.SelectedNode;

            tabStair_textBoxName.Text = stair.name;
            tabStair_textBoxDescription.Text = stair.description;

            tabControl.TabPages.Clear();

            if (mIsAddingNewNode)
            {
                // The load-apartments-from-file button is hidden while adding and, when editing,
                // enabled only if the stair has a connected device.
                this.tabPageStair_buttonLoadAptFromFile.Visible = false;
                tabPageStair.Text = T.getText("STR_NEW_STAIR");
                textBoxPath.Text += " > " + T.getText("STR_NEW_STAIR");
                if (tabControl.TabPages.Contains(tabPageSite)) tabControl.TabPages.Remove(tabPageSite);
                if (tabControl.TabPages.Contains(tabPageWrapper)) tabControl.TabPages.Remove(tabPageWrapper);
                if (tabControl.TabPages.Contains(tabPageIpvLicenses)) tabControl.TabPages.Remove(tabPageIpvLicenses);
                if (tabControl.TabPages.Contains(tabPageDevices)) tabControl.TabPages.Remove(tabPageDevices);                
            }
            else
            {
                this.textBoxPath.Text = treeViewSites.SelectedNode.FullPath.Replace("\\", " > ");
                this.tabPageStair.Text = stair.name;
                this.tabPageStair_buttonLoadAptFromFile.Visible = true;
            }

            tabControl.TabPages.Add(tabPageStair);
            if (!mIsAddingNewNode)
            {
                tabPageStair_buttonLoadAptFromFile.Enabled = stair.hasDeviceConnected();

                // showDevicesTab adds the devices page after the stair page and sets print and
                // delete itself; the lines below run afterwards, so the stair's print and delete
                // settings are the ones that stay.
                showDevicesTab(stair.getDevices());


                if (tabToFocusOn == 1)
                    tabControl.SelectTab(tabPageDevices);
                else
                    tabControl.SelectTab(tabPageStair);
            }

            bool deletingSelectedChannels = false;
            // getPrintableChannels lists the selected node's printable channels and, through the
            // ref flag, reports whether selected channels can be deleted, which drives the delete
            // button. Print needs a connected device and at least one channel; a connected stair
            // with zero printable channels shows print disabled.
            int nChannelsToPrint = getPrintableChannels(treeViewSites.SelectedNode, ref deletingSelectedChannels).Count;
            this.printButton.Visible = true;
            this.printButton.Enabled = stair.hasDeviceConnected() && nChannelsToPrint > 0;
            this.deleteButton.Visible = true;
            this.deleteButton.Enabled = deletingSelectedChannels;
            this.addNewButton.Visible = false;

            // Without a connected device the name, description and update controls stay disabled.
            tabStair_textBoxName.Enabled = stair.hasDeviceConnected();
            tabStair_textBoxDescription.Enabled = stair.hasDeviceConnected();


            tabPageStair_ButtonsUpdate.Visible = !mIsAddingNewNode;
            tabPageStair_ButtonsUpdate.Enabled = stair.hasDeviceConnected();
            tabPageStair_ButtonsSave.Visible = mIsAddingNewNode;
            rearrangeTreeviewButtons();
            applyGuiChangesForEditMode();
            tabStair_textBoxName_TextChanged(null, null);
        }
        /// <summary>
        /// Keeps the stair's save, update and cancel buttons in step with the edit boxes. It casts
        /// the selected node's Tag to JSONStair, so a stair node must be selected. For any other
        /// sender, including the null one from showStairTab, only cancel is recomputed.
        /// </summary>
        private void tabStair_textBoxName_TextChanged(object sender, EventArgs e)
        {
            JSONStair actualStairObj = (JSONStair)treeViewSites.SelectedNode.Tag;
            if (tabStair_textBoxName == sender)
            {
                // An empty name turns the label red and disables both save and update.
                if (tabStair_textBoxName.Text == string.Empty)
                {
                    tabStair_labelName.ForeColor = Color.Red;
                }
                else
                {
                    tabStair_labelName.ForeColor = Color.Black;
                }

                tabPageStair_saveButton.Enabled = tabPageStair_updateButton.Enabled = (tabStair_textBoxName.Text == string.Empty) ? false : true;
            }
            // Cancel is enabled only when the stored name is non-null and either the name text
            // differs or the stored description is non-null and its text differs. With stored name
            // "A", description null and the name box still "A", cancel stays disabled whatever the
            // description box holds.
            tabPageStair_cancelButton.Enabled = (actualStairObj.name != null && (tabStair_textBoxName.Text != actualStairObj.name || (actualStairObj.description != null && tabStair_textBoxDescription.Text != actualStairObj.description)));
        }
        #endregion

        #region ShowDevicesTab





        /// <summary>
        /// Method that show list of devices of a stair
        /// </summary>
        /// <param name="devs">Devices of the stair</param>
        void showDevicesTab(List<JSONDevice> devs)
        {
            // Row 0 of the grid is a header kept across rebuilds; device rows start at 1, each
            // with name, model label, status icon, edit button and, on TWOVOICE, a delete button.
            Bitmap normal;
            PictureBox ioctl_pb = null;
            Button btn = null;
            Control controlToRemove;
            Label l = null;

            int row = 1;

            tabControl.TabPages.Add(tabPageDevices);
            tabPageDevices.Text = T.getText("STR_DEVICES");

            // Outside TWOVOICE the column count drops to 3 and the header cell in column 4 is
            // removed and disposed.
            if (this.BelbedexSystem != BelbedexSystemType.TWOVOICE)
            {
                tabPageDevices_tableLayoutDevices.ColumnCount = 3;
                controlToRemove = tabPageDevices_tableLayoutDevices.GetControlFromPosition(4, 0);
                if (controlToRemove != null)
                {
                    tabPageDevices_tableLayoutDevices.Controls.Remove(controlToRemove);
                    controlToRemove.Dispose();
                }
            }

            // Old rows are cleared from the bottom up to row 1, disposing any control in columns 0
            // to 4 and dropping each row's style; going downward keeps the remaining indices valid
            // as RemoveAt shrinks the collection.
            for (row = tabPageDevices_tableLayoutDevices.RowCount - 1; row > 0; row--)
            {
                for (int col = 0; col < 5; col++)
                {
                    controlToRemove = tabPageDevices_tableLayoutDevices.GetControlFromPosition(col, row);
                    if (controlToRemove != null)
                    {
                        tabPageDevices_tableLayoutDevices.Controls.Remove(controlToRemove);
                        controlToRemove.Dispose();
                    }
                }
                tabPageDevices_tableLayoutDevices.RowStyles.RemoveAt(row);
            }
            row = 1;

            foreach (JSONDevice dev in devs)
            {
                // Each device adds a 56-pixel row, and RowCount is kept equal to the number of row
                // styles.
                tabPageDevices_tableLayoutDevices.RowStyles.Add(new RowStyle(SizeType.Absolute, 56F));
                tabPageDevices_tableLayoutDevices.RowCount = tabPageDevices_tableLayoutDevices.RowStyles.Count;

                l = new Label();
                l.Text = dev.device_name;
                l.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                tabPageDevices_tableLayoutDevices.Controls.Add(l, 0, row);

                l = new Label();
                l.Text = GetDeviceLabel(dev.device_model);
                l.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                tabPageDevices_tableLayoutDevices.Controls.Add(l, 1, row);


                // A device that is active but not configured shows the wrench; every other status,
                // receiving configurations included, shows normal_op.
                switch (dev.getStatus())
                {
                    case JSONDevice.EDeviceStatus.ACTIVE_BUT_NOT_CONFIGURED:
                        normal = Properties.Resources.wrench;
                        break;
                    case JSONDevice.EDeviceStatus.ONLINE:
                        normal = Properties.Resources.normal_op;
                        break;
                    case JSONDevice.EDeviceStatus.RECEIVING_CONFIGURATIONS:
                    default:
                        normal = Properties.Resources.normal_op;
                        break;
                }

                ioctl_pb = new PictureBox();
                ioctl_pb.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                ioctl_pb.Dock = DockStyle.Fill;
                ioctl_pb.SizeMode = PictureBoxSizeMode.Zoom;
                ioctl_pb.Size = new Size(32, 32);
                ioctl_pb.Image = normal;
                tabPageDevices_tableLayoutDevices.Controls.Add(ioctl_pb, 2, row);


                btn = new Button();
                btn.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                btn.Dock = DockStyle.Fill;
                btn.Size = new Size(32, 32);
                btn.BackgroundImage = Properties.Resources.edit;
                btn.BackgroundImageLayout = ImageLayout.Zoom;
                btn.FlatStyle = FlatStyle.Flat;
                btn.FlatAppearance.BorderSize = 0;
                btn.FlatAppearance.MouseOverBackColor = btn.FlatAppearance.MouseDownBackColor = Color.Transparent;
                // The device is stored in Tag so the click handlers know which row's device was
                // chosen.
                btn.Tag = dev;
                btn.Click += btnDeviceEdit_Click;
                btn.MouseEnter += btnDeviceEdit_MouseEnter;
                btn.MouseLeave += btnDeviceEdit_MouseLeave;
                tabPageDevices_tableLayoutDevices.Controls.Add(btn, 3, row);
                // Edit is enabled on TWOVOICE for any model, on TWOVOICE_XML only for model
                // "1083/83", and on no other system; it is then disabled while configurations are
                // being received or when the device has no channels. A disabled button shows
                // edit_off.
                btn.Enabled = (this.BelbedexSystem == BelbedexSystemType.TWOVOICE || (this.BelbedexSystem == BelbedexSystemType.TWOVOICE_XML && dev.device_model == "1083/83"));
                if (dev.getStatus() == JSONDevice.EDeviceStatus.RECEIVING_CONFIGURATIONS) btn.Enabled = false;
                // Even if the device config is supported, ther may be no config for this device from the cloud.
                if (!dev.hasChannels())
                    btn.Enabled = false;
                if (!btn.Enabled)
                {
                    btn.BackgroundImage = Properties.Resources.edit_off;
                }



                btn = new Button();
                btn.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                btn.Dock = DockStyle.Fill;
                btn.Size = new Size(32, 32);
                // A delete button is built for every device, but it is placed in the grid and
                // enabled only on TWOVOICE.
                btn.BackgroundImage = (BelbedexSystem == BelbedexSystemType.TWOVOICE) ? Properties.Resources.del : Properties.Resources.del_off;
                btn.BackgroundImageLayout = ImageLayout.Zoom;
                btn.FlatStyle = FlatStyle.Flat;
                btn.FlatAppearance.BorderSize = 0;
                btn.FlatAppearance.MouseOverBackColor = btn.FlatAppearance.MouseDownBackColor = Color.Transparent;
                btn.Tag = dev;
                btn.Click += btnDeviceRemove_Click;
                // The button is added to the grid, enabled, only on 2Voice classic sites.
                btn.Enabled = (BelbedexSystem == BelbedexSystemType.TWOVOICE);
                btn.MouseEnter += btnDeviceRemove_MouseEnter;
                btn.MouseLeave += btnDeviceRemove_MouseLeave;
                if (this.BelbedexSystem == BelbedexSystemType.TWOVOICE)
                    tabPageDevices_tableLayoutDevices.Controls.Add(btn, 4, row);


                row++;

                // Set inside the loop, so the heading text is updated only when at least one
                // device exists.
                tabDevices_labelDevices.Text = T.getText("STR_DEVICES_ON_THIS_NODE");
            }

            // A trailing 48-pixel row holding an empty label fills the space below the last
            // device.
            tabPageDevices_tableLayoutDevices.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
            tabPageDevices_tableLayoutDevices.RowCount = tabPageDevices_tableLayoutDevices.RowStyles.Count;

            tabPageDevices_tableLayoutDevices.Controls.Add(new Label());
            tabPageDevices_tableLayoutDevices.PerformLayout();

            // Adding a device is possible only when the stair has none, and the button is shown
            // only on TWOVOICE.
            tabPageDevices_buttonAdd.Enabled = (devs.Count == 0);
            tabPageDevices_buttonAdd.Visible = BelbedexSystem == BelbedexSystemType.TWOVOICE;
            printButton.Visible = true;
            deleteButton.Visible = deleteButton.Enabled = true;
            addNewButton.Visible = false;

            rearrangeTreeviewButtons();
            applyGuiChangesForEditMode();
        }

        /// <summary>
        /// Hover swaps to the highlighted image and leaving restores the normal one; these four
        /// handlers are attached to the buttons built in showDevicesTab.
        /// </summary>
        private void btnDeviceRemove_MouseEnter(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = Properties.Resources.del_on;
        }

        private void btnDeviceRemove_MouseLeave(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = Properties.Resources.del;
        }

        private void btnDeviceEdit_MouseEnter(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = Properties.Resources.edit_on;
        }

        private void btnDeviceEdit_MouseLeave(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = Properties.Resources.edit;
        }

        /// <summary>
        /// Shows one device as the only tab. It sets mIsEditingDevice, which
        /// applyGuiChangesForEditMode reads to collapse the tree column, and stores the device in
        /// the page's Tag.
        /// </summary>
        private void showDeviceTab(JSONStair stair, JSONDevice dev)
        {
            mIsEditingDevice = true;
            #region set controls' values

            this.tabDevice_textBoxDeviceId.Text = dev.device_uid;
            this.tabDevice_textBoxDeviceName.Text = dev.device_name;
            this.tabDevice_textBoxDeviceDescr.Text = dev.device_description;
            // The status enum value is used directly as an index, so the combo's items must be in
            // the same order as EDeviceStatus.
            this.tabDevice_comboBoxDeviceStatus.SelectedIndex = (int)dev.getStatus();

            this.tabPageDevice.Tag = dev;

            // In add mode only the UID entry is shown and the status combo is disabled; the path
            // and title use " \ " as separator here.
            if (mIsAddingNewNode)
            {
                this.tabPageDevice.Text = stair.name + " \\ " + T.getText("STR_NEW_DEVICE");
                textBoxPath.Text += " \\ " + T.getText("STR_NEW_DEVICE");

                tabDevice_comboBoxDeviceStatus.Enabled = false;
                tabDevice_textBoxDeviceId.Enabled = true;
                tabDevice_textBoxDeviceDescr.Visible = false;
                tabDevice_textBoxDeviceName.Visible = false;
                tabDevice_comboBoxDeviceStatus.Visible = false;
                tabPageDevice_labelName.Visible = tabPageDevice_labelDescr.Visible = false;
                tabPageDevice_labelStatus.Visible = false;
            }
            else
            {
                this.tabPageDevice.Text = stair.name + " \\ " + dev.device_name;
                this.textBoxPath.Text += " \\ " + dev.device_name;

                tabDevice_comboBoxDeviceStatus.Enabled = true;
                tabDevice_textBoxDeviceId.Enabled = false;
                tabDevice_textBoxDeviceDescr.Visible = true;
                tabDevice_textBoxDeviceName.Visible = true;
                tabDevice_comboBoxDeviceStatus.Visible = true;
                tabPageDevice_labelName.Visible = tabPageDevice_labelDescr.Visible = tabPageDevice_labelStatus.Visible = true;
                tabDevice_textBoxDeviceDescr.Enabled = true;
                // The device name is editable only on TWOVOICE.
                tabDevice_textBoxDeviceName.Enabled = (BelbedexSystem == BelbedexSystemType.TWOVOICE);
            }

            tabControl.TabPages.Clear();

            tabControl.TabPages.Add(tabPageDevice);
            tabControl.SelectTab(tabPageDevice);

            // These run after the branch and decide the final state: the ID box and type combo are
            // editable only when adding. The type combo is reset to its first item, so it must
            // hold at least one.
            this.tabDevice_textBoxDeviceId.Enabled = mIsAddingNewNode;
            this.tabDevice_comboBoxDeviceType.Enabled = mIsAddingNewNode;
            this.tabDevice_comboBoxDeviceType.SelectedIndex = 0;
            // Delete is offered only when editing an existing device on TWOVOICE.
            this.tabPageDevice_buttonDelete.Visible = !mIsAddingNewNode && BelbedexSystem == BelbedexSystemType.TWOVOICE;

            this.printButton.Visible = true;
            this.deleteButton.Visible = true;
            this.addNewButton.Visible = false;
            rearrangeTreeviewButtons();
            applyGuiChangesForEditMode();

            tabDevice_textBoxDeviceId_TextChanged(null, null);
            #endregion
        }
        /// <summary>
        /// When adding, the UID is required; when editing, the name is. An empty required field
        /// turns its label red and disables save. showDeviceTab calls this with null arguments to
        /// set the initial state.
        /// </summary>
        private void tabDevice_textBoxDeviceId_TextChanged(object sender, EventArgs e)
        {
            if (mIsAddingNewNode)
            {
                tabDevice_labelUID.ForeColor = (tabDevice_textBoxDeviceId.Text == string.Empty) ? Color.Red : Color.Black;
                tabPageDevice_buttonSave.Enabled = (tabDevice_textBoxDeviceId.Text != string.Empty);
            }
            else
            {
                if (tabDevice_textBoxDeviceName.Text == string.Empty)
                {
                    tabPageDevice_labelName.ForeColor = Color.Red;
                    tabPageDevice_buttonSave.Enabled = false;
                }
                else
                {
                    tabPageDevice_labelName.ForeColor = Color.Black;
                    tabPageDevice_buttonSave.Enabled = true;
                }
            }
        }
        #endregion




        /// <summary>
        /// Apply GUI changes when the user is adding a node by doing SITE \ STAIR \ APARTMENT
        /// </summary>
        void applyGuiChangesForEditMode()
        {
            // Adding a node or editing a device collapses the tree column to 0 and gives the
            // content 100, disabling reload; otherwise the split is 40/60. The tree is disabled
            // and hidden only when adding, so editing a device collapses its column but leaves it
            // enabled.
            if (mIsAddingNewNode || mIsEditingDevice)
            {
                tableLayoutPanelMain.ColumnStyles[0].Width = 0;
                tableLayoutPanelMain.ColumnStyles[1].Width = 100;
                reloadButton.Enabled = false;
            }
            else
            {
                tableLayoutPanelMain.ColumnStyles[0].Width = 40;
                tableLayoutPanelMain.ColumnStyles[1].Width = 60;
                reloadButton.Enabled = true;
            }
            treeViewSites.Enabled = !mIsAddingNewNode;
            tableLayoutPanel_treeView.Visible = !mIsAddingNewNode;
            // the buttons were laid out while the panel may have been hidden (adding): lay them out again
            rearrangeTreeviewButtons();
        }

        /// <summary>
        /// Shows the no-connection error and closes the form with an Abort result.
        /// </summary>
        /// <param name="ex">The exception received</param>
        private void manageUnrecoverableHttpError(Exception ex)
        {
            FFMessageBox.Show(this, T.getText("STR_NO_INTERNET_TEXT"), T.getText("STR_USER_LOGIN"), MessageBoxButtons.OK, MessageBoxIcon.Error);

            // DialogResult is set to Abort before Close, so the code that opened this form with
            // ShowDialog receives Abort.
            this.DialogResult = DialogResult.Abort;
            this.Close();
        }





        /// <summary>
        /// Rebuilds a stair node's apartment children. The showNonEmptyApartmentsOnly setting,
        /// false by default, limits the list to named channels.
        /// </summary>
        private void loadApartmentsIntoStair(TreeNode stairNode)
        {
            JSONStair actualStairObj = (JSONStair)stairNode.Tag;
            TreeNode tn = null;
            JSONDevice dev = null;
            List<JSONDevice> devs = null;
            bool nonEmptyApartmentsOnly = SharedGlobal.SettingsManager.GetAppSetting<bool>("showNonEmptyApartmentsOnly", false);

            if (stairNode.Nodes != null)
                stairNode.Nodes.Clear();//COM #5043
            stairNode.Text = actualStairObj.name;

            if (actualStairObj.hasDeviceConnected())
            {
                if ((devs = actualStairObj.getDevices()) != null && 0 < devs.Count)
                {
                    // Only the first device's channels are used.
                    dev = devs[0];
                    if (dev.hasChannels())
                    {
                        // Removes from the device's own list every channel numbered outside 0 to
                        // 126; ToList copies the matches first so removal does not change the
                        // sequence being enumerated. Channels 0, 5, 127 and -1 leave 0 and 5.
                        foreach (var c in (from c in dev.channels where c.channel_number < 0 || c.channel_number > 126 select c).ToList())
                            dev.channels.Remove(c);

                        // Load Apartments according to the setting.
                        var listToUse = nonEmptyApartmentsOnly ? dev.channels.Where(apt => !string.IsNullOrEmpty(apt.channel_name)).ToList() : dev.channels;

                        foreach (JSONChannel chan in listToUse)
                        {
                            // An unnamed channel is labelled by its number padded to three digits,
                            // so channel 7 becomes "Apt-007".
                            tn = new TreeNode(string.IsNullOrEmpty(chan.channel_name) ? string.Format("Apt-{0:D3}", chan.channel_number) : chan.channel_name);
                            tn.Tag = chan;
                            tn.ImageIndex = 5;
                            tn.SelectedImageIndex = 11;
                            stairNode.Nodes.Add(tn);
                        }
                    }
                }
                else
                {//COM#10896
                    // A stair marked as connected whose device list is null or empty gets its
                    // device_ids cleared.
                    actualStairObj.device_ids.Clear();
                }
            }
            else if (!nonEmptyApartmentsOnly)
            {
                // If the stair has NO devices or if the stair has no config (device deleted)
                for (int m = 0; m < 127; m++)
                {
                    // Builds 127 placeholder channels numbered 0 to 126, "Apt-000" to "Apt-126",
                    // with image 3 and selected image 7 instead of 5 and 11. With the setting on
                    // and no device, the stair gets no children.
                    JSONChannel newChan = new JSONChannel(m, string.Format("Apt-{0:D3}", m), "", "0", "0");

                    tn = new TreeNode(newChan.channel_name);
                    tn.Tag = newChan;
                    tn.ImageIndex = 3;
                    tn.SelectedImageIndex = 7;
                    stairNode.Nodes.Add(tn);
                }
            }

            // Passes whether the stair has a connected device to treeViewSites_EnableApartment.
            this.treeViewSites_EnableApartment(stairNode, actualStairObj.hasDeviceConnected());
        }
    }
}
