/*
 * Shows a fixed-size dialog that lists the given devices as "[model] name (uid)" rows, with the
 * first row preselected. The constructor fills the ListBox from the same list it keeps in
 * _devices, so the OK handler can map the selected row back to a device by index. The Load handler
 * replaces the designer texts with localized ones. The caller reads SelectedDevice after
 * ShowDialog returns OK.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

// project
using FendaTia.XMLElements;
using BelbedexCustomControlsLib;

// USHARP
using USharpShared;

namespace CallMeManager.TwoVoice
{
    /// <summary>
    /// Modal picker. OK stores the chosen entry in SelectedDevice and sets DialogResult.OK. Cancel
    /// leaves SelectedDevice null.
    /// </summary>
    public class DeviceSelectionForm : Form
    {
        /// <summary>
        /// The caller's list is kept by reference, not copied, so adding to or removing from it
        /// after construction shifts indices away from the ListBox rows.
        /// </summary>
        private List<XmlDevice> _devices;

        private ListBox listBoxDevices;
        private StyledButton1 btnOk;
        private StyledButton1 btnCancel;
        private Label labelTitle;

        public XmlDevice SelectedDevice { get; private set; }

        public DeviceSelectionForm(List<XmlDevice> devices)
        {
            // This must run before the list is filled, because listBoxDevices is only created
            // inside InitializeComponent.
            InitializeComponent();

            _devices = devices;

            // Popola la lista
            foreach (var device in devices)
            {
                // Rows are added in the same order as devices, so SelectedIndex indexes _devices
                // directly. Sorting or filtering the ListBox would break that mapping.
                string itemText = "[" + device.GetAttribute(XmlGlobals.ATTR_DEVICE_MODEL) + "] " +
                                     device.GetName() + " (" + device.GetUID() + ")";
                listBoxDevices.Items.Add(itemText);
            }

            // Seleziona il primo elemento
            if (listBoxDevices.Items.Count > 0)
            {
                // With this preselection, pressing OK right away picks devices[0].
                listBoxDevices.SelectedIndex = 0;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            int selectedIndex = listBoxDevices.SelectedIndex;
            // With an empty list nothing is selected (-1). The dialog then stays open, because
            // DialogResult is not set.
            if (selectedIndex >= 0)
            {
                SelectedDevice = _devices[selectedIndex];
                // Setting DialogResult on a form shown modally closes it and returns this value
                // from ShowDialog.
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                MessageBox.Show(T.getText("STR_PLEASE_CHOOSE_A_DEVICE"));
                return;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void DeviceSelectionForm_Load(object sender, EventArgs e)
        {
            // Localized texts replace the designer defaults when the form loads.
            btnOk.Text = T.getText("STR_OK");
            btnCancel.Text = T.getText("STR_CANCEL");
            labelTitle.Text = T.getText("STR_SELECT_DEVICE");
        }

        private void InitializeComponent()
        {
            this.listBoxDevices = new System.Windows.Forms.ListBox();
            this.btnOk = new BelbedexCustomControlsLib.StyledButton1();
            this.btnCancel = new BelbedexCustomControlsLib.StyledButton1();
            this.labelTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // listBoxDevices
            this.listBoxDevices.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listBoxDevices.FormattingEnabled = true;
            this.listBoxDevices.ItemHeight = 26;
            this.listBoxDevices.Location = new System.Drawing.Point(12, 57);
            this.listBoxDevices.Name = "listBoxDevices";
            this.listBoxDevices.Size = new System.Drawing.Size(563, 160);
            this.listBoxDevices.TabIndex = 0;
            // btnOk
            this.btnOk.BackColor = System.Drawing.Color.LightGray;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Bold);
            this.btnOk.ForeColor = System.Drawing.Color.Black;
            this.btnOk.Location = new System.Drawing.Point(12, 223);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(122, 52);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // btnCancel
            this.btnCancel.BackColor = System.Drawing.Color.LightGray;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Dosis", 12F, System.Drawing.FontStyle.Bold);
            this.btnCancel.ForeColor = System.Drawing.Color.Black;
            this.btnCancel.Location = new System.Drawing.Point(466, 223);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(106, 52);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Annulla";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // labelTitle
            this.labelTitle.Font = new System.Drawing.Font("Dosis", 16.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.Location = new System.Drawing.Point(13, 9);
            this.labelTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(562, 42);
            this.labelTitle.TabIndex = 3;
            this.labelTitle.Text = "Device Selector";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DeviceSelectionForm
            // 
            this.ClientSize = new System.Drawing.Size(584, 289);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.listBoxDevices);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "DeviceSelectionForm";
            this.Load += new System.EventHandler(this.DeviceSelectionForm_Load);
            this.ResumeLayout(false);

        }
    }
}
