namespace CallMeManager
{
    partial class TwoVoicePrint
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TwoVoicePrint));
            this.groupBoxPrintOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxPrintSingleFile = new System.Windows.Forms.CheckBox();
            this.radioButtonSelectApartments = new System.Windows.Forms.RadioButton();
            this.radioButtonAllLetters = new System.Windows.Forms.RadioButton();
            this.listViewApartments = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.channelHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.aptNameHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.tabPageStair_Buttons = new System.Windows.Forms.TableLayoutPanel();
            this.printButton = new BelbedexCustomControlsLib.StyledButton1();
            this.cancelButton = new BelbedexCustomControlsLib.StyledButton1();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBoxPrintOptions.SuspendLayout();
            this.tabPageStair_Buttons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxPrintOptions
            // 
            this.groupBoxPrintOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxPrintOptions.Controls.Add(this.checkBoxPrintSingleFile);
            this.groupBoxPrintOptions.Controls.Add(this.radioButtonSelectApartments);
            this.groupBoxPrintOptions.Controls.Add(this.radioButtonAllLetters);
            this.groupBoxPrintOptions.Font = new System.Drawing.Font("Dosis", 12F);
            this.groupBoxPrintOptions.Location = new System.Drawing.Point(12, 12);
            this.groupBoxPrintOptions.Name = "groupBoxPrintOptions";
            this.groupBoxPrintOptions.Size = new System.Drawing.Size(475, 139);
            this.groupBoxPrintOptions.TabIndex = 0;
            this.groupBoxPrintOptions.TabStop = false;
            this.groupBoxPrintOptions.Text = "Print Options";
            // 
            // checkBoxPrintSingleFile
            // 
            this.checkBoxPrintSingleFile.AutoSize = true;
            this.checkBoxPrintSingleFile.Location = new System.Drawing.Point(6, 108);
            this.checkBoxPrintSingleFile.Name = "checkBoxPrintSingleFile";
            this.checkBoxPrintSingleFile.Size = new System.Drawing.Size(197, 25);
            this.checkBoxPrintSingleFile.TabIndex = 6;
            this.checkBoxPrintSingleFile.Text = "Print all letters in a single file";
            this.checkBoxPrintSingleFile.UseVisualStyleBackColor = true;
            // 
            // radioButtonSelectApartments
            // 
            this.radioButtonSelectApartments.AutoSize = true;
            this.radioButtonSelectApartments.Location = new System.Drawing.Point(6, 58);
            this.radioButtonSelectApartments.Name = "radioButtonSelectApartments";
            this.radioButtonSelectApartments.Size = new System.Drawing.Size(276, 25);
            this.radioButtonSelectApartments.TabIndex = 1;
            this.radioButtonSelectApartments.TabStop = true;
            this.radioButtonSelectApartments.Text = "Print Letters only for selected apartments";
            this.radioButtonSelectApartments.UseVisualStyleBackColor = true;
            // 
            // radioButtonAllLetters
            // 
            this.radioButtonAllLetters.AutoSize = true;
            this.radioButtonAllLetters.Location = new System.Drawing.Point(6, 27);
            this.radioButtonAllLetters.Name = "radioButtonAllLetters";
            this.radioButtonAllLetters.Size = new System.Drawing.Size(207, 25);
            this.radioButtonAllLetters.TabIndex = 0;
            this.radioButtonAllLetters.TabStop = true;
            this.radioButtonAllLetters.Text = "Print letters for all apartments";
            this.radioButtonAllLetters.UseVisualStyleBackColor = true;
            this.radioButtonAllLetters.CheckedChanged += new System.EventHandler(this.radioButtonAllLetters_CheckedChanged);
            // 
            // listViewApartments
            // 
            this.listViewApartments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewApartments.CheckBoxes = true;
            this.listViewApartments.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.channelHeader,
            this.aptNameHeader});
            this.listViewApartments.Font = new System.Drawing.Font("Dosis", 12F);
            this.listViewApartments.FullRowSelect = true;
            this.listViewApartments.GridLines = true;
            this.listViewApartments.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewApartments.HideSelection = false;
            this.listViewApartments.Location = new System.Drawing.Point(12, 157);
            this.listViewApartments.Name = "listViewApartments";
            this.listViewApartments.Size = new System.Drawing.Size(475, 238);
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
            // channelHeader
            // 
            this.channelHeader.Text = "Channel";
            this.channelHeader.Width = 70;
            // 
            // aptNameHeader
            // 
            this.aptNameHeader.Text = "Name";
            this.aptNameHeader.Width = 401;
            // 
            // tabPageStair_Buttons
            // 
            this.tabPageStair_Buttons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPageStair_Buttons.ColumnCount = 2;
            this.tabPageStair_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabPageStair_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabPageStair_Buttons.Controls.Add(this.printButton, 0, 0);
            this.tabPageStair_Buttons.Controls.Add(this.cancelButton, 0, 0);
            this.tabPageStair_Buttons.Location = new System.Drawing.Point(285, 406);
            this.tabPageStair_Buttons.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tabPageStair_Buttons.Name = "tabPageStair_Buttons";
            this.tabPageStair_Buttons.RowCount = 1;
            this.tabPageStair_Buttons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tabPageStair_Buttons.Size = new System.Drawing.Size(202, 61);
            this.tabPageStair_Buttons.TabIndex = 11;
            // 
            // printButton
            // 
            this.printButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.printButton.BackColor = System.Drawing.Color.LightGray;
            this.printButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(203)))), ((int)(((byte)(245)))));
            this.printButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.printButton.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Bold);
            this.printButton.ForeColor = System.Drawing.Color.Black;
            this.printButton.Location = new System.Drawing.Point(104, 5);
            this.printButton.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.printButton.Name = "printButton";
            this.printButton.Size = new System.Drawing.Size(95, 51);
            this.printButton.TabIndex = 6;
            this.printButton.Text = "Print";
            this.printButton.UseVisualStyleBackColor = false;
            this.printButton.Click += new System.EventHandler(this.printButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.BackColor = System.Drawing.Color.LightGray;
            this.cancelButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(203)))), ((int)(((byte)(245)))));
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Bold);
            this.cancelButton.ForeColor = System.Drawing.Color.Black;
            this.cancelButton.Location = new System.Drawing.Point(3, 5);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(95, 51);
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
            this.pictureBox1.Location = new System.Drawing.Point(417, 470);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(70, 33);
            this.pictureBox1.TabIndex = 12;
            this.pictureBox1.TabStop = false;
            // 
            // TwoVoicePrint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(503, 505);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.tabPageStair_Buttons);
            this.Controls.Add(this.listViewApartments);
            this.Controls.Add(this.groupBoxPrintOptions);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Print";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Print";
            this.Load += new System.EventHandler(this.FormPrintLetters_Load);
            this.groupBoxPrintOptions.ResumeLayout(false);
            this.groupBoxPrintOptions.PerformLayout();
            this.tabPageStair_Buttons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxPrintOptions;
        private System.Windows.Forms.RadioButton radioButtonSelectApartments;
        private System.Windows.Forms.RadioButton radioButtonAllLetters;
        private System.Windows.Forms.ListView listViewApartments;
        private System.Windows.Forms.TableLayoutPanel tabPageStair_Buttons;
        private BelbedexCustomControlsLib.StyledButton1 printButton;
        private BelbedexCustomControlsLib.StyledButton1 cancelButton;
        private System.Windows.Forms.ColumnHeader channelHeader;
        private System.Windows.Forms.ColumnHeader aptNameHeader;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.CheckBox checkBoxPrintSingleFile;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
