/*
 * A control for editing the text lines of one InfoData entry at a time, with a combo box to choose
 * the entry. LoadInfoData fills the combo and selects its first item, which raises
 * SelectedIndexChanged and copies that entry's lines into the text boxes tbInfo1 onward. Each edit
 * in a box is uppercased, truncated and written straight into the selected entry's Lines. The
 * eventsOn flag stops the TextChanged handler from reacting while code sets box text. GetInfoData
 * returns the same list object that was passed in, with those edits applied.
 */
using ApartmentsExtractor.Extraction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using USharpShared;

namespace CallMeManager.TwoVoice
{
    public partial class InfoEditor : UserControl
    {
        /// <summary>
        /// Held by reference, so edits reach the caller's list directly.
        /// </summary>
        private List<InfoData> mInfoData;
        private int selectedItem;
        private bool eventsOn = true;
        public InfoEditor()
        {
            InitializeComponent();
            lblTitle.Text = T.getText("STR_INFO_MESSAGES").ToUpper();
            groupBox2.Text = T.getText("STR_MESSAGE_TEXT");
            lblTxtModule.Text = T.getText("STR_MODULE");
        }

        public void LoadInfoData(List<InfoData> infoData)
        {
            for (int i = 0; i < infoData.Count; i++)
            {
                comboModules.Items.Add(T.getText("STR_INFO_MODULE_NO", (i + 1).ToString()));
            }
            selectedItem = 0;
            mInfoData = infoData;
            // With an empty list nothing is selected, so loadSelectedItem never reads an entry
            // that does not exist.
            if (comboModules.Items.Count > 0)
            {
                comboModules.SelectedIndex = 0;
            }
        }

        private void loadSelectedItem()
        {
            InfoData infoData = mInfoData.ElementAt(selectedItem);
            eventsOn = false;
            for (int i = 0; i < InfoData.MAX_LINES; i++)
            {
                string controlName = "tbInfo" + (i + 1).ToString();
                // The Tag holds the zero-based line index, which tbInfo_TextChanged parses to know
                // which line to update.
                this.Controls.Find(controlName, true).First().Tag = i.ToString();
                this.Controls.Find(controlName, true).First().Text = infoData.Lines[i].ToUpper();
            }
            eventsOn = true;
        }

        private void comboModules_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedItem = comboModules.SelectedIndex;
            loadSelectedItem();
        }

        private void tbInfo_TextChanged(object sender, EventArgs e)
        {
            if (eventsOn)
            {
                // Cleared first so that assigning tb.Text below does not run this handler again.
                eventsOn = false;
                TextBox tb = (TextBox)sender;
                int index = int.Parse((string)tb.Tag);
                InfoData infoData = mInfoData.ElementAt(selectedItem);
                string displayedText = tb.Text.ToUpper();
                // Truncate for actual display width.
                displayedText = DisplayUtils.DisplayTextHelper.TruncateForRealDisplay(displayedText, 32, false, false, false);

                if (displayedText != tb.Text)
                {
                    // Replacing Text moves the caret, so the selection is saved and then clamped
                    // to the new length. For example, a caret at 10 in text shortened to 8 is
                    // placed at 8.
                    int selStart = tb.SelectionStart;
                    int selLength = tb.SelectionLength;
                    tb.Text = displayedText;
                    tb.SelectionStart = Math.Min(selStart, tb.Text.Length);
                    tb.SelectionLength = selLength;
                }

                infoData.Lines[index] = displayedText;
                eventsOn = true;
            }
        }

        public List<InfoData> GetInfoData()
        {
            return mInfoData;
        }
    }
}
