using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BelbedexCustomControlsLib;
using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using USharpShared;

namespace CallMeManager
{
    /// <summary>
    /// The choice of the site to work on: one of the account's sites, or a new one of the kind
    /// FormChooseSite gives. OK leaves the choice in SelectedSite; Cancel logs out; Abort means
    /// the cloud could not be reached.
    /// </summary>
    public class FormSiteList : LocalizableForm
    {
        public SiteInfo SelectedSite { get; private set; }

        private readonly List<JSONSite> mSites = new List<JSONSite>();
        private readonly ListBox listBoxSites = new ListBox { Dock = DockStyle.Fill, DisplayMember = "name", IntegralHeight = false };

        public FormSiteList() : base(false, null, true)
        {
            StyledButton1 buttonOpen = new StyledButton1 { Text = T.getText("STR_OPEN"), Dock = DockStyle.Fill };
            StyledButton1 buttonNew = new StyledButton1 { Text = T.getText("STR_NEW_SITE"), Dock = DockStyle.Fill };
            StyledButton1 buttonLogout = new StyledButton1 { Text = T.getText("STR_LOGOUT"), Dock = DockStyle.Fill, DialogResult = DialogResult.Cancel };
            buttonOpen.Click += (sender, e) => openSelectedSite();
            listBoxSites.DoubleClick += (sender, e) => openSelectedSite();
            buttonNew.Click += buttonNew_Click;

            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 2, Padding = new Padding(12) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.34F));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
            layout.Controls.Add(listBoxSites, 0, 0);
            layout.SetColumnSpan(listBoxSites, 3);
            layout.Controls.Add(buttonOpen, 0, 1);
            layout.Controls.Add(buttonNew, 1, 1);
            layout.Controls.Add(buttonLogout, 2, 1);
            Controls.Add(layout);

            Text = "CallMeManager - " + T.getText("STR_CHOOSE_SITE");
            Font = new Font("Dosis", 11F);
            ClientSize = new Size(520, 480);
            StartPosition = FormStartPosition.CenterScreen;
            AcceptButton = buttonOpen;
            CancelButton = buttonLogout;
            Load += FormSiteList_Load;
        }

        private void FormSiteList_Load(object sender, EventArgs e)
        {
            try
            {
                JSONServerResponse response = (JSONServerResponse)WaitWindow.Show(getSitesWorker, T.getText("STR_LOADING_DATA"), true, mSites);
                if (!response.isSuccess())
                {
                    FFMessageBox.Show(this, T.getText("STR_ERROR_API_CLOUD"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                FFMessageBox.Show(this, T.getText(ErrorHandler.isConnectionError(ex) ? "STR_NO_INTERNET_TEXT" : "STR_ERROR_API_CLOUD"), T.getText("STR_USER_LOGIN"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Abort;
                return;
            }
            mSites.Sort((a, b) => string.Compare(a.name, b.name, StringComparison.CurrentCultureIgnoreCase));
            listBoxSites.Items.AddRange(mSites.ToArray());
        }

        private void getSitesWorker(object sender, WaitWindowEventArgs e)
        {
            e.Result = BelbedexCloudApis.GetSites((List<JSONSite>)e.Arguments[0]).GetAwaiter().GetResult();
        }

        private void openSelectedSite()
        {
            JSONSite site = listBoxSites.SelectedItem as JSONSite;
            if (site != null)
            {
                // The type counts for a new site only: the window finds the kind of an existing one.
                SelectedSite = new SiteInfo(site.site_id, default(BelbedexCloudShare.eSiteType));
                DialogResult = DialogResult.OK;
            }
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            DialogResult siteType;
            using (FormChooseSite fcs = new FormChooseSite())
            {
                siteType = fcs.ShowDialog(this);
            }
            if (siteType == DialogResult.Cancel)
            {
                return;
            }
            BelbedexCloudShare.eSiteType type = BelbedexCloudShare.eSiteType.TWOVOICE;
            if (siteType == FormChooseSite.SITE_IPERVOICE)
            {
                type = BelbedexCloudShare.eSiteType.IPERVOICE;
            }
            else if (siteType == FormChooseSite.SITE_2VOICE_EXT)
            {
                type = BelbedexCloudShare.eSiteType.TWOVOICE_XML;
            }
            SelectedSite = new SiteInfo("0", type);
            DialogResult = DialogResult.OK;
        }
    }
}
