using ApartmentsExtractor.Extraction;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using USharpShared;

namespace CallMeManager.TwoVoice
{
    /// <summary>
    /// Service door-opener codes of the keyboard modules, one module at a time: its eight codes (two
    /// per key over the first four keys) are edited in place in the list that was loaded. A code is
    /// empty or one to four digits, never null.
    /// </summary>
    public class CodeEditor : UserControl
    {
        private List<ServiceDoorOpenerCodesData> mCodes;
        private ComboBox comboModules;
        private TextBox[] tbCodes = new TextBox[ServiceDoorOpenerCodesData.MAX_DOOR_OPENER_CODES];
        // Off until a module is shown, so typing before the load writes nowhere.
        private bool eventsOn = false;

        public CodeEditor()
        {
            Font = new Font("Dosis", 12f);
            BackColor = SystemColors.ControlLightLight;

            TableLayoutPanel layout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = tbCodes.Length + 3,
                AutoScroll = true,
                Padding = new Padding(50, 0, 50, 0)
            };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            // Title, module and code rows size to their content; the last, empty row takes the rest.
            for (int i = 0; i < layout.RowCount - 1; i++)
            {
                layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            Label lblTitle = new Label
            {
                Text = T.getText("STR_SERVICE_CODES").ToUpper(),
                Font = new Font("Dosis", 16f, FontStyle.Bold),
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                MinimumSize = new Size(100, 60)
            };
            layout.Controls.Add(lblTitle, 0, 0);
            layout.SetColumnSpan(lblTitle, 2);

            layout.Controls.Add(new Label { Text = T.getText("STR_MODULE"), AutoSize = true, Anchor = AnchorStyles.Right }, 0, 1);
            comboModules = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
            comboModules.SelectedIndexChanged += comboModules_SelectedIndexChanged;
            layout.Controls.Add(comboModules, 1, 1);

            for (int i = 0; i < tbCodes.Length; i++)
            {
                layout.Controls.Add(new Label { Text = T.getText("STR_DOOR_OPENER_X", (i + 1).ToString()), AutoSize = true, Anchor = AnchorStyles.Right }, 0, i + 2);
                // The Tag is the index of the code in DoorOpenerCodes.
                tbCodes[i] = new TextBox { Name = "tbCode" + (i + 1), MaxLength = 4, Width = 120, Tag = i, TextAlign = HorizontalAlignment.Center };
                tbCodes[i].TextChanged += tbCode_TextChanged;
                layout.Controls.Add(tbCodes[i], 1, i + 2);
            }

            Controls.Add(layout);
        }

        public void LoadServiceDoorOpenerCodes(List<ServiceDoorOpenerCodesData> codes)
        {
            mCodes = codes;
            comboModules.Items.Clear();
            for (int i = 0; i < codes.Count; i++)
            {
                comboModules.Items.Add(T.getText("STR_INFO_MODULE_NO", (i + 1).ToString()));
            }
            // mCodes is set first because selecting a module shows its codes at once.
            if (comboModules.Items.Count > 0)
            {
                comboModules.SelectedIndex = 0;
            }
        }

        public List<ServiceDoorOpenerCodesData> GetServiceDoorOpenerCodes()
        {
            // The same list that was loaded, edited in place.
            return mCodes;
        }

        private void comboModules_SelectedIndexChanged(object sender, EventArgs e)
        {
            eventsOn = false;
            ServiceDoorOpenerCodesData module = mCodes[comboModules.SelectedIndex];
            for (int i = 0; i < tbCodes.Length; i++)
            {
                tbCodes[i].Text = module.DoorOpenerCodes[i];
            }
            eventsOn = true;
        }

        private void tbCode_TextChanged(object sender, EventArgs e)
        {
            if (eventsOn)
            {
                // Assigning tb.Text below raises TextChanged again; the flag stops that re-entry.
                eventsOn = false;
                TextBox tb = (TextBox)sender;
                string code = new string(tb.Text.Where(c => c >= '0' && c <= '9').ToArray());
                if (code != tb.Text)
                {
                    int selStart = tb.SelectionStart;
                    tb.Text = code;
                    tb.SelectionStart = Math.Min(selStart, code.Length);
                }
                mCodes[comboModules.SelectedIndex].DoorOpenerCodes[(int)tb.Tag] = code;
                eventsOn = true;
            }
        }
    }
}
