namespace CallMeManager
{
    partial class FormBrowseIpv
    {
        // The controls below are implied by their handlers (btnChangePwd_Click, btnUnAssignLicense_Click,
        // tabPageDevice_buttonDelete_Click); every other field is declared in FormBrowseIpv.cs.
        private BelbedexCustomControlsLib.StyledButton1 btnChangePwd;
        private BelbedexCustomControlsLib.StyledButton1 btnUnAssignLicense;
        private BelbedexCustomControlsLib.StyledButton1 tabPageDevice_buttonDelete;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageListTreeView = new System.Windows.Forms.ImageList(this.components);
            this.imageListListBoxDevices = new System.Windows.Forms.ImageList(this.components);
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.treeViewSites = new System.Windows.Forms.TreeView();
            this.checkBoxApartmentsWithUsers = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel_treeView = new System.Windows.Forms.TableLayoutPanel();
            this.reloadButton = new BelbedexCustomControlsLib.StyledButton1();
            this.addNewButton = new BelbedexCustomControlsLib.StyledButton1();
            this.deleteButton = new BelbedexCustomControlsLib.StyledButton1();
            this.printButton = new BelbedexCustomControlsLib.StyledButton1();
            this.btnLicenses = new BelbedexCustomControlsLib.StyledButton1();
            this.panel2 = new System.Windows.Forms.Panel();
            this.textBoxPath = new BelbedexCustomControlsLib.StyledTextBox1();
            this.btnInfo = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageWrapper = new System.Windows.Forms.TabPage();
            this.panelAdministrator = new System.Windows.Forms.Panel();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.lblWelcome = new System.Windows.Forms.Label();
            this.btnWrapperUserProfile = new BelbedexCustomControlsLib.StyledButton1();
            this.btnWrapperGdpr = new BelbedexCustomControlsLib.StyledButton1();
            this.btnWrapperWallet = new BelbedexCustomControlsLib.StyledButton1();
            this.btnChangePwd = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageSite = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageSite_labelName = new System.Windows.Forms.Label();
            this.tabSite_textBoxSiteName = new System.Windows.Forms.TextBox();
            this.tabPageSite_labelDescr = new System.Windows.Forms.Label();
            this.tabSite_textBoxSiteDescr = new System.Windows.Forms.TextBox();
            this.tabPageSite_labelSiteId = new System.Windows.Forms.Label();
            this.tabSite_textBoxID = new System.Windows.Forms.TextBox();
            this.tabPageSite_labelTypeLabel = new System.Windows.Forms.Label();
            this.tabPageSite_labelType = new System.Windows.Forms.Label();
            this.tabPageSite_Buttons = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageSite_saveButton = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageSite_cancelButton = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageSite_buttonUpdate = new BelbedexCustomControlsLib.StyledButton1();
            this.btnConvertSiteTo2VExtended = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageStair = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel13 = new System.Windows.Forms.TableLayoutPanel();
            this.tabStair_labelName = new System.Windows.Forms.Label();
            this.tabStair_textBoxName = new System.Windows.Forms.TextBox();
            this.tabStair_labelDescription = new System.Windows.Forms.Label();
            this.tabStair_textBoxDescription = new System.Windows.Forms.TextBox();
            this.tabPageStair_buttonLoadAptFromFile = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageStair_ButtonsSave = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageStair_saveButton = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageStair_cancelSaveButton = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageStair_ButtonsUpdate = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageStair_updateButton = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageStair_cancelButton = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageDevices = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel14 = new System.Windows.Forms.TableLayoutPanel();
            this.tabDevices_labelDevices = new BelbedexCustomControlsLib.StyledLabel1();
            this.tabPageDevices_buttonAdd = new BelbedexCustomControlsLib.StyledButton1();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tabPageDevices_tableLayoutDevices = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageDevices_labelName = new System.Windows.Forms.Label();
            this.tabPageDevices_labelType = new System.Windows.Forms.Label();
            this.tabpagedevices_labelStatus = new System.Windows.Forms.Label();
            this.tabpagedevices_labelEdit = new System.Windows.Forms.Label();
            this.tabpagedevices_labelDelete = new System.Windows.Forms.Label();
            this.tabPageDevice = new System.Windows.Forms.TabPage();
            this.tableLayoutPanelDeviceData = new System.Windows.Forms.TableLayoutPanel();
            this.tabDevice_labelUID = new System.Windows.Forms.Label();
            this.tabDevice_textBoxDeviceId = new System.Windows.Forms.TextBox();
            this.tabPageDevice_labelName = new System.Windows.Forms.Label();
            this.tabDevice_textBoxDeviceName = new System.Windows.Forms.TextBox();
            this.tabPageDevice_labelDescr = new System.Windows.Forms.Label();
            this.tabDevice_textBoxDeviceDescr = new System.Windows.Forms.TextBox();
            this.tabPageDevice_labelType = new System.Windows.Forms.Label();
            this.tabDevice_comboBoxDeviceType = new System.Windows.Forms.ComboBox();
            this.tabPageDevice_labelStatus = new System.Windows.Forms.Label();
            this.tabDevice_comboBoxDeviceStatus = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageDevice_buttonSave = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageDevice_buttonCancel = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageDevice_buttonDelete = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageApt = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageApt_labelNumber = new System.Windows.Forms.Label();
            this.tabApartment_labelNumber = new System.Windows.Forms.Label();
            this.tabPageApt_labelName = new System.Windows.Forms.Label();
            this.tabApartment_textBoxName = new System.Windows.Forms.TextBox();
            this.tabPageApt_labelDescr = new System.Windows.Forms.Label();
            this.tabApartment_textBoxDescription = new System.Windows.Forms.TextBox();
            this.tabPageApt_LabelLicensesInfo = new System.Windows.Forms.Label();
            this.buttonLicenseInfo = new System.Windows.Forms.Button();
            this.tabPageApt_LabelLicensesAvailable = new System.Windows.Forms.Label();
            this.btnUnAssignLicense = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageApt_LabelAssociatedUsers = new System.Windows.Forms.Label();
            this.tabPagetApt_Buttons = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageApt_saveButton = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageApt_cancelButton = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageApt_updateButton = new BelbedexCustomControlsLib.StyledButton1();
            this.buttonAddMasterUser = new BelbedexCustomControlsLib.StyledButton1();
            this.panelApartment = new System.Windows.Forms.Panel();
            this.tableLayoutPanelUsers = new System.Windows.Forms.TableLayoutPanel();
            this.tabApartment_UsersHeadingA = new System.Windows.Forms.Label();
            this.tabApartment_UsersHeadingB = new System.Windows.Forms.Label();
            this.tabApartment_UsersHeadingC = new System.Windows.Forms.Label();
            this.tabApartment_UsersHeadingD = new System.Windows.Forms.Label();
            this.tabPageIpvSite = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageIpvSite_labelName = new System.Windows.Forms.Label();
            this.tabIpvSite_textBoxSiteName = new System.Windows.Forms.TextBox();
            this.tabPageIpvSite_labelDescr = new System.Windows.Forms.Label();
            this.tabIpvSite_textBoxSiteDescr = new System.Windows.Forms.TextBox();
            this.tabPageIpvSite_labelSiteId = new System.Windows.Forms.Label();
            this.tabIpvSite_textBoxID = new System.Windows.Forms.TextBox();
            this.tabIpvSite_labelTypeLabel = new System.Windows.Forms.Label();
            this.tabIpvSite_labelType = new System.Windows.Forms.Label();
            this.tabIpvSite_Buttons = new System.Windows.Forms.TableLayoutPanel();
            this.tabIpvSite_saveButton = new BelbedexCustomControlsLib.StyledButton1();
            this.tabIpvSite_cancelButton = new BelbedexCustomControlsLib.StyledButton1();
            this.tabIpvSite_buttonUpdate = new BelbedexCustomControlsLib.StyledButton1();
            this.tabIpvSite_importButton = new BelbedexCustomControlsLib.StyledButton1();
            this.debugTool = new System.Windows.Forms.PictureBox();
            this.panelSiteTransfer = new System.Windows.Forms.Panel();
            this.labelSiteTransferStatus = new System.Windows.Forms.Label();
            this.tabIpvSite_transferButton = new BelbedexCustomControlsLib.StyledButton1();
            this.tabIpvSite_cancelSiteTransfer = new BelbedexCustomControlsLib.StyledButton1();
            this.tabIpvSite_groupBoxInstallerAuthorization = new System.Windows.Forms.GroupBox();
            this.lblAuthorizedInstaller = new BelbedexCustomControlsLib.StyledLabel1();
            this.lblCurrentInstaller = new System.Windows.Forms.Label();
            this.lblInstallerAccessAllowed = new BelbedexCustomControlsLib.StyledLabel1();
            this.lblInstallerEnabled = new System.Windows.Forms.Label();
            this.lblInstallerTransferStatus = new System.Windows.Forms.Label();
            this.buttonEnableInstallerAccess = new BelbedexCustomControlsLib.StyledButton1();
            this.buttonDisableInstallerAccess = new BelbedexCustomControlsLib.StyledButton1();
            this.buttonReplaceInstaller = new BelbedexCustomControlsLib.StyledButton1();
            this.buttonCancelReplaceInstaller = new BelbedexCustomControlsLib.StyledButton1();
            this.tabPageIpvStair = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.tabIpvStair_labelName = new System.Windows.Forms.Label();
            this.tabIpvStair_textBoxName = new System.Windows.Forms.TextBox();
            this.tabIpvStair_labelDescription = new System.Windows.Forms.Label();
            this.tabIpvStair_textBoxDescription = new System.Windows.Forms.TextBox();
            this.tabIpvStair_labelID = new System.Windows.Forms.Label();
            this.tabIpvStair_textBoxID = new System.Windows.Forms.TextBox();
            this.tabPageIpvBlock = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageBlock_labelName = new System.Windows.Forms.Label();
            this.tabPageBlock_textBoxName = new System.Windows.Forms.TextBox();
            this.tabPageBlock_labelDescr = new System.Windows.Forms.Label();
            this.tabPageBlock_textBoxDescr = new System.Windows.Forms.TextBox();
            this.tabPageBlock_labelId = new System.Windows.Forms.Label();
            this.tabPageBlock_textBoxID = new System.Windows.Forms.TextBox();
            this.tabPageFloor = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageFloor_labelName = new System.Windows.Forms.Label();
            this.tabPageFloor_textBoxName = new System.Windows.Forms.TextBox();
            this.tabPageFloor_labelDescr = new System.Windows.Forms.Label();
            this.tabPageFloor_textBoxDescr = new System.Windows.Forms.TextBox();
            this.tabPageIpvApt = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel12 = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageApartment_labelName = new System.Windows.Forms.Label();
            this.tabPageApartment_textBoxName = new System.Windows.Forms.TextBox();
            this.tabPageApartment_labelDescr = new System.Windows.Forms.Label();
            this.tabPageApartment_textBoxDescr = new System.Windows.Forms.TextBox();
            this.tabPageIpvLicenses = new System.Windows.Forms.TabPage();
            this.panel5 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel17 = new System.Windows.Forms.TableLayoutPanel();
            this.btnBack = new BelbedexCustomControlsLib.StyledButton1();
            this.gbUnlockBundle = new System.Windows.Forms.GroupBox();
            this.lblEnterCode = new BelbedexCustomControlsLib.StyledLabel1();
            this.txtScratchCode = new BelbedexCustomControlsLib.StyledTextBox1();
            this.btnValidateCode = new BelbedexCustomControlsLib.StyledButton1();
            this.btnUnlock = new BelbedexCustomControlsLib.StyledButton1();
            this.dgvLicenses = new System.Windows.Forms.DataGridView();
            this.tableLayoutPanelMain.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel_treeView.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageWrapper.SuspendLayout();
            this.panelAdministrator.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.tabPageSite.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tabPageSite_Buttons.SuspendLayout();
            this.tabPageStair.SuspendLayout();
            this.tableLayoutPanel13.SuspendLayout();
            this.tabPageStair_ButtonsSave.SuspendLayout();
            this.tabPageStair_ButtonsUpdate.SuspendLayout();
            this.tabPageDevices.SuspendLayout();
            this.tableLayoutPanel14.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tabPageDevices_tableLayoutDevices.SuspendLayout();
            this.tabPageDevice.SuspendLayout();
            this.tableLayoutPanelDeviceData.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            this.tabPageApt.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tabPagetApt_Buttons.SuspendLayout();
            this.panelApartment.SuspendLayout();
            this.tabPageIpvSite.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tabIpvSite_Buttons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.debugTool)).BeginInit();
            this.panelSiteTransfer.SuspendLayout();
            this.tabIpvSite_groupBoxInstallerAuthorization.SuspendLayout();
            this.tabPageIpvStair.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tabPageIpvBlock.SuspendLayout();
            this.tableLayoutPanel10.SuspendLayout();
            this.tabPageFloor.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            this.tabPageIpvApt.SuspendLayout();
            this.tableLayoutPanel12.SuspendLayout();
            this.tabPageIpvLicenses.SuspendLayout();
            this.panel5.SuspendLayout();
            this.tableLayoutPanel17.SuspendLayout();
            this.gbUnlockBundle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLicenses)).BeginInit();
            this.SuspendLayout();
            // 
            // imageListTreeView
            // 
            // 51 tree icons (indexes 0-50, see the ImageIndex values the tree builders set); the
            // artwork is not in the repository, so each entry is a blank placeholder.
            this.imageListTreeView.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListTreeView.ImageSize = new System.Drawing.Size(24, 24);
            for (int i = 0; i < 51; i++)
            {
                this.imageListTreeView.Images.Add(new System.Drawing.Bitmap(24, 24));
            }
            // 
            // imageListListBoxDevices
            // 
            this.imageListListBoxDevices.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListListBoxDevices.ImageSize = new System.Drawing.Size(32, 32);
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.ColumnCount = 2;
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanelMain.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanel1";
            this.tableLayoutPanelMain.RowCount = 1;
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelMain.Size = new System.Drawing.Size(1200, 760);
            this.tableLayoutPanelMain.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.treeViewSites);
            this.panel1.Controls.Add(this.checkBoxApartmentsWithUsers);
            this.panel1.Controls.Add(this.tableLayoutPanel_treeView);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(474, 754);
            this.panel1.TabIndex = 0;
            // 
            // treeViewSites
            // 
            this.treeViewSites.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewSites.HideSelection = false;
            this.treeViewSites.ImageIndex = 0;
            this.treeViewSites.ImageList = this.imageListTreeView;
            this.treeViewSites.Location = new System.Drawing.Point(0, 30);
            this.treeViewSites.Name = "treeViewSites";
            this.treeViewSites.SelectedImageIndex = 0;
            this.treeViewSites.Size = new System.Drawing.Size(474, 676);
            this.treeViewSites.TabIndex = 1;
            this.treeViewSites.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeViewSites_AfterCollapse);
            this.treeViewSites.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewSites_AfterSelect);
            // 
            // checkBoxApartmentsWithUsers
            // 
            this.checkBoxApartmentsWithUsers.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkBoxApartmentsWithUsers.Location = new System.Drawing.Point(0, 0);
            this.checkBoxApartmentsWithUsers.Name = "checkBoxApartmentsWithUsers";
            this.checkBoxApartmentsWithUsers.Size = new System.Drawing.Size(474, 30);
            this.checkBoxApartmentsWithUsers.TabIndex = 0;
            this.checkBoxApartmentsWithUsers.CheckedChanged += new System.EventHandler(this.checkBoxApartmentsWithUsers_CheckedChanged);
            // 
            // tableLayoutPanel_treeView
            // 
            // One row, one button per column: rearrangeTreeviewButtons gives each visible button an
            // equal share and collapses the others.
            this.tableLayoutPanel_treeView.ColumnCount = 5;
            this.tableLayoutPanel_treeView.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel_treeView.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel_treeView.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel_treeView.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel_treeView.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel_treeView.Controls.Add(this.reloadButton, 0, 0);
            this.tableLayoutPanel_treeView.Controls.Add(this.addNewButton, 1, 0);
            this.tableLayoutPanel_treeView.Controls.Add(this.deleteButton, 2, 0);
            this.tableLayoutPanel_treeView.Controls.Add(this.printButton, 3, 0);
            this.tableLayoutPanel_treeView.Controls.Add(this.btnLicenses, 4, 0);
            this.tableLayoutPanel_treeView.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel_treeView.Location = new System.Drawing.Point(0, 706);
            this.tableLayoutPanel_treeView.Name = "tableLayoutPanel_treeView";
            this.tableLayoutPanel_treeView.RowCount = 1;
            this.tableLayoutPanel_treeView.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_treeView.Size = new System.Drawing.Size(474, 48);
            this.tableLayoutPanel_treeView.TabIndex = 2;
            // 
            // reloadButton
            // 
            this.reloadButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reloadButton.Name = "reloadButton";
            this.reloadButton.TabIndex = 0;
            this.reloadButton.Click += new System.EventHandler(this.reloadButton_Click);
            // 
            // addNewButton
            // 
            this.addNewButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.addNewButton.Name = "addNewButton";
            this.addNewButton.TabIndex = 1;
            this.addNewButton.Click += new System.EventHandler(this.addNewButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.TabIndex = 2;
            this.deleteButton.Click += new System.EventHandler(this.deleteIpvButton_Click);
            // 
            // printButton
            // 
            this.printButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.printButton.Name = "printButton";
            this.printButton.TabIndex = 3;
            this.printButton.Click += new System.EventHandler(this.printButton_Click);
            // 
            // btnLicenses
            // 
            this.btnLicenses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnLicenses.Name = "btnLicenses";
            this.btnLicenses.TabIndex = 4;
            this.btnLicenses.Click += new System.EventHandler(this.btnLicenses_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.textBoxPath);
            this.panel2.Controls.Add(this.btnInfo);
            this.panel2.Controls.Add(this.tabControl);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(483, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(714, 754);
            this.panel2.TabIndex = 1;
            // 
            // textBoxPath
            // 
            this.textBoxPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPath.Location = new System.Drawing.Point(3, 6);
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.ReadOnly = true;
            this.textBoxPath.Size = new System.Drawing.Size(660, 26);
            this.textBoxPath.TabIndex = 0;
            this.textBoxPath.TabStop = false;
            // 
            // btnInfo
            // 
            this.btnInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInfo.Location = new System.Drawing.Point(670, 3);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Size = new System.Drawing.Size(40, 32);
            this.btnInfo.TabIndex = 1;
            this.btnInfo.Text = "?";
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabPageWrapper);
            this.tabControl.Controls.Add(this.tabPageSite);
            this.tabControl.Controls.Add(this.tabPageStair);
            this.tabControl.Controls.Add(this.tabPageDevices);
            this.tabControl.Controls.Add(this.tabPageDevice);
            this.tabControl.Controls.Add(this.tabPageApt);
            this.tabControl.Controls.Add(this.tabPageIpvSite);
            this.tabControl.Controls.Add(this.tabPageIpvStair);
            this.tabControl.Controls.Add(this.tabPageIpvBlock);
            this.tabControl.Controls.Add(this.tabPageFloor);
            this.tabControl.Controls.Add(this.tabPageIpvApt);
            this.tabControl.Controls.Add(this.tabPageIpvLicenses);
            this.tabControl.Location = new System.Drawing.Point(3, 40);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(708, 711);
            this.tabControl.TabIndex = 2;
            // 
            // tabPageWrapper
            // 
            this.tabPageWrapper.Controls.Add(this.panelAdministrator);
            this.tabPageWrapper.Name = "tabPageWrapper";
            this.tabPageWrapper.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageWrapper.Size = new System.Drawing.Size(700, 678);
            this.tabPageWrapper.TabIndex = 0;
            this.tabPageWrapper.UseVisualStyleBackColor = true;
            // 
            // panelAdministrator
            // 
            this.panelAdministrator.Controls.Add(this.tableLayoutPanel8);
            this.panelAdministrator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAdministrator.Name = "panelAdministrator";
            this.panelAdministrator.TabIndex = 0;
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel8.ColumnCount = 1;
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.Controls.Add(this.lblWelcome, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.btnWrapperUserProfile, 0, 1);
            this.tableLayoutPanel8.Controls.Add(this.btnWrapperGdpr, 0, 2);
            this.tableLayoutPanel8.Controls.Add(this.btnWrapperWallet, 0, 3);
            this.tableLayoutPanel8.Controls.Add(this.btnChangePwd, 0, 4);
            this.tableLayoutPanel8.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 5;
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel8.Size = new System.Drawing.Size(680, 260);
            this.tableLayoutPanel8.TabIndex = 0;
            // 
            // lblWelcome
            // 
            this.lblWelcome.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblWelcome.AutoSize = true;
            this.lblWelcome.Font = new System.Drawing.Font("Dosis", 16F);
            this.lblWelcome.Name = "lblWelcome";
            this.lblWelcome.TabIndex = 0;
            // 
            // btnWrapperUserProfile
            // 
            this.btnWrapperUserProfile.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnWrapperUserProfile.Name = "btnWrapperUserProfile";
            this.btnWrapperUserProfile.Size = new System.Drawing.Size(340, 40);
            this.btnWrapperUserProfile.TabIndex = 1;
            this.btnWrapperUserProfile.Click += new System.EventHandler(this.btnWrapperUserProfile_Click);
            // 
            // btnWrapperGdpr
            // 
            this.btnWrapperGdpr.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnWrapperGdpr.Name = "btnWrapperGdpr";
            this.btnWrapperGdpr.Size = new System.Drawing.Size(340, 40);
            this.btnWrapperGdpr.TabIndex = 2;
            this.btnWrapperGdpr.Click += new System.EventHandler(this.btnWrapperGdpr_Click);
            // 
            // btnWrapperWallet
            // 
            this.btnWrapperWallet.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnWrapperWallet.Name = "btnWrapperWallet";
            this.btnWrapperWallet.Size = new System.Drawing.Size(340, 40);
            this.btnWrapperWallet.TabIndex = 3;
            this.btnWrapperWallet.Click += new System.EventHandler(this.btnWrapperWallet_Click);
            // 
            // btnChangePwd
            // 
            this.btnChangePwd.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnChangePwd.Name = "btnChangePwd";
            this.btnChangePwd.Size = new System.Drawing.Size(340, 40);
            this.btnChangePwd.TabIndex = 4;
            this.btnChangePwd.Text = "Change password";
            this.btnChangePwd.Click += new System.EventHandler(this.btnChangePwd_Click);
            // 
            // tabPageSite
            // 
            this.tabPageSite.Controls.Add(this.tableLayoutPanel7);
            this.tabPageSite.Controls.Add(this.tabPageSite_Buttons);
            this.tabPageSite.Controls.Add(this.tabPageSite_buttonUpdate);
            this.tabPageSite.Controls.Add(this.btnConvertSiteTo2VExtended);
            this.tabPageSite.Name = "tabPageSite";
            this.tabPageSite.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSite.Size = new System.Drawing.Size(700, 678);
            this.tabPageSite.TabIndex = 1;
            this.tabPageSite.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel7.ColumnCount = 2;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel7.Controls.Add(this.tabPageSite_labelName, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.tabSite_textBoxSiteName, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.tabPageSite_labelDescr, 0, 1);
            this.tableLayoutPanel7.Controls.Add(this.tabSite_textBoxSiteDescr, 1, 1);
            this.tableLayoutPanel7.Controls.Add(this.tabPageSite_labelSiteId, 0, 2);
            this.tableLayoutPanel7.Controls.Add(this.tabSite_textBoxID, 1, 2);
            this.tableLayoutPanel7.Controls.Add(this.tabPageSite_labelTypeLabel, 0, 3);
            this.tableLayoutPanel7.Controls.Add(this.tabPageSite_labelType, 1, 3);
            this.tableLayoutPanel7.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 4;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel7.Size = new System.Drawing.Size(688, 160);
            this.tableLayoutPanel7.TabIndex = 0;
            // 
            // tabPageSite_labelName
            // 
            this.tabPageSite_labelName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageSite_labelName.AutoSize = true;
            this.tabPageSite_labelName.Name = "tabPageSite_labelName";
            this.tabPageSite_labelName.TabIndex = 0;
            // 
            // tabSite_textBoxSiteName
            // 
            this.tabSite_textBoxSiteName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabSite_textBoxSiteName.Name = "tabSite_textBoxSiteName";
            this.tabSite_textBoxSiteName.TabIndex = 1;
            this.tabSite_textBoxSiteName.TextChanged += new System.EventHandler(this.tabSite_textBoxSiteName_TextChanged);
            // 
            // tabPageSite_labelDescr
            // 
            this.tabPageSite_labelDescr.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageSite_labelDescr.AutoSize = true;
            this.tabPageSite_labelDescr.Name = "tabPageSite_labelDescr";
            this.tabPageSite_labelDescr.TabIndex = 2;
            // 
            // tabSite_textBoxSiteDescr
            // 
            this.tabSite_textBoxSiteDescr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabSite_textBoxSiteDescr.Name = "tabSite_textBoxSiteDescr";
            this.tabSite_textBoxSiteDescr.TabIndex = 3;
            this.tabSite_textBoxSiteDescr.TextChanged += new System.EventHandler(this.tabSite_textBoxSiteName_TextChanged);
            // 
            // tabPageSite_labelSiteId
            // 
            this.tabPageSite_labelSiteId.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageSite_labelSiteId.AutoSize = true;
            this.tabPageSite_labelSiteId.Name = "tabPageSite_labelSiteId";
            this.tabPageSite_labelSiteId.TabIndex = 4;
            this.tabPageSite_labelSiteId.Text = "ID:";
            this.tabPageSite_labelSiteId.Visible = false;
            // 
            // tabSite_textBoxID
            // 
            this.tabSite_textBoxID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabSite_textBoxID.Enabled = false;
            this.tabSite_textBoxID.Name = "tabSite_textBoxID";
            this.tabSite_textBoxID.TabIndex = 5;
            this.tabSite_textBoxID.Visible = false;
            // 
            // tabPageSite_labelTypeLabel
            // 
            this.tabPageSite_labelTypeLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageSite_labelTypeLabel.AutoSize = true;
            this.tabPageSite_labelTypeLabel.Name = "tabPageSite_labelTypeLabel";
            this.tabPageSite_labelTypeLabel.TabIndex = 6;
            // 
            // tabPageSite_labelType
            // 
            this.tabPageSite_labelType.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageSite_labelType.AutoSize = true;
            this.tabPageSite_labelType.Name = "tabPageSite_labelType";
            this.tabPageSite_labelType.TabIndex = 7;
            this.tabPageSite_labelType.Text = "2Voice";
            // 
            // tabPageSite_Buttons
            // 
            this.tabPageSite_Buttons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageSite_Buttons.ColumnCount = 2;
            this.tabPageSite_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabPageSite_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabPageSite_Buttons.Controls.Add(this.tabPageSite_saveButton, 0, 0);
            this.tabPageSite_Buttons.Controls.Add(this.tabPageSite_cancelButton, 1, 0);
            this.tabPageSite_Buttons.Location = new System.Drawing.Point(6, 172);
            this.tabPageSite_Buttons.Name = "tabPageSite_Buttons";
            this.tabPageSite_Buttons.RowCount = 1;
            this.tabPageSite_Buttons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabPageSite_Buttons.Size = new System.Drawing.Size(688, 46);
            this.tabPageSite_Buttons.TabIndex = 1;
            // 
            // tabPageSite_saveButton
            // 
            this.tabPageSite_saveButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageSite_saveButton.Name = "tabPageSite_saveButton";
            this.tabPageSite_saveButton.TabIndex = 0;
            this.tabPageSite_saveButton.Click += new System.EventHandler(this.tabPageSite_Save_Click);
            // 
            // tabPageSite_cancelButton
            // 
            this.tabPageSite_cancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageSite_cancelButton.Name = "tabPageSite_cancelButton";
            this.tabPageSite_cancelButton.TabIndex = 1;
            this.tabPageSite_cancelButton.Click += new System.EventHandler(this.tabPageSite_Cancel_Click);
            // 
            // tabPageSite_buttonUpdate
            // 
            this.tabPageSite_buttonUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageSite_buttonUpdate.Location = new System.Drawing.Point(474, 174);
            this.tabPageSite_buttonUpdate.Name = "tabPageSite_buttonUpdate";
            this.tabPageSite_buttonUpdate.Size = new System.Drawing.Size(220, 40);
            this.tabPageSite_buttonUpdate.TabIndex = 2;
            this.tabPageSite_buttonUpdate.Click += new System.EventHandler(this.tabPageSite_buttonUpdate_Click);
            // 
            // btnConvertSiteTo2VExtended
            // 
            this.btnConvertSiteTo2VExtended.Location = new System.Drawing.Point(6, 226);
            this.btnConvertSiteTo2VExtended.Name = "btnConvertSiteTo2VExtended";
            this.btnConvertSiteTo2VExtended.Size = new System.Drawing.Size(340, 40);
            this.btnConvertSiteTo2VExtended.TabIndex = 3;
            this.btnConvertSiteTo2VExtended.Visible = false;
            this.btnConvertSiteTo2VExtended.Click += new System.EventHandler(this.btnConvertSiteTo2VExtended_Click);
            // 
            // tabPageStair
            // 
            this.tabPageStair.Controls.Add(this.tableLayoutPanel13);
            this.tabPageStair.Controls.Add(this.tabPageStair_ButtonsSave);
            this.tabPageStair.Controls.Add(this.tabPageStair_ButtonsUpdate);
            this.tabPageStair.Name = "tabPageStair";
            this.tabPageStair.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageStair.Size = new System.Drawing.Size(700, 678);
            this.tabPageStair.TabIndex = 2;
            this.tabPageStair.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel13
            // 
            this.tableLayoutPanel13.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel13.ColumnCount = 2;
            this.tableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel13.Controls.Add(this.tabStair_labelName, 0, 0);
            this.tableLayoutPanel13.Controls.Add(this.tabStair_textBoxName, 1, 0);
            this.tableLayoutPanel13.Controls.Add(this.tabStair_labelDescription, 0, 1);
            this.tableLayoutPanel13.Controls.Add(this.tabStair_textBoxDescription, 1, 1);
            this.tableLayoutPanel13.Controls.Add(this.tabPageStair_buttonLoadAptFromFile, 1, 2);
            this.tableLayoutPanel13.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel13.Name = "tableLayoutPanel13";
            this.tableLayoutPanel13.RowCount = 3;
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 46F));
            this.tableLayoutPanel13.Size = new System.Drawing.Size(688, 126);
            this.tableLayoutPanel13.TabIndex = 0;
            // 
            // tabStair_labelName
            // 
            this.tabStair_labelName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabStair_labelName.AutoSize = true;
            this.tabStair_labelName.Name = "tabStair_labelName";
            this.tabStair_labelName.TabIndex = 0;
            // 
            // tabStair_textBoxName
            // 
            this.tabStair_textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabStair_textBoxName.Name = "tabStair_textBoxName";
            this.tabStair_textBoxName.TabIndex = 1;
            this.tabStair_textBoxName.TextChanged += new System.EventHandler(this.tabStair_textBoxName_TextChanged);
            this.tabStair_textBoxName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tabStair_textBoxName_KeyUp);
            // 
            // tabStair_labelDescription
            // 
            this.tabStair_labelDescription.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabStair_labelDescription.AutoSize = true;
            this.tabStair_labelDescription.Name = "tabStair_labelDescription";
            this.tabStair_labelDescription.TabIndex = 2;
            // 
            // tabStair_textBoxDescription
            // 
            this.tabStair_textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabStair_textBoxDescription.Name = "tabStair_textBoxDescription";
            this.tabStair_textBoxDescription.TabIndex = 3;
            this.tabStair_textBoxDescription.TextChanged += new System.EventHandler(this.tabStair_textBoxName_TextChanged);
            // 
            // tabPageStair_buttonLoadAptFromFile
            // 
            this.tabPageStair_buttonLoadAptFromFile.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageStair_buttonLoadAptFromFile.Name = "tabPageStair_buttonLoadAptFromFile";
            this.tabPageStair_buttonLoadAptFromFile.Size = new System.Drawing.Size(300, 38);
            this.tabPageStair_buttonLoadAptFromFile.TabIndex = 4;
            this.tabPageStair_buttonLoadAptFromFile.Click += new System.EventHandler(this.tabPageStair_buttonLoadAptFromFile_Click);
            // 
            // tabPageStair_ButtonsSave
            // 
            this.tabPageStair_ButtonsSave.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageStair_ButtonsSave.ColumnCount = 2;
            this.tabPageStair_ButtonsSave.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabPageStair_ButtonsSave.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabPageStair_ButtonsSave.Controls.Add(this.tabPageStair_saveButton, 0, 0);
            this.tabPageStair_ButtonsSave.Controls.Add(this.tabPageStair_cancelSaveButton, 1, 0);
            this.tabPageStair_ButtonsSave.Location = new System.Drawing.Point(6, 138);
            this.tabPageStair_ButtonsSave.Name = "tabPageStair_ButtonsSave";
            this.tabPageStair_ButtonsSave.RowCount = 1;
            this.tabPageStair_ButtonsSave.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabPageStair_ButtonsSave.Size = new System.Drawing.Size(688, 46);
            this.tabPageStair_ButtonsSave.TabIndex = 1;
            // 
            // tabPageStair_saveButton
            // 
            this.tabPageStair_saveButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageStair_saveButton.Name = "tabPageStair_saveButton";
            this.tabPageStair_saveButton.TabIndex = 0;
            this.tabPageStair_saveButton.Click += new System.EventHandler(this.tabPageStair_saveButton_Click);
            // 
            // tabPageStair_cancelSaveButton
            // 
            this.tabPageStair_cancelSaveButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageStair_cancelSaveButton.Name = "tabPageStair_cancelSaveButton";
            this.tabPageStair_cancelSaveButton.TabIndex = 1;
            this.tabPageStair_cancelSaveButton.Click += new System.EventHandler(this.tabPageStair_cancelSaveButton_Click);
            // 
            // tabPageStair_ButtonsUpdate
            // 
            this.tabPageStair_ButtonsUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageStair_ButtonsUpdate.ColumnCount = 2;
            this.tabPageStair_ButtonsUpdate.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabPageStair_ButtonsUpdate.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabPageStair_ButtonsUpdate.Controls.Add(this.tabPageStair_updateButton, 0, 0);
            this.tabPageStair_ButtonsUpdate.Controls.Add(this.tabPageStair_cancelButton, 1, 0);
            this.tabPageStair_ButtonsUpdate.Location = new System.Drawing.Point(6, 138);
            this.tabPageStair_ButtonsUpdate.Name = "tabPageStair_ButtonsUpdate";
            this.tabPageStair_ButtonsUpdate.RowCount = 1;
            this.tabPageStair_ButtonsUpdate.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabPageStair_ButtonsUpdate.Size = new System.Drawing.Size(688, 46);
            this.tabPageStair_ButtonsUpdate.TabIndex = 2;
            // 
            // tabPageStair_updateButton
            // 
            this.tabPageStair_updateButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageStair_updateButton.Name = "tabPageStair_updateButton";
            this.tabPageStair_updateButton.TabIndex = 0;
            this.tabPageStair_updateButton.Click += new System.EventHandler(this.tabPageStair_updateButton_Click);
            // 
            // tabPageStair_cancelButton
            // 
            this.tabPageStair_cancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageStair_cancelButton.Name = "tabPageStair_cancelButton";
            this.tabPageStair_cancelButton.TabIndex = 1;
            this.tabPageStair_cancelButton.Click += new System.EventHandler(this.tabPageStair_cancelButton_Click);
            // 
            // tabPageDevices
            // 
            this.tabPageDevices.Controls.Add(this.panel3);
            this.tabPageDevices.Controls.Add(this.tableLayoutPanel14);
            this.tabPageDevices.Name = "tabPageDevices";
            this.tabPageDevices.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDevices.Size = new System.Drawing.Size(700, 678);
            this.tabPageDevices.TabIndex = 3;
            this.tabPageDevices.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel14
            // 
            this.tableLayoutPanel14.ColumnCount = 2;
            this.tableLayoutPanel14.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel14.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel14.Controls.Add(this.tabDevices_labelDevices, 0, 0);
            this.tableLayoutPanel14.Controls.Add(this.tabPageDevices_buttonAdd, 1, 0);
            this.tableLayoutPanel14.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel14.Name = "tableLayoutPanel14";
            this.tableLayoutPanel14.RowCount = 1;
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel14.Size = new System.Drawing.Size(694, 48);
            this.tableLayoutPanel14.TabIndex = 0;
            // 
            // tabDevices_labelDevices
            // 
            this.tabDevices_labelDevices.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabDevices_labelDevices.AutoSize = true;
            this.tabDevices_labelDevices.Name = "tabDevices_labelDevices";
            this.tabDevices_labelDevices.TabIndex = 0;
            // 
            // tabPageDevices_buttonAdd
            // 
            this.tabPageDevices_buttonAdd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageDevices_buttonAdd.Name = "tabPageDevices_buttonAdd";
            this.tabPageDevices_buttonAdd.TabIndex = 1;
            this.tabPageDevices_buttonAdd.Click += new System.EventHandler(this.btnDeviceAdd_Click);
            // 
            // panel3
            // 
            this.panel3.AutoScroll = true;
            this.panel3.Controls.Add(this.tabPageDevices_tableLayoutDevices);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Name = "panel3";
            this.panel3.TabIndex = 1;
            // 
            // tabPageDevices_tableLayoutDevices
            // 
            // Header row only; showDevicesTab adds one row per device (name, model, status, edit,
            // delete) and keeps one row style per row.
            this.tabPageDevices_tableLayoutDevices.AutoSize = true;
            this.tabPageDevices_tableLayoutDevices.ColumnCount = 5;
            this.tabPageDevices_tableLayoutDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32F));
            this.tabPageDevices_tableLayoutDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32F));
            this.tabPageDevices_tableLayoutDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12F));
            this.tabPageDevices_tableLayoutDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12F));
            this.tabPageDevices_tableLayoutDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12F));
            this.tabPageDevices_tableLayoutDevices.Controls.Add(this.tabPageDevices_labelName, 0, 0);
            this.tabPageDevices_tableLayoutDevices.Controls.Add(this.tabPageDevices_labelType, 1, 0);
            this.tabPageDevices_tableLayoutDevices.Controls.Add(this.tabpagedevices_labelStatus, 2, 0);
            this.tabPageDevices_tableLayoutDevices.Controls.Add(this.tabpagedevices_labelEdit, 3, 0);
            this.tabPageDevices_tableLayoutDevices.Controls.Add(this.tabpagedevices_labelDelete, 4, 0);
            this.tabPageDevices_tableLayoutDevices.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabPageDevices_tableLayoutDevices.Name = "tabPageDevices_tableLayoutDevices";
            this.tabPageDevices_tableLayoutDevices.RowCount = 1;
            this.tabPageDevices_tableLayoutDevices.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tabPageDevices_tableLayoutDevices.TabIndex = 0;
            // 
            // tabPageDevices_labelName
            // 
            this.tabPageDevices_labelName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageDevices_labelName.AutoSize = true;
            this.tabPageDevices_labelName.Name = "tabPageDevices_labelName";
            this.tabPageDevices_labelName.TabIndex = 0;
            // 
            // tabPageDevices_labelType
            // 
            this.tabPageDevices_labelType.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageDevices_labelType.AutoSize = true;
            this.tabPageDevices_labelType.Name = "tabPageDevices_labelType";
            this.tabPageDevices_labelType.TabIndex = 1;
            // 
            // tabpagedevices_labelStatus
            // 
            this.tabpagedevices_labelStatus.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tabpagedevices_labelStatus.AutoSize = true;
            this.tabpagedevices_labelStatus.Name = "tabpagedevices_labelStatus";
            this.tabpagedevices_labelStatus.TabIndex = 2;
            // 
            // tabpagedevices_labelEdit
            // 
            this.tabpagedevices_labelEdit.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tabpagedevices_labelEdit.AutoSize = true;
            this.tabpagedevices_labelEdit.Name = "tabpagedevices_labelEdit";
            this.tabpagedevices_labelEdit.TabIndex = 3;
            // 
            // tabpagedevices_labelDelete
            // 
            this.tabpagedevices_labelDelete.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tabpagedevices_labelDelete.AutoSize = true;
            this.tabpagedevices_labelDelete.Name = "tabpagedevices_labelDelete";
            this.tabpagedevices_labelDelete.TabIndex = 4;
            // 
            // tabPageDevice
            // 
            this.tabPageDevice.Controls.Add(this.tableLayoutPanelDeviceData);
            this.tabPageDevice.Controls.Add(this.tableLayoutPanel9);
            this.tabPageDevice.Name = "tabPageDevice";
            this.tabPageDevice.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDevice.Size = new System.Drawing.Size(700, 678);
            this.tabPageDevice.TabIndex = 4;
            this.tabPageDevice.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanelDeviceData
            // 
            this.tableLayoutPanelDeviceData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelDeviceData.ColumnCount = 2;
            this.tableLayoutPanelDeviceData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanelDeviceData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanelDeviceData.Controls.Add(this.tabDevice_labelUID, 0, 0);
            this.tableLayoutPanelDeviceData.Controls.Add(this.tabDevice_textBoxDeviceId, 1, 0);
            this.tableLayoutPanelDeviceData.Controls.Add(this.tabPageDevice_labelName, 0, 1);
            this.tableLayoutPanelDeviceData.Controls.Add(this.tabDevice_textBoxDeviceName, 1, 1);
            this.tableLayoutPanelDeviceData.Controls.Add(this.tabPageDevice_labelDescr, 0, 2);
            this.tableLayoutPanelDeviceData.Controls.Add(this.tabDevice_textBoxDeviceDescr, 1, 2);
            this.tableLayoutPanelDeviceData.Controls.Add(this.tabPageDevice_labelType, 0, 3);
            this.tableLayoutPanelDeviceData.Controls.Add(this.tabDevice_comboBoxDeviceType, 1, 3);
            this.tableLayoutPanelDeviceData.Controls.Add(this.tabPageDevice_labelStatus, 0, 4);
            this.tableLayoutPanelDeviceData.Controls.Add(this.tabDevice_comboBoxDeviceStatus, 1, 4);
            this.tableLayoutPanelDeviceData.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanelDeviceData.Name = "tableLayoutPanelDeviceData";
            this.tableLayoutPanelDeviceData.RowCount = 5;
            this.tableLayoutPanelDeviceData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelDeviceData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelDeviceData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelDeviceData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelDeviceData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelDeviceData.Size = new System.Drawing.Size(688, 200);
            this.tableLayoutPanelDeviceData.TabIndex = 0;
            // 
            // tabDevice_labelUID
            // 
            this.tabDevice_labelUID.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabDevice_labelUID.AutoSize = true;
            this.tabDevice_labelUID.Name = "tabDevice_labelUID";
            this.tabDevice_labelUID.TabIndex = 0;
            this.tabDevice_labelUID.Text = "UID (*):";
            // 
            // tabDevice_textBoxDeviceId
            // 
            this.tabDevice_textBoxDeviceId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabDevice_textBoxDeviceId.Name = "tabDevice_textBoxDeviceId";
            this.tabDevice_textBoxDeviceId.TabIndex = 1;
            this.tabDevice_textBoxDeviceId.TextChanged += new System.EventHandler(this.tabDevice_textBoxDeviceId_TextChanged);
            // 
            // tabPageDevice_labelName
            // 
            this.tabPageDevice_labelName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageDevice_labelName.AutoSize = true;
            this.tabPageDevice_labelName.Name = "tabPageDevice_labelName";
            this.tabPageDevice_labelName.TabIndex = 2;
            // 
            // tabDevice_textBoxDeviceName
            // 
            this.tabDevice_textBoxDeviceName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabDevice_textBoxDeviceName.Name = "tabDevice_textBoxDeviceName";
            this.tabDevice_textBoxDeviceName.TabIndex = 3;
            this.tabDevice_textBoxDeviceName.TextChanged += new System.EventHandler(this.tabDevice_textBoxDeviceId_TextChanged);
            this.tabDevice_textBoxDeviceName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tabDevice_textBoxDeviceName_KeyUp);
            // 
            // tabPageDevice_labelDescr
            // 
            this.tabPageDevice_labelDescr.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageDevice_labelDescr.AutoSize = true;
            this.tabPageDevice_labelDescr.Name = "tabPageDevice_labelDescr";
            this.tabPageDevice_labelDescr.TabIndex = 4;
            // 
            // tabDevice_textBoxDeviceDescr
            // 
            this.tabDevice_textBoxDeviceDescr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabDevice_textBoxDeviceDescr.Name = "tabDevice_textBoxDeviceDescr";
            this.tabDevice_textBoxDeviceDescr.TabIndex = 5;
            // 
            // tabPageDevice_labelType
            // 
            this.tabPageDevice_labelType.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageDevice_labelType.AutoSize = true;
            this.tabPageDevice_labelType.Name = "tabPageDevice_labelType";
            this.tabPageDevice_labelType.TabIndex = 6;
            // 
            // tabDevice_comboBoxDeviceType
            // 
            // The only device a stair can be given is the 1083/83 (JSONDevice.build1083Device).
            this.tabDevice_comboBoxDeviceType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabDevice_comboBoxDeviceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tabDevice_comboBoxDeviceType.Items.AddRange(new object[] { "1083/83" });
            this.tabDevice_comboBoxDeviceType.Name = "tabDevice_comboBoxDeviceType";
            this.tabDevice_comboBoxDeviceType.TabIndex = 7;
            // 
            // tabPageDevice_labelStatus
            // 
            this.tabPageDevice_labelStatus.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageDevice_labelStatus.AutoSize = true;
            this.tabPageDevice_labelStatus.Name = "tabPageDevice_labelStatus";
            this.tabPageDevice_labelStatus.TabIndex = 8;
            // 
            // tabDevice_comboBoxDeviceStatus
            // 
            // One item per JSONDevice.EDeviceStatus value, in the enum's order: the selected index
            // is cast to and from the status.
            this.tabDevice_comboBoxDeviceStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabDevice_comboBoxDeviceStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tabDevice_comboBoxDeviceStatus.Items.AddRange(System.Enum.GetNames(typeof(FendaTia.JSONElements.JSONDevice.EDeviceStatus)));
            this.tabDevice_comboBoxDeviceStatus.Name = "tabDevice_comboBoxDeviceStatus";
            this.tabDevice_comboBoxDeviceStatus.TabIndex = 9;
            // 
            // tableLayoutPanel9
            // 
            this.tableLayoutPanel9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel9.ColumnCount = 3;
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.34F));
            this.tableLayoutPanel9.Controls.Add(this.tabPageDevice_buttonSave, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.tabPageDevice_buttonCancel, 1, 0);
            this.tableLayoutPanel9.Controls.Add(this.tabPageDevice_buttonDelete, 2, 0);
            this.tableLayoutPanel9.Location = new System.Drawing.Point(6, 212);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.RowCount = 1;
            this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel9.Size = new System.Drawing.Size(688, 46);
            this.tableLayoutPanel9.TabIndex = 1;
            // 
            // tabPageDevice_buttonSave
            // 
            this.tabPageDevice_buttonSave.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageDevice_buttonSave.Name = "tabPageDevice_buttonSave";
            this.tabPageDevice_buttonSave.TabIndex = 0;
            this.tabPageDevice_buttonSave.Click += new System.EventHandler(this.tabPageDevice_buttonSave_Click);
            // 
            // tabPageDevice_buttonCancel
            // 
            this.tabPageDevice_buttonCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageDevice_buttonCancel.Name = "tabPageDevice_buttonCancel";
            this.tabPageDevice_buttonCancel.TabIndex = 1;
            this.tabPageDevice_buttonCancel.Click += new System.EventHandler(this.tabPageDevice_Cancel_Click);
            // 
            // tabPageDevice_buttonDelete
            // 
            this.tabPageDevice_buttonDelete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageDevice_buttonDelete.Name = "tabPageDevice_buttonDelete";
            this.tabPageDevice_buttonDelete.TabIndex = 2;
            this.tabPageDevice_buttonDelete.Text = "Delete";
            this.tabPageDevice_buttonDelete.Visible = false;
            this.tabPageDevice_buttonDelete.Click += new System.EventHandler(this.tabPageDevice_buttonDelete_Click);
            // 
            // tabPageApt
            // 
            // panelApartment fills the page behind the apartment fields (232 high): setupUsersGrid puts the
            // users table inside it below them (at 232) at run time.
            this.tabPageApt.Controls.Add(this.tableLayoutPanel4);
            this.tabPageApt.Controls.Add(this.panelApartment);
            this.tabPageApt.Name = "tabPageApt";
            this.tabPageApt.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageApt.Size = new System.Drawing.Size(700, 678);
            this.tabPageApt.TabIndex = 5;
            this.tabPageApt.UseVisualStyleBackColor = true;
            this.tabPageApt.SizeChanged += new System.EventHandler(this.tabPageApt_SizeChanged);
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel4.Controls.Add(this.tabPageApt_labelNumber, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.tabApartment_labelNumber, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.tabPageApt_labelName, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.tabApartment_textBoxName, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.tabPageApt_labelDescr, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.tabApartment_textBoxDescription, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.tabPageApt_LabelLicensesInfo, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.buttonLicenseInfo, 1, 3);
            this.tableLayoutPanel4.Controls.Add(this.tabPageApt_LabelLicensesAvailable, 0, 4);
            this.tableLayoutPanel4.Controls.Add(this.btnUnAssignLicense, 1, 4);
            this.tableLayoutPanel4.Controls.Add(this.tabPageApt_LabelAssociatedUsers, 0, 5);
            this.tableLayoutPanel4.Controls.Add(this.tabPagetApt_Buttons, 1, 5);
            this.tableLayoutPanel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 6;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(694, 232);
            this.tableLayoutPanel4.TabIndex = 0;
            // 
            // tabPageApt_labelNumber
            // 
            this.tabPageApt_labelNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageApt_labelNumber.AutoSize = true;
            this.tabPageApt_labelNumber.Name = "tabPageApt_labelNumber";
            this.tabPageApt_labelNumber.TabIndex = 0;
            // 
            // tabApartment_labelNumber
            // 
            this.tabApartment_labelNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabApartment_labelNumber.AutoSize = true;
            this.tabApartment_labelNumber.Name = "tabApartment_labelNumber";
            this.tabApartment_labelNumber.TabIndex = 1;
            // 
            // tabPageApt_labelName
            // 
            this.tabPageApt_labelName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageApt_labelName.AutoSize = true;
            this.tabPageApt_labelName.Name = "tabPageApt_labelName";
            this.tabPageApt_labelName.TabIndex = 2;
            // 
            // tabApartment_textBoxName
            // 
            this.tabApartment_textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabApartment_textBoxName.Name = "tabApartment_textBoxName";
            this.tabApartment_textBoxName.TabIndex = 3;
            // 
            // tabPageApt_labelDescr
            // 
            this.tabPageApt_labelDescr.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageApt_labelDescr.AutoSize = true;
            this.tabPageApt_labelDescr.Name = "tabPageApt_labelDescr";
            this.tabPageApt_labelDescr.TabIndex = 4;
            // 
            // tabApartment_textBoxDescription
            // 
            this.tabApartment_textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabApartment_textBoxDescription.Name = "tabApartment_textBoxDescription";
            this.tabApartment_textBoxDescription.TabIndex = 5;
            // 
            // tabPageApt_LabelLicensesInfo
            // 
            this.tabPageApt_LabelLicensesInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageApt_LabelLicensesInfo.AutoSize = true;
            this.tabPageApt_LabelLicensesInfo.Name = "tabPageApt_LabelLicensesInfo";
            this.tabPageApt_LabelLicensesInfo.TabIndex = 6;
            this.tabPageApt_LabelLicensesInfo.Visible = false;
            // 
            // buttonLicenseInfo
            // 
            this.buttonLicenseInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonLicenseInfo.Name = "buttonLicenseInfo";
            this.buttonLicenseInfo.Size = new System.Drawing.Size(36, 36);
            this.buttonLicenseInfo.TabIndex = 7;
            this.buttonLicenseInfo.Text = "i";
            this.buttonLicenseInfo.Visible = false;
            this.buttonLicenseInfo.Click += new System.EventHandler(this.buttonLicenseInfo_Click);
            // 
            // tabPageApt_LabelLicensesAvailable
            // 
            this.tabPageApt_LabelLicensesAvailable.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageApt_LabelLicensesAvailable.AutoSize = true;
            this.tabPageApt_LabelLicensesAvailable.Name = "tabPageApt_LabelLicensesAvailable";
            this.tabPageApt_LabelLicensesAvailable.TabIndex = 8;
            this.tabPageApt_LabelLicensesAvailable.Visible = false;
            // 
            // btnUnAssignLicense
            // 
            this.btnUnAssignLicense.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnUnAssignLicense.Name = "btnUnAssignLicense";
            this.btnUnAssignLicense.Size = new System.Drawing.Size(220, 38);
            this.btnUnAssignLicense.TabIndex = 9;
            this.btnUnAssignLicense.Text = "Remove licence";
            this.btnUnAssignLicense.Visible = false;
            this.btnUnAssignLicense.Click += new System.EventHandler(this.btnUnAssignLicense_Click);
            // 
            // tabPageApt_LabelAssociatedUsers
            // 
            this.tabPageApt_LabelAssociatedUsers.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageApt_LabelAssociatedUsers.AutoSize = true;
            this.tabPageApt_LabelAssociatedUsers.Name = "tabPageApt_LabelAssociatedUsers";
            this.tabPageApt_LabelAssociatedUsers.TabIndex = 10;
            // 
            // tabPagetApt_Buttons
            // 
            this.tabPagetApt_Buttons.ColumnCount = 4;
            this.tabPagetApt_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tabPagetApt_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tabPagetApt_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tabPagetApt_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tabPagetApt_Buttons.Controls.Add(this.tabPageApt_saveButton, 0, 0);
            this.tabPagetApt_Buttons.Controls.Add(this.tabPageApt_cancelButton, 1, 0);
            this.tabPagetApt_Buttons.Controls.Add(this.tabPageApt_updateButton, 2, 0);
            this.tabPagetApt_Buttons.Controls.Add(this.buttonAddMasterUser, 3, 0);
            this.tabPagetApt_Buttons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPagetApt_Buttons.Name = "tabPagetApt_Buttons";
            this.tabPagetApt_Buttons.RowCount = 1;
            this.tabPagetApt_Buttons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabPagetApt_Buttons.TabIndex = 11;
            // 
            // tabPageApt_saveButton
            // 
            this.tabPageApt_saveButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageApt_saveButton.Name = "tabPageApt_saveButton";
            this.tabPageApt_saveButton.TabIndex = 0;
            this.tabPageApt_saveButton.Click += new System.EventHandler(this.tabPageApt_saveButton_Click);
            // 
            // tabPageApt_cancelButton
            // 
            this.tabPageApt_cancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageApt_cancelButton.Name = "tabPageApt_cancelButton";
            this.tabPageApt_cancelButton.TabIndex = 1;
            this.tabPageApt_cancelButton.Click += new System.EventHandler(this.tabPageApt_cancelButton_Click);
            // 
            // tabPageApt_updateButton
            // 
            this.tabPageApt_updateButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageApt_updateButton.Name = "tabPageApt_updateButton";
            this.tabPageApt_updateButton.TabIndex = 2;
            this.tabPageApt_updateButton.Visible = false;
            // 
            // buttonAddMasterUser
            // 
            // Adds four fixed test users: a test aid, kept out of sight.
            this.buttonAddMasterUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonAddMasterUser.Name = "buttonAddMasterUser";
            this.buttonAddMasterUser.TabIndex = 3;
            this.buttonAddMasterUser.Text = "+ Master";
            this.buttonAddMasterUser.Visible = false;
            this.buttonAddMasterUser.Click += new System.EventHandler(this.buttonAddMasterUser_Click);
            // 
            // panelApartment
            // 
            this.panelApartment.AutoScroll = true;
            this.panelApartment.Controls.Add(this.tableLayoutPanelUsers);
            this.panelApartment.Controls.Add(this.tabApartment_UsersHeadingA);
            this.panelApartment.Controls.Add(this.tabApartment_UsersHeadingB);
            this.panelApartment.Controls.Add(this.tabApartment_UsersHeadingC);
            this.panelApartment.Controls.Add(this.tabApartment_UsersHeadingD);
            this.panelApartment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelApartment.Name = "panel4";
            this.panelApartment.TabIndex = 1;
            // 
            // tableLayoutPanelUsers
            // 
            // Placeholder: setupUsersGrid finds it by name in panelApartment and puts a new table in its place.
            this.tableLayoutPanelUsers.ColumnCount = 4;
            this.tableLayoutPanelUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelUsers.Name = "tableLayoutPanelUsers";
            this.tableLayoutPanelUsers.RowCount = 1;
            this.tableLayoutPanelUsers.TabIndex = 0;
            this.tableLayoutPanelUsers.Visible = false;
            // 
            // tabApartment_UsersHeadingA
            // 
            this.tabApartment_UsersHeadingA.AutoSize = true;
            this.tabApartment_UsersHeadingA.Location = new System.Drawing.Point(4, 8);
            this.tabApartment_UsersHeadingA.Name = "tabApartment_UsersHeadingA";
            this.tabApartment_UsersHeadingA.Visible = false;
            // 
            // tabApartment_UsersHeadingB
            // 
            this.tabApartment_UsersHeadingB.AutoSize = true;
            this.tabApartment_UsersHeadingB.Location = new System.Drawing.Point(425, 8);
            this.tabApartment_UsersHeadingB.Name = "tabApartment_UsersHeadingB";
            this.tabApartment_UsersHeadingB.Visible = false;
            // 
            // tabApartment_UsersHeadingC
            // 
            this.tabApartment_UsersHeadingC.AutoSize = true;
            this.tabApartment_UsersHeadingC.Location = new System.Drawing.Point(505, 8);
            this.tabApartment_UsersHeadingC.Name = "tabApartment_UsersHeadingC";
            this.tabApartment_UsersHeadingC.Visible = false;
            // 
            // tabApartment_UsersHeadingD
            // 
            this.tabApartment_UsersHeadingD.AutoSize = true;
            this.tabApartment_UsersHeadingD.Location = new System.Drawing.Point(585, 8);
            this.tabApartment_UsersHeadingD.Name = "tabApartment_UsersHeadingD";
            this.tabApartment_UsersHeadingD.Visible = false;
            // 
            // tabPageIpvSite
            // 
            this.tabPageIpvSite.Controls.Add(this.tableLayoutPanel2);
            this.tabPageIpvSite.Controls.Add(this.tabIpvSite_Buttons);
            this.tabPageIpvSite.Controls.Add(this.tabIpvSite_buttonUpdate);
            this.tabPageIpvSite.Controls.Add(this.tabIpvSite_importButton);
            this.tabPageIpvSite.Controls.Add(this.debugTool);
            this.tabPageIpvSite.Controls.Add(this.panelSiteTransfer);
            this.tabPageIpvSite.Name = "tabPageIpvSite";
            this.tabPageIpvSite.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageIpvSite.Size = new System.Drawing.Size(700, 678);
            this.tabPageIpvSite.TabIndex = 6;
            this.tabPageIpvSite.UseVisualStyleBackColor = true;
            this.tabPageIpvSite.Resize += new System.EventHandler(this.tabPageIpvSite_Resize);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel2.Controls.Add(this.tabPageIpvSite_labelName, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tabIpvSite_textBoxSiteName, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.tabPageIpvSite_labelDescr, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.tabIpvSite_textBoxSiteDescr, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.tabPageIpvSite_labelSiteId, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.tabIpvSite_textBoxID, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.tabIpvSite_labelTypeLabel, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.tabIpvSite_labelType, 1, 3);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 4;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(688, 160);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // tabPageIpvSite_labelName
            // 
            this.tabPageIpvSite_labelName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageIpvSite_labelName.AutoSize = true;
            this.tabPageIpvSite_labelName.Name = "tabPageIpvSite_labelName";
            this.tabPageIpvSite_labelName.TabIndex = 0;
            // 
            // tabIpvSite_textBoxSiteName
            // 
            this.tabIpvSite_textBoxSiteName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabIpvSite_textBoxSiteName.Name = "tabIpvSite_textBoxSiteName";
            this.tabIpvSite_textBoxSiteName.TabIndex = 1;
            this.tabIpvSite_textBoxSiteName.TextChanged += new System.EventHandler(this.tabIpvSite_textBoxSiteName_TextChanged);
            // 
            // tabPageIpvSite_labelDescr
            // 
            this.tabPageIpvSite_labelDescr.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageIpvSite_labelDescr.AutoSize = true;
            this.tabPageIpvSite_labelDescr.Name = "tabPageIpvSite_labelDescr";
            this.tabPageIpvSite_labelDescr.TabIndex = 2;
            // 
            // tabIpvSite_textBoxSiteDescr
            // 
            this.tabIpvSite_textBoxSiteDescr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabIpvSite_textBoxSiteDescr.Name = "tabIpvSite_textBoxSiteDescr";
            this.tabIpvSite_textBoxSiteDescr.TabIndex = 3;
            this.tabIpvSite_textBoxSiteDescr.TextChanged += new System.EventHandler(this.tabIpvSite_textBoxSiteName_TextChanged);
            // 
            // tabPageIpvSite_labelSiteId
            // 
            this.tabPageIpvSite_labelSiteId.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageIpvSite_labelSiteId.AutoSize = true;
            this.tabPageIpvSite_labelSiteId.Name = "tabPageIpvSite_labelSiteId";
            this.tabPageIpvSite_labelSiteId.TabIndex = 4;
            this.tabPageIpvSite_labelSiteId.Text = "ID:";
            // 
            // tabIpvSite_textBoxID
            // 
            this.tabIpvSite_textBoxID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabIpvSite_textBoxID.Enabled = false;
            this.tabIpvSite_textBoxID.Name = "tabIpvSite_textBoxID";
            this.tabIpvSite_textBoxID.TabIndex = 5;
            // 
            // tabIpvSite_labelTypeLabel
            // 
            this.tabIpvSite_labelTypeLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabIpvSite_labelTypeLabel.AutoSize = true;
            this.tabIpvSite_labelTypeLabel.Name = "tabIpvSite_labelTypeLabel";
            this.tabIpvSite_labelTypeLabel.TabIndex = 6;
            // 
            // tabIpvSite_labelType
            // 
            this.tabIpvSite_labelType.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabIpvSite_labelType.AutoSize = true;
            this.tabIpvSite_labelType.Name = "tabIpvSite_labelType";
            this.tabIpvSite_labelType.TabIndex = 7;
            // 
            // tabIpvSite_Buttons
            // 
            this.tabIpvSite_Buttons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabIpvSite_Buttons.ColumnCount = 2;
            this.tabIpvSite_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabIpvSite_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabIpvSite_Buttons.Controls.Add(this.tabIpvSite_saveButton, 0, 0);
            this.tabIpvSite_Buttons.Controls.Add(this.tabIpvSite_cancelButton, 1, 0);
            this.tabIpvSite_Buttons.Location = new System.Drawing.Point(6, 172);
            this.tabIpvSite_Buttons.Name = "tabIpvSite_Buttons";
            this.tabIpvSite_Buttons.RowCount = 1;
            this.tabIpvSite_Buttons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabIpvSite_Buttons.Size = new System.Drawing.Size(688, 46);
            this.tabIpvSite_Buttons.TabIndex = 1;
            // 
            // tabIpvSite_saveButton
            // 
            this.tabIpvSite_saveButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabIpvSite_saveButton.Name = "tabIpvSite_saveButton";
            this.tabIpvSite_saveButton.TabIndex = 0;
            this.tabIpvSite_saveButton.Click += new System.EventHandler(this.tabIpvSite_saveButton_Click);
            // 
            // tabIpvSite_cancelButton
            // 
            this.tabIpvSite_cancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabIpvSite_cancelButton.Name = "tabIpvSite_cancelButton";
            this.tabIpvSite_cancelButton.TabIndex = 1;
            this.tabIpvSite_cancelButton.Click += new System.EventHandler(this.tabIpvSite_Cancel_Click);
            // 
            // tabIpvSite_buttonUpdate
            // 
            this.tabIpvSite_buttonUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tabIpvSite_buttonUpdate.Location = new System.Drawing.Point(474, 174);
            this.tabIpvSite_buttonUpdate.Name = "tabIpvSite_buttonUpdate";
            this.tabIpvSite_buttonUpdate.Size = new System.Drawing.Size(220, 40);
            this.tabIpvSite_buttonUpdate.TabIndex = 2;
            this.tabIpvSite_buttonUpdate.Click += new System.EventHandler(this.tabIpvSite_buttonUpdate_Click);
            // 
            // tabIpvSite_importButton
            // 
            this.tabIpvSite_importButton.Location = new System.Drawing.Point(6, 224);
            this.tabIpvSite_importButton.Name = "tabIpvSite_importButton";
            this.tabIpvSite_importButton.Size = new System.Drawing.Size(300, 40);
            this.tabIpvSite_importButton.TabIndex = 3;
            this.tabIpvSite_importButton.Click += new System.EventHandler(this.tabIpvSite_importButton_Click);
            // 
            // debugTool
            // 
            this.debugTool.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.debugTool.Cursor = System.Windows.Forms.Cursors.Hand;
            this.debugTool.Location = new System.Drawing.Point(318, 228);
            this.debugTool.Name = "debugTool";
            this.debugTool.Size = new System.Drawing.Size(32, 32);
            this.debugTool.TabIndex = 4;
            this.debugTool.TabStop = false;
            this.debugTool.Visible = false;
            this.debugTool.Click += new System.EventHandler(this.debugTool_Click);
            // 
            // panelSiteTransfer
            // 
            // Not docked: tabPageIpvSite_Resize sizes it by hand.
            this.panelSiteTransfer.Controls.Add(this.labelSiteTransferStatus);
            this.panelSiteTransfer.Controls.Add(this.tabIpvSite_transferButton);
            this.panelSiteTransfer.Controls.Add(this.tabIpvSite_cancelSiteTransfer);
            this.panelSiteTransfer.Controls.Add(this.tabIpvSite_groupBoxInstallerAuthorization);
            this.panelSiteTransfer.Location = new System.Drawing.Point(6, 272);
            this.panelSiteTransfer.Name = "panel6";
            this.panelSiteTransfer.Size = new System.Drawing.Size(688, 336);
            this.panelSiteTransfer.TabIndex = 5;
            this.panelSiteTransfer.Resize += new System.EventHandler(this.panelSiteTransfer_Resize);
            // 
            // labelSiteTransferStatus
            // 
            this.labelSiteTransferStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSiteTransferStatus.Location = new System.Drawing.Point(3, 3);
            this.labelSiteTransferStatus.Name = "labelSiteTransferStatus";
            this.labelSiteTransferStatus.Size = new System.Drawing.Size(680, 40);
            this.labelSiteTransferStatus.TabIndex = 0;
            this.labelSiteTransferStatus.Visible = false;
            // 
            // tabIpvSite_transferButton
            // 
            this.tabIpvSite_transferButton.Location = new System.Drawing.Point(3, 46);
            this.tabIpvSite_transferButton.Name = "tabIpvSite_transferButton";
            this.tabIpvSite_transferButton.Size = new System.Drawing.Size(300, 38);
            this.tabIpvSite_transferButton.TabIndex = 1;
            this.tabIpvSite_transferButton.Visible = false;
            this.tabIpvSite_transferButton.Click += new System.EventHandler(this.tabIpvSite_transferButton_Click);
            // 
            // tabIpvSite_cancelSiteTransfer
            // 
            this.tabIpvSite_cancelSiteTransfer.Location = new System.Drawing.Point(3, 46);
            this.tabIpvSite_cancelSiteTransfer.Name = "tabIpvSite_cancelSiteTransfer";
            this.tabIpvSite_cancelSiteTransfer.Size = new System.Drawing.Size(300, 38);
            this.tabIpvSite_cancelSiteTransfer.TabIndex = 2;
            this.tabIpvSite_cancelSiteTransfer.Visible = false;
            this.tabIpvSite_cancelSiteTransfer.Click += new System.EventHandler(this.tabIpvSite_cancelSiteTransfer_Click);
            // 
            // tabIpvSite_groupBoxInstallerAuthorization
            // 
            this.tabIpvSite_groupBoxInstallerAuthorization.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabIpvSite_groupBoxInstallerAuthorization.Controls.Add(this.lblAuthorizedInstaller);
            this.tabIpvSite_groupBoxInstallerAuthorization.Controls.Add(this.lblCurrentInstaller);
            this.tabIpvSite_groupBoxInstallerAuthorization.Controls.Add(this.lblInstallerAccessAllowed);
            this.tabIpvSite_groupBoxInstallerAuthorization.Controls.Add(this.lblInstallerEnabled);
            this.tabIpvSite_groupBoxInstallerAuthorization.Controls.Add(this.lblInstallerTransferStatus);
            this.tabIpvSite_groupBoxInstallerAuthorization.Controls.Add(this.buttonEnableInstallerAccess);
            this.tabIpvSite_groupBoxInstallerAuthorization.Controls.Add(this.buttonDisableInstallerAccess);
            this.tabIpvSite_groupBoxInstallerAuthorization.Controls.Add(this.buttonReplaceInstaller);
            this.tabIpvSite_groupBoxInstallerAuthorization.Controls.Add(this.buttonCancelReplaceInstaller);
            this.tabIpvSite_groupBoxInstallerAuthorization.Location = new System.Drawing.Point(3, 90);
            this.tabIpvSite_groupBoxInstallerAuthorization.Name = "tabIpvSite_groupBoxInstallerAuthorization";
            this.tabIpvSite_groupBoxInstallerAuthorization.Size = new System.Drawing.Size(680, 236);
            this.tabIpvSite_groupBoxInstallerAuthorization.TabIndex = 3;
            this.tabIpvSite_groupBoxInstallerAuthorization.TabStop = false;
            this.tabIpvSite_groupBoxInstallerAuthorization.Visible = false;
            // 
            // lblAuthorizedInstaller
            // 
            this.lblAuthorizedInstaller.AutoSize = true;
            this.lblAuthorizedInstaller.Location = new System.Drawing.Point(9, 30);
            this.lblAuthorizedInstaller.Name = "lblAuthorizedInstaller";
            this.lblAuthorizedInstaller.TabIndex = 0;
            // 
            // lblCurrentInstaller
            // 
            this.lblCurrentInstaller.AutoSize = true;
            this.lblCurrentInstaller.Location = new System.Drawing.Point(260, 30);
            this.lblCurrentInstaller.Name = "lblCurrentInstaller";
            this.lblCurrentInstaller.TabIndex = 1;
            // 
            // lblInstallerAccessAllowed
            // 
            this.lblInstallerAccessAllowed.AutoSize = true;
            this.lblInstallerAccessAllowed.Location = new System.Drawing.Point(9, 62);
            this.lblInstallerAccessAllowed.Name = "lblInstallerAccessAllowed";
            this.lblInstallerAccessAllowed.TabIndex = 2;
            // 
            // lblInstallerEnabled
            // 
            this.lblInstallerEnabled.AutoSize = true;
            this.lblInstallerEnabled.Location = new System.Drawing.Point(260, 62);
            this.lblInstallerEnabled.Name = "lblInstallerEnabled";
            this.lblInstallerEnabled.TabIndex = 3;
            // 
            // lblInstallerTransferStatus
            // 
            this.lblInstallerTransferStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInstallerTransferStatus.Location = new System.Drawing.Point(9, 94);
            this.lblInstallerTransferStatus.Name = "lblInstallerTransferStatus";
            this.lblInstallerTransferStatus.Size = new System.Drawing.Size(660, 44);
            this.lblInstallerTransferStatus.TabIndex = 4;
            // 
            // buttonEnableInstallerAccess
            // 
            this.buttonEnableInstallerAccess.Location = new System.Drawing.Point(9, 186);
            this.buttonEnableInstallerAccess.Name = "buttonEnableInstallerAccess";
            this.buttonEnableInstallerAccess.Size = new System.Drawing.Size(240, 38);
            this.buttonEnableInstallerAccess.TabIndex = 5;
            this.buttonEnableInstallerAccess.Click += new System.EventHandler(this.buttonEnableInstallerAccess_Click);
            // 
            // buttonDisableInstallerAccess
            // 
            this.buttonDisableInstallerAccess.Location = new System.Drawing.Point(9, 186);
            this.buttonDisableInstallerAccess.Name = "buttonDisableInstallerAccess";
            this.buttonDisableInstallerAccess.Size = new System.Drawing.Size(240, 38);
            this.buttonDisableInstallerAccess.TabIndex = 6;
            this.buttonDisableInstallerAccess.Click += new System.EventHandler(this.buttonDisableInstallerAccess_Click);
            // 
            // buttonReplaceInstaller
            // 
            this.buttonReplaceInstaller.Location = new System.Drawing.Point(260, 186);
            this.buttonReplaceInstaller.Name = "buttonReplaceInstaller";
            this.buttonReplaceInstaller.Size = new System.Drawing.Size(240, 38);
            this.buttonReplaceInstaller.TabIndex = 7;
            this.buttonReplaceInstaller.Click += new System.EventHandler(this.buttonReplaceInstaller_Click);
            // 
            // buttonCancelReplaceInstaller
            // 
            this.buttonCancelReplaceInstaller.Location = new System.Drawing.Point(260, 186);
            this.buttonCancelReplaceInstaller.Name = "buttonCancelReplaceInstaller";
            this.buttonCancelReplaceInstaller.Size = new System.Drawing.Size(240, 38);
            this.buttonCancelReplaceInstaller.TabIndex = 8;
            this.buttonCancelReplaceInstaller.Click += new System.EventHandler(this.buttonCancelReplaceInstaller_Click);
            // 
            // tabPageIpvStair
            // 
            this.tabPageIpvStair.Controls.Add(this.tableLayoutPanel6);
            this.tabPageIpvStair.Name = "tabPageIpvStair";
            this.tabPageIpvStair.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageIpvStair.Size = new System.Drawing.Size(700, 678);
            this.tabPageIpvStair.TabIndex = 7;
            this.tabPageIpvStair.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel6.ColumnCount = 2;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel6.Controls.Add(this.tabIpvStair_labelName, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.tabIpvStair_textBoxName, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.tabIpvStair_labelDescription, 0, 1);
            this.tableLayoutPanel6.Controls.Add(this.tabIpvStair_textBoxDescription, 1, 1);
            this.tableLayoutPanel6.Controls.Add(this.tabIpvStair_labelID, 0, 2);
            this.tableLayoutPanel6.Controls.Add(this.tabIpvStair_textBoxID, 1, 2);
            this.tableLayoutPanel6.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 3;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(688, 120);
            this.tableLayoutPanel6.TabIndex = 0;
            // 
            // tabIpvStair_labelName
            // 
            this.tabIpvStair_labelName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabIpvStair_labelName.AutoSize = true;
            this.tabIpvStair_labelName.Name = "tabIpvStair_labelName";
            this.tabIpvStair_labelName.TabIndex = 0;
            // 
            // tabIpvStair_textBoxName
            // 
            this.tabIpvStair_textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabIpvStair_textBoxName.Name = "tabIpvStair_textBoxName";
            this.tabIpvStair_textBoxName.ReadOnly = true;
            this.tabIpvStair_textBoxName.TabIndex = 1;
            // 
            // tabIpvStair_labelDescription
            // 
            this.tabIpvStair_labelDescription.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabIpvStair_labelDescription.AutoSize = true;
            this.tabIpvStair_labelDescription.Name = "tabIpvStair_labelDescription";
            this.tabIpvStair_labelDescription.TabIndex = 2;
            // 
            // tabIpvStair_textBoxDescription
            // 
            this.tabIpvStair_textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabIpvStair_textBoxDescription.Name = "tabIpvStair_textBoxDescription";
            this.tabIpvStair_textBoxDescription.ReadOnly = true;
            this.tabIpvStair_textBoxDescription.TabIndex = 3;
            // 
            // tabIpvStair_labelID
            // 
            this.tabIpvStair_labelID.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabIpvStair_labelID.AutoSize = true;
            this.tabIpvStair_labelID.Name = "tabIpvStair_labelID";
            this.tabIpvStair_labelID.TabIndex = 4;
            this.tabIpvStair_labelID.Text = "ID:";
            // 
            // tabIpvStair_textBoxID
            // 
            this.tabIpvStair_textBoxID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabIpvStair_textBoxID.Name = "tabIpvStair_textBoxID";
            this.tabIpvStair_textBoxID.ReadOnly = true;
            this.tabIpvStair_textBoxID.TabIndex = 5;
            // 
            // tabPageIpvBlock
            // 
            this.tabPageIpvBlock.Controls.Add(this.tableLayoutPanel10);
            this.tabPageIpvBlock.Name = "tabPageIpvBlock";
            this.tabPageIpvBlock.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageIpvBlock.Size = new System.Drawing.Size(700, 678);
            this.tabPageIpvBlock.TabIndex = 8;
            this.tabPageIpvBlock.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel10
            // 
            this.tableLayoutPanel10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel10.ColumnCount = 2;
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel10.Controls.Add(this.tabPageBlock_labelName, 0, 0);
            this.tableLayoutPanel10.Controls.Add(this.tabPageBlock_textBoxName, 1, 0);
            this.tableLayoutPanel10.Controls.Add(this.tabPageBlock_labelDescr, 0, 1);
            this.tableLayoutPanel10.Controls.Add(this.tabPageBlock_textBoxDescr, 1, 1);
            this.tableLayoutPanel10.Controls.Add(this.tabPageBlock_labelId, 0, 2);
            this.tableLayoutPanel10.Controls.Add(this.tabPageBlock_textBoxID, 1, 2);
            this.tableLayoutPanel10.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            this.tableLayoutPanel10.RowCount = 3;
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel10.Size = new System.Drawing.Size(688, 120);
            this.tableLayoutPanel10.TabIndex = 0;
            // 
            // tabPageBlock_labelName
            // 
            this.tabPageBlock_labelName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageBlock_labelName.AutoSize = true;
            this.tabPageBlock_labelName.Name = "tabPageBlock_labelName";
            this.tabPageBlock_labelName.TabIndex = 0;
            // 
            // tabPageBlock_textBoxName
            // 
            this.tabPageBlock_textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageBlock_textBoxName.Name = "tabPageBlock_textBoxName";
            this.tabPageBlock_textBoxName.ReadOnly = true;
            this.tabPageBlock_textBoxName.TabIndex = 1;
            // 
            // tabPageBlock_labelDescr
            // 
            this.tabPageBlock_labelDescr.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageBlock_labelDescr.AutoSize = true;
            this.tabPageBlock_labelDescr.Name = "tabPageBlock_labelDescr";
            this.tabPageBlock_labelDescr.TabIndex = 2;
            // 
            // tabPageBlock_textBoxDescr
            // 
            this.tabPageBlock_textBoxDescr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageBlock_textBoxDescr.Name = "tabPageBlock_textBoxDescr";
            this.tabPageBlock_textBoxDescr.ReadOnly = true;
            this.tabPageBlock_textBoxDescr.TabIndex = 3;
            // 
            // tabPageBlock_labelId
            // 
            this.tabPageBlock_labelId.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageBlock_labelId.AutoSize = true;
            this.tabPageBlock_labelId.Name = "tabPageBlock_labelId";
            this.tabPageBlock_labelId.TabIndex = 4;
            this.tabPageBlock_labelId.Text = "ID:";
            // 
            // tabPageBlock_textBoxID
            // 
            this.tabPageBlock_textBoxID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageBlock_textBoxID.Name = "tabPageBlock_textBoxID";
            this.tabPageBlock_textBoxID.ReadOnly = true;
            this.tabPageBlock_textBoxID.TabIndex = 5;
            // 
            // tabPageFloor
            // 
            this.tabPageFloor.Controls.Add(this.tableLayoutPanel11);
            this.tabPageFloor.Name = "tabPageFloor";
            this.tabPageFloor.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageFloor.Size = new System.Drawing.Size(700, 678);
            this.tabPageFloor.TabIndex = 9;
            this.tabPageFloor.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel11
            // 
            this.tableLayoutPanel11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel11.ColumnCount = 2;
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel11.Controls.Add(this.tabPageFloor_labelName, 0, 0);
            this.tableLayoutPanel11.Controls.Add(this.tabPageFloor_textBoxName, 1, 0);
            this.tableLayoutPanel11.Controls.Add(this.tabPageFloor_labelDescr, 0, 1);
            this.tableLayoutPanel11.Controls.Add(this.tabPageFloor_textBoxDescr, 1, 1);
            this.tableLayoutPanel11.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            this.tableLayoutPanel11.RowCount = 2;
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel11.Size = new System.Drawing.Size(688, 80);
            this.tableLayoutPanel11.TabIndex = 0;
            // 
            // tabPageFloor_labelName
            // 
            this.tabPageFloor_labelName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageFloor_labelName.AutoSize = true;
            this.tabPageFloor_labelName.Name = "tabPageFloor_labelName";
            this.tabPageFloor_labelName.TabIndex = 0;
            // 
            // tabPageFloor_textBoxName
            // 
            this.tabPageFloor_textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageFloor_textBoxName.Name = "tabPageFloor_textBoxName";
            this.tabPageFloor_textBoxName.ReadOnly = true;
            this.tabPageFloor_textBoxName.TabIndex = 1;
            // 
            // tabPageFloor_labelDescr
            // 
            this.tabPageFloor_labelDescr.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageFloor_labelDescr.AutoSize = true;
            this.tabPageFloor_labelDescr.Name = "label3";
            this.tabPageFloor_labelDescr.TabIndex = 2;
            this.tabPageFloor_labelDescr.Text = "Description:";
            // 
            // tabPageFloor_textBoxDescr
            // 
            this.tabPageFloor_textBoxDescr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageFloor_textBoxDescr.Name = "textBox3";
            this.tabPageFloor_textBoxDescr.ReadOnly = true;
            this.tabPageFloor_textBoxDescr.TabIndex = 3;
            // 
            // tabPageIpvApt
            // 
            this.tabPageIpvApt.Controls.Add(this.tableLayoutPanel12);
            this.tabPageIpvApt.Name = "tabPageIpvApt";
            this.tabPageIpvApt.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageIpvApt.Size = new System.Drawing.Size(700, 678);
            this.tabPageIpvApt.TabIndex = 10;
            this.tabPageIpvApt.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel12
            // 
            this.tableLayoutPanel12.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel12.ColumnCount = 2;
            this.tableLayoutPanel12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel12.Controls.Add(this.tabPageApartment_labelName, 0, 0);
            this.tableLayoutPanel12.Controls.Add(this.tabPageApartment_textBoxName, 1, 0);
            this.tableLayoutPanel12.Controls.Add(this.tabPageApartment_labelDescr, 0, 1);
            this.tableLayoutPanel12.Controls.Add(this.tabPageApartment_textBoxDescr, 1, 1);
            this.tableLayoutPanel12.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel12.Name = "tableLayoutPanel12";
            this.tableLayoutPanel12.RowCount = 2;
            this.tableLayoutPanel12.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel12.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel12.Size = new System.Drawing.Size(688, 80);
            this.tableLayoutPanel12.TabIndex = 0;
            // 
            // tabPageApartment_labelName
            // 
            this.tabPageApartment_labelName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageApartment_labelName.AutoSize = true;
            this.tabPageApartment_labelName.Name = "tabPageApartment_labelName";
            this.tabPageApartment_labelName.TabIndex = 0;
            // 
            // tabPageApartment_textBoxName
            // 
            this.tabPageApartment_textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageApartment_textBoxName.Name = "tabPageApartment_textBoxName";
            this.tabPageApartment_textBoxName.ReadOnly = true;
            this.tabPageApartment_textBoxName.TabIndex = 1;
            // 
            // tabPageApartment_labelDescr
            // 
            this.tabPageApartment_labelDescr.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tabPageApartment_labelDescr.AutoSize = true;
            this.tabPageApartment_labelDescr.Name = "label2";
            this.tabPageApartment_labelDescr.TabIndex = 2;
            this.tabPageApartment_labelDescr.Text = "Description:";
            // 
            // tabPageApartment_textBoxDescr
            // 
            this.tabPageApartment_textBoxDescr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageApartment_textBoxDescr.Name = "textBox2";
            this.tabPageApartment_textBoxDescr.ReadOnly = true;
            this.tabPageApartment_textBoxDescr.TabIndex = 3;
            // 
            // tabPageIpvLicenses
            // 
            this.tabPageIpvLicenses.Controls.Add(this.panel5);
            this.tabPageIpvLicenses.Name = "tabPageIpvLicenses";
            this.tabPageIpvLicenses.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageIpvLicenses.Size = new System.Drawing.Size(700, 678);
            this.tabPageIpvLicenses.TabIndex = 11;
            this.tabPageIpvLicenses.UseVisualStyleBackColor = true;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.tableLayoutPanel17);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Name = "panel5";
            this.panel5.TabIndex = 0;
            // 
            // tableLayoutPanel17
            // 
            this.tableLayoutPanel17.ColumnCount = 1;
            this.tableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel17.Controls.Add(this.btnBack, 0, 0);
            this.tableLayoutPanel17.Controls.Add(this.gbUnlockBundle, 0, 1);
            this.tableLayoutPanel17.Controls.Add(this.dgvLicenses, 0, 2);
            this.tableLayoutPanel17.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel17.Name = "tableLayoutPanel17";
            this.tableLayoutPanel17.RowCount = 3;
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel17.TabIndex = 0;
            // 
            // btnBack
            // 
            this.btnBack.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(160, 40);
            this.btnBack.TabIndex = 0;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // gbUnlockBundle
            // 
            this.gbUnlockBundle.Controls.Add(this.lblEnterCode);
            this.gbUnlockBundle.Controls.Add(this.txtScratchCode);
            this.gbUnlockBundle.Controls.Add(this.btnValidateCode);
            this.gbUnlockBundle.Controls.Add(this.btnUnlock);
            this.gbUnlockBundle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbUnlockBundle.Name = "gbUnlockBundle";
            this.gbUnlockBundle.TabIndex = 1;
            this.gbUnlockBundle.TabStop = false;
            // 
            // lblEnterCode
            // 
            this.lblEnterCode.AutoSize = true;
            this.lblEnterCode.Location = new System.Drawing.Point(12, 30);
            this.lblEnterCode.Name = "lblEnterCode";
            this.lblEnterCode.TabIndex = 0;
            // 
            // txtScratchCode
            // 
            this.txtScratchCode.Location = new System.Drawing.Point(12, 62);
            this.txtScratchCode.Name = "txtScratchCode";
            this.txtScratchCode.Size = new System.Drawing.Size(300, 26);
            this.txtScratchCode.TabIndex = 1;
            // 
            // btnValidateCode
            // 
            this.btnValidateCode.Location = new System.Drawing.Point(324, 56);
            this.btnValidateCode.Name = "btnValidateCode";
            this.btnValidateCode.Size = new System.Drawing.Size(160, 38);
            this.btnValidateCode.TabIndex = 2;
            this.btnValidateCode.Click += new System.EventHandler(this.btnValidateCode_Click);
            // 
            // btnUnlock
            // 
            this.btnUnlock.Location = new System.Drawing.Point(492, 56);
            this.btnUnlock.Name = "btnUnlock";
            this.btnUnlock.Size = new System.Drawing.Size(160, 38);
            this.btnUnlock.TabIndex = 3;
            this.btnUnlock.Click += new System.EventHandler(this.btnUnlock_Click);
            // 
            // dgvLicenses
            // 
            this.dgvLicenses.AllowUserToAddRows = false;
            this.dgvLicenses.AllowUserToDeleteRows = false;
            this.dgvLicenses.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvLicenses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvLicenses.Name = "dgvLicenses";
            this.dgvLicenses.ReadOnly = true;
            this.dgvLicenses.RowHeadersVisible = false;
            this.dgvLicenses.TabIndex = 2;
            // 
            // FormBrowseIpv
            // 
            this.ClientSize = new System.Drawing.Size(1200, 760);
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Font = new System.Drawing.Font("Dosis", 11F);
            this.MinimumSize = new System.Drawing.Size(900, 600);
            this.Name = "FormBrowseIpv";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CallMeManager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormBrowse_FormClosing);
            this.Load += new System.EventHandler(this.FormBrowse_Load);
            this.Shown += new System.EventHandler(this.FormBrowse_Shown);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel_treeView.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabPageWrapper.ResumeLayout(false);
            this.panelAdministrator.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.tableLayoutPanel8.PerformLayout();
            this.tabPageSite.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.tabPageSite_Buttons.ResumeLayout(false);
            this.tabPageStair.ResumeLayout(false);
            this.tableLayoutPanel13.ResumeLayout(false);
            this.tableLayoutPanel13.PerformLayout();
            this.tabPageStair_ButtonsSave.ResumeLayout(false);
            this.tabPageStair_ButtonsUpdate.ResumeLayout(false);
            this.tabPageDevices.ResumeLayout(false);
            this.tableLayoutPanel14.ResumeLayout(false);
            this.tableLayoutPanel14.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.tabPageDevices_tableLayoutDevices.ResumeLayout(false);
            this.tabPageDevices_tableLayoutDevices.PerformLayout();
            this.tabPageDevice.ResumeLayout(false);
            this.tableLayoutPanelDeviceData.ResumeLayout(false);
            this.tableLayoutPanelDeviceData.PerformLayout();
            this.tableLayoutPanel9.ResumeLayout(false);
            this.tabPageApt.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.tabPagetApt_Buttons.ResumeLayout(false);
            this.panelApartment.ResumeLayout(false);
            this.panelApartment.PerformLayout();
            this.tabPageIpvSite.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tabIpvSite_Buttons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.debugTool)).EndInit();
            this.panelSiteTransfer.ResumeLayout(false);
            this.tabIpvSite_groupBoxInstallerAuthorization.ResumeLayout(false);
            this.tabIpvSite_groupBoxInstallerAuthorization.PerformLayout();
            this.tabPageIpvStair.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.tabPageIpvBlock.ResumeLayout(false);
            this.tableLayoutPanel10.ResumeLayout(false);
            this.tableLayoutPanel10.PerformLayout();
            this.tabPageFloor.ResumeLayout(false);
            this.tableLayoutPanel11.ResumeLayout(false);
            this.tableLayoutPanel11.PerformLayout();
            this.tabPageIpvApt.ResumeLayout(false);
            this.tableLayoutPanel12.ResumeLayout(false);
            this.tableLayoutPanel12.PerformLayout();
            this.tabPageIpvLicenses.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.tableLayoutPanel17.ResumeLayout(false);
            this.gbUnlockBundle.ResumeLayout(false);
            this.gbUnlockBundle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLicenses)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
