/*
 * Shows the apartment records of one record type in an editable grid with a live search box, and
 * writes each accepted edit straight back into the record objects it was loaded with.
 * LoadResidents keeps the whole data set and fills one row per matching record, storing the record
 * in the row's Tag. ApplyFilter rebuilds the rows from that same set whenever the search text
 * changes. CellValidating and CellEndEdit check door codes and cut name lines to the display size
 * reported by the extractor. CellValueChanged then copies the value into the tagged record and
 * rebuilds its apartment name, so GetResidents hands back the loaded object carrying the edits.
 */
using ApartmentsExtractor.Extraction;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using USharpShared;

namespace CallMeManager.TwoVoice
{
    /// <summary>
    /// A panel that fills its parent; its column set is fixed at construction by the record type,
    /// giving one layout for Fasttalk and another for 2Voice.
    /// </summary>
    public class ResidentsEditor : Panel
    {
        /// <summary>
        /// Set once in the constructor; it selects the column layout, which records are shown, and
        /// whether name lines are truncated, which happens only for 2Voice.
        /// </summary>
        private ExtendedApartmentRecord.eDataType dataType;
        private DataGridView grid;
        private TextBox txtSearch;
        /// <summary>
        /// May be null; every use goes through ?., and with no extractor the name lines are simply
        /// not truncated.
        /// </summary>
        private ECardsDataExtractor mECardsMaster;

        public event EventHandler<ApartmentData> ResidentsSaved;

        /// <summary>
        /// Holds every record passed to LoadResidents, of any type, not only the shown ones; grid
        /// rows point at its records through their Tag, so edits change it in place.
        /// </summary>
        private ApartmentData allResidents;

        public bool HasResidents
        {
            // Counts all apartments in the set, including those of another record type that this
            // grid does not show.
            get => allResidents != null && allResidents.Apartments.Count > 0;
        }

        public ResidentsEditor(ExtendedApartmentRecord.eDataType type, ECardsDataExtractor eCardsMaster)
        {
            dataType = type;
            allResidents = new ApartmentData();
            mECardsMaster = eCardsMaster;
            // InitializeLayout must run first, since it creates the grid that InitializeGrid fills
            // with columns.
            InitializeLayout();
            InitializeGrid();
        }

