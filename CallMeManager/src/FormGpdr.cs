using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelbedexCustomControlsLib;
using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using USharpShared;

namespace CallMeManager
{
    /// <summary>
    /// The privacy statements of the cloud, each to accept or refuse. OK hands back one answer
    /// per statement, in the order of the statements, in StmAppliedList; the cloud matches the
    /// answers to its statements by that order.
    /// </summary>
    public class FormGpdr : LocalizableForm
    {
        public List<StmApplied> StmAppliedList = new List<StmApplied>();

        private readonly List<Dictionary<string, string>> mStatements;
        private readonly List<RadioButton[]> mAnswers = new List<RadioButton[]>();
        private readonly StyledButton1 buttonOk = new StyledButton1 { Name = "buttonOk", Dock = DockStyle.Fill };

        /// <summary>
        /// Reads the statements of this program's cloud origin with the user's answers; true when
        /// one of them has no answer yet. A failed read is reported over owner and gives an empty
        /// list.
        /// </summary>
        public static bool checkForGpdrUpdates(out List<Dictionary<string, string>> statements, IWin32Window owner)
        {
            statements = null;
            try
            {
                statements = (List<Dictionary<string, string>>)WaitWindow.Show(getGpdrStatusWorker, T.getText("STR_CONNECTING"), true, BelbedexHttpClient.getBelbedexHttpClientOrigin());
            }
            catch (Exception ex)
            {
                Logger.log("Privacy statements not read: " + ex.Message);
            }
            if (statements == null)
            {
                FFMessageBox.Show(owner, T.getText("STR_ERROR_API_CLOUD"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                statements = new List<Dictionary<string, string>>();
            }
            return statements.Any(stm => valueOf(stm, "is_applyed") != "1" && valueOf(stm, "is_applyed") != "-1");
        }

        private static void getGpdrStatusWorker(object sender, WaitWindowEventArgs e)
        {
            e.Result = BelbedexCloudGpdr.GetGpdrStatus((string)e.Arguments[0]).GetAwaiter().GetResult();
        }

        /// <summary>
        /// language: the user's language; the statements of a right-to-left language are shown
        /// right to left.
        /// </summary>
        public FormGpdr(List<Dictionary<string, string>> statements, string language, bool showInTaskbar) : base(false, null, showInTaskbar)
        {
            mStatements = statements ?? new List<Dictionary<string, string>>();
            FlowLayoutPanel panelStatements = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            foreach (Dictionary<string, string> stm in mStatements)
            {
                bool mandatory = valueOf(stm, "Mandatory") == "1";
                GroupBox box = new GroupBox { Text = valueOf(stm, "title") + (mandatory ? " (" + T.getText("STR_MANDATORY") + ")" : ""), Size = new Size(600, 170) };
                TextBox text = new TextBox { Text = valueOf(stm, "text"), Multiline = true, ReadOnly = true, TabStop = false, ScrollBars = ScrollBars.Vertical, Location = new Point(10, 24), Size = new Size(580, 100) };
                RadioButton accept = new RadioButton { Text = T.getText("STR_GDPR_ACCEPT"), Location = new Point(10, 132), AutoSize = true, Checked = valueOf(stm, "is_applyed") == "1" };
                RadioButton refuse = new RadioButton { Text = T.getText("STR_GDPR_REFUSE"), Location = new Point(300, 132), AutoSize = true, Checked = valueOf(stm, "is_applyed") == "-1" };
                accept.CheckedChanged += (sender, e) => updateOkButton();
                refuse.CheckedChanged += (sender, e) => updateOkButton();
                box.Controls.AddRange(new Control[] { text, accept, refuse });
                panelStatements.Controls.Add(box);
                mAnswers.Add(new[] { accept, refuse });
            }

            StyledButton1 buttonCancel = new StyledButton1 { Text = T.getText("STR_CANCEL"), Dock = DockStyle.Fill, DialogResult = DialogResult.Cancel };
            buttonOk.Text = T.getText("STR_OK");
            buttonOk.Click += buttonOk_Click;

            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 3, Padding = new Padding(12) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
            StyledLabel1 intro = new StyledLabel1 { Text = T.getText("STR_GDPR_INTRO"), Anchor = AnchorStyles.Left, AutoSize = true };
            layout.Controls.Add(intro, 0, 0);
            layout.SetColumnSpan(intro, 3);
            layout.Controls.Add(panelStatements, 0, 1);
            layout.SetColumnSpan(panelStatements, 3);
            layout.Controls.Add(buttonCancel, 1, 2);
            layout.Controls.Add(buttonOk, 2, 2);
            Controls.Add(layout);

            Text = T.getText("STR_PRIVACY");
            Font = new Font("Dosis", 11F);
            ClientSize = new Size(660, 520);
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = buttonCancel;
            if (language == "he" || (language ?? "").StartsWith("he-"))
            {
                RightToLeft = RightToLeft.Yes;
                RightToLeftLayout = true;
            }
            updateOkButton();
        }

        private static string valueOf(Dictionary<string, string> stm, string key)
        {
            string value;
            return stm.TryGetValue(key, out value) && value != null ? value : "";
        }

        /// <summary>
        /// OK needs an answer to every statement.
        /// </summary>
        private void updateOkButton()
        {
            buttonOk.Enabled = mAnswers.All(a => a[0].Checked || a[1].Checked);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            StmAppliedList = new List<StmApplied>();
            for (int i = 0; i < mStatements.Count; i++)
            {
                StmAppliedList.Add(new StmApplied { is_applyed = mAnswers[i][0].Checked ? "1" : "-1", Mandatory = valueOf(mStatements[i], "Mandatory") == "1" ? "1" : "0" });
            }
            DialogResult = DialogResult.OK;
        }
    }
}
