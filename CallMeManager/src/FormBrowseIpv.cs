/*
 * Imports cloud-stored sites into the site browser form's XML model, and fills in missing
 * ipercom_uid values on cloud site records. Each import decrypts a KXML string with KEF_SEED,
 * loads it into a fresh XmlIpvDocument handed back through a ref parameter, and copies the cloud
 * JSONSite's identity onto the site node. It then applies custom channel names from the
 * CMMCustomDataManager singleton, which is reset for every import. inject2VoiceExtSiteIntoTreeView
 * takes a document of that kind and copies its site into mMasterDocument and under a tree node.
 * The cloud calls are awaited synchronously, so they block the calling thread until they finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FendaTia.JSONElements;
using FendaTia.BelbedexHttp;
using FendaTia.XMLElements;
using BelbedexCustomControlsLib;
using DialogResult = System.Windows.Forms.DialogResult;
using Button = System.Windows.Forms.Button;
using USharpShared;
using USharpShared.SharedUtils;
using System.Diagnostics.Eventing.Reader;
using System.Xml.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Principal;
using FendaTia.BelbedexIpvHttp;
using System.Security.Cryptography;
using System.Linq.Expressions;
using System.Net.Http;
using System.Xml.Xsl;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using Newtonsoft.Json;
using static CallMeManager.FormBrowseIpv;
using static CallMeManager.ErrorHandler;
using Newtonsoft.Json.Linq;

namespace CallMeManager
{
    public partial class FormBrowseIpv : LocalizableForm
    {
        bool mIsAddingNewNode;
        bool mIsEditingDevice;
        private JSONAdministrator mUser;
        private TabPage prevTabPage;
        private TreeNode prevSelectedNode;
        private int mClicks;
        private SiteInfo mSiteInfo;
        private JSONChannel selectedChannel;

        /// <summary>
        /// Win32 message id that switches a window's redrawing off or on, depending on whether
        /// wParam is 0 or 1.
        /// </summary>
        const int WM_SETREDRAW = 0xB;
        const int AUTO_REFRESH_TIME = 300000; //5*60*1000 in ms
        /// <summary>
        /// Seed shared by StringCipher.ForkDecrypt and ForkEncrypt. The same seed is used in both
        /// directions, so KXML re-encrypted for upload can be read again by the decrypt path.
        /// </summary>
        const string KEF_SEED = "<KXML_CIPHER_SEED>";
        private System.ComponentModel.IContainer components;
        private StyledTextBox1 textBoxPath;
        private TableLayoutPanel tableLayoutPanelMain;
        private Panel panel1;
        private Panel panel2;
        private TreeView treeViewSites;
        private ImageList imageListTreeView;
        private StyledButton1 printButton;
        private TableLayoutPanel tableLayoutPanel_treeView;
        private ImageList imageListListBoxDevices;
        private StyledButton1 reloadButton;
        private Button btnInfo;
        private StyledButton1 addNewButton;
        private StyledButton1 deleteButton;
        private TabControl tabControl;
        private TabPage tabPageWrapper;
        private Panel panelAdministrator;
        private TableLayoutPanel tableLayoutPanel8;
        private TabPage tabPageIpvSite;
        private TableLayoutPanel tableLayoutPanel2;
        private Label tabPageIpvSite_labelName;
        private TextBox tabIpvSite_textBoxSiteName;
        private Label tabPageIpvSite_labelDescr;
        private TextBox tabIpvSite_textBoxSiteDescr;
        private Label tabPageIpvSite_labelSiteId;
        private TextBox tabIpvSite_textBoxID;
        private TabPage tabPageIpvStair;
        private TableLayoutPanel tableLayoutPanel6;
        private Label tabIpvStair_labelName;
        private TextBox tabIpvStair_textBoxName;
        private Label tabIpvStair_labelDescription;
        private TextBox tabIpvStair_textBoxDescription;
        private Label tabIpvStair_labelID;
        private TextBox tabIpvStair_textBoxID;
        private TabPage tabPageDevice;
        private TableLayoutPanel tableLayoutPanel9;
        private StyledButton1 tabPageDevice_buttonSave;
        private StyledButton1 tabPageDevice_buttonCancel;
        private TableLayoutPanel tableLayoutPanelDeviceData;
        private Label tabDevice_labelUID;
        private TextBox tabDevice_textBoxDeviceDescr;
        private TextBox tabDevice_textBoxDeviceName;
        private TextBox tabDevice_textBoxDeviceId;
        private Label tabPageDevice_labelDescr;
        private Label tabPageDevice_labelName;
        private Label tabPageDevice_labelType;
        private ComboBox tabDevice_comboBoxDeviceType;
        private ComboBox tabDevice_comboBoxDeviceStatus;
        private Label tabPageDevice_labelStatus;
        private TabPage tabPageApt;
        private Panel panelApartment;
        private TableLayoutPanel tableLayoutPanel4;
        private Label tabPageApt_labelDescr;
        private Label tabPageApt_labelNumber;
        private Label tabPageApt_labelName;
        private Label tabApartment_labelNumber;
        private TextBox tabApartment_textBoxName;
        private TextBox tabApartment_textBoxDescription;
        private Label tabPageApt_LabelAssociatedUsers;
        private TableLayoutPanel tabPagetApt_Buttons;
        private StyledButton1 tabPageApt_saveButton;
        private StyledButton1 tabPageApt_cancelButton;
        private StyledButton1 buttonAddMasterUser;
        private StyledButton1 tabPageApt_updateButton;
        private TabPage tabPageIpvBlock;
        private TableLayoutPanel tableLayoutPanel10;
        private Label tabPageBlock_labelName;
        private TextBox tabPageBlock_textBoxName;
        private Label tabPageBlock_labelDescr;
        private TextBox tabPageBlock_textBoxDescr;
        private Label tabPageBlock_labelId;
        private TextBox tabPageBlock_textBoxID;
        private TabPage tabPageFloor;
        private TableLayoutPanel tableLayoutPanel11;
        private Label tabPageFloor_labelName;
        private TextBox tabPageFloor_textBoxName;
        private Label tabPageFloor_labelDescr;
        private TextBox tabPageFloor_textBoxDescr;
        private TabPage tabPageIpvApt;
        private TableLayoutPanel tableLayoutPanel12;
        private Label tabPageApartment_labelName;
        private TextBox tabPageApartment_textBoxName;
        private Label tabPageApartment_labelDescr;
        private TextBox tabPageApartment_textBoxDescr;
        private TableLayoutPanel tabIpvSite_Buttons;
        private StyledButton1 tabIpvSite_saveButton;
        private StyledButton1 tabIpvSite_cancelButton;
        private StyledButton1 tabIpvSite_buttonUpdate;
        private StyledButton1 tabIpvSite_transferButton;
        private TabPage tabPageSite;
        private StyledButton1 tabPageSite_buttonUpdate;
        private TableLayoutPanel tabPageSite_Buttons;
        private StyledButton1 tabPageSite_saveButton;
        private StyledButton1 tabPageSite_cancelButton;
        private TableLayoutPanel tableLayoutPanel7;
        private Label tabPageSite_labelName;
        private TextBox tabSite_textBoxSiteName;
        private Label tabPageSite_labelDescr;
        private TextBox tabSite_textBoxSiteDescr;
        private Label tabPageSite_labelSiteId;
        private TextBox tabSite_textBoxID;
        private CheckBox checkBoxApartmentsWithUsers;
        private TabPage tabPageStair;
        private TableLayoutPanel tabPageStair_ButtonsSave;
        private StyledButton1 tabPageStair_cancelSaveButton;
        private StyledButton1 tabPageStair_saveButton;
        private TableLayoutPanel tabPageStair_ButtonsUpdate;
        private StyledButton1 tabPageStair_cancelButton;
        private StyledButton1 tabPageStair_updateButton;
        private TableLayoutPanel tableLayoutPanel13;
        private Label tabStair_labelName;
        private TextBox tabStair_textBoxName;
        private StyledButton1 tabPageStair_buttonLoadAptFromFile;
        private TextBox tabStair_textBoxDescription;
        private Label tabStair_labelDescription;
        private TabPage tabPageDevices;
        private Panel panel3;
        private TableLayoutPanel tabPageDevices_tableLayoutDevices;
        private Label tabpagedevices_labelDelete;
        private Label tabpagedevices_labelEdit;
        private Label tabpagedevices_labelStatus;
        private Label tabPageDevices_labelType;
        private Label tabPageDevices_labelName;
        private TableLayoutPanel tableLayoutPanel14;
        private StyledButton1 tabPageDevices_buttonAdd;
        private StyledLabel1 tabDevices_labelDevices;
        private StyledButton1 btnWrapperWallet;
        private StyledButton1 btnWrapperGdpr;
        private TabPage tabPageIpvLicenses;
        private Panel panel5;
        private TableLayoutPanel tableLayoutPanel17;
        private StyledButton1 btnBack;
        private GroupBox gbUnlockBundle;
        private StyledLabel1 lblEnterCode;
        private StyledTextBox1 txtScratchCode;
        private StyledButton1 btnValidateCode;
        private DataGridView dgvLicenses;
        private Label tabPageApt_LabelLicensesAvailable;
        private Label tabPageApt_LabelLicensesInfo;
        private StyledButton1 btnUnlock;
        private StyledButton1 btnLicenses;
        private System.Windows.Forms.Button buttonLicenseInfo;
        private Label tabIpvSite_labelTypeLabel;
        private Label tabIpvSite_labelType;
        private Label tabPageSite_labelTypeLabel;
        private Label tabPageSite_labelType;
        private Label lblWelcome;

        private System.Windows.Forms.PictureBox debugTool;
        private bool autoRefreshOn = false;
        private bool showingWarning = false;
        private StyledButton1 btnWrapperUserProfile;
        private StyledButton1 btnConvertSiteTo2VExtended;
        private System.Windows.Forms.Panel panelSiteTransfer;
        private System.Windows.Forms.Label labelSiteTransferStatus;
        private StyledButton1 tabIpvSite_cancelSiteTransfer;

        /// <summary>
        /// Decrypts and loads the KXML into a new document that is assigned to xmlDoc before
        /// anything can fail, so the caller holds the loaded document even when false is returned.
        /// Returns false only when no site node exists; once one is found it returns true, whatever
        /// the channel updates did. Exceptions from decrypting, parsing or the cloud calls are not
        /// caught here and reach the caller.
        /// </summary>
        private bool import2VoiceExtSiteFromCloudKxml(string kXML, string customizationsXML, JSONSite site, ref FendaTia.XMLElements.XmlIpvDocument xmlDoc)
        {
            var success = false;

            xmlDoc = new XmlIpvDocument();
            // If the string cannot be decrypted or parsed, the exception leaves the method before
            // any shared state such as the customization manager is touched.
            var decryptedKxml = StringCipher.ForkDecrypt(kXML, KEF_SEED);

            xmlDoc.LoadXml(decryptedKxml);

            var xmlSite = (XmlSite)xmlDoc.SelectSingleNode("//" + XmlGlobals.NODE_SITE);
            if (xmlSite == null)
            {
                return success;
            }

     
            // The cloud record's site_id and description replace the values stored in the KXML, so
            // the customization lookups below are keyed by the cloud site_id.
            xmlSite.SetAttribute(XmlGlobals.ATTR_SITE_ID, site.site_id);
            xmlSite.SetAttribute(XmlGlobals.ATTR_DESCRIPTION, site.description);

            // The manager is reset with an empty family here, while the ipercom import passes the
            // site's family attribute. Customizations are added only if the reset instance reports
            // support for them.
            CMMCustomDataManager.CreateOrReset("");
            if (CMMCustomDataManager.getInstance().SiteSupportsCustomizations)
            {
                CMMCustomDataManager.getInstance().AddCustomization(site.site_id, customizationsXML);
            }

            xmlSite.enableKXMLSync();

            PerformanceLogger.Instance.Log("   > Import XML");
            import2VITXmlSite(xmlSite, true, false);

            // Channel processing runs on xmlSite itself, so the returned document keeps the custom
            // names and loses the channels (the tree's import builds them again from the cloud).
            var xmlChannels = xmlSite.SelectNodes("descendant-or-self::" + XmlGlobals.NODE_CHANNEL).Cast<XmlChannel>().ToList();
            xmlChannels.ForEach(xmlChannel =>
            {
                // The device is searched for first in the subtree of the channel's parent, and
                // then one level higher, in the grandparent's subtree.
                var xmlDevice = (XmlElement)xmlChannel.ParentNode.SelectSingleNode("descendant-or-self::" + XmlGlobals.NODE_DEVICE);

                if (xmlDevice == null)
                {
                    xmlDevice = (XmlElement)xmlChannel.ParentNode.ParentNode.SelectSingleNode("descendant-or-self::" + XmlGlobals.NODE_DEVICE);
                }

                // Custom names are keyed by device UID and channel number joined with a semicolon.
                // For example, device UID D7 and channel number 2 give the key "D7;2".
                var key = xmlDevice.Attributes[XmlGlobals.ATTR_DEVICE_UID].Value + ";" + xmlChannel.GetAttribute(XmlGlobals.ATTR_CHAN_NUMBER);

                var chanName = CMMCustomDataManager.getInstance().getCustomNameForTopologic(site.site_id, key);
                // An empty string means no custom name is stored, so the channel keeps the name it
                // had in the KXML.
                if (chanName != string.Empty)
                {
                    xmlChannel.SetAttribute(XmlGlobals.ATTR_NAME, chanName);
                    // The parent element's existing name attribute is overwritten as well, so it
                    // stays in step with the renamed channel.
                    xmlChannel.ParentNode.Attributes[XmlGlobals.ATTR_NAME].Value = chanName;
                    // The renamed channel is pushed to the cloud and waited on synchronously. Its
                    // result is discarded, so a failed push does not change what this method
                    // returns.
                    BelbedexCloudChannel.SetChannelInfo((JSONChannel)(object)xmlChannel.toJSONElement()).GetAwaiter().GetResult();
                }
            });

            // descendant:: excludes xmlSite itself and matches channels at any depth. Each one is
            // detached from its own parent, not from the site.
            var xmlChans = xmlSite.SelectNodes("descendant::" + XmlGlobals.NODE_CHANNEL).Cast<XmlNode>().ToList();
            xmlChans.ForEach(xmlChan =>
            {
                xmlChan.ParentNode.RemoveChild(xmlChan);
            });

            return true;
        }

        /// <summary>
        /// Copies the site from tempDocument into mMasterDocument, runs import2VITXmlSite on the
        /// copy, and adds tree nodes for it under rootNode. Only that import's success decides the
        /// return value. rootNode is read but never reassigned.
        /// </summary>
        private bool inject2VoiceExtSiteIntoTreeView(FendaTia.XMLElements.XmlIpvDocument tempDocument, ref TreeNode rootNode)
        {
            PerformanceLogger.Instance.Log("   > Injecting into treeview");

            var jsoncall = new JSONServerResponse();

            var xmlSite = (XmlSite)tempDocument.SelectSingleNode("//" + XmlGlobals.NODE_SITE);
            // ImportNode makes a deep copy owned by mMasterDocument. A node that belongs to
            // another XmlDocument cannot be appended to it directly.
            var xmlSiteImported = (XmlSite)mMasterDocument.ImportNode(xmlSite, true);
          
            mMasterDocument.DocumentElement.AppendChild(xmlSiteImported);
            
            jsoncall = import2VITXmlSite(xmlSiteImported, false, true);

            // The tree nodes are added before the import result is checked, so they appear even
            // when the import call failed.
            AddIpvTreeViewChildNodes(treeViewSites, rootNode.Nodes, xmlSiteImported, true);

            return jsoncall.isSuccess();
        }

        /// <summary>
        /// For each cloud site with a null or empty ipercom_uid, scans the blobs whose site id
        /// matches it and reads the site node from the blob. If that node has system="2VOICE" and a
        /// non-empty ipercom_uid, the uid decides the action. When another site in the list already
        /// has that uid, this site and its blob are deleted; otherwise the uid is written to this
        /// site and saved. Returns true as soon as one action succeeds, so each call changes at
        /// most one site.
        /// </summary>
        private bool Patch2VoiceExtSites(List<JSONSite> mySites, List<BelbedexBlob> blobs)
        {
            var success = false;

            foreach (var mySite in mySites)
            {
                if (mySite.ipercom_uid == null || mySite.ipercom_uid == "")
                {
                    foreach (var blob in blobs)
                    {
                        if (blob.getSiteId() == mySite.site_id)
                        {
                            var kXML = BelbedexCloudBlob.getBlobAsStringAsync(blob.key).GetAwaiter().GetResult();
                            var doc = new XmlIpvDocument();

                            try
                            {
                                // Blobs shorter than 100 bytes, or ones that fail to load as XML,
                                // are skipped, and the next blob is tried.
                                var xmlstream = BelbedexCloudBlob.getBlobAsStream(blob.key);
                                if (xmlstream.Length < 100)
                                {
                                    continue;
                                }
                                doc.Load(xmlstream);
                            }
                            catch (Exception ex)
                            {
                                continue;
                            }

                            var site = (XmlSite)doc.SelectSingleNode("//" + XmlGlobals.NODE_SITE);

                            // XmlElement.GetAttribute returns an empty string for a missing
                            // attribute, so a site without "system" simply fails the comparison.
                            if (site != null && site.GetAttribute("system").Equals("2VOICE"))
                            {
                                var iuid = site.GetAttribute("ipercom_uid");

                                if (iuid != null && iuid != string.Empty)
                                {
                                    JSONSite jsite = null;
                                    foreach (var js in mySites)
                                    {
                                        // The site itself is excluded, so only a different record
                                        // holding the same uid counts as a duplicate.
                                        if (js.site_id != mySite.site_id && js.ipercom_uid == iuid)
                                        {
                                            jsite = js;
                                            break;
                                        }
                                    }

                                    if (jsite != null)
                                    {
                                        // Example: site A has no uid, site B has uid X, and A's
                                        // blob says X. A is treated as a duplicate, so A's cloud
                                        // record and its blob are deleted. Only DeleteSite's
                                        // result sets success; the blob deletion's result is
                                        // ignored.
                                        var result = BelbedexCloudApis.DeleteSite(mySite).GetAwaiter().GetResult();
                                        BelbedexCloudBlob.deleteBlobAsync(blob.key).GetAwaiter().GetResult();
                                        success = result.isSuccess();
                                    }
                                    else
                                    {
                                        // Example: A's blob says Y and no other site has Y.
                                        // A.ipercom_uid becomes Y, and the saved change decides
                                        // success.
                                        mySite.ipercom_uid = iuid;
                                        success = BelbedexCloudApis.ModiFySite(mySite).GetAwaiter().GetResult().isSuccess();
                                    }

                                    if (success)
                                    {
                                        return success;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // success is false at the start and changes only when an action is attempted; a true
            // result returns early above. Reaching this line therefore always returns false.
            return success;
        }

        /// <summary>
        /// Rebuilds an ipercom site from its decrypted KXML. It applies custom names, prunes
        /// unverified channels and registers a new device with its channels in the cloud. On
        /// success it re-encrypts and uploads the modified KXML and reports whether licenses must
        /// be reloaded. mustReloadLicenses stays false on every path that returns false. Progress
        /// is reported only when a WaitWindow instance exists.
        /// </summary>
        private bool importIpercomSiteFromCloudKxml(string kXML, string customizationsXML, JSONSite site, out bool mustReloadLicenses, ref FendaTia.XMLElements.XmlIpvDocument xmlDoc)
        {
            mustReloadLicenses = false;
            if (WaitWindow.Instance != null)
            {
                WaitWindow.Instance.setProgress(10);
            }
            xmlDoc = new XmlIpvDocument();
            var decryptedKxml = StringCipher.ForkDecrypt(kXML, KEF_SEED);
 
            xmlDoc.LoadXml(decryptedKxml);

            var xmlSite = (XmlSite)xmlDoc.SelectSingleNode("//" + XmlGlobals.NODE_SITE);
            if (xmlSite == null)
            {
                return false;
            }

            // Only site_id is replaced in the KXML. The cloud name and description are applied to
            // the copy imported into mMasterDocument further down.
            xmlSite.SetAttribute(XmlGlobals.ATTR_SITE_ID, site.site_id);
            // The manager is reset using the site's family attribute, with an empty string as the
            // default. When that family does not support customizations, an empty customization
            // string is registered instead.
            CMMCustomDataManager.CreateOrReset(xmlSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_FAMILY, ""));
            if (!CMMCustomDataManager.getInstance().SiteSupportsCustomizations)
            {
                customizationsXML = "";
            }
            xmlSite.enableKXMLSync();
            
            CMMCustomDataManager.getInstance().AddCustomization(site.site_id, customizationsXML);

            // The avatar test channel (AVATAR_TEST_CHANNEL) is dropped before names are restored and
            // channels are uploaded, so that it is neither renamed nor registered again.
            var vphone = (XmlIpvElement)xmlSite.SelectSingleNode("descendant-or-self::" + XmlGlobals.NODE_CHANNEL + string.Format("[@channel_number='{0}']", BelbedexCloudIpvDevice.AVATAR_TEST_CHANNEL));
            if (vphone != null)
            {
                vphone.ParentNode.RemoveChild(vphone);
            }

            var xmlChannels = xmlSite.SelectNodes("descendant-or-self::" + XmlGlobals.NODE_CHANNEL).Cast<XmlChannel>().ToList();
            xmlChannels.ForEach(xmlChannel =>
            {
                // Unlike the 2VOICE import, custom names are looked up by each channel's topology
                // attribute rather than by device UID and channel number.
                var key = xmlChannel.GetAttribute(XmlGlobals.ATTR_TOPOLOGY);

                var chanName = CMMCustomDataManager.getInstance().getCustomNameForTopologic(site.site_id, key);
                if (chanName != string.Empty)
                {
                    xmlChannel.SetAttribute(XmlGlobals.ATTR_NAME, chanName);
                }
            });

            // Under XPath 1.0, a comparison with a missing attribute is false. Example:
            // verified="0" with uptk_type="1" is selected, but a channel with no verified
            // attribute, or with uptk_type="2", is left alone.
            var xmlChannelsUnv = xmlSite.SelectNodes("descendant-or-self::" + XmlGlobals.NODE_CHANNEL + "[@verified != 1][@uptk_type != 2]").Cast<XmlChannel>().ToList();
            xmlChannelsUnv.ForEach(xmlChannel =>
            {
                // Unverified channels without the avatar attribute are removed only when the run
                // level is "release", in any letter case. Under other run levels they are kept.
                if (xmlChannel.Attributes.GetNamedItem(XmlGlobals.ATTR_CHAN_IS_AVATAR) == null)
                {
                    if (App.getRunLevel().Equals("release", StringComparison.InvariantCultureIgnoreCase))
                    {
                        xmlChannel.ParentNode.RemoveChild(xmlChannel);
                    }
                }
                else if (xmlChannel.GetAttribute(XmlGlobals.ATTR_CHAN_MAC).Length > 0)
                {
                    // An unverified avatar channel that has a MAC address stays, but its doorphone
                    // attribute is set to "0". GetAttribute returns "" for a missing MAC, so the
                    // length test cannot meet null.
                    xmlChannel.SetAttribute(XmlGlobals.ATTR_CHAN_DOORPHONE, "0");
                }
            });


            var xmlChansUnv = xmlSite.SelectNodes("descendant-or-self::" + XmlGlobals.NODE_CHANNEL + "[@verified != 1][@uptk_type != 2]");

            
            // The copy taken into mMasterDocument receives the cloud name, description and
            // site_id. Every device under the site is cloned and appended as a direct child of
            // that copy.
            var xmlSiteImported = (XmlIpvElement)mMasterDocument.ImportNode(xmlSite, true);
            xmlSiteImported.SetAttribute(XmlGlobals.ATTR_NAME, site.name);
            xmlSiteImported.SetAttribute(XmlGlobals.ATTR_DESCRIPTION, site.description);
            xmlSiteImported.SetAttribute(XmlGlobals.ATTR_SITE_ID, site.site_id);

            var xmlDevices = xmlSite.SelectNodes("descendant::" + XmlGlobals.NODE_DEVICE).Cast<XmlNode>().ToList();
            foreach (var xmlD in xmlDevices)
            {
                var tempDevice = xmlD.CloneNode(true);
                var x = mMasterDocument.ImportNode(tempDevice, true);
                xmlSiteImported.AppendChild(x);
            }

            var xmlDevice = (XmlDevice)xmlSite.SelectSingleNode(XmlGlobals.NODE_DEVICE);
            // A new device is created in mMasterDocument and registered in the cloud against
            // xmlSite. If registration fails, the method returns false before xmlDoc is modified
            // further or anything is uploaded.
            xmlDevice = XmlDevice.createNew(mMasterDocument);

            var jsoncall = BelbedexCloudIpvDevice.addDevice2UC(xmlSite, xmlDevice, true).GetAwaiter().GetResult();
            if (!jsoncall.isSuccess())
            {
                return false;
            }

            // The new device belongs to mMasterDocument, so it is imported into xmlDoc before
            // being appended to the site. The upload below therefore includes it.
            var xmlChild = xmlSite.OwnerDocument.ImportNode(xmlDevice, true);
            xmlSite.AppendChild(xmlChild);

            var jsoncallChans = BelbedexCloudIpvDevice.addChannelsToDevice(xmlSite, xmlDevice, WaitWindow.Instance, 10).GetAwaiter().GetResult();

            if (WaitWindow.Instance != null)
            {
                WaitWindow.Instance.setProgress(60);
            }

            // The re-encrypted KXML is uploaded only when adding the channels succeeded; a failed
            // upload returns false.
            if (jsoncallChans.isSuccess())
            {
                // The uploaded text is the whole of xmlDoc after the removals, renames and the
                // added device. It is encrypted with the same seed used for decryption and stored
                // under the site's ipercom_uid attribute.
                var encryptedKxml = StringCipher.ForkEncrypt(xmlDoc.OuterXml, KEF_SEED);
                var callProfileCustomData = BelbedexCloudShare.getInstance().SetSiteKXMLData(encryptedKxml, xmlSite.GetAttribute(XmlGlobals.ATTR_IPERCOM_UID), true).GetAwaiter().GetResult();
                if (!callProfileCustomData)
                {
                    return false;
                }
            }
            
            if (!jsoncallChans.isSuccess())
            {
                return false;
            }

            // Reached only when both the channel registration and the upload succeeded. Whether
            // licenses must be reloaded is whatever IpvMoveAvatarLicensesIfNeeded reports for this
            // document.
            mustReloadLicenses = IpvMoveAvatarLicensesIfNeeded(xmlDoc, xmlSite);

            return true;
        }

        private System.Windows.Forms.Label tabApartment_UsersHeadingD;
        private Label tabApartment_UsersHeadingC;
        private Label tabApartment_UsersHeadingA;
        private Label tabApartment_UsersHeadingB;
        private TableLayoutPanel tableLayoutPanelUsers;
        private System.Windows.Forms.Label lblInstallerTransferStatus;
        private StyledLabel1 lblInstallerAccessAllowed;
        private StyledLabel1 lblAuthorizedInstaller;
        private System.Windows.Forms.Label lblInstallerEnabled;
        private StyledButton1 buttonDisableInstallerAccess;
        private StyledButton1 buttonReplaceInstaller;
        private System.Windows.Forms.Label lblCurrentInstaller;
        private StyledButton1 buttonCancelReplaceInstaller;
        private StyledButton1 buttonEnableInstallerAccess;
        private System.Windows.Forms.GroupBox tabIpvSite_groupBoxInstallerAuthorization;
        private StyledButton1 tabIpvSite_importButton;
    }
}
