/*
 * Turns a site's XML hierarchy into tree view nodes and runs the create, update and delete
 * operations for a site against the cloud APIs. The tree builder walks the XML with an explicit
 * stack. It picks an icon index for each site, block, stair, floor or channel from its removed
 * state, its avatar apartment state and its system or device type. Each cloud call runs inside a
 * worker started through WaitWindow, which blocks on the async API and puts a JSONServerResponse
 * into e.Result. The button handlers read the site from the selected tree node's Tag and call the
 * workers. They then update or roll back the tree and the XML from the response, so the selected
 * node must hold the matching element type before any of them runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FendaTia.JSONElements;
using FendaTia.Licenses;
using FendaTia.BelbedexHttp;
using BelbedexCustomControlsLib;
using USharpShared;
using System.Xml;
using FendaTia.XMLElements;
using Newtonsoft.Json.Linq;
using System.Net;
using UrmetAvatarApartments;

namespace CallMeManager
{
	public partial class FormBrowseIpv : LocalizableForm
	{
		/// <summary>
		/// Adds xmlNode (when includePassedNode) and everything below it to treeNodes and returns the
		/// tree node made for xmlNode, or null when it gets none (an apartment, or a node left out).
		/// The tree itself is not touched: the load worker builds the nodes on a detached root.
		/// </summary>
		private TreeNode AddIpvTreeViewChildNodes(TreeView treeView, TreeNodeCollection treeNodes, XmlNode xmlNode, bool includePassedNode)
		{
			// The helper's return value is discarded here; the result is found again by the lookup
			// below.
			AddIpvTreeViewChildNodesHelper(treeNodes, (XmlIpvElement)xmlNode, includePassedNode);
			// The lookup compares Tag by reference and only scans the direct entries of treeNodes,
			// not their descendants.
			return treeNodes.Cast<TreeNode>().FirstOrDefault(node => node.Tag == xmlNode);
		}

		/// <summary>
		/// Adds the sub elements of the given XML node to the given tree node at the end of the
		/// children list.
		/// </summary>
		/// <param name="treeNodes">The tree node to which the children TreeNodes will be attached.</param>
		/// <param name="xmlNode">The XML node whose child nodes will be added to the tree as children.</param>
		/// <param name="includePassedNode">Whether the called expects the method to add the passed node as child or not (the later is just for the first call).</param>
		/// <returns>The newly created TreeNode if any.</returns>
		private TreeNode AddIpvTreeViewChildNodesHelper(TreeNodeCollection treeNodes, XmlIpvElement xmlNode, bool includePassedNode = true)
		{
			// This is overwritten each time a node is added, so the method returns the last node
			// created in traversal order, not always the top one.
			TreeNode newTreeNode = null;
			int lastApt = 0;

			// This is an iterative depth-first walk. Each XML element is paired with the
			// collection its tree node must go into, so no recursion is needed however deep the
			// site is.
			Stack<(XmlIpvElement IpvElement, TreeNodeCollection TreeNodes)> parentNodes = new Stack<(XmlIpvElement, TreeNodeCollection)>();

			// Process the passed node first
			if (includePassedNode)
			{
				// Only the passed node is seeded; its children are pushed when it is popped.
				parentNodes.Push((xmlNode, treeNodes));
			}
			else
			{
				// Push the child nodes to the stack in reverse order as loop goes in reverse order in first iteration
				for (int i = xmlNode.ChildNodes.Count -1; i >= 0 ; i--)
				{
					// Child nodes that are not XmlIpvElement, such as text or comments, are
					// skipped here and in the loop below.
					if (xmlNode.ChildNodes[i] is XmlIpvElement ipvElement)
					{
						// Pushing from last to first makes the pop order match document order, so
						// siblings appear in the tree in XML order.
						parentNodes.Push((ipvElement, treeNodes));
					}
				}
			}

			while (parentNodes.Count > 0)
			{
				var (IpvElement, TreeNodes) = parentNodes.Pop();
				var currentNode = IpvElement;
				var currentTreeNodeCollection = TreeNodes;

				TreeNode node = null;
				// For sites the checks run in priority order: removed (50), problematic avatar
				// apartments (28), semi-problematic (32), then system type. A site with no system
				// attribute or the IPERCOM value gets 1/7, and any other system gets 20/21.
				if (currentNode.isA(XmlGlobals.NODE_SITE))
				{
					node = new TreeNode(currentNode.ElementName);
					node.Tag = currentNode;
					if (currentNode.isRemoved())
					{
						node.SelectedImageIndex = node.ImageIndex = 50;
					}
					else if (currentNode.hasProblematicAvatarApartments() != AvatarApartmentRule.IDLE)
					{
						node.ImageIndex = node.SelectedImageIndex = 28;
					}
					else if (currentNode.hasSemiProblematicAvatarApartments())
					{
						node.ImageIndex = node.SelectedImageIndex = 38;
					}
					else if ((!currentNode.HasAttribute(XmlGlobals.ATTR_SYSTEM)) || (currentNode.GetAttribute(XmlGlobals.ATTR_SYSTEM).ToString().Equals(XmlGlobals.VALUE_IPERCOM)))
					{
						node.ImageIndex = 1;
						node.SelectedImageIndex = 7;
					}
					else
					{
						node.ImageIndex = 20;
						node.SelectedImageIndex = 21;
					}
				}
				else if (currentNode.isA(XmlGlobals.NODE_BLOCK))
				{
					node = new TreeNode(currentNode.ElementName);
					node.Tag = currentNode;
					if (currentNode.isRemoved())
					{
						node.SelectedImageIndex = node.ImageIndex = 50;
					}
					else if (currentNode.hasProblematicAvatarApartments() != AvatarApartmentRule.IDLE)
					{
						node.ImageIndex = node.SelectedImageIndex = 30;
					}
					else if (currentNode.hasSemiProblematicAvatarApartments())
					{
						node.ImageIndex = node.SelectedImageIndex = 40;
					}
					else
					{
						node.ImageIndex = 2;
						node.SelectedImageIndex = 8;
					}
				}
				else if (currentNode.isA(XmlGlobals.NODE_STAIR))
				{
					node = new TreeNode(currentNode.ElementName);
					node.Tag = currentNode;
					if (currentNode.isRemoved())
					{
						node.SelectedImageIndex = node.ImageIndex = 50;
					}
					else if (currentNode.hasProblematicAvatarApartments() != AvatarApartmentRule.IDLE)
					{
						node.ImageIndex = node.SelectedImageIndex = 32;
					}
					else if (currentNode.hasSemiProblematicAvatarApartments())
					{
						node.ImageIndex = node.SelectedImageIndex = 42;
					}
					else
					{
						node.ImageIndex = 3;
						node.SelectedImageIndex = 9;
					}
				}
				else if (currentNode.isA(XmlGlobals.NODE_FLOOR))
				{
					node = new TreeNode(currentNode.ElementName);
					node.Tag = currentNode;
					if (currentNode.isRemoved())
					{
						node.SelectedImageIndex = node.ImageIndex = 50;
					}
					else if (currentNode.hasProblematicAvatarApartments() != AvatarApartmentRule.IDLE)
					{
						node.ImageIndex = node.SelectedImageIndex = 34;
					}
					else if (currentNode.hasSemiProblematicAvatarApartments())
					{
						node.ImageIndex = node.SelectedImageIndex = 44;
					}
					else
					{
						node.ImageIndex = 4;
						node.SelectedImageIndex = 10;
					}
				}
				else if (currentNode.isA(XmlGlobals.NODE_CHANNEL) &&
						  currentNode.HasAttribute(XmlGlobals.ATTR_CHAN_NUMBER) &&
						  int.Parse(currentNode.Attributes[XmlGlobals.ATTR_CHAN_NUMBER].Value) >= 0)
				{
					// If is 2voice and has no empty XML element the channel will be shown
					if (currentNode.Attributes["uptk_type"] == null || currentNode.Attributes["uptk_type"].Value != "")
					{
						// But apartments may have no device (uptk_type == "") which can be still shown if not showNonEmptyApartmentsOnly
						if (!USharpShared.SharedGlobal.SettingsManager.GetAppSetting("showNonEmptyApartmentsOnly", false) || !string.IsNullOrEmpty(currentNode.ElementName))
						{
							// An unnamed channel gets a three-digit zero-padded label from its
							// number, e.g. 7 becomes "Apt-007"; 1234 stays "Apt-1234" because D3
							// only pads.
							string xmlNodeElementName = (string.IsNullOrEmpty(currentNode.ElementName)) ? ("Apt-" + string.Format("{0:D3}", int.Parse(currentNode.Attributes[XmlGlobals.ATTR_CHAN_NUMBER].Value))) : currentNode.ElementName;
							node = new TreeNode(xmlNodeElementName);
							node.Tag = currentNode;
							string strType = currentNode.GetAttribute(XmlGlobals.ATTR_CHAN_TYPE);
							XmlGlobals.EDeviceType type = XmlGlobals.EDeviceType.NOT_USED;
							// A channel counts as an avatar only when the attribute exists and
							// equals "1"; any other value or no attribute means not avatar.
							bool isAvatar = (currentNode.Attributes.GetNamedItem(XmlGlobals.ATTR_CHAN_IS_AVATAR) != null) ? currentNode.Attributes[XmlGlobals.ATTR_CHAN_IS_AVATAR].Value == "1" : false;
							// Channels under an apartment use apartment icons. Removed gives 50.
							// For avatars, MIXED gives 46, any other non-IDLE rule gives 26,
							// semi-problematic gives 47, and otherwise 24/25. Non-avatar
							// apartments get 5/11.
							if (currentNode.ParentNode.isA(XmlGlobals.NODE_APT))
							{
								if (currentNode.isRemoved())
								{
									node.SelectedImageIndex = node.ImageIndex = 50;
								}
								else if (isAvatar)
								{
									AvatarApartmentRule rule = currentNode.hasProblematicAvatarApartments();
									if (rule != AvatarApartmentRule.IDLE)
									{
										if (rule == AvatarApartmentRule.MIXED)
										{
											node.SelectedImageIndex = node.ImageIndex = 46;
										}
										else
										{
											node.SelectedImageIndex = node.ImageIndex = 26;
										}
									}
									else if (currentNode.hasSemiProblematicAvatarApartments())
									{
										node.SelectedImageIndex = node.ImageIndex = 47;
									}
									else
									{
										node.ImageIndex = 24;
										node.SelectedImageIndex = 25;
									}
								}
								else
								{
									node.ImageIndex = 5;
									node.SelectedImageIndex = 11;
								}

								lastApt++;
							}
							else
							{
								// The device type is read only for channels outside apartments. A
								// missing or empty type attribute leaves NOT_USED, and a
								// non-numeric one throws in int.Parse.
								if (strType != null && strType != "")
								{
									type = (XmlGlobals.EDeviceType)(int.Parse(currentNode.Attributes[XmlGlobals.ATTR_CHAN_TYPE].Value));
								}
								if (currentNode.isRemoved())
								{
									node.SelectedImageIndex = node.ImageIndex = 50;
								}
								else if (isAvatar)
								{
									node.ImageIndex = 22;
									node.SelectedImageIndex = 23;
								}
								else
								{
									switch (type)
									{
										// Unknown types, NOT_USED and INTERCOM all share the 16/17
										// icons.
										default:
										case XmlGlobals.EDeviceType.NOT_USED:
											node.ImageIndex = 16;
											node.SelectedImageIndex = 17;
											break;
										case XmlGlobals.EDeviceType.INTERCOM:
											node.ImageIndex = 16;
											node.SelectedImageIndex = 17;
											break;
										case XmlGlobals.EDeviceType.DOOR_PHONE:
											node.ImageIndex = 14;
											node.SelectedImageIndex = 15;
											break;
										case XmlGlobals.EDeviceType.MECHANICAL:
											node.ImageIndex = 12;
											node.SelectedImageIndex = 13;
											break;
									}
								}
							}
						}
					}
				}

				if (node != null)
				{
					// The node is added before its children are pushed, so children attach to a
					// node already placed in the collection.
					currentTreeNodeCollection.Add(node);
					newTreeNode = node;
				}

				TreeNodeCollection newTreeNodeCollection = null;
				// Apartment elements get no tree node of their own. Their children are pushed into
				// the apartment's parent collection, so apartment channels appear directly under
				// the floor.
				if (!currentNode.isA(XmlGlobals.NODE_APT))
				{
					newTreeNodeCollection = node?.Nodes;
				}
				else
				{
					newTreeNodeCollection = currentTreeNodeCollection;
				}

				// Process the child elements in reverse order as we loop from last to first
				if (newTreeNodeCollection != null && currentNode.ChildNodes.Count > 0)
				{
					for (int i = currentNode.ChildNodes.Count - 1; i >= 0; i--)
					{
						if (currentNode.ChildNodes[i] is XmlIpvElement ipvElement)
						{
							parentNodes.Push((ipvElement, newTreeNodeCollection));
						}
					}
				}
			}
			return newTreeNode;
		}

		private void addNewIpvSiteWorker(object sender, WaitWindowEventArgs e)
		{
			// Arguments must hold the WaitWindow at index 0 and the new XmlSite at index 1.
			WaitWindow ww = (WaitWindow)((List<object>)e.Arguments)[0];
			XmlSite newSite = (XmlSite)((List<object>)e.Arguments)[1];
			JSONServerResponse resp = null;
			JSONSite jsonNewSite = (JSONSite)newSite.toJSONElement();
			// system_id is cleared before the site is sent to AddSite.
			jsonNewSite.system_id = "";

			resp = BelbedexCloudApis.AddSite(jsonNewSite).GetAwaiter().GetResult();
			if (resp.isSuccess())
			{
				// The XML site is reloaded from jsonNewSite after AddSite has used it, before the
				// site is appended to the master document.
				newSite.fromJSONElement(jsonNewSite);
				mMasterDocument.appendSite(newSite);
				saveXmlDocumentWorker(sender, ww, newSite, resp);

				// resp is checked again after saveXmlDocumentWorker has received it. A failure at
				// this point deletes the cloud site that was just created, so the cloud does not
				// keep a site the local save did not record.
				if (!resp.isSuccess())
				{
					BelbedexCloudApis.DeleteSite(jsonNewSite).GetAwaiter().GetResult();
				}
			}

			e.Result = resp;
		}

		private void UpdateIpvSiteWorker(object sender, WaitWindowEventArgs e)
		{
			// The only argument is the XmlSite, which already holds the edited values.
			XmlSite site = (XmlSite)((List<object>)e.Arguments)[0];
			JSONServerResponse resp;
			JSONSite jsonSite = (JSONSite)site.toJSONElement();
			resp = BelbedexCloudApis.ModiFySite(jsonSite).GetAwaiter().GetResult();
			if (resp.isSuccess())
			{
				site.fromJSONElement(jsonSite);
				// The local document is saved only after the cloud accepted the change, with no
				// sender or wait window.
				saveXmlDocumentWorker(null, null, site, resp);
			}
			e.Result = resp;
		}

		private void DeleteIpvSiteWorker(object sender, WaitWindowEventArgs e)
		{
			//Will contain the result in the case of an error
			JSONServerResponse resp = new JSONServerResponse();
			// resp starts as OK and SUCCESS, so a site without a device goes straight on to the
			// site delete below.
			resp.setHttpStatusCode(HttpStatusCode.OK);
			resp.setResultCode(EResultCodes.SUCCESS);

			XmlSite xmlSite = (XmlSite)((List<object>)e.Arguments)[0];
			JSONSite site = (JSONSite)xmlSite.toJSONElement();
			// Backend can only handle one nested object ("device" in this case)
			JSONDevice jsonDevice = ((XmlDevice)xmlSite.SelectSingleNode(XmlGlobals.NODE_DEVICE))?.toJSONElement();

			if (HttpStatusCode.OK == resp.getResponseCode())
			{
				// Delete device first in case device can not be deleted for some reason (site could depend from device)
				if (jsonDevice != null)
				{
					// When a device exists, its delete result replaces resp, and a failure here
					// stops the site and blob deletes.
					resp = FendaTia.BelbedexHttp.BelbedexCloudDevice.DeleteDevice(jsonDevice).GetAwaiter().GetResult();
				}
				if (resp.isSuccess())
				{
					// Delete site
					resp = BelbedexCloudApis.DeleteSite(site).GetAwaiter().GetResult();
				}
			}
			else
			{
				resp.setResultCode(EResultCodes.ERROR_SQL_DELETE);
			}
			if (resp.isSuccess())
			{
				// delete blob data
				resp.setHttpStatusCode(BelbedexCloudBlob.deleteBlobAsync(BelbedexCloudBlob.BLOB_IPV_KEY_PREFIX + site.site_id).GetAwaiter().GetResult());
			}

			e.Result = resp;
		}
		async private void deleteIpvButton_Click(object sender, EventArgs e)
		{
			string headerText = "CallMeManager";

			JSONServerResponse resp = null;

			// Selected nodes tagged with a JSONElement are handled by the generic delete; only
			// XmlSite tags continue here.
			if (treeViewSites.SelectedNode.Tag is JSONElement)
			{
				deleteButton_Click(sender, e);
				return;
			}

			XmlSite site = (XmlSite)treeViewSites.SelectedNode.Tag;
			string m = T.getText("STR_DELETE_ARE_YOU_SURE", new string[] { site.GetAttribute(XmlGlobals.ATTR_NAME) });

			if (DialogResult.Yes == FFMessageBox.Show(this, m, headerText, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
			{
				try
				{
					object[] argsSite = new object[1] { site };
					// The flag is set before the worker runs and reset only on failure. On success
					// the form closes with it still set.
					mIsAddingNewNode = true;

					// The worker is chosen from the form's BelbedexSystem value: IPERCOM sites use
					// the IPV delete, and others use the 2Voice external site delete.
					if (BelbedexSystem == BelbedexSystemType.IPERCOM)
					{
						resp = (JSONServerResponse)WaitWindow.Show(new EventHandler<WaitWindowEventArgs>(DeleteIpvSiteWorker),
																	T.getText("STR_CONNECTING"), true, argsSite);
					}
					else
					{
						resp = (JSONServerResponse)WaitWindow.Show(new EventHandler<WaitWindowEventArgs>(Delete2VoiceExtSiteWorker), 
																	T.getText("STR_CONNECTING"), true, argsSite);
					}

					if (resp.isSuccess())
					{
						// The site is taken out of the XML document and the tree before the root
						// node is selected and the form closes.
						site.ParentNode.RemoveChild(site);
						treeViewSites.SelectedNode.Remove();
						treeViewSites.SelectedNode = treeViewSites.Nodes[0];

						FFMessageBox.Show(this, T.getText("STR_SITE_DELETED_SUCCESSFULLY"), T.getText("STR_DELETE"), MessageBoxButtons.OK, MessageBoxIcon.Information);
						Close();
					}
					else
					{
						mIsAddingNewNode = false;
						showServerResponseErrorMessage(resp);
					}
				}
				catch (Exception)
				{
					FFMessageBox.Show(this, T.getText("STR_SITE_DELETE_ERROR"), T.getText("STR_DELETE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void tabIpvSite_importButton_Click(object sender, EventArgs e)
		{
			XmlSite site = (XmlSite)treeViewSites.SelectedNode.Tag;
			// This uses the same system rule as the site icon: no system attribute or the IPERCOM
			// value means a kxml import, and anything else uses the file import.
			if ((!site.HasAttribute(XmlGlobals.ATTR_SYSTEM)) || (site.GetAttribute(XmlGlobals.ATTR_SYSTEM).ToString().Equals(XmlGlobals.VALUE_IPERCOM)))
			{
				importIpercomSiteFromKxml();
			}
			else
			{
				tabSite_importSiteFromFile(sender, e);
			}
		}

		private JSONSite getCurrentSite()
		{
			XmlSite site = (XmlSite)treeViewSites.SelectedNode.Tag;
			// The selected node's Tag must be an XmlSite, or the cast throws.
			return (JSONSite)site.toJSONElement();
		}
		private void tabIpvSite_transferButton_Click(object sender, EventArgs e)
		{
			if (null != BelbedexCloudShare.getInstance())
			{
				JSONSite site = getCurrentSite();
				// The transfer is keyed by the site's ipercom_uid and labelled with its name, and
				// the transfer status is checked again after the modal dialog closes.
				BelbedexCloudShare.getInstance().SetQuanoRenComUID(site.ipercom_uid, site.name, null);
				BelbedexCloudShare.getInstance().ShowTransferForm().ShowDialog();
				checkSiteTransferStatus();
			}
		}

		private void tabIpvSite_cancelSiteTransfer_Click(object sender, EventArgs e)
		{
			if (null != BelbedexCloudShare.getInstance())
			{
				BelbedexCloudShare.getInstance().ShowCancelSharingForm().ShowDialog();
				// The status is checked again after the dialog closes, because cancelling may have
				// changed it.
				checkSiteTransferStatus();
			}
		}


		private void tabIpvSite_saveButton_Click(object sender, EventArgs e)
		{
			TreeNode newNode = treeViewSites.SelectedNode;
			XmlSite site = (XmlSite)newNode.Tag;
			JSONServerResponse resp = null;
			JSONSite jsonSite = (JSONSite)site.toJSONElement();
			// The textbox values are written into the XML site through a JSON round trip before
			// the add worker sends it.
			jsonSite.name = tabIpvSite_textBoxSiteName.Text;
			jsonSite.description = tabIpvSite_textBoxSiteDescr.Text;
			site.fromJSONElement(jsonSite);
			mIsAddingNewNode = false;
			// The worker receives this WaitWindow instance at index 0 and passes it on to
			// saveXmlDocumentWorker.
			WaitWindow ww = WaitWindow.getNewInstance(true);
			object[] args = new object[2] { ww, site };
			try
			{
				resp = (JSONServerResponse)ww.ShowInstance(new EventHandler<WaitWindowEventArgs>(addNewIpvSiteWorker), T.getText("STR_CONNECTING"), args);
				if (resp.isSuccess())
				{
					FFMessageBox.Show(this, T.getText("STR_SITE_ADD_OK"), T.getText("STR_OPERATION_COMPLETED"), MessageBoxButtons.OK, MessageBoxIcon.Information);
					newNode.Text = site.ElementName;
					// Sort can reorder nodes, so the new node is selected again and its tab shown
					// afterwards.
					treeViewSites.Sort();
					treeViewSites.SelectedNode = newNode;
					showIpvSiteTab((XmlSite)treeViewSites.SelectedNode.Tag);
				}
				else
				{
					showServerResponseErrorMessage(resp);
					// revert back to previous state
					newNode.Remove();
					treeViewSites.SelectedNode = treeViewSites.Nodes[0];
					showTabForSelectedNode();
				}
			}
			catch (Exception ex)
			{
				manageUnrecoverableHttpError(ex);
			}
		}
		
		private void tabIpvSite_Cancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
		
		private void tabIpvSite_buttonUpdate_Click(object sender, EventArgs e)
		{
			TreeNode node = treeViewSites.SelectedNode;
			XmlSite site = (XmlSite)(node).Tag;
			JSONServerResponse resp = null;
			// This snapshot of the name and description is taken before the edit, so both can be
			// restored if the update fails.
			JSONSite jsonOriginalData = (JSONSite)site.toJSONElement();

			// Update site data
			site.SetAttribute(XmlGlobals.ATTR_NAME, tabIpvSite_textBoxSiteName.Text);
			site.SetAttribute(XmlGlobals.ATTR_DESCRIPTION, tabIpvSite_textBoxSiteDescr.Text);

			try
			{
				object[] args = new object[1] { site };
				resp = (JSONServerResponse)WaitWindow.Show(new EventHandler<WaitWindowEventArgs>(UpdateIpvSiteWorker),
				T.getText("STR_CONNECTING"), true, args);
				// Success needs the HTTP status and the result code: the worker saves only then.
				if (resp.isSuccess())
				{
					// The node reference is kept in a local so it can be selected again after Sort
					// reorders the tree.
					treeViewSites.SelectedNode.Text = site.ElementName;
					treeViewSites.Sort();
					treeViewSites.SelectedNode = node;

					showTabForSelectedNode();
					FFMessageBox.Show(this, T.getText("STR_SITE_UPDATE_SUCCESS"), T.getText("STR_OPERATION_COMPLETED"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					// go back to original data and display server error
					site.SetAttribute(XmlGlobals.ATTR_NAME, jsonOriginalData.name);
					site.SetAttribute(XmlGlobals.ATTR_DESCRIPTION, jsonOriginalData.description);
					// The textboxes are refilled from the restored XML, so the form shows what is
					// stored and not the rejected input.
					tabIpvSite_textBoxSiteName.Text = site.ElementName;
					tabIpvSite_textBoxSiteDescr.Text = site.GetAttribute(XmlGlobals.ATTR_DESCRIPTION);
					showServerResponseErrorMessage(resp);
				}
			}
			catch (Exception ex)
			{
				manageUnrecoverableHttpError(ex);
			}
		}

		private void btnWrapperWallet_Click(object sender, EventArgs e)
		{
			// The selected node's Tag must be a JSONAdministrator here and in btnBack_Click, or
			// the cast throws.
			showLicenseTab((JSONAdministrator)treeViewSites.SelectedNode.Tag);
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			showWrapperTab((JSONAdministrator)treeViewSites.SelectedNode.Tag);
		}

		private void btnValidateCode_Click(object sender, EventArgs e)
		{
			FendaTia.Licenses.LicenseManager.Instance().ValidateScratchCode(this, txtScratchCode.Text);
		}

		private void assignBulkLicenseWorker(object sender, WaitWindowEventArgs e)
		{
			// Arguments hold, in order, the site id, the selected channels and the device data.
			string siteID = (string)((List<object>)e.Arguments)[0];
			List<JSONChannel> selectedChannels = (List<JSONChannel>)((List<object>)e.Arguments)[1];
			JSONDevice deviceData = (JSONDevice)((List<object>)e.Arguments)[2];
			List<JSONLicenseInfo> licenses = LicenseManager.Instance().getFreeLicenseToAssign(siteID, selectedChannels, deviceData);
			// The result is a status word, a title and a message. It stays the error triple unless
			// every check below passes.
			string[] res = new string[] { "ERROR", T.getText("STR_ERROR"), T.getText("STR_ERROR_ASSIGN_LICENSES") };
			if (licenses.Count > 0)
			{
				// No assign request is sent when no free license is found for the selected
				// channels.
				JSONHttpResponse resp = BelbedexCloudLicense.DoAssignLicense(licenses).GetAwaiter().GetResult();
				if (resp.isSuccess())
				{
					JArray jsonLicenses = resp.getDataAsObject<JArray>();
					if (jsonLicenses.Count > 0)
					{
						// Only the first entry's SUCCESS flag is checked, and the reported count
						// is the whole array length. For example, three entries with the first
						// marked true report "3".
						if ((bool)((JObject)jsonLicenses[0])["SUCCESS"])
						{
							string[] args = new string[] { jsonLicenses.Count.ToString() };
							res = new string[] { "OK", T.getText("STR_OPERATION_COMPLETED"), T.getText("STR_LICENSE_ASSIGNED", args) };
						}
					}
				}
			}
			e.Result = res;
		}

		private void btnUnlock_Click(object sender, EventArgs e)
		{
			// The license tab for mUser is refreshed only when the unlock reports success.
			if (FendaTia.Licenses.LicenseManager.Instance().UnlockScratchCode(this, txtScratchCode.Text))
			{
				showLicenseTab(mUser);
			}
		}
	}
}
