using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BelbedexCustomControlsLib;
using USharpShared;

namespace CallMeManager
{
    /// <summary>
    /// The letters to print for an XML site (Ipercom or 2Voice extended): all apartments or the
    /// ticked ones, and whether they go in a single file (kept in the setting
    /// printAllLettersInASingleFile). Print (OK) leaves the choice in selectedChannelsInfo.
    /// </summary>
    public class IpvPrint : LocalizableForm
    {
        public List<ChannelPrintInfo> selectedChannelsInfo;

        private readonly List<ChannelPrintInfo> mChannelsInfo;
        private readonly RadioButton radioButtonAllLetters = new RadioButton { Name = "radioButtonAllLetters", AutoSize = true };
        private readonly RadioButton radioButtonSelectApartments = new RadioButton { Name = "radioButtonSelectApartments", AutoSize = true };
        private readonly CheckBox checkBoxPrintSingleFile = new CheckBox { Name = "checkBoxPrintSingleFile", AutoSize = true };
        private readonly ListView listViewApartments = new ListView { Name = "listViewApartments", Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true };
        private readonly StyledButton1 printButton = new StyledButton1 { Name = "printButton", Dock = DockStyle.Fill };

        public IpvPrint(List<ChannelPrintInfo> channelsInfo, FormBrowseIpv.BelbedexSystemType system) : base(true, null, false)
        {
            mChannelsInfo = channelsInfo;
            // The floor is the apartment address of a 2Voice extended site; Ipercom has none.
            bool showFloor = system == FormBrowseIpv.BelbedexSystemType.TWOVOICE_XML;
            if (showFloor)
            {
                listViewApartments.Columns.Add(T.getText("STR_FLOOR"), 90);
            }
            listViewApartments.Columns.Add(T.getText("STR_APT_NO"), 90);
            listViewApartments.Columns.Add(T.getText("STR_APARTMENT"), showFloor ? 300 : 390);
            foreach (ChannelPrintInfo ch in channelsInfo)
            {
                ListViewItem item = new ListViewItem(showFloor ? ch.floor.ToString() : ch.jChannel.channel_number.ToString()) { Tag = ch };
                if (showFloor)
                {
                    item.SubItems.Add(ch.jChannel.channel_number.ToString());
                }
                item.SubItems.Add(ch.jChannel.channel_name);
                listViewApartments.Items.Add(item);
            }

            GroupBox groupBoxPrintOptions = new GroupBox { Text = T.getText("STR_PRINT_OPTIONS"), Dock = DockStyle.Fill };
            FlowLayoutPanel options = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            radioButtonAllLetters.Text = T.getText("STR_PRINT_ALL", channelsInfo.Count.ToString());
            radioButtonSelectApartments.Text = T.getText("STR_PRINT_SELECTED");
            checkBoxPrintSingleFile.Text = T.getText("STR_PRINT_ALL_LETTERS_IN_A_SINGLE_FILE");
            checkBoxPrintSingleFile.Checked = SharedGlobal.SettingsManager.GetAppSetting<bool>("printAllLettersInASingleFile", false);
            options.Controls.AddRange(new Control[] { radioButtonAllLetters, radioButtonSelectApartments, checkBoxPrintSingleFile });
            groupBoxPrintOptions.Controls.Add(options);

            StyledButton1 cancelButton = new StyledButton1 { Text = T.getText("STR_CANCEL"), Dock = DockStyle.Fill, DialogResult = DialogResult.Cancel };
            printButton.Text = T.getText("STR_PRINT");
            printButton.Click += printButton_Click;
            radioButtonAllLetters.CheckedChanged += radioButtonAllLetters_CheckedChanged;
            listViewApartments.ItemChecked += (sender, e) => updatePrintButton();

            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 3, Padding = new Padding(12) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 130F));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
            layout.Controls.Add(groupBoxPrintOptions, 0, 0);
            layout.SetColumnSpan(groupBoxPrintOptions, 3);
            layout.Controls.Add(listViewApartments, 0, 1);
            layout.SetColumnSpan(listViewApartments, 3);
            layout.Controls.Add(new PictureBox { Image = Properties.Resources.belbedex_logo, Size = new Size(70, 33), SizeMode = PictureBoxSizeMode.StretchImage }, 0, 2);
            layout.Controls.Add(cancelButton, 1, 2);
            layout.Controls.Add(printButton, 2, 2);
            Controls.Add(layout);

            Text = T.getText("STR_PRINT");
            Font = new Font("Dosis", 11F);
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(520, 520);
            StartPosition = FormStartPosition.CenterScreen;
            CancelButton = cancelButton;
            radioButtonAllLetters.Checked = true;
        }

        private void radioButtonAllLetters_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonAllLetters.Checked)
            {
                foreach (ListViewItem item in listViewApartments.CheckedItems)
                {
                    item.Checked = false;
                }
            }
            listViewApartments.Enabled = !radioButtonAllLetters.Checked;
            updatePrintButton();
        }

        private void updatePrintButton()
        {
            printButton.Enabled = radioButtonAllLetters.Checked || listViewApartments.CheckedItems.Count > 0;
        }

        private void printButton_Click(object sender, EventArgs e)
        {
            selectedChannelsInfo = new List<ChannelPrintInfo>();
            if (radioButtonAllLetters.Checked)
            {
                selectedChannelsInfo.AddRange(mChannelsInfo);
            }
            else
            {
                foreach (ListViewItem item in listViewApartments.CheckedItems)
                {
                    selectedChannelsInfo.Add((ChannelPrintInfo)item.Tag);
                }
            }
            SharedGlobal.SettingsManager.SetAppSetting<bool>("printAllLettersInASingleFile", checkBoxPrintSingleFile.Checked);
            DialogResult = DialogResult.OK;
        }
    }
}
