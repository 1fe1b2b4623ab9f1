/*
 * Builds the tree for one selected site under an administrator node, running as a wait-window
 * worker. It loads the user profile, reloads licenses, and deletes cloud blobs that are not
 * classic 2Voice, keeping the site ids of the classic ones. It then fetches every site and, for
 * the one whose id matches the argument, takes one of three paths: classic site with a blob, XML
 * site with an ipercom_uid, or classic site without a blob, which first has a blob uploaded. Every
 * cloud call is awaited synchronously with GetAwaiter().GetResult(), so the worker thread blocks,
 * and message boxes go through Invoke. The administrator node is handed back in e.Result, which is
 * null when no profile loads.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Windows.Forms;

using FendaTia.BelbedexHttp;
using FendaTia.JSONElements;
using FendaTia.XMLElements;
using FendaTia.Licenses;
using BelbedexCustomControlsLib;
using USharpShared;
using USharpShared.SharedUtils;


namespace CallMeManager
{
    public partial class FormBrowseIpv : BelbedexCustomControlsLib.LocalizableForm
    {
        public enum BelbedexSystemType : int
        {
            TWOVOICE = 0,
            TWOVOICE_XML = 1,
            IPERCOM = 2
        }

        protected void loadIpvTreeNodesWorker(Object sender, BelbedexCustomControlsLib.WaitWindowEventArgs e)
        {
            PerformanceLogger.Instance.StartElapsedTime();
            // Stays -1 when no arguments are passed, and then only a site whose id parses to -1
            // would be processed.
            int siteId = -1;
            if (e.Arguments != null && ((List<object>)e.Arguments).Count > 0)
            {
                // The first argument must be a boxed int; any other type throws
                // InvalidCastException.
                siteId = (int)((List<object>)e.Arguments)[0];
            }
            JSONAdministrator administrator = null;
            TreeNode administratorNode = null;
            e.Result = null;

            administrator = FendaTia.BelbedexHttp.BelbedexCloudAuth.GetUserProfile().GetAwaiter().GetResult();
            if (administrator != null)
            {
                administratorNode = new TreeNode(administrator.email);
                administratorNode.Tag = administrator;
                administratorNode.ImageIndex = 0;
                administratorNode.SelectedImageIndex = 6;
                // Set before the sites are loaded, but the same node object later gets the site's
                // children, so the result includes them.
                e.Result = administratorNode;
            }
            PerformanceLogger.Instance.Log("[STEP1] Loaded user");

            // refresh licenses in the application
            FendaTia.Licenses.LicenseManager.Instance().loadLicenseInfo();
            PerformanceLogger.Instance.Log("[STEP2] Loaded licenses");
            PerformanceLogger.Instance.Log("[STEP3] Loaded admin customizations");

            // now loading the administrator site
            if (administrator != null && administratorNode != null)
            {
                List<int> classic2VoiceSites = new List<int>();
                List<JSONSite> allSites = new List<JSONSite>();

                // Blobs that are not classic are deleted one at a time during this load. For each
                // classic blob its site id, which must be integer text for Int32.Parse, is
                // recorded.
                foreach (var item in BelbedexCloudBlob.GetUserBlobs(BelbedexCloudBlob.CMMBlobFilter).GetAwaiter().GetResult())
                {
                    if (!item.isClassic2Voice())
                    {
                        BelbedexCloudBlob.deleteBlobAsync(item.key).GetAwaiter().GetResult();
                        continue;
                    }
                    classic2VoiceSites.Add(Int32.Parse(item.getSiteId()));
                }
                PerformanceLogger.Instance.Log("[STEP4] Cleaned up xml blobs");

                // GetSites fills the list passed in. Every site is looped over, but only the one
                // matching siteId is processed.
                if (BelbedexCloudApis.GetSites(allSites).GetAwaiter().GetResult().isSuccess())
                {
                    foreach (JSONSite site in allSites)
                    {
                        bool result = false;
                        // Int32.Parse runs on every site's id, so a non-numeric id throws
                        // FormatException even for sites that would not match.
                        if (siteId == Int32.Parse(site.site_id))
                        {
                            BelbedexCustomControlsLib.WaitWindow.Instance.setText(T.getText("STR_PROCESSING_SITE", site.name));

                            // The classic-blob check comes first, so a site with a classic blob is
                            // loaded as classic even if it also has an ipercom_uid.
                            if (classic2VoiceSites.Contains(Int32.Parse(site.site_id)))
                            {
                                PerformanceLogger.Instance.Log("...Processing 2Voice Classic Site: " + site.name + " (" + site.site_id + ")");
                                result = addClassic2VoiceSiteToTreeView(site, ref administratorNode);
                            }
                            else if (site.ipercom_uid != "")
                            {
                                PerformanceLogger.Instance.Log("...Processing XML Site: " + site.name + " (" + site.site_id + ")");
                                bool ignoreMe;
                                result = addXMLSiteToTreeView(site, ref administratorNode, out ignoreMe);
                            }
                            else
                            {
                                PerformanceLogger.Instance.Log("...Processing 2Voice Classic Site without blob: " + site.name + " (" + site.site_id + ")");
                                // Its return value is not checked, so the site is added to the
                                // tree whether or not the upload succeeded.
                                create2VoiceBlobForSite(site);
                                result = addClassic2VoiceSiteToTreeView(site, ref administratorNode);
                            }

                            PerformanceLogger.Instance.Log("...Done (" + result + ")");
                            if (!result)
                            {
                                // Invoke runs the message box on the UI thread, because this
                                // method runs on the worker thread.
                                Invoke((MethodInvoker)delegate { FFMessageBox.Show(this, T.getText("STR_UNABLE_TO_LOAD_SITE_UC_FAILURE"), T.getText("STR_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error); });
                            }
                        }
                    }
                }
            }
            PerformanceLogger.Instance.Log("[STEP5] All user sites on BelbedexCloud have been scanned");
        }

        /// <summary>
        /// Builds a JSON array with one entry per device and uploads it under the site's blob key.
        /// For example, two devices give "[{...},{...}]". site_id is written unquoted, so it must
        /// be numeric text; name and description are written as JSON strings (quotes and
        /// backslashes escaped). With no devices nothing is uploaded and the method returns false.
        /// </summary>
        private bool create2VoiceBlobForSite(JSONSite site)
        {
            string blobKey = BelbedexCloudBlob.getBlobKeyFor(site);
            List<JSONDevice> devices = BelbedexCloudDevice.GetSiteDevices(site).GetAwaiter().GetResult();
            if (devices.Count > 0)
            {
                string cfgFileName = "[";
                foreach (JSONDevice device in devices)
                {
                    // On the first device the text is still "[", so the comma goes only between
                    // entries.
                    if (cfgFileName != "[")
                    {
                        cfgFileName += ",";
                    }
                    cfgFileName += "{" +
                        "\"device_ids\":" + "[\"" + device.device_id + "\"],"
                        + "\"siteId\":" + site.site_id + ","
                        + "\"name\":" + Newtonsoft.Json.JsonConvert.ToString(site.name) + "," + "\"description\":" + Newtonsoft.Json.JsonConvert.ToString(site.description) +
                        "}";
                }
                cfgFileName += "]";
                // Any status other than 200 OK counts as failure.
                return BelbedexCloudBlob.sendBlobAsync(blobKey, cfgFileName).GetAwaiter().GetResult() == HttpStatusCode.OK;
            }

            return false;
        }

        private static readonly SemaphoreSlim _show2VoiceExtSiteTabLock = new SemaphoreSlim(1, 1);
        
        /// <summary>
        /// Always returns true. The site node is attached before devices and stairs are fetched.
        /// Stair nodes are added only when loadStairsFromCloud returns true, and otherwise the site
        /// node has no children.
        /// </summary>
        private bool addClassic2VoiceSiteToTreeView(JSONSite site, ref TreeNode rootNode)
        {
            TreeNode siteNode = new TreeNode(site.name);
            siteNode.Tag = site;
            siteNode.ImageIndex = 20;
            siteNode.SelectedImageIndex = 21;
            rootNode.Nodes.Add(siteNode);
            // Devices are stored on the site, then each device's data is fetched in turn, and that
            // call's return value is not kept here.
            site.devices = BelbedexCloudDevice.GetSiteDevices(site).GetAwaiter().GetResult();
            foreach (var item in site.devices)
            {
                BelbedexCloudDevice.GetDeviceData(item).GetAwaiter().GetResult();
            }
            if (site.loadStairsFromCloud())
            {
                foreach (var stair in site.stairs)
                {
                    TreeNode stairNode = new TreeNode(stair.name);
                    stairNode.Tag = stair;
                    stairNode.ImageIndex = 3;
                    stairNode.SelectedImageIndex = 9;
                    siteNode.Nodes.Add(stairNode);
                    loadApartmentsIntoStair(stairNode);
                }
            }

            return true;
        }

        /// <summary>
        /// Decrypts kXML with KEF_SEED only to read the site node and its system attribute; the
        /// still-encrypted kXML is what goes to the import methods. LoadXml throws on malformed
        /// XML, and nothing here catches that. Returns false with system "" when no site node
        /// exists.
        /// </summary>
        private bool importSiteFromCloudKxml(string kXML, string customizationsXML, JSONSite site, out bool mustReloadLicenses, out XmlIpvDocument xmlDoc, out string system)
        {
            mustReloadLicenses = false;
            xmlDoc = new XmlIpvDocument();
            string tmpKxml = StringCipher.ForkDecrypt(kXML, KEF_SEED);
            xmlDoc.LoadXml(tmpKxml);
            // "//" finds the first site node at any depth in the document.
            var node = (XmlSite)xmlDoc.SelectSingleNode("//" + XmlGlobals.NODE_SITE);
            if (node == null)
            {
                system = "";
                return false;
            }
            try
            {
                // Defaults to "IPERCOM" when the attribute is absent or reading it throws. The
                // comparison with "2VOICE" is case-sensitive, so any other spelling takes the
                // QuanoRenCom path.
                system = "IPERCOM";
                if (node.HasAttribute(XmlGlobals.ATTR_SYSTEM))
                {
                    system = node.GetAttribute(XmlGlobals.ATTR_SYSTEM).ToString();
                }
                if (system.Equals("2VOICE"))
                {
                    return import2VoiceExtSiteFromCloudKxml(kXML, customizationsXML, site, ref xmlDoc);
                }
            }
            catch (Exception)
            {
                // A 2VOICE site whose import threw is not imported, rather than taken as ipercom.
                if (node.GetAttribute(XmlGlobals.ATTR_SYSTEM).Equals("2VOICE"))
                {
                    system = "2VOICE";
                    return false;
                }
                system = "IPERCOM";
            }
            // Reached for every system other than 2VOICE, including after a read that threw for a
            // non-2VOICE site. mustReloadLicenses can only become true on this path.
            return importIpercomSiteFromCloudKxml(kXML, customizationsXML, site, out mustReloadLicenses, ref xmlDoc);
        }

        /// <summary>
        /// Loads an XML site into the tree. An ipercom_uid of "0" fetches nothing and returns
        /// false. emptyQuanoRenComSite is true only when the uid was used and no kXML came back.
        /// </summary>
        private bool addXMLSiteToTreeView(JSONSite site, ref TreeNode rootNode, out bool emptyQuanoRenComSite)
        {
            // Cleared at the start of every XML site load.
            this.mNewSitesFound = string.Empty;
            bool mustReloadLicenses = false;

            bool result = false;
            XmlIpvDocument xmlDoc = new XmlIpvDocument();
            string system = "";
            emptyQuanoRenComSite = false;
            if (site.ipercom_uid != "0")
            {
                PerformanceLogger.Instance.Log($"   > Ok, '{site.name}' is a regular xml site");
                // first of all, set the ipercom_uid as the current one for the logged in user
                FendaTia.BelbedexHttp.BelbedexCloudShare.getInstance().SetQuanoRenComUID(site.ipercom_uid, site.name, null).GetAwaiter().GetResult();
                // get the kXML
                string kXML = FendaTia.BelbedexHttp.BelbedexCloudShare.getInstance().GetSiteKXMLData(site.ipercom_uid, true).GetAwaiter().GetResult();
                // get the customizations XML
                string customizationsXML = FendaTia.BelbedexHttp.BelbedexCloudShare.getInstance().GetSiteKXMLData(site.ipercom_uid, false).GetAwaiter().GetResult();
                PerformanceLogger.Instance.Log("   > GOT KXMLs");   
                // if kXML doesn't exist, there is nothing to import
                if (kXML != String.Empty)
                {
                    // import the KXMLs
                    result = importSiteFromCloudKxml(kXML, customizationsXML, site, out mustReloadLicenses,out xmlDoc,out system);
                    PerformanceLogger.Instance.Log("   > imported site from KXML, result = "+result);
                    emptyQuanoRenComSite = false;
                }
                else if (kXML == string.Empty)
                {
                        PerformanceLogger.Instance.Log("   > No KXML, ignoring this site in CMM");
                        emptyQuanoRenComSite = true;
                }
            }
            // True only after a successful import, and then replaced by the result of the tree
            // injection.
            if (result)
            {
                PerformanceLogger.Instance.Log("   > KXML parsed successfully, now adding site to the treeview");   
                // for IPERCOM system we need to parse and add all the nodes to the tree; as in
                // importSiteFromCloudKxml, every system but 2VOICE is one
                if (!system.Equals("2VOICE"))
                {
                    // parse and load the xmlDoc into the tree                
                    result = injectQuanoRenComSiteIntoTreeView(xmlDoc, ref rootNode, site);               
                }
                else // 2VOICE XML system
                {
                    // parse and load the xmlDoc into the tree
                    result = inject2VoiceExtSiteIntoTreeView(xmlDoc, ref rootNode);
                }
                // in this case we need to load the licenses as well
                if (mustReloadLicenses)
                {
                    // Runs whatever the injection returned, because only the import result gates
                    // this block.
                    LicenseManager.Instance().loadLicenseInfo();
                    PerformanceLogger.Instance.Log("   > Reloaded licenses");
                }
            }
            // False for uid "0", for an empty kXML, or for a failed import or injection.
            return result;
        }
    }
}
