namespace CallMeManager
{
    partial class IpvFormAssignLicenses
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IpvFormAssignLicenses));
            this.groupBoxTargetSelection = new System.Windows.Forms.GroupBox();
            this.radioButtonSelectApartments = new System.Windows.Forms.RadioButton();
            this.radioButtonAllApartments = new System.Windows.Forms.RadioButton();
            this.listViewApartments = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.aptNameHeader = new System.Windows.Forms.ColumnHeader();
            this.expiryDateHeader = new System.Windows.Forms.ColumnHeader();
            this.tabPageStair_Buttons = new System.Windows.Forms.TableLayoutPanel();
            this.runButton = new BelbedexCustomControlsLib.StyledButton1();
            this.cancelButton = new BelbedexCustomControlsLib.StyledButton1();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblInfo = new BelbedexCustomControlsLib.StyledLabel1();
            this.groupBoxLicenseOperation = new System.Windows.Forms.GroupBox();
            this.lblLicenseTypeToUse = new BelbedexCustomControlsLib.StyledLabel1();
            this.cbLicenseTypeToUse = new System.Windows.Forms.ComboBox();
            this.radioButtonRenew = new System.Windows.Forms.RadioButton();
            this.radioButtonRemove = new System.Windows.Forms.RadioButton();
            this.radioButtonAssign = new System.Windows.Forms.RadioButton();
            this.buttonPool = new BelbedexCustomControlsLib.StyledButton1();
            this.buttonCSV = new System.Windows.Forms.Button();
            this.groupBoxTargetSelection.SuspendLayout();
            this.tabPageStair_Buttons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBoxLicenseOperation.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxTargetSelection
            // 
            this.groupBoxTargetSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTargetSelection.Controls.Add(this.radioButtonSelectApartments);
            this.groupBoxTargetSelection.Controls.Add(this.radioButtonAllApartments);
            this.groupBoxTargetSelection.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxTargetSelection.Location = new System.Drawing.Point(12, 81);
            this.groupBoxTargetSelection.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxTargetSelection.Name = "groupBoxTargetSelection";
            this.groupBoxTargetSelection.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxTargetSelection.Size = new System.Drawing.Size(391, 187);
            this.groupBoxTargetSelection.TabIndex = 0;
            this.groupBoxTargetSelection.TabStop = false;
            this.groupBoxTargetSelection.Text = "Target Selection";
            // 
            // radioButtonSelectApartments
            // 
            this.radioButtonSelectApartments.AutoSize = true;
            this.radioButtonSelectApartments.Location = new System.Drawing.Point(8, 66);
            this.radioButtonSelectApartments.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.radioButtonSelectApartments.Name = "radioButtonSelectApartments";
            this.radioButtonSelectApartments.Size = new System.Drawing.Size(228, 25);
            this.radioButtonSelectApartments.TabIndex = 1;
            this.radioButtonSelectApartments.TabStop = true;
            this.radioButtonSelectApartments.Text = "Process only selected apartments";
            this.radioButtonSelectApartments.UseVisualStyleBackColor = true;
            this.radioButtonSelectApartments.CheckedChanged += new System.EventHandler(this.radioButtonSelectApartments_CheckedChanged);
            // 
            // radioButtonAllApartments
            // 
            this.radioButtonAllApartments.AutoSize = true;
            this.radioButtonAllApartments.Location = new System.Drawing.Point(8, 31);
            this.radioButtonAllApartments.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.radioButtonAllApartments.Name = "radioButtonAllApartments";
            this.radioButtonAllApartments.Size = new System.Drawing.Size(163, 25);
            this.radioButtonAllApartments.TabIndex = 0;
            this.radioButtonAllApartments.TabStop = true;
            this.radioButtonAllApartments.Text = "Process all apartments";
            this.radioButtonAllApartments.UseVisualStyleBackColor = true;
            this.radioButtonAllApartments.CheckedChanged += new System.EventHandler(this.radioButtonAllApartments_CheckedChanged);
            // 
            // listViewApartments
            // 
            this.listViewApartments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewApartments.CheckBoxes = true;
            this.listViewApartments.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.aptNameHeader,
            this.expiryDateHeader});
            this.listViewApartments.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewApartments.FullRowSelect = true;
            this.listViewApartments.GridLines = true;
            this.listViewApartments.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewApartments.HideSelection = false;
            this.listViewApartments.Location = new System.Drawing.Point(12, 289);
            this.listViewApartments.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.listViewApartments.Name = "listViewApartments";
            this.listViewApartments.Size = new System.Drawing.Size(1011, 279);
            this.listViewApartments.TabIndex = 1;
            this.listViewApartments.UseCompatibleStateImageBehavior = false;
            this.listViewApartments.View = System.Windows.Forms.View.Details;
            this.listViewApartments.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewApartments_ItemCheck);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "";
            this.columnHeader1.Width = 25;
            // 
            // aptNameHeader
            // 
            this.aptNameHeader.Text = "Name";
            this.aptNameHeader.Width = 695;
            // 
            // expiryDateHeader
            // 
            this.expiryDateHeader.Text = "License Expiry Date";
            this.expiryDateHeader.Width = 591;
            // 
            // tabPageStair_Buttons
            // 
            this.tabPageStair_Buttons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageStair_Buttons.ColumnCount = 2;
            this.tabPageStair_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabPageStair_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabPageStair_Buttons.Controls.Add(this.runButton, 0, 0);
            this.tabPageStair_Buttons.Controls.Add(this.cancelButton, 0, 0);
            this.tabPageStair_Buttons.Location = new System.Drawing.Point(12, 578);
            this.tabPageStair_Buttons.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.tabPageStair_Buttons.Name = "tabPageStair_Buttons";
            this.tabPageStair_Buttons.RowCount = 1;
            this.tabPageStair_Buttons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabPageStair_Buttons.Size = new System.Drawing.Size(415, 62);
            this.tabPageStair_Buttons.TabIndex = 11;
            // 
            // runButton
            // 
            this.runButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.runButton.BackColor = System.Drawing.Color.LightGray;
            this.runButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(203)))), ((int)(((byte)(245)))));
            this.runButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.runButton.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.runButton.ForeColor = System.Drawing.Color.Black;
            this.runButton.Location = new System.Drawing.Point(211, 8);
            this.runButton.Margin = new System.Windows.Forms.Padding(4, 8, 4, 8);
            this.runButton.Name = "runButton";
            this.runButton.Size = new System.Drawing.Size(200, 46);
            this.runButton.TabIndex = 6;
            this.runButton.Text = "Assign";
            this.runButton.UseVisualStyleBackColor = false;
            this.runButton.Click += new System.EventHandler(this.runButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.BackColor = System.Drawing.Color.LightGray;
            this.cancelButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(203)))), ((int)(((byte)(245)))));
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cancelButton.ForeColor = System.Drawing.Color.Black;
            this.cancelButton.Location = new System.Drawing.Point(4, 8);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(4, 8, 4, 8);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(199, 46);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackgroundImage = global::CallMeManager.Properties.Resources.belbedex_logo;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Location = new System.Drawing.Point(930, 587);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(93, 53);
            this.pictureBox1.TabIndex = 12;
            this.pictureBox1.TabStop = false;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(8, 15);
            this.lblInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(271, 21);
            this.lblInfo.TabIndex = 13;
            this.lblInfo.Text = "You currently have 3 free licenses  available.";
            // 
            // groupBoxLicenseOperation
            // 
            this.groupBoxLicenseOperation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxLicenseOperation.Controls.Add(this.lblLicenseTypeToUse);
            this.groupBoxLicenseOperation.Controls.Add(this.cbLicenseTypeToUse);
            this.groupBoxLicenseOperation.Controls.Add(this.radioButtonRenew);
            this.groupBoxLicenseOperation.Controls.Add(this.radioButtonRemove);
            this.groupBoxLicenseOperation.Controls.Add(this.radioButtonAssign);
            this.groupBoxLicenseOperation.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxLicenseOperation.Location = new System.Drawing.Point(411, 81);
            this.groupBoxLicenseOperation.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxLicenseOperation.Name = "groupBoxLicenseOperation";
            this.groupBoxLicenseOperation.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxLicenseOperation.Size = new System.Drawing.Size(612, 187);
            this.groupBoxLicenseOperation.TabIndex = 2;
            this.groupBoxLicenseOperation.TabStop = false;
            this.groupBoxLicenseOperation.Text = "License Operation";
            // 
            // lblLicenseTypeToUse
            // 
            this.lblLicenseTypeToUse.Location = new System.Drawing.Point(8, 137);
            this.lblLicenseTypeToUse.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLicenseTypeToUse.Name = "lblLicenseTypeToUse";
            this.lblLicenseTypeToUse.Size = new System.Drawing.Size(135, 33);
            this.lblLicenseTypeToUse.TabIndex = 14;
            this.lblLicenseTypeToUse.Text = "License Type:";
            // 
            // cbLicenseTypeToUse
            // 
            this.cbLicenseTypeToUse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbLicenseTypeToUse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLicenseTypeToUse.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbLicenseTypeToUse.FormattingEnabled = true;
            this.cbLicenseTypeToUse.Location = new System.Drawing.Point(167, 137);
            this.cbLicenseTypeToUse.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cbLicenseTypeToUse.Name = "cbLicenseTypeToUse";
            this.cbLicenseTypeToUse.Size = new System.Drawing.Size(427, 29);
            this.cbLicenseTypeToUse.TabIndex = 7;
            this.cbLicenseTypeToUse.SelectedIndexChanged += new System.EventHandler(this.cbLicenseTypeToUse_SelectedIndexChanged);
            // 
            // radioButtonRenew
            // 
            this.radioButtonRenew.AutoSize = true;
            this.radioButtonRenew.Location = new System.Drawing.Point(8, 96);
            this.radioButtonRenew.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.radioButtonRenew.Name = "radioButtonRenew";
            this.radioButtonRenew.Size = new System.Drawing.Size(271, 25);
            this.radioButtonRenew.TabIndex = 2;
            this.radioButtonRenew.TabStop = true;
            this.radioButtonRenew.Text = "Renew licenses expired / about to expire";
            this.radioButtonRenew.UseVisualStyleBackColor = true;
            this.radioButtonRenew.CheckedChanged += new System.EventHandler(this.radioButtonRenew_CheckedChanged);
            // 
            // radioButtonRemove
            // 
            this.radioButtonRemove.AutoSize = true;
            this.radioButtonRemove.Location = new System.Drawing.Point(8, 63);
            this.radioButtonRemove.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.radioButtonRemove.Name = "radioButtonRemove";
            this.radioButtonRemove.Size = new System.Drawing.Size(209, 25);
            this.radioButtonRemove.TabIndex = 1;
            this.radioButtonRemove.TabStop = true;
            this.radioButtonRemove.Text = "Remove licenses not yet in use";
            this.radioButtonRemove.UseVisualStyleBackColor = true;
            this.radioButtonRemove.CheckedChanged += new System.EventHandler(this.radioButtonRemove_CheckedChanged);
            // 
            // radioButtonAssign
            // 
            this.radioButtonAssign.AutoSize = true;
            this.radioButtonAssign.Location = new System.Drawing.Point(8, 31);
            this.radioButtonAssign.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.radioButtonAssign.Name = "radioButtonAssign";
            this.radioButtonAssign.Size = new System.Drawing.Size(205, 25);
            this.radioButtonAssign.TabIndex = 0;
            this.radioButtonAssign.TabStop = true;
            this.radioButtonAssign.Text = "Assign licenses to apartments";
            this.radioButtonAssign.UseVisualStyleBackColor = true;
            this.radioButtonAssign.CheckedChanged += new System.EventHandler(this.radioButtonAssign_CheckedChanged);
            // 
            // buttonPool
            // 
            this.buttonPool.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPool.BackColor = System.Drawing.Color.LightGray;
            this.buttonPool.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(203)))), ((int)(((byte)(245)))));
            this.buttonPool.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonPool.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonPool.ForeColor = System.Drawing.Color.Black;
            this.buttonPool.Location = new System.Drawing.Point(735, 15);
            this.buttonPool.Margin = new System.Windows.Forms.Padding(4, 8, 4, 8);
            this.buttonPool.Name = "buttonPool";
            this.buttonPool.Size = new System.Drawing.Size(222, 46);
            this.buttonPool.TabIndex = 14;
            this.buttonPool.Text = "License Pool";
            this.buttonPool.UseVisualStyleBackColor = false;
            this.buttonPool.Click += new System.EventHandler(this.buttonPool_Click);
            // 
            // buttonCSV
            // 
            this.buttonCSV.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCSV.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCSV.BackgroundImage")));
            this.buttonCSV.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonCSV.Location = new System.Drawing.Point(973, 15);
            this.buttonCSV.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.buttonCSV.Name = "buttonCSV";
            this.buttonCSV.Size = new System.Drawing.Size(50, 46);
            this.buttonCSV.TabIndex = 151;
            this.buttonCSV.UseVisualStyleBackColor = true;
            this.buttonCSV.Click += new System.EventHandler(this.buttonCSV_Click);
            // 
            // IpvFormAssignLicenses
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(1036, 654);
            this.Controls.Add(this.buttonCSV);
            this.Controls.Add(this.buttonPool);
            this.Controls.Add(this.groupBoxLicenseOperation);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.tabPageStair_Buttons);
            this.Controls.Add(this.listViewApartments);
            this.Controls.Add(this.groupBoxTargetSelection);
            this.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "IpvFormAssignLicenses";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "License Management";
            this.Load += new System.EventHandler(this.IpvFormAssignLicenses_Load);
            this.groupBoxTargetSelection.ResumeLayout(false);
            this.groupBoxTargetSelection.PerformLayout();
            this.tabPageStair_Buttons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBoxLicenseOperation.ResumeLayout(false);
            this.groupBoxLicenseOperation.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox groupBoxTargetSelection;
        private System.Windows.Forms.RadioButton radioButtonSelectApartments;
        private System.Windows.Forms.RadioButton radioButtonAllApartments;
        private System.Windows.Forms.ListView listViewApartments;
        private System.Windows.Forms.TableLayoutPanel tabPageStair_Buttons;
        private BelbedexCustomControlsLib.StyledButton1 runButton;
        private BelbedexCustomControlsLib.StyledButton1 cancelButton;
        private System.Windows.Forms.ColumnHeader aptNameHeader;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private BelbedexCustomControlsLib.StyledLabel1 lblInfo;
        private System.Windows.Forms.GroupBox groupBoxLicenseOperation;
        private System.Windows.Forms.RadioButton radioButtonRemove;
        private System.Windows.Forms.RadioButton radioButtonAssign;
        private BelbedexCustomControlsLib.StyledButton1 buttonPool;
        private System.Windows.Forms.RadioButton radioButtonRenew;
        private System.Windows.Forms.ColumnHeader expiryDateHeader;
        private System.Windows.Forms.Button buttonCSV;
        private BelbedexCustomControlsLib.StyledLabel1 lblLicenseTypeToUse;
        private System.Windows.Forms.ComboBox cbLicenseTypeToUse;
    }
}
