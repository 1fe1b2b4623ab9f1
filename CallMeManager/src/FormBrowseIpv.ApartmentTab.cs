/*
 * Drives the apartment (channel) page of the browse form: showApartmentTab fills the page's
 * fields, labels and buttons from a JSONChannel and the tree's selected node, then setupUsersGrid
 * rebuilds a four-column grid of the channel's sharing users. The grid's check boxes and delete
 * buttons change pending fields on each JSONUser (ToBeEnabled, ToBeOwner, TobeDeleted) and the
 * grid itself, not the cloud. hasAptDataChanged compares those pending fields and the name and
 * description boxes with the stored values, and saveUserStatusWorker sends the pending user
 * changes to the cloud in a fixed order. selectedChannel, set by showApartmentTab, is the shared
 * state every grid handler reads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using FendaTia.JSONElements;
using System.IO;
using System.Threading.Tasks;
using System.Drawing.Printing;
using FendaTia.XMLElements;
using FendaTia.BelbedexHttp;
using BelbedexCustomControlsLib;
using USharpShared;
using FendaTia.Licenses;

namespace CallMeManager
{
    public partial class FormBrowseIpv : BelbedexCustomControlsLib.LocalizableForm
    {
        /// <summary>
        /// Shows the ipv channel view page.
        /// </summary>
        /// <param name="ipvChannel">The ipv channel.</param>
        private void showIpvChannelTab(XmlChannel ipvChannel)
        {
            // A null channel, or one whose conversion yields null, leaves the current tab and its
            // selected channel as they are.
            var channel = (JSONChannel)ipvChannel?.toJSONElement();

            if (channel != null)
                this.showApartmentTab(channel, false);
        }

        private void showApartmentTab(JSONChannel apt, bool showDescription = true)
        {
            // The handlers below read selectedChannel, and prevTabPage and prevSelectedNode keep
            // the page and tree node shown now; the tree must have a selected node, since its Text
            // is read outside the try.
            this.selectedChannel = apt;
            this.prevTabPage = this.tabPageApt;
            this.prevSelectedNode = this.treeViewSites.SelectedNode;
            this.tabPageApt.Text = this.treeViewSites.SelectedNode.Text;

            try
            {
                // The number comes from the selected node's tag: a JSONChannel gives its
                // channel_number, any other tag is cast to XmlIpvElement and its parent's "code"
                // attribute is used.
                string channelNumber = "";

                if (treeViewSites.SelectedNode.Tag is JSONChannel)
                    channelNumber = ((JSONChannel)treeViewSites.SelectedNode.Tag).channel_number.ToString();
                else
                    channelNumber = ((XmlIpvElement)treeViewSites.SelectedNode.Tag).ParentNode.Attributes["code"].Value;


                this.tabApartment_labelNumber.Text = channelNumber;
            }
            catch (Exception)
            {
                // Any failure above (a tag of another type, a missing parent or "code" attribute)
                // falls back to the number of the channel passed in.
                this.tabApartment_labelNumber.Text = apt.channel_number.ToString();
            }
            this.tabApartment_textBoxDescription.Text = apt.channel_description;
            this.tabApartment_textBoxDescription.Visible = showDescription;
            this.tabPageApt_labelDescr.Visible = showDescription;
            this.tabApartment_textBoxName.Text = apt.channel_name;
            this.tabApartment_textBoxDescription.Enabled = true;
            // On TWOVOICE systems the name is always editable; elsewhere only when the custom data
            // manager exists and reports that the site supports customizations.
            if (BelbedexSystem == BelbedexSystemType.TWOVOICE)
                this.tabApartment_textBoxName.Enabled = true;
            else
                this.tabApartment_textBoxName.Enabled = CMMCustomDataManager.getInstance() != null && CMMCustomDataManager.getInstance().SiteSupportsCustomizations;

            // Statuses are reset and the list sorted before the grid is built, so row order, and
            // the row index kept in each control's Tag, follow the sorted order.
            if (apt.users != null)
            {
                foreach (JSONUser user in apt.users)
                    user.resetUserStatus();
                apt.users.Sort(JSONUser.UserSorter);
            }

            // The apartment page is left as the only page of the tab control.
            this.tabControl.TabPages.Clear();
            this.tabControl.TabPages.Add(this.tabPageApt);
            this.tabControl.SelectTab(this.tabPageApt);

            // Set the users panel, once the page is shown: a panel whose window is made before its
            // page's stays out of the page under Mono.
            this.setupUsersGrid(apt);

            // Check if device is connected.
            if (this.treeViewSites.SelectedNode.Parent.Tag is JSONStair)
            {
                // A channel under a stair is editable only while that stair has a device
                // connected; channels under any other parent are always enabled.
                JSONStair st = (JSONStair)this.treeViewSites.SelectedNode.Parent.Tag;
                this.tabPageApt.Enabled = st.hasDeviceConnected();
            } else
                this.tabPageApt.Enabled = true;


            this.tabPagetApt_Buttons.Visible = true;
            this.tabPageApt_updateButton.Visible = false;
            this.deleteButton.Visible = false;
            this.addNewButton.Visible = false;
            // Printing is offered for non-avatar apartments, for avatar ones with a license bound
            // (checked with true), and for hybrid ones.
            this.printButton.Visible = this.printButton.Enabled = (apt.is_avatar == "0" || LicenseManager.Instance().isLicenseBoundToApartment(apt, true) || apt.channel_hybrid == "1");
            this.btnLicenses.Enabled = this.btnLicenses.Visible = (apt.is_avatar == "1" && App.isAvatarEnabled());
            // License info and unassign share one condition: avatar support on, an avatar
            // apartment, and a license bound when checked with false.
            this.buttonLicenseInfo.Visible = App.isAvatarEnabled() && apt.is_avatar == "1" && LicenseManager.Instance().isLicenseBoundToApartment(apt, false);
            this.btnUnAssignLicense.Visible = this.buttonLicenseInfo.Visible;

            // The number label reads as an apartment number on IPERCOM systems and as a 2Voice
            // number otherwise.
            this.tabPageApt_labelNumber.Text = this.BelbedexSystem == BelbedexSystemType.IPERCOM ? T.getText("STR_APARTMENT") + "# :" : T.getText("STR_2VOICE_NUMBER") + ":";
            // Channels of type 2 show no number at all, so both the caption and the value label
            // are hidden.
            if (apt.channel_type == 2)
            {
                this.tabPageApt_labelNumber.Visible = false;
                this.tabApartment_labelNumber.Visible = false;
            }

            // Button layout and edit-mode changes run last, after all visibilities above are set.
            this.rearrangeTreeviewButtons();
            this.applyGuiChangesForEditMode();
        }


        /// <summary>
        /// Setups the users grid.
        /// </summary>
        /// <param name="apt">The apt.</param>
        private void setupUsersGrid(JSONChannel apt)
        {
            // Only users not marked TobeDeleted get a row; the handlers filter the same way, so a
            // control's Tag index points into this same list.
            var users = new List<JSONUser>();
            // get enabled users
            if (apt.users != null && 0 < apt.users.Count)
                users = apt.users.Where(u => !u.TobeDeleted).ToList();
            else
                users = new List<JSONUser>();

            if (users.Count == 0)
            {
                // The caption text tells whether any users are associated; with none, only the
                // header row is built below.
                this.tabPageApt_LabelAssociatedUsers.Text = T.getText("STR_USERS_NO_ASSOCIATION");
                this.tableLayoutPanelUsers.Visible = false;
            }
            else
            {
                this.tabPageApt_LabelAssociatedUsers.Text = T.getText("STR_USERS_ASSOCIATED");
                this.tableLayoutPanelUsers.Visible = true;
            }


            // Avatar apartments show license text: without a bound license, hybrid ones still list
            // their users while other ones hide the list and its caption.
            if (apt.is_avatar == "1")
            {
                if (!LicenseManager.Instance().isLicenseBoundToApartment(apt, false))
                {
                    if (apt.channel_hybrid == "1")
                    {
                        this.tabPageApt_LabelLicensesInfo.Text = T.getText("STR_USERS_HYBRID_APARTMENT");
                        this.tabPageApt_LabelAssociatedUsers.Visible = true;
                        this.tableLayoutPanelUsers.Visible = true;
                    }
                    else
                    {
                        this.tabPageApt_LabelLicensesInfo.Text = T.getText("STR_USERS_NO_LICENSE");
                        this.tabPageApt_LabelAssociatedUsers.Visible = false;
                        this.tableLayoutPanelUsers.Visible = false;
                    }
                    this.tabPageApt_LabelLicensesInfo.Visible = true;

                    // Either way the availability label is shown, with text saying whether a free
                    // license is left.
                    if (LicenseManager.Instance().isAnyFreeLicenseAvailable())
                    {
                        this.tabPageApt_LabelLicensesAvailable.Text = T.getText("STR_LICENSES_AVAILABLE");
                        this.tabPageApt_LabelLicensesAvailable.Visible = true;
                    }
                    else
                    {
                        this.tabPageApt_LabelLicensesAvailable.Text = T.getText("STR_NO_LICENSE_AVAILABLE");
                        this.tabPageApt_LabelLicensesAvailable.Visible = true;
                    }
                }
                else
                {
                    // With a bound license, its number is put into the info text, after the hybrid
                    // note for hybrid apartments, and kept in the label's Tag as well.
                    string licenNumber = LicenseManager.Instance().getLicenseNo(apt);
                    string[] propts = { licenNumber };
                    if (apt.channel_hybrid == "1") {
                        this.tabPageApt_LabelLicensesInfo.Text = T.getText("STR_USERS_HYBRID_APARTMENT") + "\n" + T.getText("STR_USING_LICENSE_NO", propts);
                    } else
                        this.tabPageApt_LabelLicensesInfo.Text = T.getText("STR_USING_LICENSE_NO", propts);
                    this.tabPageApt_LabelLicensesInfo.Tag = licenNumber;
                    this.tabPageApt_LabelLicensesInfo.Visible = App.isAvatarEnabled();
                    this.tabPageApt_LabelLicensesAvailable.Visible = false;
                    this.tabPageApt_LabelAssociatedUsers.Visible = true;
                }

            }
            else
            {
                // Non-avatar apartments show no license labels.
                this.tabPageApt_LabelLicensesInfo.Visible = false;
                this.tabPageApt_LabelLicensesAvailable.Visible = false;
            }

            // The panel is hidden before the rebuild and shown again by ResumeUpdate; the grid and
            // the warning of any earlier call are found by name, removed and disposed so their
            // window handles are freed.
            this.panelApartment.Visible = false;
            foreach (Control ctrl in this.panelApartment.Controls.Find("tableLayoutPanelUsers", true))
            {
                this.panelApartment.Controls.Remove(ctrl);
                ctrl.Dispose();
            }

            foreach (Control ctrl in this.panelApartment.Controls.Find("labelWarning", true))
            {
                this.panelApartment.Controls.Remove(ctrl);
                ctrl.Dispose();
            }

            // Redraw of the panel stays suspended from here until ResumeUpdate runs
            // EndControlUpdate on the UI thread.
            BeginControlUpdate(this.panelApartment);
            int cellWidth = this.panelApartment.Width - 20;
            int panelHeight = this.panelApartment.Height - 250;

            // A new grid replaces this.tableLayoutPanelUsers on each call, so the handlers always
            // search the grid of the latest rebuild.
            this.tableLayoutPanelUsers = new TableLayoutPanel
            {
                AutoSize = true,
                Dock = DockStyle.Fill,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,

                CellBorderStyle = TableLayoutPanelCellBorderStyle.Outset,
                ColumnCount = 4,
                Location = new System.Drawing.Point(4, 232),
                Margin = new Padding(2, 3, 2, 3),
                Name = "tableLayoutPanelUsers",
                Size = new System.Drawing.Size(cellWidth, panelHeight),
                TabIndex = 16,
                RowCount = 1,
                AutoScroll = true,
            };

            // The user column takes 64 percent of the width and the three check or button columns
            // 12 percent each.
            this.tableLayoutPanelUsers.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 64F));
            this.tableLayoutPanelUsers.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12F));
            this.tableLayoutPanelUsers.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12F));
            this.tableLayoutPanelUsers.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12F));
            // Row 0 is a 23 px header of four cyan labels, one per column.
            this.tableLayoutPanelUsers.RowStyles.Add(new RowStyle(SizeType.Absolute, 23));
            for (int i = 0; i < 4; i++)
            {
                var label = new Label
                {
                    Anchor = AnchorStyles.Left | AnchorStyles.Right,
                    AutoSize = true,
                    BackColor = Color.LightCyan,
                    Font = new System.Drawing.Font("Dosis", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                };
                if (i == 0)
                {
                    label.Text = T.getText("STR_USER");
                    label.Location = new System.Drawing.Point(4, 8);
                }
                else if (i == 1)
                {
                    label.Location = new System.Drawing.Point(425, 8);
                    label.Text = T.getText("STR_ENABLED");
                }
                else if (i == 2)
                {
                    label.Location = new System.Drawing.Point(505, 8);
                    label.Text = T.getText("STR_MASTER");
                }
                else if (i == 3)
                {
                    label.Location = new System.Drawing.Point(585, 8);
                    label.Text = T.getText("STR_DELETE");
                }

                this.tableLayoutPanelUsers.Controls.Add(label, i, 0);
            }

            JSONUser user = null;

            // Each user adds one 64 px row at index i + 1, below the header; controls are named
            // with the suffix i + 1 and carry i in Tag, and tab indexes step by 4 per row (17, 18,
            // 19, 20 for the first).
            for (int i = 0; i < users.Count; i++)
            {
                user = users.ElementAt(i);
                var label = new Label
                {
                    AutoSize = true,
                    Dock = DockStyle.Fill,
                    Location = new System.Drawing.Point(4, 39),
                    Margin = new Padding(2, 0, 2, 0),
                    Name = "labelUser" + (i + 1),
                    TabIndex = 17 + (i * 4),
                    Text = "User1",
                    TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                    Tag = i
                };
                var cbEnabled = new CheckBox
                {
                    Anchor = AnchorStyles.None,
                    AutoSize = true,
                    CheckAlign = ContentAlignment.MiddleCenter,
                    Location = new System.Drawing.Point(453, 62),
                    Margin = new Padding(2, 3, 2, 3),
                    Name = "checkBoxUserEnabled" + (i + 1),
                    TabIndex = 18 + (i * 4),
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    UseVisualStyleBackColor = true,
                    Tag = i,
                };
                // The handler is attached before Checked is set below, so it runs during the build
                // too; the row is not in the grid yet then, so its name lookup throws inside the
                // handler's try and nothing changes.
                cbEnabled.CheckedChanged += new System.EventHandler(this.checkBoxUserEnabled_CheckedChanged);
                var cbOwner = new CheckBox
                {
                    Anchor = AnchorStyles.None,
                    AutoSize = true,
                    CheckAlign = ContentAlignment.MiddleCenter,
                    Location = new System.Drawing.Point(533, 63),
                    Margin = new Padding(2, 3, 2, 3),
                    Name = "checkBoxMasterUser" + (i + 1),
                    TabIndex = 19 + (i * 4),
                    TabStop = true,
                    UseVisualStyleBackColor = true,
                    Tag = i,
                };
                // Setting Checked below also runs this handler during the build; when a user is
                // marked owner, the master boxes of the rows already added are cleared, so at most
                // one master box ends up checked.
                cbOwner.CheckedChanged += new System.EventHandler(this.checkBoxMasterUser_CheckedChanged);

                var btnDelete = new Button
                {
                    BackgroundImage = Properties.Resources.del,
                    BackgroundImageLayout = ImageLayout.Zoom,
                    Dock = DockStyle.Fill,
                    FlatAppearance = { BorderSize = 0, MouseDownBackColor = Color.Transparent, MouseOverBackColor = Color.Transparent },
                    FlatStyle = FlatStyle.Flat,
                    Margin = new Padding(2, 3, 2, 3),
                    Name = "buttonDeleteUser" + (i + 1),
                    TabIndex = 20 + (i * 4),
                    UseVisualStyleBackColor = true,
                    Tag = i
                };
                btnDelete.Click += new System.EventHandler(this.buttonDeleteUser_Click);
                btnDelete.MouseEnter += new System.EventHandler(this.buttonDeleteUser_MouseEnter);
                btnDelete.MouseLeave += new System.EventHandler(this.buttonDeleteUser_MouseLeave);

                // With a surname the label reads "surname name" and the email on the next line;
                // with an empty surname only the email is shown.
                if (user.surname != string.Empty)
                    label.Text = user.surname + " " + user.name + Environment.NewLine;
                label.Text += user.email;
                cbEnabled.Checked = user.ToBeEnabled != 0;
                // The master box can be used only for users pending enabled (ToBeEnabled 1).
                cbOwner.Enabled = 1 == user.ToBeEnabled; ;
                cbOwner.Checked = user.ToBeOwner;

                // RowCount starts at 1 for the header and grows by one per user row.
                this.tableLayoutPanelUsers.RowCount++;
                this.tableLayoutPanelUsers.Controls.Add(label, 0, i + 1);
                this.tableLayoutPanelUsers.Controls.Add(cbEnabled, 1, i + 1);
                this.tableLayoutPanelUsers.Controls.Add(cbOwner, 2, i + 1);
                this.tableLayoutPanelUsers.Controls.Add(btnDelete, 3, i + 1);

                this.tableLayoutPanelUsers.RowStyles.Add(new RowStyle(SizeType.Absolute, 64));
            }
            // The grid shows only when there is at least one user row; it is added to the panel
            // after all rows are filled.
            this.tableLayoutPanelUsers.Visible = users.Count > 0;
            this.panelApartment.Controls.Add(this.tableLayoutPanelUsers);

            int maxUsers = 10;
            var helper = LicenseManager.Instance();

            if (helper != null && helper.getLicenseInfo(apt) != null)
                maxUsers = 10;

            // When the row count reaches 10, a red warning is put 10 px under the grid.
            if (users.Count == maxUsers)
            {
                var labelWarning = new Label
                {
                    AutoSize = true,
                    Location = new System.Drawing.Point(tableLayoutPanelUsers.Location.X, tableLayoutPanelUsers.Location.Y + tableLayoutPanelUsers.Height + 10),
                    Anchor = AnchorStyles.Top | AnchorStyles.Left,
                    Margin = new Padding(2, 0, 2, 0),
                    Name = "labelWarning",
                    ForeColor = Color.Red,
                    Text = T.getText("STR_WARNING_MAX_SHARING_COUNT_REACHED"),
                    TextAlign = ContentAlignment.MiddleLeft
                };
                this.panelApartment.Controls.Add(labelWarning);
            }
            // The count is copied into a local so the background task gets a fixed value.
            int param = users.Count;
            Task.Run(() => ResumeUpdate(param));
        }
        /// <summary>
        /// Waits 50 ms per user row on the task's thread (4 users give 200 ms, none gives no wait),
        /// then posts to the UI thread the end of the redraw suspension, showing the panel and an
        /// immediate repaint.
        /// </summary>
        private void ResumeUpdate(int users)
        {
            if (0 < users)
                System.Threading.Thread.Sleep(50 * users);
            this.BeginInvoke(new MethodInvoker(() =>
            {
                EndControlUpdate(this.panelApartment);
                this.panelApartment.Visible = true;
                this.panelApartment.Invalidate();
                this.panelApartment.Update();
            }));
        }

        /// <summary>
        /// Sends WM_SETREDRAW with wParam 0 straight to the window's default procedure, so the
        /// control stops repainting while children are added; creating the handle here is why it
        /// has to run after the page is shown.
        /// </summary>
        public static void BeginControlUpdate(Control control)
        {
            Message msgSuspendUpdate = Message.Create(control.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);

            NativeWindow window = NativeWindow.FromHandle(control.Handle);
            window.DefWndProc(ref msgSuspendUpdate);
        }



        /// <summary>
        /// Sends WM_SETREDRAW with wParam 1 to turn repainting back on, then invalidates and
        /// refreshes so the changes made while suspended are drawn.
        /// </summary>
        public static void EndControlUpdate(Control control)
        {
            // Create a C "true" boolean as an IntPtr
            IntPtr wparam = new IntPtr(1);
            Message msgSuspendUpdate = Message.Create(control.Handle, WM_SETREDRAW, wparam,
              IntPtr.Zero);

            NativeWindow window = NativeWindow.FromHandle(control.Handle);
            window.DefWndProc(ref msgSuspendUpdate);

            control.Invalidate();
            control.Refresh();
        }



        /// <summary>
        /// Determines whether [has APT data changed] [the specified apt].
        /// </summary>
        /// <param name="apt">The apt.</param>
        /// <returns><c>true</c> if [has APT data changed] [the specified apt]; otherwise, <c>false</c>.</returns>
        public bool hasAptDataChanged(JSONChannel apt)
        {
            // Results are OR-ed, so one changed user or field is enough to return true.
            bool hasDataChanged = false;

            // A user counts as changed when its owner flag differs from ToBeOwner, it is marked
            // TobeDeleted, or ToBeEnabled differs from enabled.
            if (apt.users != null)
                foreach (JSONUser user in apt.users)
                    hasDataChanged |= (user.Owner != user.ToBeOwner) || user.TobeDeleted || (!user.ToBeEnabled.Equals(user.enabled));

            // A null name or description counts as empty text, so a null stored value with an
            // empty box is no change.
            string currChannelName = apt.channel_name == null ? "" : apt.channel_name;
            string currChannelDescr = apt.channel_description == null ? "" : apt.channel_description;
            hasDataChanged |= currChannelName != this.tabApartment_textBoxName.Text ||
                currChannelDescr != this.tabApartment_textBoxDescription.Text;

            return hasDataChanged;
        }

        /// <summary>
        /// Sends the pending user changes in order: deletions, enable or suspend, master removals,
        /// then new masters, and last reloads the sharing users; the first failure hides the wait
        /// window, shows an error naming the user and returns that failed response, so later steps
        /// are skipped and earlier cloud changes stay.
        /// </summary>
        private async Task<JSONServerResponse> saveUserStatusWorker(JSONChannel channel, JSONDevice device)
        {
            // Starts as OK, so a channel with no users list returns OK without any cloud call.
            JSONServerResponse result = new JSONServerResponse();
            result.setResultCode(EResultCodes.OK);

            //set Enabled, Disable and Owner.
            if (channel.users != null)
            {

                // ToList copies the marked users, so removing them from channel.users inside the
                // loop does not disturb the enumeration.
                foreach (var aptUser in channel.users.Where(u => u.TobeDeleted).ToList())
                {
                    // An owner's master role is removed before its sharing; if that fails,
                    // RemoveSharing is skipped and the failure is reported below.
                    if (aptUser.Owner)
                        result = await BelbedexCloudUser.RemoveMasterUser(channel, aptUser);
                    if ((result != null) && result.isSuccess())
                        result = await BelbedexCloudUser.RemoveSharing(channel, aptUser);

                    // Only users removed in the cloud leave channel.users; a user that is not an
                    // owner is checked against the last result, OK or a success.
                    if (result.isSuccess())
                        channel.users.Remove(aptUser);
                    else
                    {
                        // BeginInvoke posts hiding the wait window and the message box to the
                        // form's thread.
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            WaitWindow.Instance.Hide();
                            FFMessageBox.Show(this, T.getText("STR_ERROR_UPDATING_USER") + " " + aptUser.name, T.getText("STR_ERROR"),
                                MessageBoxButtons.OK, MessageBoxIcon.Error, null);
                        }));
                        return result;
                    }
                }

                // Users still shown in the grid; each one whose enabled state differs from
                // ToBeEnabled is restored (1) or suspended (otherwise).
                var usersInView = channel.users.Where(user => !user.TobeDeleted).ToList();
                if (result.isSuccess())
                    foreach (JSONUser aptUser in usersInView)
                    {
                        if (aptUser.enabled != aptUser.ToBeEnabled)
                        {
                            if (aptUser.ToBeEnabled == 1)
                                result = await BelbedexCloudUser.RestoreSharing(channel, aptUser);
                            else
                                result = await BelbedexCloudUser.SuspendSharing(channel, aptUser);
                            if (!result.isSuccess())
                            {
                                this.BeginInvoke(new MethodInvoker(() =>
                                {
                                    WaitWindow.Instance.Hide();
                                    FFMessageBox.Show(this, T.getText("STR_ERROR_UPDATING_USER") + " " + aptUser.name, T.getText("STR_ERROR"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error, null);
                                }));
                                return result;
                            }
                        }
                    }

                // Users losing their master role are handled before new masters are set below.
                foreach (JSONUser aptUser in usersInView.Where(u => u.Owner && !u.ToBeOwner))
                {
                    if (result.isSuccess())
                    {
                        result = await BelbedexCloudUser.RemoveMasterUser(channel, aptUser);
                        if (!result.isSuccess())
                        {
                            this.BeginInvoke(new MethodInvoker(() =>
                            {
                                WaitWindow.Instance.Hide();
                                FFMessageBox.Show(this, T.getText("STR_ERROR_UPDATING_USER") + " " + aptUser.name, T.getText("STR_ERROR"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error, null);
                            }));
                            return result;
                        }
                    }
                }

                // SetMasterUser runs only for pending owners that are not owners yet.
                var owners = usersInView.Where(user => user.ToBeOwner).ToList();
                foreach (JSONUser aptUser in owners)
                {
                    if (result.isSuccess() && aptUser.ToBeOwner != aptUser.Owner)
                    {
                        result = await BelbedexCloudUser.SetMasterUser(channel, aptUser);
                        if (!result.isSuccess())
                        {
                            this.BeginInvoke(new MethodInvoker(() =>
                            {
                                WaitWindow.Instance.Hide();
                                FFMessageBox.Show(this, T.getText("STR_ERROR_UPDATING_USER") + " " + aptUser.name, T.getText("STR_ERROR"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error, null);
                            }));
                            return result;
                        }
                    }
                }


                // On success the reloaded sharing list call gives the returned result.
                result = await BelbedexCloudUser.GetSharingUsers(device, channel);
            }


            return result;
        }

        /// <summary>
        /// Finds the sender's row by walking the grid by name with the same i + 1 suffixes
        /// setupUsersGrid gives, and stores the checked state as ToBeEnabled 1 or 0.
        /// </summary>
        private void checkBoxUserEnabled_CheckedChanged(object sender, EventArgs e)
        {
            int enabled = 0;
            var channel = this.selectedChannel;
            var users = channel.users != null ? channel.users.Where(u => !u.TobeDeleted).ToList() : new List<JSONUser>();
            CheckBox cbSender = (CheckBox)sender;
            JSONUser selectedUser = null;
            int selectedIndex = (int)(((CheckBox)sender).Tag);

            try
            {
                for(int i = 0; i < users.Count(); i++)
                {
                    // Find returning no match makes [0] throw; the catch then leaves the model as
                    // it is.
                    var cbxEna = ((CheckBox)tableLayoutPanelUsers.Controls.Find("checkBoxUserEnabled" + (i + 1), false)[0]);
                    var cbxMaster = ((CheckBox)tableLayoutPanelUsers.Controls.Find("checkBoxMasterUser" + (i + 1), false)[0]);
                    if (cbSender == cbxEna &&
                        0 < users.Count())
                    {
                        selectedUser = users[i];
                        enabled = cbxEna.Checked ? 1 : 0;
                        // Enabling a user turns its master box on; disabling turns the box off
                        // without clearing it.
                        cbxMaster.Enabled = cbxEna.Checked;
                        break;
                    }
                }
            }
            catch
            {
                selectedUser = null;
            }

            if (selectedUser != null && (enabled != selectedUser.ToBeEnabled))
                selectedUser.ToBeEnabled = enabled;
        }

        /// <summary>
        /// Uses the Tag index to find the user in the filtered list; a checked box clears every
        /// other row's master box, which runs this handler for them and sets their ToBeOwner to
        /// false.
        /// </summary>
        private void checkBoxMasterUser_CheckedChanged(object sender, EventArgs e)
        {
            var channel = this.selectedChannel;
            var users = channel.users != null ? channel.users.Where(u => !u.TobeDeleted).ToList() : new List<JSONUser>();
            JSONUser selectedUser = null;
            var cbSender = (CheckBox)sender;
            var selectedIndex = (int)(((CheckBox)sender).Tag);

            try
            {
                // An index out of range leaves selectedUser null, and the handler returns with no
                // change.
                selectedUser = users[selectedIndex];
            }
            catch
            {
                selectedUser = null;
            }
            if (selectedUser == null) return;

            if (cbSender.Checked)
            {
                for (int i = 0; i < users.Count; i++)
                    if (i != selectedIndex)
                    {
                        var cbxMaster = (CheckBox)this.tableLayoutPanelUsers.Controls.Find("checkBoxMasterUser" + (i + 1), false).FirstOrDefault();
                        if (cbxMaster != null && cbxMaster.Checked) cbxMaster.Checked = false;
                    }
            }
            selectedUser.ToBeOwner = cbSender.Checked;
        }

        /// <summary>
        /// Marks the user of the row for removal and shows the grid without it; the cloud is
        /// changed on Save (saveUserStatusWorker).
        /// </summary>
        private void buttonDeleteUser_Click(object sender, EventArgs e)
        {
            // The Tag index points into the list of users not marked TobeDeleted, the same filter
            // setupUsersGrid used to build the rows.
            var users = this.selectedChannel.users != null ? this.selectedChannel.users.Where(u => !u.TobeDeleted).ToList() : new List<JSONUser>();
            int selectedIndex = (int)((Button)sender).Tag;
            if (selectedIndex < users.Count)
            {
                users[selectedIndex].TobeDeleted = true;
                // Rebuilding the grid drops the marked user's row and gives the rest new indexes,
                // so the Tags stay in line with the filtered list.
                this.setupUsersGrid(this.selectedChannel);
            }
        }
    }
}
