/*
 * Detects BIN files that pack a SPI flash image, extracts that image as a BIN file of its own and
 * merges its XML into the parent's. Detection needs a known chip body marked as MCP and the
 * IS_PACK_BIN option set to true, and extraction reads the SPI flash raw data back through
 * BinFileManager. Merging appends the image's encoder version and memory usage as numbered info
 * items. It then reorders info items by swapping their positions and numbers, and finally appends
 * the image's function and section elements with "SPI Flash " put into their titles and table
 * names. The numbering steps rely on info item names of the form "(n). Name:".
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Factories;
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace Quaneno.Bin.Html
{
    internal class PackBinProcessor
    {
        /// <summary>
        /// Matches a number in parentheses such as "(3)" and captures its digits; used to read and
        /// rewrite item numbers.
        /// </summary>
        Regex re_num;

        /// <summary>
        /// Private: instances are created only by MergeSpiXml, one per merge.
        /// </summary>
        private PackBinProcessor()
        {
            re_num = new Regex(@"\((\d+)\)");
        }

        /// <summary>
        /// False when the chip has no OTP body or is not MCP, and when IS_PACK_BIN is missing, not
        /// a bool, or false; the property pattern fails on null.
        /// </summary>
        public static bool ContainsSpiFlash(IBinFileWrap binfile)
        {
            Otp? otp = OtpManager.GetBody(binfile.GetChip().ChipName);

            if (otp == null)
            {
                return false;
            }
            if (!otp.IsMCP)
            {
                return false;
            }
            if ((binfile.GetOption(OptionItem.IS_PACK_BIN) as ITypeResult<bool>)! is not { Value: true })
            {
                return false;
            }
            return true;
        }

        public static IBinFile? ExtractSpiFlashBin(IBinFileWrap binfile)
        {
            // The SPI flash ROM raw data is read as a second BIN file. Null is returned when the
            // data cannot be fetched or does not read as a BIN file.
            var result = binfile.BinFile.GetRawData(RawDataType.SpiFlashROM);
            if (result.Ok)
            {
                using MemoryStream ms = new MemoryStream(result.Buffer.ToArray());

                var readfileRes = BinFileManager.Read(ms, false);
                if (readfileRes.IsReadOk)
                {
                    return readfileRes.BinFile;
                }
            }
            return null;
        }

        public static XmlDocument? MergeSpiXml(XmlDocument xml, XmlDocument spiflash_xml)
        {
            PackBinProcessor processor = new PackBinProcessor();
            return processor.MergeSpiXmlImpl(xml, spiflash_xml);
        }

        private XmlNode GetOptionNode(XmlDocument xml, string path, string option_name)
        {
            // Matches names like "(4). Date:": a number in parentheses, a dot, a space, the option
            // name and a colon. The option name becomes part of the pattern, and the first
            // matching node is returned, or null.
            var regex = new Regex(@"\((\d+)\)(\. " + option_name + @":)");

            foreach (XmlNode node in xml.SelectNodes(path))
            {
                string? name = node.Attributes["name"].Value;
                var match = regex.Match(name);
                if (match.Success)
                {
                    return node;
                }
            }
            return null;
        }

        private void MergeOptionItem(XmlDocument xml, string path, XmlNode node, string new_name)
        {
            // With deep set to false, ImportNode copies the element and its attributes but none of
            // its children.
            XmlNode cloned_node = xml.ImportNode(node, false);
            int order_num = 0;
            var node_list = xml.SelectNodes(path);
            // The new item is numbered one past the last item at the path. For example, a last
            // name "(7). Date:" gives "(8). SPI Flash Usage:", and a last name without a number
            // gives (1).
            XmlNode last_node = node_list[node_list.Count - 1];
            var match = re_num.Match(last_node.Attributes["name"].Value);
            if (match.Success)
            {
                order_num = int.Parse(match.Groups[1].Value);
            }
            order_num++;
            cloned_node.Attributes["name"].Value = string.Format("({0}). {1}:", order_num, new_name);
            // Appended to the last item's parent, so the new item follows all existing items.
            last_node.ParentNode!.AppendChild(cloned_node);
        }

        private XmlDocument MergeSpiXmlImpl(XmlDocument xml, XmlDocument spiflash_xml)
        {
            // Every SPI info item whose name contains one of the two labels is copied, so several
            // matches add several items.
            foreach (XmlNode node in spiflash_xml.SelectNodes("/project/info/item"))
            {
                string? name = node.Attributes["name"].Value;
                if (name.Contains("SPI_Encoder Version"))
                {
                    MergeOptionItem(xml, "project/info/item", node, "SPI_Encoder Version");
                }
                if (name.Contains("Memory Usage"))
                {
                    MergeOptionItem(xml, "project/info/item", node, "SPI Flash Usage");
                }
            }

            // Each swap runs only if both names are found. For example, ROM Usage (1), Date (2),
            // SPI_Encoder Version (3), SPI Flash Usage (4) end as SPI_Encoder Version (1), ROM
            // Usage (2), SPI Flash Usage (3), Date (4).
            SwapItemOrder(xml, "project/info/item", "SPI_Encoder Version", "ROM Usage");
            SwapItemOrder(xml, "project/info/item", "ROM Usage", "Date");
            SwapItemOrder(xml, "project/info/item", "Date", "SPI Flash Usage");
            MergeTable(xml, "/project/function", spiflash_xml);
            MergeTable(xml, "/project/section", spiflash_xml);

            return xml;
        }

        private void MergeTable(XmlDocument xml, string path, XmlDocument spiflash_xml)
        {
            // Group 1 keeps any leading asterisks and group 2 the rest, so "**Timer" becomes
            // "**SPI Flash Timer".
            Regex regex = new Regex(@"(\**)(.+)");
            const string spiflashTitleTag = "SPI Flash ";

            foreach (XmlNode node in spiflash_xml.SelectNodes(path))
            {
                // Deep import, then appended under the root element, so the SPI elements follow
                // everything already in the parent document.
                XmlNode xn = xml.ImportNode(node, true);
                xml.DocumentElement!.AppendChild(xn);

                var title = xn.SelectSingleNode("title");
                if (title != null && title.FirstChild != null)
                {
                    var match = regex.Match(title.FirstChild.Value);
                    if (match.Success)
                    {
                        title.FirstChild.Value = match.Groups[1].Value + spiflashTitleTag + match.Groups[2].Value;
                    }
                }
                title = xn.SelectSingleNode("table/title");
                if (title != null && title.FirstChild != null)
                {
                    var match = regex.Match(title.FirstChild.Value);
                    if (match.Success)
                    {
                        title.FirstChild.Value = match.Groups[1].Value + spiflashTitleTag + match.Groups[2].Value;
                    }
                }
                // The same prefix is put into the table's name attribute.
                title = xn.SelectSingleNode("table");
                if (title != null && title.Attributes["name"] != null)
                {
                    var match = regex.Match(title.Attributes["name"].Value);
                    title.Attributes["name"].Value = match.Groups[1].Value + spiflashTitleTag + match.Groups[2].Value;
                }
            }
        }

        private void SwapItemOrder(XmlDocument xml, string path, string name1, string name2)
        {
            XmlNode node1 = GetOptionNode(xml, path, name1);
            XmlNode node2 = GetOptionNode(xml, path, name2);
            if (node1 != null && node2 != null)
            {
                int order1 = 0;
                int order2 = 0;
                Match match;
                if ((match = re_num.Match(node1.Attributes["name"].Value)).Success)
                {
                    order1 = int.Parse(match.Groups[1].Value);
                }
                if ((match = re_num.Match(node2.Attributes["name"].Value)).Success)
                {
                    order2 = int.Parse(match.Groups[1].Value);
                }

                // Each node is replaced by a clone of the other. The clones are inserted after the
                // originals, the originals are removed, and then the numbers in the names are
                // exchanged. For example, "(1). ROM Usage:" and "(3). SPI_Encoder Version:" end as
                // "(1). SPI_Encoder Version:" and "(3). ROM Usage:".
                XmlNode node1_clone = node1.Clone();
                XmlNode node2_clone = node2.Clone();

                node1.ParentNode!.InsertAfter(node2_clone, node1);
                node2.ParentNode!.InsertAfter(node1_clone, node2);

                // Removal comes after both inserts because each insert is placed relative to an
                // original node.
                node1.ParentNode.RemoveChild(node1);
                node2.ParentNode.RemoveChild(node2);

                node1_clone.Attributes["name"].Value = re_num.Replace(node1_clone.Attributes["name"].Value, string.Format("({0})", order2));
                node2_clone.Attributes["name"].Value = re_num.Replace(node2_clone.Attributes["name"].Value, string.Format("({0})", order1));
            }
        }
    }
}
