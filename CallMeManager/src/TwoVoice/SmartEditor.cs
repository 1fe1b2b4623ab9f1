/*
 * Hosts up to three section editors (residents, service codes, info messages) in one dialog,
 * filled from a cards data extractor, except in mixed mode, where residents come from a display
 * extractor instead. A load method must run before the form is shown: it fills the editors, sets
 * the has* flags and enables the buttons, and the Load handler then reads those flags to open the
 * first available section. The section buttons swap one editor into the content panel at a time.
 * Saving copies each loaded section back to its extractor, closes with OK and raises ConfigSaved
 * with the serialized configuration strings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ApartmentsExtractor.Extraction;
using USharpShared;

namespace CallMeManager.TwoVoice
{
    public partial class SmartEditor : Form
    {
        /// <summary>
        /// Created in the constructor and kept for the form's lifetime; exposed read-only so
        /// callers can reach the residents editor directly.
        /// </summary>
        ResidentsEditor mResidentsEditor;

        public ResidentsEditor ResidentsEditor => mResidentsEditor;

        CodeEditor mCodesEditor;
        InfoEditor mInfoEditor;
        private bool hasResidents = false;
        private bool hasCodes = false;
        private bool hasInfo = false;
        /// <summary>
        /// Set only in mixed mode; while true, service codes are neither loaded, saved nor
        /// selectable.
        /// </summary>
        private bool hasLCD = false;
        /// <summary>
        /// Routes saved residents to the display extractor and adds its configuration string to the
        /// ConfigSaved list.
        /// </summary>
        private bool isMixed = false;

        private ExtendedApartmentRecord.eDataType mType;

        private ECardsDataExtractor mDataExtactor;
        private AlphaJSONDataExtractor mDisplayExtactor;

        public event EventHandler<List<string>> ConfigSaved;

        public SmartEditor(ExtendedApartmentRecord.eDataType type, ECardsDataExtractor eCardsMaster, AlphaJSONDataExtractor displayMaster = null)
        {
            InitializeComponent();

            mType = type;
            mDataExtactor = eCardsMaster;
            mDisplayExtactor = displayMaster;
            //initialize the editors
            mResidentsEditor = new ResidentsEditor(type, mDataExtactor);
            mCodesEditor = new CodeEditor();
            mInfoEditor = new InfoEditor();

            this.ShowIcon = false;
            this.ControlBox = true;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Text = "";
            // Provisional; loadConfigurationHelper recomputes it from all three sections.
            btnSave.Enabled = mResidentsEditor.HasResidents;
        }
        internal void LoadMixedConfiguration()
        {
            isMixed = true;
            hasLCD = true;
            // Display Stuff
            mDataExtactor.parseConfigurationData(0, 9999);
            // Residents come from the display extractor here, while codes and info are still read
            // from the cards extractor, which is parsed first for that reason.
            ApartmentData residents = mDisplayExtactor.parseConfigurationData(0, 127);

            loadConfigurationHelper(residents);
        }
        public void LoadConfiguration()
        {
            mDataExtactor.parseConfigurationData(0, 9999);
            ApartmentData residents = mDataExtactor.GetApartments();

            loadConfigurationHelper(residents);

        }

        /// <summary>
        /// A section counts as present only if its data is non-empty; an empty list leaves its
        /// editor unloaded, its flag false and its button disabled.
        /// </summary>
        private void loadConfigurationHelper(ApartmentData residents)
        {
            if (residents.Apartments.Count > 0)
            {
                mResidentsEditor.LoadResidents(residents);
                hasResidents = true;
            }

            var codes = mDataExtactor.GetServiceDoorOpenerCodes();
            if (codes.Count > 0 && !hasLCD)
            {
                mCodesEditor.LoadServiceDoorOpenerCodes(codes);
                hasCodes = true;
            }

            var infos = mDataExtactor.GetInfoData();
            if (infos.Count > 0)
            {
                mInfoEditor.LoadInfoData(infos);
                hasInfo = true;
            }

            // With no section present, Save stays disabled and the dialog can only be cancelled.
            btnSave.Enabled = hasResidents || hasCodes || hasInfo;

            btnResidents.Enabled = hasResidents;
            btnCodes.Enabled = hasCodes && !hasLCD;
            btnMessages.Enabled = hasInfo;
            btnResidents.Text = T.getText("STR_RESIDENTS");
            btnCodes.Text = T.getText("STR_SERVICE_CODES");
            btnMessages.Text = T.getText("STR_MESSAGES");
            btnSave.Text = T.getText("STR_SAVE");
            btnClose.Text = T.getText("STR_CANCEL");
        }
        private void btnSave_Click(object sender, EventArgs e)
        {
            this.Hide();

            if (hasResidents)
            {
                var residents = mResidentsEditor.GetResidents();
                // Residents are written back to the extractor they came from: the display one in
                // mixed mode, otherwise the cards one.
                if(isMixed)
                {
                    mDisplayExtactor.SetApartments(residents);
                }
                else
                    mDataExtactor.SetApartments(residents);
            }

            if (hasCodes)
            {
                var codes = mCodesEditor.GetServiceDoorOpenerCodes();
                mDataExtactor.SetServiceDoorOpenerCodes(codes);
            }
            if (hasInfo)
            {
                var infos = mInfoEditor.GetInfoData();
                mDataExtactor.SetInfoData(infos);
            }
            this.DialogResult = DialogResult.OK;

            this.Close();

            // Runs after Close, so handlers receive the list once the dialog is gone; the cards
            // configuration is always first, followed by the display one when mixed.
            var list = new List<string>();
            list.Add(mDataExtactor.saveConfigurationString());
            if (isMixed)
            {
                list.Add(mDisplayExtactor.saveConfigurationString());
            }
            ConfigSaved?.Invoke(this, list);

        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnResidents_Click(object sender, EventArgs e)
        {
            this.panelContent.Controls.Clear();
            this.panelContent.Controls.Add(mResidentsEditor);
            // The active section's button is disabled so it marks the current view; the others
            // follow their has flags.
            btnResidents.Enabled = false;
            btnCodes.Enabled = hasCodes;
            btnMessages.Enabled = hasInfo;
        }

        private void btnCodes_Click(object sender, EventArgs e)
        {
            this.panelContent.Controls.Clear();
            mCodesEditor.Dock = DockStyle.Fill;
            this.panelContent.Controls.Add(mCodesEditor);
            btnCodes.Enabled = false;
            btnResidents.Enabled = hasResidents;
            btnMessages.Enabled = hasInfo;
        }

        private void btnMessages_Click(object sender, EventArgs e)
        {
            this.panelContent.Controls.Clear();
            mInfoEditor.Dock = DockStyle.Fill;
            this.panelContent.Controls.Add(mInfoEditor);
            btnMessages.Enabled = false;
            btnResidents.Enabled = hasResidents;
            btnCodes.Enabled = hasCodes;
        }

        private void SmartEditor_Load(object sender, EventArgs e)
        {
            // Picks the first available section in the order residents, codes, messages; with
            // none, the content panel stays empty.
            if (hasResidents)
            {
                btnResidents_Click(sender, e);
            }
            else if (hasCodes)
            {
                btnCodes_Click(sender, e);
            }
            else if (hasInfo)
            {
                btnMessages_Click(sender, e);
            }
        }
    }
}