        private void InitializeLayout()
        {
            this.Font = new Font("Dosis", 12f);
            Dock = DockStyle.Fill;
            BackColor = Color.White;

            TableLayoutPanel mainLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                RowCount = 4,
                ColumnCount = 1,
                Padding = new Padding(50, 0, 50, 0)
            };
            mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // The grid row takes all remaining height; the last row is a fixed 65 pixels and no
            // control is placed in it here.
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 65));

            Label lblHeader = new Label
            {
                Text = T.getText("STR_RESIDENTS").ToUpper(),
                Font = new Font("Dosis", 16f, FontStyle.Bold),
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                AutoSize = false,
                MinimumSize = new Size(100, 60)
            };
            mainLayout.Controls.Add(lblHeader, 0, 0);

            Panel searchBar = new Panel
            {
                Dock = DockStyle.Fill,
                Height = 30
            };

            PictureBox searchIcon = new PictureBox
            {
                Dock = DockStyle.Left,
                Width = 24,
                SizeMode = PictureBoxSizeMode.Zoom,
                Image = Properties.Resources.search
            };

            Panel iconGap = new Panel
            {
                Dock = DockStyle.Left,
                Width = 20
            };

            txtSearch = new TextBox
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(2)
            };
            // Typed search text is upper-cased, and ApplyFilter lower-cases it again and compares
            // it with lower-cased fields, so the search ignores case.
            txtSearch.CharacterCasing = CharacterCasing.Upper;
            txtSearch.TextChanged += TxtSearch_TextChanged;

            // Docked controls are laid out from the last added to the first, so the icon goes to
            // the far left and the gap sits beside it; the text box, added first, fills what is
            // left.
            searchBar.Controls.Add(txtSearch);
            searchBar.Controls.Add(iconGap);
            searchBar.Controls.Add(searchIcon);

            mainLayout.Controls.Add(searchBar, 0, 1);

            grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                AllowUserToAddRows = false,
                MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing,
                ColumnHeadersHeight = 40,
                BackgroundColor = Color.White,
                MinimumSize = new Size(100, 490)
            };
            mainLayout.Controls.Add(grid, 0, 2);

            this.Controls.Add(mainLayout);
            this.Text = string.Empty;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (this.Parent != null)
            {
                this.Dock = DockStyle.Fill;
                // Docks again to the new parent and asks it to lay out, so the panel is sized at
                // once after being attached.
                this.Parent.PerformLayout();
            }
        }

        private void InitializeGrid()
        {
            // Column order here must match the value order that LoadResidents and ApplyFilter pass
            // to Rows.Add. Fasttalk gets five columns: number, apartment, hidden type, Line1 and
            // Code1. 2Voice gets nine: the same three, then Line1 to Line4, Code1 and Code2.
            grid.Columns.Clear();

            var colId = new DataGridViewTextBoxColumn
            {
                Name = "ColumnId",
                HeaderText = T.getText("STR_COL_NO"),
                ReadOnly = true,
                FillWeight = 20
            };
            grid.Columns.Add(colId);

            var colApt = new DataGridViewTextBoxColumn
            {
                Name = "AptNumber",
                HeaderText = T.getText("STR_APT_NO"),
                ReadOnly = true,
                FillWeight = 30
            };
            grid.Columns.Add(colApt);

            // Hidden column that receives userCategory, so the row values line up with the columns
            // after it.
            var colType = new DataGridViewTextBoxColumn
            {
                Name = "UserType",
                HeaderText = "UserType",
                Visible = false
            };
            grid.Columns.Add(colType);

            if (dataType == ExtendedApartmentRecord.eDataType.eFasttalkRecord)
            {
                string[] emptyData = { "" };
                grid.Columns.Add("Line1", T.getText("STR_NOMINATIVE", emptyData));
                grid.Columns.Add("Code1", T.getText("STR_DOOR_OPENER_X", emptyData));
            }
            else if (dataType == ExtendedApartmentRecord.eDataType.e2VoiceRecord)
            {
                string[] stringData = { "1" };
                string[] stringData2 = { "2" };
                string[] stringData3 = { "3" };
                string[] stringData4 = { "4" };

                string[] res1 = { " (" + T.getText("STR_LINE_X", stringData) + ")" };
                string[] res2 = { " (" + T.getText("STR_LINE_X", stringData2) + ")" };
                string[] res3 = { " (" + T.getText("STR_LINE_X", stringData3) + ")" };
                string[] res4 = { " (" + T.getText("STR_LINE_X", stringData4) + ")" };
                
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Line1", HeaderText = T.getText("STR_NOMINATIVE", res1), FillWeight = 80 });
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Line2", HeaderText = T.getText("STR_NOMINATIVE", res2), FillWeight = 80 });
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Line3", HeaderText = T.getText("STR_NOMINATIVE", res3), FillWeight = 80 });
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Line4", HeaderText = T.getText("STR_NOMINATIVE", res4), FillWeight = 80 });
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Code1", HeaderText = T.getText("STR_DOOR_OPENER_X", stringData), FillWeight = 40 });
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Code2", HeaderText = T.getText("STR_DOOR_OPENER_X", stringData2), FillWeight = 40 });
            }

            // These handlers hold the editing rules: validation before a value is committed,
            // copying into the record after it is, and the Line3/Line4 lock on selection.
            grid.CellValidating += Grid_CellValidating;
            grid.CellValueChanged += Grid_CellValueChanged;
            grid.SelectionChanged += Grid_SelectionChanged;
            grid.RowTemplate.Height = 40;

            // The editing TextBox can be shared between text cells, so its casing is set on every
            // edit: upper for the name lines, and back to normal for the code columns.
            grid.EditingControlShowing += (s, e) =>
            {
                if (e.Control is TextBox textBox)
                {
                    string colName = grid.Columns[grid.CurrentCell.ColumnIndex].Name;
                    if (colName == "Line1" || colName == "Line2" || colName == "Line3" || colName == "Line4")
                    {
                        textBox.CharacterCasing = CharacterCasing.Upper;
                    }
                    else
                    {
                        textBox.CharacterCasing = CharacterCasing.Normal;
                    }
                }
            };
            // When a name-line edit ends in the 2Voice layout, the cell is replaced by its text
            // cut to the line length and font settings that GetLineInfo returns for the record's
            // module and key. The floor-number flag is passed only for the last line of a card:
            // Line2 on a two-line card or Line4 on a four-line one. For example, Line2 on a
            // four-line card is cut without it.
            grid.CellEndEdit += (s, e) =>
            {
                string colName = grid.Columns[e.ColumnIndex].Name;
                if (colName == "Line1" || colName == "Line2" || colName == "Line3" || colName == "Line4")
                {
                    if (dataType == ExtendedApartmentRecord.eDataType.e2VoiceRecord)
                    {
                        var rec = grid.Rows[e.RowIndex].Tag as ExtendedApartmentRecord;
                        if (rec != null)
                        {
                            var info = mECardsMaster?.GetLineInfo(rec.moduleID, rec.keyNumber);
                            if (info != null)
                            {
                                bool isGridVisualLineValid = (colName == "Line2" && info.numberOfLines == 2) ||
                                                             (colName == "Line4" && info.numberOfLines == 4);

                                var cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                                string val = cell.Value?.ToString() ?? "";
                                string truncated = TwoVoice.DisplayUtils.DisplayTextHelper.TruncateForRealDisplay(
                                    val, info.lineLength, info.isLargeFont, info.isHalfWidth, info.isFloorNoVisible && isGridVisualLineValid);
                                // Writing the cell raises CellValueChanged, which copies the cut
                                // text into the record and its apartment name.
                                cell.Value = truncated;
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Applies the Line3/Line4 lock again for the newly current row; a row with no tagged
        /// record is left as it is.
        /// </summary>
        private void Grid_SelectionChanged(object sender, EventArgs e)
        {
            var rec = grid.CurrentRow?.Tag as ExtendedApartmentRecord;
            if (rec != null)
            {
                UpdateLineEditorsAvailability(grid.CurrentRow, rec);
            }
        }

        /// <summary>
        /// Records without four-line support get Line3 and Line4 made read-only and grey. The
        /// Contains check skips the Fasttalk layout, which has no such columns.
        /// </summary>
        private void UpdateLineEditorsAvailability(DataGridViewRow row, ExtendedApartmentRecord rec)
        {
            if (row == null || rec == null) return;

            bool supportsFourLines = rec.supportsFourLines;
            foreach (var colName in new[] { "Line3", "Line4" })
            {
                if (row.DataGridView.Columns.Contains(colName))
                {
                    var cell = row.Cells[colName];
                    if (cell != null)
                    {
                        cell.ReadOnly = !supportsFourLines;
                        cell.Style.BackColor = supportsFourLines ? Color.White : Color.LightGray;
                        cell.Style.ForeColor = supportsFourLines ? Color.Black : Color.DarkGray;
                    }
                }
            }
        }

        /// <summary>
        /// Empty input means clearing and is accepted for any record type. Other input must be one
        /// to four digits, and a Fasttalk code must not equal any opener code of another record in
        /// the whole set; 2Voice codes are not checked for duplicates. The comparison is on the
        /// exact string, so when called from CellValueChanged it is the padded form that is
        /// compared, e.g. "7" is checked as "0007".
        /// </summary>
        private bool ValidateCode(string newCode, ExtendedApartmentRecord currentRec)
        {
            if (string.IsNullOrEmpty(newCode) && currentRec.dataType == ExtendedApartmentRecord.eDataType.eFasttalkRecord)
            {
                return true;
            }
            if (string.IsNullOrEmpty(newCode))
            {
                return true; // Clearing a code is allowed
            }
            if (!Regex.IsMatch(newCode, @"^\d{1,4}$"))
            {
                return false;
            }
            if (currentRec.dataType == ExtendedApartmentRecord.eDataType.eFasttalkRecord)
            {
                // Gathers both opener codes of every other record in the full set, not just the
                // rows currently shown, skipping the edited record itself by reference.
                var existingCodes = allResidents.Apartments
                    .OfType<ExtendedApartmentRecord>()
                    .Where(r => r != currentRec)
                    .SelectMany(r =>
                    {
                        var codes = new List<string>();
                        if (!string.IsNullOrEmpty(r.doorOpener1)) codes.Add(r.doorOpener1);
                        if (!string.IsNullOrEmpty(r.doorOpener2)) codes.Add(r.doorOpener2);
                        return codes;
                    });
                if (existingCodes.Contains(newCode)) return false;
            }
            return true;
        }

        /// <summary>
        /// Runs before a cell value is committed; setting e.Cancel keeps the user in the cell until
        /// the code is valid, while the row's error text says why.
        /// </summary>
        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            string colName = grid.Columns[e.ColumnIndex].Name;
            string input = e.FormattedValue?.ToString() ?? "";

            // Covers Code1 and Code2; ValidateCode checks against the row's tagged record.
            if (colName.StartsWith("Code"))
            {
                if (!ValidateCode(input, grid.Rows[e.RowIndex].Tag as ExtendedApartmentRecord))
                {
                    grid.Rows[e.RowIndex].ErrorText = T.getText("STR_INVALID_AC_CODE");
                    e.Cancel = true;
                }
                else
                {
                    grid.Rows[e.RowIndex].ErrorText = "";
                }
            }
            else if (colName == "Line1" || colName == "Line2")
            {
                // Validate live during edit based on real display constraints
                if (dataType == ExtendedApartmentRecord.eDataType.e2VoiceRecord)
                {
                    var rec = grid.Rows[e.RowIndex].Tag as ExtendedApartmentRecord;
                    if (rec != null)
                    {
                        var info = mECardsMaster?.GetLineInfo(rec.moduleID, rec.keyNumber);
                        if (info != null)
                        {
                            // As at the end of the edit, the floor number shares only Line2 of
                            // a two-line card.
                            string truncated = TwoVoice.DisplayUtils.DisplayTextHelper.TruncateForRealDisplay(
                                input, info.lineLength, info.isLargeFont, info.isHalfWidth, info.isFloorNoVisible && colName == "Line2" && info.numberOfLines == 2);
                            // Writes back only when the helper changed the text, so unchanged
                            // input raises no extra value change.
                            if (truncated != input)
                            {
                                grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = truncated;
                            }
                        }
                    }
                }
            }
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header-row events carry a negative row index. Rows without a tagged record, such as
            // one whose Tag is not set yet, are ignored.
            if (e.RowIndex < 0) return;
            var rec = grid.Rows[e.RowIndex].Tag as ExtendedApartmentRecord;
            if (rec == null) return;

            string value = grid[e.ColumnIndex, e.RowIndex].Value?.ToString();
            string colName = grid.Columns[e.ColumnIndex].Name;

            // Each column writes its own record field; the name columns also rebuild aptName, and
            // the code columns normalize the value and write it back to the cell.
            switch (colName)
            {
                case "Line1":
                    rec.line1 = value;
                    // The apartment name is rebuilt from the first two lines on every change, for
                    // example "ROSSI" and "MARIO" give "ROSSI MARIO"; a four-line record keeps
                    // lines 3 and 4 in it, as the Line3 and Line4 cases do.
                    rec.aptName = rec.supportsFourLines ? (rec.line1 + " " + rec.line2 + " " + rec.line3 + " " + rec.line4).Trim() : rec.line1 + " " + rec.line2;
                    break;
                case "Line2":
                    rec.line2 = value;
                    rec.aptName = rec.supportsFourLines ? (rec.line1 + " " + rec.line2 + " " + rec.line3 + " " + rec.line4).Trim() : rec.line1 + " " + rec.line2;
                    break;
                case "Line3":
                    if (rec.supportsFourLines)
                    {
                        rec.line3 = value;
                        rec.aptName = (rec.line1 + " " + rec.line2 + " " + rec.line3 + " " + rec.line4).Trim();
                    }
                    else
                    {
                        // A record without four-line support cannot hold Line3 or Line4, so any
                        // value entered is wiped from the cell and the record is left unchanged.
                        grid[e.ColumnIndex, e.RowIndex].Value = null;
                    }
                    break;
                case "Line4":
                    if (rec.supportsFourLines)
                    {
                        rec.line4 = value;
                        rec.aptName = (rec.line1 + " " + rec.line2 + " " + rec.line3 + " " + rec.line4).Trim();
                    }
                    else
                    {
                        grid[e.ColumnIndex, e.RowIndex].Value = null;
                    }
                    break;
                case "Code1":
                    // Blank or whitespace-only input clears the code in both the record and the
                    // cell.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        rec.doorOpener1 = "";
                        grid[e.ColumnIndex, e.RowIndex].Value = "";
                    }
                    else if (value.Trim('0').Length == 0)
                    {
                        // Input like "0", "00", "000" resolves to all zeros
                        rec.doorOpener1 = "";
                        grid[e.ColumnIndex, e.RowIndex].Value = "";
                    }
                    else
                    {
                        // Non-zero codes are left-padded to four digits, e.g. "42" becomes "0042",
                        // then checked again, so a Fasttalk code is compared against the other
                        // records in its padded form.
                        value = value.PadLeft(4, '0');
                        if (ValidateCode(value, rec))
                        {
                            rec.doorOpener1 = value;
                            grid[e.ColumnIndex, e.RowIndex].Value = value;
                        }
                        else
                        {
                            // A rejected code puts back the record's previous value, so the cell
                            // and the record stay in step.
                            grid[e.ColumnIndex, e.RowIndex].Value = rec.doorOpener1;
                        }
                    }
                    break;
                case "Code2":
                    // Same rules as Code1, applied to doorOpener2.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        rec.doorOpener2 = "";
                        grid[e.ColumnIndex, e.RowIndex].Value = "";
                    }
                    else if (value.Trim('0').Length == 0)
                    {
                        // Input like "0", "00", "000" resolves to all zeros
                        rec.doorOpener2 = "";
                        grid[e.ColumnIndex, e.RowIndex].Value = "";
                    }
                    else
                    {
                        value = value.PadLeft(4, '0');
                        if (ValidateCode(value, rec))
                        {
                            rec.doorOpener2 = value;
                            grid[e.ColumnIndex, e.RowIndex].Value = value;
                        }
                        else
                        {
                            grid[e.ColumnIndex, e.RowIndex].Value = rec.doorOpener2;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Replaces the whole data set, with null giving an empty one, clears the grid and adds one
        /// row per record of this editor's type. Rows are ordered by column number and then by
        /// apartment number. The search text is not applied again, so after loading all matching
        /// rows show even if the search box holds text.
        /// </summary>
        public void LoadResidents(ApartmentData records)
        {
            allResidents = records ?? new ApartmentData();
            grid.Rows.Clear();
            var filtered = allResidents.Apartments
                .OfType<ExtendedApartmentRecord>()
                .Where(r => r.dataType == dataType)
                .OrderBy(r => r.columnId)
                .ThenBy(r => r.aptNumber);

            foreach (var rec in filtered)
            {
                // Fasttalk rows get five values and 2Voice rows nine, matching the columns built
                // in InitializeGrid.
                if (dataType == ExtendedApartmentRecord.eDataType.eFasttalkRecord)
                {
                    var row = grid.Rows[grid.Rows.Add(
                        rec.columnId,
                        rec.aptNumber,
                        rec.userCategory,
                        rec.line1,
                        rec.doorOpener1)];
                    row.Tag = rec;
                }
                else
                {
                    var row = grid.Rows[grid.Rows.Add(
                        rec.columnId,
                        rec.aptNumber,
                        rec.userCategory,
                        rec.line1,
                        rec.line2,
                        rec.line3,
                        rec.line4,
                        rec.doorOpener1,
                        rec.doorOpener2)];
                    row.Tag = rec;
                    // Locks or unlocks Line3 and Line4 per row as it is added, since each record
                    // has its own four-line support.
                    UpdateLineEditorsAvailability(row, rec);
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows from the full set on each search change, in the set's own order rather
        /// than sorted. A row matches when the lower-cased filter occurs in the column or apartment
        /// number, Line1, Line2 or either opener code; Line3 and Line4 are not searched. For
        /// example, typing "ROS" becomes "ros" and matches a Line1 of "Rossi".
        /// </summary>
        private void ApplyFilter(string filter)
        {
            grid.Rows.Clear();
            if (allResidents == null) return;

            IEnumerable<ExtendedApartmentRecord> filtered = allResidents.Apartments
                .OfType<ExtendedApartmentRecord>()
                .Where(r => r.dataType == dataType);

            // A blank or whitespace-only filter shows every record of this type.
            if (!string.IsNullOrWhiteSpace(filter))
            {
                string lowerFilter = filter.ToLower();
                filtered = filtered.Where(r =>
                    r.columnId.ToString().Contains(lowerFilter) ||
                    r.aptNumber.ToString().Contains(lowerFilter) ||
                    (r.line1?.ToLower().Contains(lowerFilter) ?? false) ||
                    (r.line2?.ToLower().Contains(lowerFilter) ?? false) ||
                    (r.doorOpener1?.ToLower().Contains(lowerFilter) ?? false) ||
                    (r.doorOpener2?.ToLower().Contains(lowerFilter) ?? false));
            }

            foreach (var rec in filtered)
            {
                DataGridViewRow row;
                if (dataType == ExtendedApartmentRecord.eDataType.eFasttalkRecord)
                {
                    row = grid.Rows[grid.Rows.Add(
                        rec.columnId,
                        rec.aptNumber,
                        rec.userCategory,
                        rec.line1,
                        rec.doorOpener1)];
                }
                else
                {
                    row = grid.Rows[grid.Rows.Add(
                        rec.columnId,
                        rec.aptNumber,
                        rec.userCategory,
                        rec.line1,
                        rec.line2,
                        rec.line3,
                        rec.line4,
                        rec.doorOpener1,
                        rec.doorOpener2)];
                    UpdateLineEditorsAvailability(row, rec);
                }
                // The Tag is set after the lock update, which takes the record directly rather
                // than reading it from the row.
                row.Tag = rec;
            }
        }

        /// <summary>
        /// Returns the field itself rather than a copy, so it carries every edit made through the
        /// grid.
        /// </summary>
        public ApartmentData GetResidents()
        {
            return allResidents;
        }

        /// <summary>
        /// Each change to the search text, including each keystroke, clears and refills the grid.
        /// </summary>
        private void TxtSearch_TextChanged(object sender, EventArgs e)
        {
            ApplyFilter(txtSearch.Text);
        }

        /// <summary>
        /// Controls whether the Line2 (second visual line) column is visible in the grid.
        /// Only meaningful for 2Voice mode; no-op for Fasttalk mode.
        /// </summary>
        public void SetLine2Visibility(bool visible)
        {
            // Only the 2Voice layout has a Line2 column; in the Fasttalk layout the lookup would
            // find no column.
            if (dataType == ExtendedApartmentRecord.eDataType.e2VoiceRecord)
            {
                grid.Columns["Line2"].Visible = visible;
            }
        }
    }
}
