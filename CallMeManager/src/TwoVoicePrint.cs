/*
 * Shows a print dialog where the user chooses between letters for every channel and letters for
 * only the apartments checked in a list. The choice is handed back through selectedChannelsInfo
 * and DialogResult. The constructor adds one list row per ChannelPrintInfo and tags each row with
 * its object. When the showNonEmptyApartmentsOnly setting is on, it skips channels with no name,
 * and the print button applies the same filter in 'all' mode so both paths agree. The radio and
 * item-check handlers keep the list enabled only in select mode, and keep the print button enabled
 * in 'all' mode or while at least one row is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FendaTia.JSONElements;
using USharpShared;
using System.Reflection.Emit;
using BelbedexCustomControlsLib;

namespace CallMeManager
{
    public partial class TwoVoicePrint : LocalizableForm
    {
        public TwoVoicePrint(List<ChannelPrintInfo> channelsInfo)
        {
            InitializeComponent();

            ChannelsInfo = channelsInfo;

            selectedChannelsInfo = null;

            bool showNonEmptyAptOnly = SharedGlobal.SettingsManager.GetAppSetting<bool>("showNonEmptyApartmentsOnly", false);

            foreach (ChannelPrintInfo ch in ChannelsInfo)
            {
                if(ch.jChannel.channel_name == null && showNonEmptyAptOnly)
                    continue;

                // The row's own text is left blank, so the number and name land under the second
                // and third columns; the first column only holds the checkbox.
                ListViewItem lvi = new ListViewItem();
                lvi.SubItems.Add(ch.jChannel.channel_number.ToString());
                lvi.SubItems.Add(ch.jChannel.channel_name);
                listViewApartments.Items.Add(lvi);
                lvi.Tag = ch;
            }
            // The designer leaves both radio buttons unchecked, so this raises CheckedChanged,
            // which disables the list and enables printing before the form appears.
            radioButtonAllLetters.Checked = true;
        }

        private List<ChannelPrintInfo> ChannelsInfo;
        public List<ChannelPrintInfo> selectedChannelsInfo;

        private void FormPrintLetters_Load(object sender, EventArgs e)
        {
            Text = T.getText("STR_PRINT");
            listViewApartments.Columns[1].Text = T.getText("STR_2VOICE_NUMBER");
            listViewApartments.Columns[2].Text = T.getText("STR_APARTMENT");
            groupBoxPrintOptions.Text = T.getText("STR_PRINT_OPTIONS");

            // The label shows 127 by default, or the number of listed rows when only named
            // apartments are shown.
            int num = 127;
            bool showNonEmptyAptOnly = SharedGlobal.SettingsManager.GetAppSetting<bool>("showNonEmptyApartmentsOnly", false);

            if (showNonEmptyAptOnly)
            {
                num = listViewApartments.Items.Count;
            }
            
            radioButtonAllLetters.Text = T.getText("STR_PRINT_ALL", num.ToString());
            radioButtonSelectApartments.Text = T.getText("STR_PRINT_SELECTED");
            printButton.Text = T.getText("STR_PRINT");
            cancelButton.Text = T.getText("STR_CANCEL");
            checkBoxPrintSingleFile.Text = T.getText("STR_PRINT_ALL_LETTERS_IN_A_SINGLE_FILE");

            checkBoxPrintSingleFile.Checked = SharedGlobal.SettingsManager.GetAppSetting<bool>("printAllLettersInASingleFile", false);
            base.HideTitlebarIcon(this);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void radioButtonAllLetters_CheckedChanged(object sender, EventArgs e)
        {
            if(this.radioButtonAllLetters.Checked)
            {
                // Clearing checks here also raises ItemCheck for each row, which may disable
                // printing; the assignment below runs afterwards and overrides that.
                foreach (ListViewItem item in listViewApartments.CheckedItems)
                {
                    item.Checked = false;
                }
            }

            listViewApartments.Enabled = !this.radioButtonAllLetters.Checked;
            printButton.Enabled = radioButtonAllLetters.Checked || listViewApartments.CheckedItems.Count > 0;
        }

        private void printButton_Click(object sender, EventArgs e)
        {
            // Reused or created, then cleared, so a previous press leaves nothing behind.
            if(this.selectedChannelsInfo == null)
            {
                selectedChannelsInfo = new List<ChannelPrintInfo>();
            }
            selectedChannelsInfo.Clear();


            bool showNonEmptyAptOnly = SharedGlobal.SettingsManager.GetAppSetting<bool>("showNonEmptyApartmentsOnly", false);

            // In 'all' mode without the filter, the field is set to the very list passed to the
            // constructor, not a copy.
            if (this.radioButtonAllLetters.Checked)
            {
                if (showNonEmptyAptOnly)
                {
                    foreach (ChannelPrintInfo ch in ChannelsInfo)
                    {
                        if (ch.jChannel.channel_name == null)
                            continue;
                        this.selectedChannelsInfo.Add(ch);
                    }
                }
                else
                    this.selectedChannelsInfo = ChannelsInfo;
            }
            else if(0 < listViewApartments.CheckedItems.Count)
            {
                foreach (ListViewItem item in listViewApartments.CheckedItems)
                {
                    // The Tag was set to the row's ChannelPrintInfo in the constructor.
                    selectedChannelsInfo.Add((ChannelPrintInfo)(item.Tag));
                }
            }
            this.DialogResult = DialogResult.OK;
            // Saved only when printing; cancelling keeps the stored value.
            SharedGlobal.SettingsManager.SetAppSetting<bool>("printAllLettersInASingleFile", this.checkBoxPrintSingleFile.Checked);
            this.Close();
        }

        private void listViewApartments_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before CheckedItems changes, so the pending change is added in: with
            // one row checked being unchecked, 1 + -1 = 0 disables printing.
            int localChanged = (e.NewValue == CheckState.Checked) ? 1 : -1;
            printButton.Enabled = (listViewApartments.CheckedItems.Count + localChanged) > 0;
        }
    }
}
