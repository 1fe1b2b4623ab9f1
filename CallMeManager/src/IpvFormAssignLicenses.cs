/*
 * Lets the user choose a licence operation (assign, remove or renew) and the apartments to apply
 * it to, then hands the choice back through public fields. The caller passes one channel list per
 * operation plus a full list. Picking an operation radio button sets selectedOP and points
 * Channels at the matching list. It then rebuilds the list view (refreshChannelList) and
 * recomputes the licence-type combo, info text and Run state (refreshAvailableLicenses). Run fills
 * selectedChannels, either from Channels or from the checked rows' Tags, and closes with OK; the
 * caller then reads selectedChannels, selectedOP and licenseTypeToUse. A separate button exports
 * every channel's licence state to a semicolon-separated CSV file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using FendaTia.JSONElements;

using USharpShared;
using FendaTia.Licenses;
using BelbedexCustomControlsLib;
using System.IO;

namespace CallMeManager
{
    public partial class IpvFormAssignLicenses : LocalizableForm
    {
        /// <summary>
        /// Values of selectedOP. Every Run-state branch and refreshAvailableLicenses test ASSIGN
        /// and RENEW first, so any other value takes the remove path there.
        /// </summary>
        public const int OPERATION_ASSIGN = 0;    
        public const int OPERATION_REMOVE = 1;
        public const int OPERATION_RENEW = 2;

        /// <summary>
        /// Channel lists supplied by the caller, one per operation, kept by reference. AllChannels
        /// is read only by makeCSV.
        /// </summary>
        private List<JSONChannel> ChannelsToAssign;
        private List<JSONChannel> ChannelsToRenew;
        private List<JSONChannel> ChannelsToRemove;
        private List<JSONChannel> AllChannels;

        /// <summary>
        /// Points at whichever operation list matches selectedOP; refreshChannelList and
        /// runButton_Click read it.
        /// </summary>
        private List<JSONChannel> Channels;
        private JSONDevice mDevice;
        /// <summary>
        /// Results for the caller after an OK close. selectedChannels is reset to null on every
        /// list rebuild and filled only by runButton_Click; selectedOP starts at 0, which is
        /// OPERATION_ASSIGN.
        /// </summary>
        public List<JSONChannel> selectedChannels;
        public int selectedOP;

        public LicenseManager.LicenseTypeInfo licenseTypeToUse = null; //null refer al sistema di allocazione classica 
        /// <summary>
        /// Used only in the default file name of the CSV export.
        /// </summary>
        private string mBranchName = "";

        public IpvFormAssignLicenses(JSONDevice device,List<JSONChannel> channelsToAssign, List<JSONChannel> channelsToRenew, List<JSONChannel> channelsToRemove, List<JSONChannel> allChannels, string branchName)
        {
            InitializeComponent();

            mDevice = device;  
            ChannelsToAssign = channelsToAssign;
            ChannelsToRenew = channelsToRenew;
            ChannelsToRemove = channelsToRemove;
            AllChannels = allChannels;

            // Matches the default selectedOP of 0, so Channels is set before any handler runs.
            Channels = ChannelsToAssign;

             mBranchName = branchName;
            

            // Setting Checked raises the CheckedChanged handlers wired in InitializeComponent.
            // Those handlers, not this constructor, set selectedOP, fill the list and set the Run
            // state.
            radioButtonAssign.Checked = true;
            radioButtonAllApartments.Checked = true;
            refreshChannelList();
        }

        /// <summary>
        /// Rebuilds the list view from Channels for the current selectedOP and forgets any earlier
        /// selection. A row is shown only if its licence state fits the operation: Assign lists
        /// channels with no assigned licence, Renew those with one, and Remove those whose status
        /// is exactly "ASSIGNED". Each shown row keeps its channel in Tag, which runButton_Click
        /// reads back.
        /// </summary>
        private void refreshChannelList()
        {
            this.selectedChannels = null;

            this.listViewApartments.Items.Clear();
            foreach (JSONChannel c in Channels)
            {
                // With the showNonEmptyApartmentsOnly setting on, channels with a null name are
                // skipped; with it off (default false) every channel is considered.
                if((c.channel_name != null) || !SharedGlobal.SettingsManager.GetAppSetting<bool>("showNonEmptyApartmentsOnly", false)) { 
                    // The first column is the empty checkbox column, so the name goes in the
                    // second subitem.
                    ListViewItem aptItem = new ListViewItem();
                    aptItem.SubItems.Add(c.channel_name);
                    JSONLicense license = LicenseManager.Instance().getAssignedLicenseDetails(c, mDevice);
                    if (this.selectedOP == OPERATION_RENEW && license != null)
                    {
                        listViewApartments.Items.Add(aptItem);

                        // The third subitem appears once refreshAvailableLicenses has added the
                        // expiry column for Renew.
                        aptItem.SubItems.Add(license.getExpirationDateForDisplay());
                        aptItem.Tag = c;
                    }
                    else if (this.selectedOP == OPERATION_ASSIGN && license == null)
                    {
                        listViewApartments.Items.Add(aptItem);
                        aptItem.Tag = c;
                    }
                    else if (this.selectedOP == OPERATION_REMOVE && (license != null) && license.LIC_STATUS.Equals("ASSIGNED"))
                    {
                        listViewApartments.Items.Add(aptItem);
                        aptItem.Tag = c;
                    }
                }
            }
        }

        


        /// <summary>
        /// Replaces the designer texts with translated ones, including the free-licence count in
        /// lblInfo, hides the License Pool button and refreshes the operation-dependent controls.
        /// </summary>
        private void IpvFormAssignLicenses_Load(object sender, EventArgs e)
        {
            this.Text = T.getText("STR_LICENSE_MANAGEMENT_TITLE");
            this.listViewApartments.Columns[1].Text = T.getText("STR_APARTMENT");
            this.groupBoxTargetSelection.Text = T.getText("STR_LICENSE_MANAGEMENT_TARGET_SELECTION");
            this.groupBoxLicenseOperation.Text = T.getText("STR_LICENSE_MANAGEMENT_OPERATION");
            this.radioButtonAllApartments.Text = T.getText("STR_LICENSE_PROCESS_ALL");
            this.radioButtonSelectApartments.Text = T.getText("STR_LICENSE_PROCESS_SELECTED");
            this.runButton.Text= T.getText("STR_LICENSE_MANAGEMEN_EXECUTE");
            this.cancelButton.Text = T.getText("STR_CANCEL");
            this.lblInfo.Text = T.getText("STR_LICENSE_MANAGEMENT_INFO_TEXT", LicenseManager.Instance().getAssignableLicenseNo().ToString());
            this.radioButtonAssign.Text = T.getText("STR_LICENSE_MANAGEMENT_ASSIGN");
            this.radioButtonRemove.Text = T.getText("STR_LICENSE_MANAGEMENT_REMOVE");
            this.radioButtonRenew.Text = T.getText("STR_LICENSE_MANAGEMENT_RENEW");
            this.buttonPool.Text = T.getText("STR_LICENSE_POOL");
            this.buttonPool.Visible = false;

            lblLicenseTypeToUse.Text = T.getText("STR_LICENSE_TYPE");
            refreshAvailableLicenses();
            HideTitlebarIcon(this, false);
        }

        /// <summary>
        /// Sets up the licence-type combo, info text, list columns and Run state for the current
        /// selectedOP, and points Channels at that operation's list. For Assign and Renew, Run is
        /// enabled only when the list is non-empty and the free or renewable count covers all of
        /// it: 4 channels to assign with 3 free licences gives 3 &lt; 4, so Run stays disabled.
        /// </summary>
        private void refreshAvailableLicenses() {
            if (selectedOP == OPERATION_ASSIGN)
            {
                // Items are key/value pairs shown by Key; cbLicenseTypeToUse_SelectedIndexChanged
                // casts the selected item back to KeyValuePair<string, LicenseTypeInfo>, so the
                // source must keep that shape.
                cbLicenseTypeToUse.DataSource = LicenseManager.Instance().getAvailableLicenseTypes(LicenseManager.LICENSE_OPERATION_ASSIGN).ToArray();
                cbLicenseTypeToUse.DisplayMember = "Key";
                cbLicenseTypeToUse.ValueMember = "Value";
                lblLicenseTypeToUse.Visible = cbLicenseTypeToUse.Visible = true;
                int availableNo = LicenseManager.Instance().getAssignableLicenseNo();
                lblInfo.Text = T.getText("STR_LICENSE_MANAGEMENT_INFO_TEXT", availableNo.ToString());
                runButton.Enabled = ((ChannelsToAssign.Count > 0) && !(availableNo < ChannelsToAssign.Count));
                Channels = ChannelsToAssign;
                // Column 2 is the expiry column, wanted only for Renew; removing it only when
                // three columns exist makes repeated calls harmless.
                if (listViewApartments.Columns.Count == 3)
                {
                    listViewApartments.Columns.Remove(listViewApartments.Columns[2]);
                }
            }
            else if (selectedOP == OPERATION_RENEW)
            {
                cbLicenseTypeToUse.DataSource = LicenseManager.Instance().getAvailableLicenseTypes(LicenseManager.LICENSE_OPERATION_RENEW).ToArray();
                cbLicenseTypeToUse.DisplayMember = "Key";
                cbLicenseTypeToUse.ValueMember = "Value";
                lblLicenseTypeToUse.Visible = cbLicenseTypeToUse.Visible = true;
                int renewableNo = LicenseManager.Instance().getRenewableLicenseNo();
                lblInfo.Text = T.getText("STR_LICENSE_MANAGEMENT_INFO_TEXT", renewableNo.ToString());
                runButton.Enabled = ((ChannelsToRenew.Count > 0) && !(renewableNo < ChannelsToRenew.Count));

                Channels = ChannelsToRenew;

                // Added only when missing, so repeated Renew refreshes don't stack extra columns.
                if (listViewApartments.Columns.Count < 3)
                {
                    listViewApartments.Columns.Add(T.getText("STR_LICENSE_EXPIRY_DATE"), 591, HorizontalAlignment.Left);
                }
            }
            else
            {
                //L'utente non sta usando le licenze NON c'è bisogno di mettere in risalto la tipologia di licenza
                lblLicenseTypeToUse.Visible = cbLicenseTypeToUse.Visible = false;

                // Remove needs no licence count, only at least one channel.
                runButton.Enabled = ChannelsToRemove.Count > 0;

                Channels = ChannelsToRemove;
                if (listViewApartments.Columns.Count == 3)
                {
                    listViewApartments.Columns.Remove(listViewApartments.Columns[2]);
                }
            }
            // The checks above cover the whole list; with apartments to select, Run waits for a
            // checked one (listViewApartments_ItemCheck), and none is checked when this runs.
            if (!radioButtonAllApartments.Checked)
            {
                runButton.Enabled = false;
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Closes with Cancel, unlike Run, which closes with OK.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Runs when the All radio button turns on or off, since choosing the other target unchecks
        /// it. Switching to All clears every row check and locks the list; switching to selection
        /// unlocks it.
        /// </summary>
        private void radioButtonAllApartments_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonAllApartments.Checked)
            {
                foreach (ListViewItem li in this.listViewApartments.CheckedItems)
                {
                    // Each uncheck raises listViewApartments_ItemCheck for that row.
                    li.Checked = false;
                }
            }

            this.listViewApartments.Enabled = !this.radioButtonAllApartments.Checked;

            if (selectedOP == OPERATION_ASSIGN)
            {
                int availableNo = LicenseManager.Instance().getAssignableLicenseNo();
                this.runButton.Enabled = (this.listViewApartments.CheckedItems.Count <= availableNo);
            }
            else if (selectedOP == OPERATION_RENEW)
            {
                int renewableNo = LicenseManager.Instance().getRenewableLicenseNo();
                this.runButton.Enabled = (this.listViewApartments.CheckedItems.Count <= renewableNo);
            }
            else
                this.runButton.Enabled = this.listViewApartments.CheckedItems.Count > 0;
            this.runButton.Enabled = this.radioButtonAllApartments.Checked || this.listViewApartments.CheckedItems.Count > 0;
            // refreshAvailableLicenses runs last, so its rules decide the final Run state: the
            // whole-list check with All, disabled with selection.
            refreshAvailableLicenses();
        }

        /// <summary>
        /// Fills selectedChannels from the current choice and closes with OK. With All, channels
        /// come straight from Channels, so refreshChannelList's licence-state filters do not apply,
        /// only the null-name filter when the setting is on. With selection, each checked row's Tag
        /// gives its channel; with nothing checked the list stays empty.
        /// </summary>
        private void runButton_Click(object sender, EventArgs e)
        {
            if (this.selectedChannels == null)
            {
                this.selectedChannels = new List<JSONChannel>();
            }

            this.selectedChannels.Clear();

            if (this.radioButtonAllApartments.Checked)
            {
                if (SharedGlobal.SettingsManager.GetAppSetting<bool>("showNonEmptyApartmentsOnly", false))
                { //se è selezionato il settaggio corrispondente a mostrare solo appartamenti non vuoti
                    foreach (JSONChannel c in Channels)
                    {
                        if (c.channel_name != null)
                        {
                            selectedChannels.Add(c);
                        }
                    }
                }
                else
                { //l'utente vuole mostrare anche gli appartamenti vuoti
                    // Assigns the same list object as Channels, so the caller receives the
                    // operation list itself.
                    this.selectedChannels = Channels;
                }
            }
            else if (0 < this.listViewApartments.CheckedItems.Count)
            {
                foreach (ListViewItem li in this.listViewApartments.CheckedItems)
                {
                    selectedChannels.Add((JSONChannel)(li.Tag));
                }
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void listViewApartments_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the check state changes, so CheckedItems.Count does not yet
            // include this click and the +1 or -1 adds it. With 2 items checked and 3 licences
            // free, checking a third gives 2+1=3 and keeps Run enabled; checking a fourth gives 4
            // and disables it, as does unchecking the last one (0).
            int checkedAPT = ((e.NewValue == CheckState.Checked) ? 1 : -1);
            if (selectedOP == OPERATION_ASSIGN)
            {
                int availableNo = LicenseManager.Instance().getAssignableLicenseNo();
                this.runButton.Enabled = listViewApartments.CheckedItems.Count + checkedAPT > 0 && listViewApartments.CheckedItems.Count + checkedAPT <= availableNo;
            }
            else if (selectedOP == OPERATION_RENEW)
            {
                int renewableNo = LicenseManager.Instance().getRenewableLicenseNo();
                this.runButton.Enabled = listViewApartments.CheckedItems.Count + checkedAPT > 0 && listViewApartments.CheckedItems.Count + checkedAPT <= renewableNo;
            }
            else
                this.runButton.Enabled = (listViewApartments.CheckedItems.Count + checkedAPT) > 0;
        }

        /// <summary>
        /// Each operation handler also fires for the button being unchecked, so it acts only when
        /// its own button becomes checked. selectedOP and Channels must be set before
        /// refreshChannelList, which filters rows by them.
        /// </summary>
        private void radioButtonAssign_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                selectedOP = OPERATION_ASSIGN;
                Channels = ChannelsToAssign;
                refreshChannelList();
                refreshAvailableLicenses();
                this.lblInfo.Text = T.getText("STR_LICENSE_MANAGEMENT_INFO_TEXT", LicenseManager.Instance().getAssignableLicenseNo().ToString());
            }
        }

        /// <summary>
        /// Same sequence for Renew; lblInfo then shows the renewable count rather than the free
        /// count.
        /// </summary>
        private void radioButtonRenew_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                selectedOP = OPERATION_RENEW;
                Channels = ChannelsToRenew;
                refreshChannelList();
                refreshAvailableLicenses();
                this.lblInfo.Text = T.getText("STR_LICENSE_MANAGEMENT_INFO_TEXT", LicenseManager.Instance().getRenewableLicenseNo().ToString());
            }
        }

        /// <summary>
        /// Remove sets no count text, so lblInfo keeps what the previous operation showed.
        /// </summary>
        private void radioButtonRemove_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                selectedOP = OPERATION_REMOVE;
                Channels = ChannelsToRemove;
                refreshChannelList();
                refreshAvailableLicenses();
            }
        }

        private void buttonPool_Click(object sender, EventArgs e)
        {
            // Sets DialogResult to None before closing; Load hides this button.
            this.DialogResult = System.Windows.Forms.DialogResult.None;
            this.Close();
        }

        /// <summary>
        /// Asks for a target file, builds one row per channel in AllChannels via makeCSV, and
        /// writes a translated header plus the rows. Nothing is written if the dialog is not
        /// confirmed or makeCSV returns no rows.
        /// </summary>
        private void buttonCSV_Click(object sender, EventArgs e)
        {
            // Month and day are appended without zero padding, so the stamp varies in length:
            // month 3 day 5 adds 35 after the year, month 11 day 20 adds 1120.
            string systemTime = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
            SaveFileDialog ofd = new SaveFileDialog();
            ofd.OverwritePrompt = true;
            ofd.FileName = "Licenses-" + mBranchName + "-" + systemTime + ".csv";
            ofd.DefaultExt = "csv";
            ofd.Filter = T.getText("STR_CSV_FILES") + " (*.csv)|*.csv|" + T.getText("STR_ALL_FILES") + " (*.*)|*.*";
            
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                string out_csv_file_path = ofd.FileName;
                List<Dictionary<string, string>> csvRows = makeCSV();
                if (csvRows.Count > 0)
                {
                    using (Stream t = File.OpenWrite(out_csv_file_path))
                    {
                        // File.OpenWrite keeps existing content, so SetLength(0) truncates it;
                        // otherwise a shorter export would leave the old file's tail after the new
                        // text.
                        t.SetLength(0);
                        using (StreamWriter streamWriter = new StreamWriter(t))
                        {
                            // The header order must match the key order of each row below; fields
                            // are joined with ";", and the names (topology, apartment, licence type)
                            // go through csvField.
                            streamWriter.WriteLine(T.getText("STR_TOPOLOGIC") + ";" +
                                T.getText("STR_APARTMENT") + ";" +
                                T.getText("STR_LICENSE_ASSIGNED_CSV") + ";" +
                                T.getText("STR_LICENSE_TYPE") + ";" +
                                T.getText("STR_LICENSE_STATUS") + ";" +
                                T.getText("STR_LICENSE_ASSIGNMENT_DATE") + ";" +
                                T.getText("STR_LICENSE_EXPIRY_DATE") + ";" + 
                                T.getText("STR_DAYS_TO_EXPIRATION"));
                            foreach (Dictionary<string, string> dictionary in csvRows)
                            {
                                // Every row must carry all eight keys or the indexer throws
                                // KeyNotFoundException; makeCSV fills them in both of its
                                // branches.
                                string row = csvField(dictionary["topology"]) + ";" +
                                    csvField(dictionary["name"]) + ";" +
                                    dictionary["license_assigned"] + ";" +
                                    csvField(dictionary["license_type"]) + ";" +
                                    dictionary["license_status"] + ";" +
                                    dictionary["assignment_date"] + ";" +
                                    dictionary["expiration_date"] + ";" +
                                    dictionary["days_to_expiration"];
                                streamWriter.WriteLine(row);
                            }
                            streamWriter.Flush();
                        }
                    }
                }
            } 
        }

        /// <summary>
        /// A field holding ";", a quote or a line break goes in quotes, its quotes doubled, so
        /// "B1;A1" stays one column; any other field (null too) is written as it is.
        /// </summary>
        private static string csvField(string field)
        {
            return (field != null && field.IndexOfAny(new[] { ';', '"', '\r', '\n' }) >= 0) ? "\"" + field.Replace("\"", "\"\"") + "\"" : field;
        }

        private void cbLicenseTypeToUse_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Resetting to null first means an empty selection yields null rather than keeping the
            // previous type.
            licenseTypeToUse = null;
            if(cbLicenseTypeToUse.SelectedItem != null) //se e' solo di lettura selectItem potrebbe essere null
                licenseTypeToUse = ((KeyValuePair<string, LicenseManager.LicenseTypeInfo>)(cbLicenseTypeToUse.SelectedItem)).Value;

        }

        /// <summary>
        /// Builds one dictionary per channel in AllChannels, whatever the selected operation, with
        /// the same null-name filter as the list view. Channels without an assigned licence get
        /// "---" in every licence field.
        /// </summary>
        private List<Dictionary<string, string>> makeCSV()
        {
            List<Dictionary<string, string>> ret = new List<Dictionary<string, string>>();
            foreach (JSONChannel jsonChannel in AllChannels)
            {
                if ((jsonChannel.channel_name != null) || !SharedGlobal.SettingsManager.GetAppSetting<bool>("showNonEmptyApartmentsOnly", false))
                {
                    Dictionary<string, string> lineDictionary = new Dictionary<string, string>();
                    lineDictionary.Add("name", jsonChannel.channel_name);
                    lineDictionary.Add("topology", jsonChannel.topology);
                    JSONLicense license = LicenseManager.Instance().getAssignedLicenseDetails(jsonChannel, mDevice);
                    if (license != null)
                    {
                        lineDictionary.Add("license_assigned", T.getText("STR_YES"));
                        lineDictionary.Add("assignment_date", license.LIC_ASSIGNMENT_DATE);
                        lineDictionary.Add("license_type", license.LIC_TYPE_NAME);
                        lineDictionary.Add("license_status", license.LIC_STATUS);
                        // An empty expiry string gets "---" in both date columns.
                        if (license.LIC_EXPIRATION_DATE == "")
                        {
                            lineDictionary.Add("days_to_expiration", "---");
                            lineDictionary.Add("expiration_date", "---");
                        }
                        else
                        {
                            lineDictionary.Add("expiration_date", license.LIC_EXPIRATION_DATE);
                            // Days left are the fractional TotalDays from now, negative once
                            // expired: an expiry 36 hours ahead gives 1.5. DateTime.Parse reads
                            // the string with the current culture and throws FormatException on
                            // text it cannot parse.
                            lineDictionary.Add("days_to_expiration", (DateTime.Parse(license.LIC_EXPIRATION_DATE) - DateTime.Now).TotalDays.ToString());
                        }
                    }
                    else
                    {
                        lineDictionary.Add("license_assigned", T.getText("STR_NO"));
                        lineDictionary.Add("expiration_date", "---");
                        lineDictionary.Add("assignment_date", "---");
                        lineDictionary.Add("license_type", "---");
                        lineDictionary.Add("license_status", "---");
                        lineDictionary.Add("days_to_expiration", "---");
                    }
                    ret.Add(lineDictionary);
                }
             }
            return ret;
        }

        private void radioButtonSelectApartments_CheckedChanged(object sender, EventArgs e)
        {
            // Runs when selection mode turns on or off. refreshAvailableLicenses disables Run
            // while selection is on, since nothing is checked yet, and refreshChannelList rebuilds
            // the rows, which drops any checks.
            refreshAvailableLicenses();
            refreshChannelList();
        }
    }
}
