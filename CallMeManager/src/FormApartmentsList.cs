/*
 * A modal picker over apartment records. Each record becomes a ticked ListView row that carries
 * the record in its Tag, and a select-all box ticks or unticks every row. OK gathers the ticked
 * records, in list order, into selectedApts and closes with DialogResult.OK. Cancel or Escape
 * closes with Cancel and leaves selectedApts null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ApartmentsExtractor.Extraction;
using BelbedexCustomControlsLib;
using USharpShared;

namespace CallMeManager
{
    /// <summary>
    /// The apartments read from a configuration file, all ticked at first; OK hands back the
    /// ticked ones in selectedApts.
    /// </summary>
    public class FormApartmentsList : LocalizableForm
    {
        /// <summary>
        /// Null until OK is clicked, so read it only after ShowDialog returns OK.
        /// </summary>
        public List<ApartmentRecord> selectedApts;

        private readonly ListView listViewApartments = new ListView { Name = "listViewApartments", Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true };
        private readonly StyledButton1 buttonOk = new StyledButton1 { Name = "buttonOk", Dock = DockStyle.Fill };

        public FormApartmentsList(List<ApartmentRecord> apartments) : base(true, null, false)
        {
            listViewApartments.Columns.Add(T.getText("STR_COLUMN"), 80);
            listViewApartments.Columns.Add(T.getText("STR_APT_NO"), 100);
            listViewApartments.Columns.Add(T.getText("STR_NAME"), 280);
            listViewApartments.Columns.Add(T.getText("STR_LOGICAL_ADDRESS"), 120);
            foreach (ApartmentRecord apt in apartments)
            {
                // The Tag holds the caller's own record object, so selectedApts hands back those
                // same instances.
                ListViewItem item = new ListViewItem(apt.columnId.ToString()) { Checked = true, Tag = apt };
                item.SubItems.Add(apt.aptNumber.ToString());
                item.SubItems.Add(apt.aptName);
                item.SubItems.Add(apt.logicalAddress);
                listViewApartments.Items.Add(item);
            }
            CheckBox checkBoxAll = new CheckBox { Text = T.getText("STR_SELECT_ALL"), Checked = true, Anchor = AnchorStyles.Left, AutoSize = true };
            // Ticking each row raises ItemChecked per row, which keeps the OK button's state in
            // step. Unticking a row by hand does not change this box.
            checkBoxAll.CheckedChanged += (sender, e) =>
            {
                foreach (ListViewItem item in listViewApartments.Items)
                {
                    item.Checked = checkBoxAll.Checked;
                }
            };
            // Its DialogResult closes the modal form with Cancel without needing a handler.
            StyledButton1 buttonCancel = new StyledButton1 { Text = T.getText("STR_CANCEL"), Dock = DockStyle.Fill, DialogResult = DialogResult.Cancel };
            buttonOk.Text = T.getText("STR_OK");
            buttonOk.Click += buttonOk_Click;
            // OK is enabled only while at least one row is ticked. With no apartments no row event
            // fires, so OK stays enabled and hands back an empty list.
            listViewApartments.ItemChecked += (sender, e) => buttonOk.Enabled = listViewApartments.CheckedItems.Count > 0;

            // The list fills row 0 across all three columns and the select-all box sits in row 1.
            // Cancel and OK take the two 120-pixel columns of the bottom row.
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 3, Padding = new Padding(12) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
            layout.Controls.Add(listViewApartments, 0, 0);
            layout.SetColumnSpan(listViewApartments, 3);
            layout.Controls.Add(checkBoxAll, 0, 1);
            layout.Controls.Add(buttonCancel, 1, 2);
            layout.Controls.Add(buttonOk, 2, 2);
            Controls.Add(layout);

            Text = T.getText("STR_APARTMENTS_FOUND", apartments.Count.ToString());
            Font = new Font("Dosis", 11F);
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = buttonCancel;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // A new list is built on each click, so no earlier selection carries over.
            selectedApts = new List<ApartmentRecord>();
            foreach (ListViewItem item in listViewApartments.CheckedItems)
            {
                selectedApts.Add((ApartmentRecord)item.Tag);
            }
            // Setting DialogResult closes the form when it is shown modally.
            DialogResult = DialogResult.OK;
        }
    }
}
