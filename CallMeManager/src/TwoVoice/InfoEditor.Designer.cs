namespace CallMeManager.TwoVoice
{
    partial class InfoEditor
    {
        private System.ComponentModel.IContainer components = null;
        private GroupedComboBox comboModules;
        private System.Windows.Forms.Label lblTxtModule;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.GroupBox groupBox2;
        private BelbedexCustomControlsLib.StyledTextBox1 tbInfo8;
        private BelbedexCustomControlsLib.StyledTextBox1 tbInfo7;
        private BelbedexCustomControlsLib.StyledTextBox1 tbInfo6;
        private BelbedexCustomControlsLib.StyledTextBox1 tbInfo5;
        private BelbedexCustomControlsLib.StyledTextBox1 tbInfo4;
        private BelbedexCustomControlsLib.StyledTextBox1 tbInfo3;
        private BelbedexCustomControlsLib.StyledTextBox1 tbInfo2;
        private BelbedexCustomControlsLib.StyledTextBox1 tbInfo1;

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
            this.lblTxtModule = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tbInfo8 = new BelbedexCustomControlsLib.StyledTextBox1();
            this.tbInfo7 = new BelbedexCustomControlsLib.StyledTextBox1();
            this.tbInfo6 = new BelbedexCustomControlsLib.StyledTextBox1();
            this.tbInfo5 = new BelbedexCustomControlsLib.StyledTextBox1();
            this.tbInfo4 = new BelbedexCustomControlsLib.StyledTextBox1();
            this.tbInfo3 = new BelbedexCustomControlsLib.StyledTextBox1();
            this.tbInfo2 = new BelbedexCustomControlsLib.StyledTextBox1();
            this.tbInfo1 = new BelbedexCustomControlsLib.StyledTextBox1();
            this.comboModules = new GroupedComboBox();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTxtModule
            // 
            this.lblTxtModule.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblTxtModule.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTxtModule.Location = new System.Drawing.Point(113, 74);
            this.lblTxtModule.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblTxtModule.Name = "lblTxtModule";
            this.lblTxtModule.Size = new System.Drawing.Size(289, 39);
            this.lblTxtModule.TabIndex = 10;
            this.lblTxtModule.Text = "Module";
            this.lblTxtModule.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTitle.Font = new System.Drawing.Font("Dosis", 16.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(14, 15);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(788, 39);
            this.lblTitle.TabIndex = 11;
            this.lblTitle.Text = "Edit Info Messages";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.groupBox2.Controls.Add(this.tbInfo8);
            this.groupBox2.Controls.Add(this.tbInfo7);
            this.groupBox2.Controls.Add(this.tbInfo6);
            this.groupBox2.Controls.Add(this.tbInfo5);
            this.groupBox2.Controls.Add(this.tbInfo4);
            this.groupBox2.Controls.Add(this.tbInfo3);
            this.groupBox2.Controls.Add(this.tbInfo2);
            this.groupBox2.Controls.Add(this.tbInfo1);
            this.groupBox2.Location = new System.Drawing.Point(162, 111);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(497, 412);
            this.groupBox2.TabIndex = 20;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Display Preview";
            // 
            // tbInfo8
            // 
            this.tbInfo8.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbInfo8.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tbInfo8.Location = new System.Drawing.Point(19, 364);
            this.tbInfo8.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.tbInfo8.Name = "tbInfo8";
            this.tbInfo8.Size = new System.Drawing.Size(462, 35);
            this.tbInfo8.TabIndex = 26;
            this.tbInfo8.Text = "AAAA";
            this.tbInfo8.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbInfo8.TextChanged += new System.EventHandler(this.tbInfo_TextChanged);
            // 
            // tbInfo7
            // 
            this.tbInfo7.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbInfo7.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tbInfo7.Location = new System.Drawing.Point(19, 317);
            this.tbInfo7.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.tbInfo7.Name = "tbInfo7";
            this.tbInfo7.Size = new System.Drawing.Size(462, 35);
            this.tbInfo7.TabIndex = 25;
            this.tbInfo7.Text = "AAAA";
            this.tbInfo7.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbInfo7.TextChanged += new System.EventHandler(this.tbInfo_TextChanged);
            // 
            // tbInfo6
            // 
            this.tbInfo6.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbInfo6.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tbInfo6.Location = new System.Drawing.Point(19, 270);
            this.tbInfo6.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.tbInfo6.Name = "tbInfo6";
            this.tbInfo6.Size = new System.Drawing.Size(462, 35);
            this.tbInfo6.TabIndex = 24;
            this.tbInfo6.Text = "AAAA";
            this.tbInfo6.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbInfo6.TextChanged += new System.EventHandler(this.tbInfo_TextChanged);
            // 
            // tbInfo5
            // 
            this.tbInfo5.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbInfo5.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tbInfo5.Location = new System.Drawing.Point(19, 223);
            this.tbInfo5.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.tbInfo5.Name = "tbInfo5";
            this.tbInfo5.Size = new System.Drawing.Size(462, 35);
            this.tbInfo5.TabIndex = 23;
            this.tbInfo5.Text = "AAAA";
            this.tbInfo5.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbInfo5.TextChanged += new System.EventHandler(this.tbInfo_TextChanged);
            // 
            // tbInfo4
            // 
            this.tbInfo4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbInfo4.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tbInfo4.Location = new System.Drawing.Point(19, 176);
            this.tbInfo4.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.tbInfo4.Name = "tbInfo4";
            this.tbInfo4.Size = new System.Drawing.Size(462, 35);
            this.tbInfo4.TabIndex = 22;
            this.tbInfo4.Text = "AAAA";
            this.tbInfo4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbInfo4.TextChanged += new System.EventHandler(this.tbInfo_TextChanged);
            // 
            // tbInfo3
            // 
            this.tbInfo3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbInfo3.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tbInfo3.Location = new System.Drawing.Point(19, 129);
            this.tbInfo3.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.tbInfo3.Name = "tbInfo3";
            this.tbInfo3.Size = new System.Drawing.Size(462, 35);
            this.tbInfo3.TabIndex = 21;
            this.tbInfo3.Text = "AAAA";
            this.tbInfo3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbInfo3.TextChanged += new System.EventHandler(this.tbInfo_TextChanged);
            // 
            // tbInfo2
            // 
            this.tbInfo2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbInfo2.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tbInfo2.Location = new System.Drawing.Point(19, 82);
            this.tbInfo2.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.tbInfo2.Name = "tbInfo2";
            this.tbInfo2.Size = new System.Drawing.Size(462, 35);
            this.tbInfo2.TabIndex = 20;
            this.tbInfo2.Text = "AAAA";
            this.tbInfo2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbInfo2.TextChanged += new System.EventHandler(this.tbInfo_TextChanged);
            // 
            // tbInfo1
            // 
            this.tbInfo1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbInfo1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tbInfo1.Location = new System.Drawing.Point(19, 35);
            this.tbInfo1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.tbInfo1.Name = "tbInfo1";
            this.tbInfo1.Size = new System.Drawing.Size(462, 35);
            this.tbInfo1.TabIndex = 19;
            this.tbInfo1.Text = "AAAA";
            this.tbInfo1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbInfo1.TextChanged += new System.EventHandler(this.tbInfo_TextChanged);
            // 
            // comboModules
            // 
            this.comboModules.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.comboModules.DataSource = null;
            this.comboModules.FormattingEnabled = true;
            this.comboModules.Location = new System.Drawing.Point(412, 74);
            this.comboModules.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.comboModules.Name = "comboModules";
            this.comboModules.Size = new System.Drawing.Size(247, 34);
            this.comboModules.TabIndex = 0;
            this.comboModules.SelectedIndexChanged += new System.EventHandler(this.comboModules_SelectedIndexChanged);
            // 
            // InfoEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 26F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblTxtModule);
            this.Controls.Add(this.comboModules);
            this.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.Name = "InfoEditor";
            this.Size = new System.Drawing.Size(830, 433);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
