/*
 * Decides which discovered devices qualify for configuration, security or key import by checking
 * model strings and device types against static whitelists, and orders device lists by type. The
 * singleton instance subscribes to a standard-interface topic, requests the site structure XML
 * over it, keeps the parsed document in mCMMData and reads the site name and uid from it.
 * updateCMMData then marks each channel as verified against a list of alive MAC addresses.
 * SyncKXMLOnBelbedexCloud chains these steps: it creates a cloud site, adds a placeholder device,
 * stores passwords and the embedded configuration file, uploads the encrypted document and adds
 * channels. The whitelist and sorting methods are static; the document methods rely on the
 * subscriber created in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml;
using System.IO;
using System.Threading;
using UPTK_Extension;
using static UPTK_Extension.UPTK_Extension_Wrapper;
using FendaTia.JSONElements;
using FendaTia.BelbedexHttp;
using FendaTia.XMLElements;
using FensaRa;
using FensaRa.Uptk;
using USharpShared;
using System.Windows.Forms;
using FendaTia.BelbedexIpvHttp;
using ResidentsWorker.QuanoRenComRemote.UPTKTools;

namespace PelraRel
{
    /// <summary>
    /// Singleton reached through create() and instance(), with static whitelist checks beside it.
    /// Disposing releases only the standard-interface subscriber.
    /// </summary>
    public class ConfigurationManagerLite : IDisposable
    {
        #region definitions

        /// <summary>
        /// Whitelists shared by every instance and filled once by loadWhiteLists; each check method
        /// calls loadWhiteLists before it reads them. Model lists hold exact model strings and type
        /// lists hold McastDevType values cast to int. loadWhiteLists adds no entries to the
        /// configuration type list, so configuration matching there rests on model strings alone.
        /// </summary>
        protected static List<string> _WhiteListModelsConfiguration = null;
        protected static List<int> _WhiteListTypesConfiguration = null;
        protected static List<string> _WhiteListModelsSecurity = null;
        protected static List<int> _WhiteListTypesSecurity = null;

        /// <summary>
        /// Device types that may import keys when a server is detected; loadWhiteLists puts only
        /// McastMasterTouch10ch in it.
        /// </summary>
        protected static List<int> _WhiteListTypesImportKeys = null;

        /// <summary>
        /// Used both as the component name of outgoing requests and as the subscription topic, so
        /// responses to initCMMDataFile's request come back on the topic this class listens to.
        /// </summary>
        protected const string CONFIG_MANAGER_STANDARD_INT = "CONFIG_MANAGER_STANDARD_INT";
        /// <summary>
        /// A named semaphore with a count of one, so every holder of the same name on the machine,
        /// including other processes, takes turns inside initCMMDataFile.
        /// </summary>
        protected static Semaphore semaphore = new System.Threading.Semaphore(1, 1, "ConfigurationManagerSemaphore");

        /// <summary>
        /// Stays empty until initCMMDataFile or updateCMMData reads a site uid that parses as a
        /// 64-bit integer.
        /// </summary>
        public string QuanoRenComUID { get { return mQuanoRenComUID; } }
        public string SiteName { get { return mSiteName; } }
        /// <summary>
        /// Starts as "", so the first uid that parses is always stored: the thousand-divided value
        /// compared against it can never be an empty string.
        /// </summary>
        private string mQuanoRenComUID = "";
        private string mSiteName = "";

        /// <summary>
        /// The site structure document. initCMMDataFile replaces it, while updateCMMData and
        /// SyncKXMLOnBelbedexCloud edit it in place.
        /// </summary>
        protected XmlDocument mCMMData;

        #endregion
        #region whitelists
        /// <summary>
        /// Only the configuration models list is checked for null, so the lists are built once.
        /// After that, each call returns without work.
        /// </summary>
        protected static void loadWhiteLists()
        {
            if (_WhiteListModelsConfiguration == null)
            {
                _WhiteListModelsConfiguration = new List<string>();
                _WhiteListTypesConfiguration = new List<int>();

                _WhiteListModelsSecurity = new List<string>();
                _WhiteListTypesSecurity = new List<int>();

                _WhiteListTypesImportKeys = new List<int>();
                // The only key-import type. With a server detected,
                // isConsideredForImportingKeysAndConfiguration passes a device only if it has this
                // type.
                _WhiteListTypesImportKeys.Add((int)McastDevType.McastMasterTouch10ch);

                //Configuration models

                //SC
                _WhiteListModelsConfiguration.Add("1060.16");
                _WhiteListModelsConfiguration.Add("1060.18");

                //IC
                _WhiteListModelsConfiguration.Add("1060.12");
                _WhiteListModelsConfiguration.Add("1060.13");
                _WhiteListModelsConfiguration.Add("1060.17");
                _WhiteListModelsConfiguration.Add("1060.23");
                _WhiteListModelsConfiguration.Add("1060.43");
                _WhiteListModelsConfiguration.Add("1060.48");
                _WhiteListModelsConfiguration.Add("1060.18");
                _WhiteListModelsConfiguration.Add("1060.71");
                _WhiteListModelsConfiguration.Add("1060.74");
                _WhiteListModelsConfiguration.Add("1060.75");
                _WhiteListModelsConfiguration.Add("1060.41");
                _WhiteListModelsConfiguration.Add("1060.37");
                _WhiteListModelsConfiguration.Add("1717.21");
                _WhiteListModelsConfiguration.Add("1717.21U");
                _WhiteListModelsConfiguration.Add("1717.22");
                _WhiteListModelsConfiguration.Add("1717.23");
                _WhiteListModelsConfiguration.Add("1717.41");
                _WhiteListModelsConfiguration.Add("1717.31");
                _WhiteListModelsConfiguration.Add("1717.41_A64");
                _WhiteListModelsConfiguration.Add("1717.31_A64");
                _WhiteListModelsConfiguration.Add("1741.1");
                _WhiteListModelsConfiguration.Add("1761.6");
                _WhiteListModelsConfiguration.Add("1139.3");
                _WhiteListModelsConfiguration.Add("1160.3");
                _WhiteListModelsConfiguration.Add("1060.85");
                _WhiteListModelsConfiguration.Add("1060.21");
                _WhiteListModelsConfiguration.Add("1060.22");
                _WhiteListModelsConfiguration.Add("1060.82");
                _WhiteListModelsConfiguration.Add("1060.86");
                _WhiteListModelsConfiguration.Add("1060.45");
                _WhiteListModelsConfiguration.Add("1060.84");
                _WhiteListModelsConfiguration.Add("1083.59");
                _WhiteListModelsConfiguration.Add("1060.1");
                _WhiteListModelsConfiguration.Add("1761.31");
                _WhiteListModelsConfiguration.Add("1761.41");
                _WhiteListModelsConfiguration.Add("1761.33U");
                _WhiteListModelsConfiguration.Add("1761.31U");
                _WhiteListModelsConfiguration.Add("1761.15");
                _WhiteListModelsConfiguration.Add("1761.16");
                _WhiteListModelsConfiguration.Add("1761.15U");
                _WhiteListModelsConfiguration.Add("1761.16U");
                _WhiteListModelsConfiguration.Add("1060.34");
                _WhiteListModelsConfiguration.Add("1375.801");
                _WhiteListModelsConfiguration.Add("1761.23");
                _WhiteListModelsConfiguration.Add("1060.42");
                _WhiteListModelsConfiguration.Add("1060.33");
                _WhiteListModelsConfiguration.Add("1060.WIN");
                _WhiteListModelsConfiguration.Add("1060.48T");

                //Security models

                //SC
                _WhiteListModelsSecurity.Add("1060.16");
                _WhiteListModelsSecurity.Add("1060.18");

                //IC
                _WhiteListModelsSecurity.Add("1060.12");
                _WhiteListModelsSecurity.Add("1060.13");
                _WhiteListModelsSecurity.Add("1060.17");
                _WhiteListModelsSecurity.Add("1060.23");
                _WhiteListModelsSecurity.Add("1060.43");
                _WhiteListModelsSecurity.Add("1060.48");
                _WhiteListModelsSecurity.Add("1060.18");
                _WhiteListModelsSecurity.Add("1060.71");
                _WhiteListModelsSecurity.Add("1060.74");
                _WhiteListModelsSecurity.Add("1060.75");
                _WhiteListModelsSecurity.Add("1060.41");
                _WhiteListModelsSecurity.Add("1060.37");
                _WhiteListModelsSecurity.Add("1717.21");
                _WhiteListModelsSecurity.Add("1717.21U");
                _WhiteListModelsSecurity.Add("1717.22");
                _WhiteListModelsSecurity.Add("1717.23");
                _WhiteListModelsSecurity.Add("1717.41");
                _WhiteListModelsSecurity.Add("1717.31");
                _WhiteListModelsSecurity.Add("1717.41_A64");
                _WhiteListModelsSecurity.Add("1717.31_A64");
                _WhiteListModelsSecurity.Add("1741.1");
                _WhiteListModelsSecurity.Add("1761.6");
                _WhiteListModelsSecurity.Add("1139.3");
                _WhiteListModelsSecurity.Add("1160.3");
                _WhiteListModelsSecurity.Add("1060.85");
                _WhiteListModelsSecurity.Add("1060.21");
                _WhiteListModelsSecurity.Add("1060.22");
                _WhiteListModelsSecurity.Add("1060.86");
                _WhiteListModelsSecurity.Add("1060.45");
                _WhiteListModelsSecurity.Add("1083.59");
                _WhiteListModelsSecurity.Add("1060.1");
                // The security list holds "1375.1" and the configuration list does not; the
                // configuration list holds "1060.82" and this one does not. Security and
                // configuration therefore differ for those two models.
                _WhiteListModelsSecurity.Add("1375.1");
                _WhiteListModelsSecurity.Add("1060.84");
                _WhiteListModelsSecurity.Add("1761.31");
                _WhiteListModelsSecurity.Add("1761.41");
                _WhiteListModelsSecurity.Add("1761.33U");
                _WhiteListModelsSecurity.Add("1761.31U");
                _WhiteListModelsSecurity.Add("1761.15");
                _WhiteListModelsSecurity.Add("1761.16");
                _WhiteListModelsSecurity.Add("1761.15U");
                _WhiteListModelsSecurity.Add("1761.16U");
                // These two types are the only entries in the security type list. A device of
                // either type passes isConsideredForSecurity whatever its model string is.
                _WhiteListTypesSecurity.Add((int)McastDevType.McastMasterPlus24);
                _WhiteListTypesSecurity.Add((int)McastDevType.McastMTouch10);
                _WhiteListModelsSecurity.Add("1060.34");
                _WhiteListModelsSecurity.Add("1375.801");
                _WhiteListModelsSecurity.Add("1761.23");
                _WhiteListModelsSecurity.Add("1060.42");
                _WhiteListModelsSecurity.Add("1060.33");
                _WhiteListModelsSecurity.Add("1060.WIN");
                _WhiteListModelsSecurity.Add("1060.48T");
            }
        }

        /// <summary>
        /// Chooses between two rules. Without a server, a device must match the configuration model
        /// or type list and must be neither iStandAlone nor McastOSD_A64. With a server, only the
        /// key-import type list counts, so a model such as "1060.16" that fails that list is
        /// rejected.
        /// </summary>
        public static bool isConsideredForImportingKeysAndConfiguration(descriptor dd, bool isServerDetected)
        {
            loadWhiteLists();

            bool isWhiteListed = true;
            if (!isServerDetected)
            {
                isWhiteListed = (_WhiteListModelsConfiguration.Contains(dd.model) || _WhiteListTypesConfiguration.Contains((int)dd.dev_type));
                // Example: model "1717.41_A64" is on the configuration list, but reported as
                // McastOSD_A64 it is still rejected here.
                isWhiteListed = (isWhiteListed &&
                                              (dd.dev_type != McastDevType.iStandAlone) &&
                                              (dd.dev_type != McastDevType.McastOSD_A64));  //cause 1717.41_A64/1717.31_A64 is starting in OStand Alone
            }
            else
            {
                isWhiteListed = _WhiteListTypesImportKeys.Contains((int)dd.dev_type);
            }

            return isWhiteListed;
        }

        /// <summary>
        /// Unlike the import check, no device type is excluded here, so an iStandAlone device whose
        /// model is listed still qualifies.
        /// </summary>
        public static bool isConsideredForConfiguration(descriptor dd)
        {
            loadWhiteLists();

            return (_WhiteListModelsConfiguration.Contains(dd.model) || _WhiteListTypesConfiguration.Contains((int)dd.dev_type));
        }

        /// <summary>
        /// A device qualifies by model or by type; one model then gets a version check.
        /// </summary>
        public static bool isConsideredForSecurity(descriptor dd)
        {
            loadWhiteLists();

            bool b = _WhiteListModelsSecurity.Contains(dd.model) || _WhiteListTypesSecurity.Contains((int)dd.dev_type);

            // Model "1060.84" is dropped when its version string contains "Vers.02" or "Vers.03".
            // The match is a plain substring test, so a version of "Vers.04" keeps it. The check
            // comes after the list test, so dd.version is read only for this model.
            if (b && dd.model == "1060.84")
            {
                if (dd.version.Contains("Vers.02") || dd.version.Contains("Vers.03"))
                {
                    b = false;
                }
            }

            return b;
        }

        #endregion

        /// <summary>
        /// Returns a new list grouped by type: every McastMasterTouch10ch device first, then
        /// McastSC, then McastMaster, then all the rest. Within each group the input order is kept.
        /// An empty input gives an empty list. Example: [Master A, Other B, SC C, MasterTouch10ch
        /// D] becomes [D, C, A, B].
        /// </summary>
        public static List<descriptor> sortDevicesBySmartness(List<descriptor> devices)
        {
            List<descriptor> retVal = new List<descriptor>();

            List<descriptor> sortedDD_tempM = new List<descriptor>();
            List<descriptor> sortedDD_tempSC = new List<descriptor>();
            List<descriptor> sortedDD = new List<descriptor>();
            foreach (descriptor d in devices)
            {
                if (d.dev_type.Equals(McastDevType.McastMasterTouch10ch))
                {
                    // MasterTouch10ch devices go straight into the result, so they sit ahead of
                    // the other groups appended below.
                    retVal.Add(d);
                }
                else if (d.dev_type.Equals(McastDevType.McastSC))
                {
                    sortedDD_tempSC.Add(d);
                }
                else if (d.dev_type.Equals(McastDevType.McastMaster))
                {
                    sortedDD_tempM.Add(d);
                }
                else
                {
                    sortedDD.Add(d);
                }
            }

            // The order of these appends sets the priority of the remaining groups.
            retVal.AddRange(sortedDD_tempSC);
            retVal.AddRange(sortedDD_tempM);
            retVal.AddRange(sortedDD);
            
            return retVal;
        }

        #region constructor/destructor

        /// <summary>
        /// Builds the singleton only if none exists, so repeated calls keep the first instance and
        /// its subscription.
        /// </summary>
        public static void create()
        {
            if (!isInstanciated())
            {
                mInstance = new ConfigurationManagerLite();
            }
        }

        public static bool isInstanciated()
        {
            return (mInstance != null);
        }

        /// <summary>
        /// Returns null until create() has run.
        /// </summary>
        public static ConfigurationManagerLite instance()
        {
            return mInstance;
        }
        
        protected static ConfigurationManagerLite mInstance = null;

        /// <summary>
        /// The constructor calls a virtual method. An override therefore runs before a derived
        /// constructor body and can rely only on field initializers.
        /// </summary>
        protected ConfigurationManagerLite()
        {
            checkAndSetSubscription();
        }

        /// <summary>
        /// Subscription is set up only once per instance because of the null check. initCMMDataFile
        /// returns false without sending anything while _StdIntSubscriber is null.
        /// </summary>
        protected virtual void checkAndSetSubscription()
        {
            if (_StdIntSubscriber == null)
            {
                _StdIntSubscriber = new PubSubSubscriber_StdInt();
                // The publisher is attached before subscribing, so that notifications on
                // CONFIG_MANAGER_STANDARD_INT reach this subscriber.
                _StdIntSubscriber.setPublisher(UPTKManager.Instance.StdIntPublisher);

                UPTK_Extension_Wrapper.SubscribeStandardInterfaceNotification(CONFIG_MANAGER_STANDARD_INT);
                _StdIntSubscriber.subscribeToTopic(CONFIG_MANAGER_STANDARD_INT);
            }
        }

        protected PubSubSubscriber_StdInt _StdIntSubscriber;
        /// <summary>
        /// Disposes the subscriber if one was created. The static singleton reference is left as it
        /// is.
        /// </summary>
        public virtual void Dispose()
        {
            if (_StdIntSubscriber != null)
            {
                _StdIntSubscriber.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Loads the document only when none is held yet, then refreshes the site name and uid from
        /// it. Because the alive list is empty, every channel with a non-zero number is marked
        /// verified "0".
        /// </summary>
        public void getQuanoRenComUidFromSmartConfigLib()
        {
            if (mCMMData == null)
            {
                initCMMDataFile();
            }
            updateCMMData(new List<string>());
        }

        /// <summary>
        /// Under the semaphore, sends a get_callme_structure request and waits up to 5000 ms for
        /// the reply with the same id. It returns true when the reply is RESPONSE_OK with data
        /// other than null or "NOT_SET". If that data is empty, mCMMData is left as it was and the
        /// method still returns true. Any exception is logged, the method returns false and the
        /// semaphore is released.
        /// </summary>
        public virtual bool initCMMDataFile()
        {
            bool retVal = false;
            semaphore.WaitOne();

            Logger.log("[initCMMDataFile]:" + new System.Diagnostics.StackTrace().ToString());
            if (_StdIntSubscriber != null)
            {
                try
                {
                    UPTK_Extension_Wrapper.IPSStandardMessage iPSSMessageIN = new UPTK_Extension_Wrapper.IPSStandardMessage();
                    iPSSMessageIN.component = CONFIG_MANAGER_STANDARD_INT;
                    iPSSMessageIN.command = "get_callme_structure";
                    iPSSMessageIN.subCommand = "";
                    iPSSMessageIN.parameter = "";

                    // The id returned here is what waitForStdIntResponse matches the reply
                    // against.
                    int sentId = iPSSMessageIN.SendCommand();

                    UPTK_Extension_Wrapper.IPSStandardMessage iPSSMessageOut = new UPTK_Extension_Wrapper.IPSStandardMessage();

                    if (_StdIntSubscriber.waitForStdIntResponse(sentId, 5000, ref iPSSMessageOut))
                    {
                        if (iPSSMessageOut != null)
                        {
                            if (iPSSMessageOut.response != null)
                            {
                                if (iPSSMessageOut.response == "RESPONSE_OK")
                                {
                                    if (iPSSMessageOut.sData != null)
                                    {
                                        if (iPSSMessageOut.sData != "NOT_SET")
                                        {
                                            if (iPSSMessageOut.sData != null)
                                            {
                                                if (iPSSMessageOut.sData.Length > 0)
                                                {
                                                    string sXmlData = iPSSMessageOut.sData;

                                                    Logger.log(sXmlData);

                                                    // The document is replaced before parsing. If
                                                    // LoadXml throws, mCMMData stays this new empty
                                                    // document and the outer catch makes the method
                                                    // return false.
                                                    mCMMData = new XmlDocument();
                                                    if (!sXmlData.StartsWith("<?xml"))
                                                    {
                                                        // A declaration is added when the text lacks one.
                                                        // Text that already starts with "<?xml" is kept as
                                                        // it is.
                                                        sXmlData = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n" + sXmlData;
                                                    }

                                                    Logger.log(sXmlData);

                                                    // A plain text replacement over the whole payload,
                                                    // so every occurrence of "site_uid" becomes
                                                    // "ipercom_uid", including any inside attribute
                                                    // values or text. The rest of the class reads the
                                                    // uid only under the new name.
                                                    sXmlData = sXmlData.Replace("site_uid", "ipercom_uid");
                                                    mCMMData.LoadXml(sXmlData);
                                                    try
                                                    {
                                                        if (mCMMData.GetElementsByTagName("site")[0] != null)
                                                        {
                                                            // Only the first "site" element gets kxml_sync="1";
                                                            // SetNamedItem overwrites the attribute if it
                                                            // already exists.
                                                            System.Xml.XmlAttribute att_SmartConfigLaunched = mCMMData.CreateAttribute("kxml_sync");
                                                            att_SmartConfigLaunched.Value = "1";
                                                            mCMMData.GetElementsByTagName("site")[0].Attributes.SetNamedItem(att_SmartConfigLaunched);

                                                            if (mCMMData.GetElementsByTagName("site")[0].Attributes["ipercom_uid"] != null)
                                                            {
                                                                string idStr = mCMMData.GetElementsByTagName("site")[0].Attributes["ipercom_uid"].Value;
                                                                // A non-numeric uid throws here and the inner catch
                                                                // keeps the previous mQuanoRenComUID. Example:
                                                                // "123456789" gives uniqueId 123456. If mQuanoRenComUID
                                                                // is already "123456" it is kept, otherwise it
                                                                // becomes the full "123456789".
                                                                System.Int64 id = System.Int64.Parse(idStr);
                                                                int uniqueId = (int)(id / 1000);
                                                                if (uniqueId.ToString() != mQuanoRenComUID)
                                                                {
                                                                    mQuanoRenComUID = idStr;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }

                                            // This line is reached on any non-empty, non-"NOT_SET"
                                            // reply. A failure to parse the uid inside the inner
                                            // catch does not change the result.
                                            retVal = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.log("Exception in initCMMDataFile!");
                }
            }

            semaphore.Release();
            return retVal;
        }

        /// <summary>
        /// Returns false only when no document is loaded; otherwise it returns true even if the
        /// site node is missing. On the first "site" element it refreshes mSiteName,
        /// mQuanoRenComUID and system_id and sets kxml_sync to "1". It then writes a "verified"
        /// attribute on every "channel" element anywhere in the document.
        /// </summary>
        public virtual bool updateCMMData(List<string> aliveDevices)
        {
            bool retVal = false;
            if (mCMMData != null)
            {
                try
                {
                    XmlElement siteNode = (mCMMData.GetElementsByTagName("site")[0] as XmlElement);
                    if (siteNode != null)
                    {
                        if (siteNode.Attributes["name"] != null)
                        {
                            try
                            {
                                mSiteName = siteNode.Attributes["name"].Value;
                            }
                            catch
                            {
                            }
                        }
                        if (siteNode.Attributes["ipercom_uid"] != null)
                        {
                            try
                            {
                                string idStr = siteNode.Attributes["ipercom_uid"].Value;
                                // A uid that does not parse skips both the uid update and the
                                // system_id write, since both sit in this try.
                                System.Int64 id = System.Int64.Parse(idStr);
                                int uniqueId = (int)(id / 1000);
                                if (uniqueId.ToString() != mQuanoRenComUID)
                                {
                                    mQuanoRenComUID = idStr;
                                }

                                // system_id is written only when the site has an ipercom_uid
                                // attribute that parses. It overwrites any existing value with the
                                // number from the current configuration.
                                int systemId = UPTKManager.Instance.getSystemIdFromCurrentConfig();
                                siteNode.SetAttribute("system_id", systemId.ToString());
                            }
                            catch
                            {
                            }
                        }
                        // Ensures kxml_sync is "1" whether or not the attribute already exists.
                        if (siteNode.Attributes["kxml_sync"] == null)
                        {
                            XmlAttribute att_SmartConfigLaunched = mCMMData.CreateAttribute("kxml_sync");
                            att_SmartConfigLaunched.Value = "1";
                            siteNode.Attributes.SetNamedItem(att_SmartConfigLaunched);
                        }
                        else
                        {
                            siteNode.Attributes["kxml_sync"].Value = "1";
                        }
                    }
                }
                catch (Exception e)
                {
                }

                XmlNodeList nodes = mCMMData.GetElementsByTagName("channel");
                for (int i = 0; i < nodes.Count; i++)
                {
                    int channelNumber = 0;
                    try
                    {
                        // A missing or non-numeric channel_number leaves channelNumber at 0, and
                        // such a channel counts as verified below.
                        channelNumber = int.Parse(nodes[i].Attributes["channel_number"].Value);
                    }
                    catch
                    {
                    }

                    string sVerified = "0";
                    if (channelNumber != 0)
                    {
                        // The MAC is upper-cased before the lookup, so aliveDevices must hold
                        // upper-case strings in the same format. Example: a mac of "ab12" matches
                        // only "AB12". A non-zero channel without a "mac" attribute throws out of
                        // this method, because this line is outside any try.
                        string mac = nodes[i].Attributes["mac"].Value.ToUpper();
                        if (mac.Length > 0)
                        {
                            if (aliveDevices.Contains(mac))
                            {
                                sVerified = "1";
                            }
                        }
                    }
                    else
                    {
                        // Channel 0, or a channel whose number did not parse, is always marked
                        // "1".
                        sVerified = "1";
                    }

                    // The attribute is written only when missing or different, so "1" stays "1"
                    // and "0" stays "0" when nothing changed.
                    if (nodes[i].Attributes["verified"] != null)
                    {
                        if (nodes[i].Attributes["verified"].Value != sVerified)
                        {
                            nodes[i].Attributes["verified"].Value = sVerified;
                        }
                    }
                    else
                    {
                        XmlAttribute att = mCMMData.CreateAttribute("verified");
                        att.Value = sVerified;
                        nodes[i].Attributes.SetNamedItem(att);
                    }
                }

                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Runs synchronously by blocking on each async cloud call. It reloads the document,
        /// creates the cloud site from the first site node and adds a placeholder device, returning
        /// false if that fails. It then stores the passwords and config blob, uploads the encrypted
        /// document and adds channels. The return value is the result of the final channel call
        /// alone.
        /// </summary>
        public bool SyncKXMLOnBelbedexCloud(JSONAdministrator user, string ipercomUID, string adminPwd, string installerPwd, string configPath)
        {
            bool retVal = false;
            JSONServerResponse response = new JSONServerResponse();
            response.setResultCode(EResultCodes.JSON_OK);
            BelbedexCloudShare.TransferResult result = new BelbedexCloudShare.TransferResult(true, T.getText("STR_SUCCESS"));

            //Create a model of the config library to synchronize with UC
            XmlIpvDocument importDocument = new XmlIpvDocument();
            // The document is fetched again on every call. If mCMMData is still null after this,
            // the next line throws out of the method uncaught.
            initCMMDataFile();
            // ImportNode with deep set to true copies the site into importDocument. Later edits to
            // mCMMData, such as passwords, verified flags and config_blob, do not appear in
            // sites2Import.
            XmlSite sites2Import = (XmlSite)importDocument.ImportNode(mCMMData.DocumentElement.SelectSingleNode("site"), true);

            // The site name comes from the copied site's name attribute; the site id is read back
            // from the share just created.
            BelbedexCloudShare.Create(user, ipercomUID, sites2Import.GetAttribute(XmlGlobals.ATTR_NAME)).GetAwaiter().GetResult();

            var siteId = BelbedexCloudShare.getInstance().GetSiteID().ToString();
            Logger.log("Preparing site with site id = " + siteId);
            sites2Import.SetAttribute(XmlGlobals.ATTR_SITE_ID, siteId);

            //We need a site to hold those devices
            importDocument.appendSite(sites2Import);

            //Create a fake placeholder when absolutely nothing is available
            XmlDevice createdDeviceXML = XmlDevice.createNew(importDocument);
            // The owner flag comes from comparing the caller's email with the share's current
            // owner in amISiteOwner.
            response = BelbedexCloudIpvDevice.addDevice2UC(sites2Import, createdDeviceXML, amISiteOwner(user.email)).GetAwaiter().GetResult();

            string createdDeviceUid = createdDeviceXML.Attributes[XmlGlobals.ATTR_DEVICE_UID]?.Value;
            BelbedexCloudShare.getInstance().GetSiteID();
            if (!response.isSuccess())
            {
                Logger.log("addDevice2UC FAILED!!!! " + createdDeviceXML.Attributes.Count);
                return false;
            }


            //Set site password
            if (updateCMMData(StatsWrapper.Instance.ListAliveMacAddresses))
            {
                if (mCMMData != null)
                {
                    // Both passwords are written on the first "site" element, creating each
                    // attribute when it is missing and overwriting it otherwise.
                    if (mCMMData.GetElementsByTagName("site")[0].Attributes[XmlGlobals.ATTR_ADMIN_PASSWORD] == null)
                    {
                        XmlAttribute pwd = mCMMData.CreateAttribute(XmlGlobals.ATTR_ADMIN_PASSWORD);
                        pwd.Value = adminPwd;
                        mCMMData.GetElementsByTagName("site")[0].Attributes.SetNamedItem(pwd);
                    }
                    else
                    {
                        mCMMData.GetElementsByTagName("site")[0].Attributes[XmlGlobals.ATTR_ADMIN_PASSWORD].Value = adminPwd;
                    }

                    if (mCMMData.GetElementsByTagName("site")[0].Attributes[XmlGlobals.ATTR_INSTALLER_PASSWORD] == null)
                    {
                        XmlAttribute pwd = mCMMData.CreateAttribute(XmlGlobals.ATTR_INSTALLER_PASSWORD);
                        pwd.Value = installerPwd;
                        mCMMData.GetElementsByTagName("site")[0].Attributes.SetNamedItem(pwd);
                    }
                    else
                    {
                        mCMMData.GetElementsByTagName("site")[0].Attributes[XmlGlobals.ATTR_INSTALLER_PASSWORD].Value = installerPwd;
                    }

                    // The save result is only logged. A missing config file still lets the upload
                    // continue, just without a config_blob element.
                    bool bSaved = saveConfigToKXML(ref mCMMData, configPath);
                    Logger.log("CCF Saved? " + bSaved);

                    //Get the site structure
                    Utf8StringWriter textWriter = new Utf8StringWriter();
                    var xwSetting = new System.Xml.XmlWriterSettings() { Encoding = System.Text.Encoding.UTF8 };

                    XmlWriter xmlwriter = System.Xml.XmlWriter.Create(textWriter, xwSetting);
                    // The whole document, including passwords and config_blob, is serialized as
                    // UTF-8 text before encryption.
                    mCMMData.WriteTo(xmlwriter);
                    xmlwriter.Flush();

                    string resp_XmlData = textWriter.ToString();
                    // The serialized text is encrypted with ForkEncrypt and a fixed seed string
                    // before SetSiteKXMLData receives it.
                    resp_XmlData = USharpShared.SharedUtils.StringCipher.ForkEncrypt(resp_XmlData, "<KXML_CIPHER_SEED>");

                    Logger.log("SetSiteKXMLData");
                    Logger.log("System ID from library: " + BelbedexCloudShare.getInstance().getQuanoRenComUID());
                    Logger.log("System ID from smart config: BOH?");

                    BelbedexCloudShare.getInstance().SetSiteKXMLData(resp_XmlData, BelbedexCloudShare.getInstance().getQuanoRenComUID(), true).GetAwaiter().GetResult();
                }
            }

            //Define channels
            retVal = false;
            // The channel step runs even when the password and upload block was skipped, as long
            // as the document has a site child under its root.
            if (mCMMData != null && mCMMData.DocumentElement.SelectSingleNode("site") != null)
            {
                try
                {
                    Logger.log("2");

                    // Channels are read from the imported copy, so they reflect the document as it
                    // was before updateCMMData ran.
                    var channels = sites2Import.SelectNodes("descendant::" + XmlGlobals.NODE_CHANNEL)
                        ?.Cast<XmlChannel>()
                        .Select(channel => channel.toJSONElement())
                        .ToList();

                    var validChannels = new List<JSONChannel>();
                    foreach (var ch in channels)
                    {
                        // Keeps channels numbered zero or below, or exactly AVATAR_TEST_CHANNEL, the
                        // number passed to addNegativeAndAvatarTestChannelsToDevice below.
                        if (ch.channel_number <= 0 || ch.channel_number == BelbedexCloudIpvDevice.AVATAR_TEST_CHANNEL)
                        {
                            validChannels.Add(ch);
                        }
                    }
                    var chCon = new StringContent(createdDeviceXML.serializeToAddChannels(validChannels).ToString(), Encoding.UTF8, "application/json");
                    Logger.log(createdDeviceXML.serializeToAddChannels(validChannels).ToString());
                    // The return value of the whole method is set from this call; earlier steps
                    // after the device creation do not affect it.
                    response = BelbedexCloudIpvDevice.addNegativeAndAvatarTestChannelsToDevice(sites2Import, createdDeviceXML, BelbedexCloudIpvDevice.AVATAR_TEST_CHANNEL).GetAwaiter().GetResult();
                    if (!response.isSuccess())
                    {
                        Logger.log("addNegativeAndAvatarTestChannelsToDevice ERROR!");
                    }

                    retVal = response.isSuccess();
                    Logger.log("2");
                }
                catch (Exception e)
                {
                    Logger.log("EXCEPTION: " + e.ToString());
                    // An exception here makes the method return false, after the document may
                    // already have been uploaded above.
                    response.setResultCode(EResultCodes.JSON_ERROR);
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Stores the file at smartconfigPath as Base64 text in a "config_blob" element directly
        /// under the root. If the document has no root, the root is created as "buildingStructure".
        /// An existing blob is overwritten. Returns false when the document is null or the file is
        /// missing. Example: a 3-byte file becomes 4 Base64 characters.
        /// </summary>
        public static bool saveConfigToKXML(ref XmlDocument mCMMData, string smartconfigPath)
        {
            if (mCMMData != null)
            {
                if (File.Exists(smartconfigPath))
                {
                    var wizardConfigBlob = Convert.ToBase64String(File.ReadAllBytes(smartconfigPath));
                    // The ?? applies only to an empty document; an existing root of any name is
                    // kept.
                    var xmlRoot = mCMMData.DocumentElement
                                    ?? mCMMData.AppendChild(mCMMData.CreateElement("buildingStructure"));

                    var configBlob = xmlRoot.SelectSingleNode("config_blob");
                    if (configBlob == null)
                    {
                        configBlob = mCMMData.CreateElement("config_blob");
                        xmlRoot.AppendChild(configBlob);
                    }
                    configBlob.InnerText = wizardConfigBlob;
                    return true;
                }
                else
                {
                    Logger.log("Unable to find config file: " + smartconfigPath);
                }
            }
            return false;
        }
        /// <summary>
        /// String == is an exact ordinal comparison, so an email that differs from the owner only
        /// in letter case is not treated as the owner.
        /// </summary>
        protected bool amISiteOwner(string email)
        {
            return (BelbedexCloudShare.getInstance().CanSiteBetransferred().currentOwner == email);
        }
    }
}
