/*
 * Orders TreeView nodes by what each node's Tag holds, for use wherever an IComparer over objects
 * is expected. When both tags are XmlIpvElement, channel nodes come before non-channel nodes. Two
 * channels are ordered by their enclosing apartment element: by code text when the first is of the
 * VALUE_IPERCOM system, otherwise by numeric address. When both tags are JSONChannel,
 * channel_number decides. Any other pair, including mixed tag types or two non-channel XML
 * elements, falls back to the nodes' Text.
 */
using System.Collections;
using System.Windows.Forms;
using FendaTia.XMLElements;
using FendaTia.JSONElements;

namespace CallMeManager.Utils
{
    class TreeViewNodeSorter : IComparer
    {

        public TreeViewNodeSorter()
        {

        }
        /// <summary>
        /// Both arguments must be TreeNode instances, because their Text is read without a null
        /// check.
        /// </summary>
        public int Compare(object x, object y)
        {
            TreeNode firstNode = x as TreeNode;
            TreeNode laterNode = y as TreeNode;
            string firstString = firstNode.Text;
            string laterString = laterNode.Text;

            XmlIpvElement xmlIpvElement1 = firstNode.Tag is XmlIpvElement ? (XmlIpvElement)firstNode.Tag : null;
            XmlIpvElement xmlIpvElement2 = laterNode.Tag is XmlIpvElement ? (XmlIpvElement)laterNode.Tag : null;
            if (xmlIpvElement1 != null && xmlIpvElement2 != null)
            {
                if (xmlIpvElement1.isA(XmlGlobals.NODE_CHANNEL) && !xmlIpvElement2.isA(XmlGlobals.NODE_CHANNEL))
                {
                    return -1;
                }
                else if (!xmlIpvElement1.isA(XmlGlobals.NODE_CHANNEL) && xmlIpvElement2.isA(XmlGlobals.NODE_CHANNEL))
                {
                    return 1;

                }
                else if (xmlIpvElement1.isA(XmlGlobals.NODE_CHANNEL) && xmlIpvElement2.isA(XmlGlobals.NODE_CHANNEL))
                {
                    // Only the first element's System is checked, so it alone picks text or
                    // numeric comparison for the pair.
                    if (xmlIpvElement1.System == XmlGlobals.VALUE_IPERCOM)
                    {
                        // A channel with no apartment ancestor keeps the empty code, which sorts
                        // it ahead of channels that have one.
                        string firstAddress = "";
                        XmlIpvElement xmlApt1 = (XmlIpvElement)xmlIpvElement1.SelectSingleNode("ancestor-or-self::" + XmlGlobals.NODE_APT);
                        if (xmlApt1 != null)
                        {
                            firstAddress = xmlApt1.GetAttribute(XmlGlobals.ATTR_CODE);
                        }
                        string secondAddress = "";
                        XmlIpvElement xmlApt2 = (XmlIpvElement)xmlIpvElement2.SelectSingleNode("ancestor-or-self::" + XmlGlobals.NODE_APT);
                        if (xmlApt2 != null)
                        {
                            secondAddress = xmlApt2.GetAttribute(XmlGlobals.ATTR_CODE);
                        }
                        return string.Compare(firstAddress, secondAddress);
                    }
                    else
                    {
                        // A missing apartment leaves -1; against address 5 this yields -6, placing
                        // that channel first.
                        int firstAddress = -1;
                        XmlIpvElement xmlApt1 = (XmlIpvElement)xmlIpvElement1.SelectSingleNode("ancestor-or-self::" + XmlGlobals.NODE_APT);
                        if (xmlApt1 != null)
                        {
                            // The address attribute must parse as an integer, otherwise int.Parse
                            // throws.
                            firstAddress = int.Parse(xmlApt1.GetAttribute(XmlGlobals.ATTR_ADDRESS));
                        }
                        int secondAddress = -1;
                        XmlIpvElement xmlApt2 = (XmlIpvElement)xmlIpvElement2.SelectSingleNode("ancestor-or-self::" + XmlGlobals.NODE_APT);
                        if (xmlApt2 != null)
                        {
                            secondAddress = int.Parse(xmlApt2.GetAttribute(XmlGlobals.ATTR_ADDRESS));
                        }
                        // Only the sign matters: addresses 3 and 12 return -9, so 3 sorts first.
                        return firstAddress - secondAddress;
                    }
                }
            }

            JSONChannel jsonEndPoint1 = firstNode.Tag is JSONChannel ? (JSONChannel)firstNode.Tag : null;
            JSONChannel jsonEndPoint2 = laterNode.Tag is JSONChannel ? (JSONChannel)laterNode.Tag : null;
            if (jsonEndPoint1 != null && jsonEndPoint2 != null)
            {
                // For example, channel numbers 2 and 7 return -5.
                return jsonEndPoint1.channel_number - jsonEndPoint2.channel_number;
            }
            // Uses the current culture's string ordering.
            return string.Compare(firstString, laterString);
        }
    }
}
