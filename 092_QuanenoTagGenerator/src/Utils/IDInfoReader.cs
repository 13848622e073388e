using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace Quaneno.TagGenerator.Utils
{
    /// <summary>
    /// Reads the VID resource: each Client element under a Group gives one VIDInfo, in file order.
    /// &lt;VIDCollection&gt;&lt;Group Name=".."&gt;&lt;Client Name=".." VID="0x1234" Regex=".." /&gt;&lt;/Group&gt;&lt;/VIDCollection&gt;
    /// </summary>
    class IDInfoReader
    {
        public List<VIDInfo> Items { get; } = new List<VIDInfo>();

        public void LoadXml(string text)
        {
            var xml = new XmlDocument();
            xml.LoadXml(text);
            if (xml.DocumentElement == null) return;

            foreach (XmlNode group in xml.DocumentElement.ChildNodes)
            {
                if (group.NodeType != XmlNodeType.Element) continue;
                foreach (XmlNode client in group.ChildNodes)
                {
                    if (client.NodeType != XmlNodeType.Element) continue;
                    var vid = client.Attributes["VID"].Value;
                    Items.Add(new VIDInfo
                    {
                        Group = group.Attributes["Name"]?.Value,
                        Client = client.Attributes["Name"]?.Value,
                        // The VID is written in hex with or without a 0x prefix.
                        VID = System.Convert.ToInt32(vid.StartsWith("0x") || vid.StartsWith("0X") ? vid.Substring(2) : vid, 16),
                        Regx = new Regex(client.Attributes["Regex"].Value, RegexOptions.IgnoreCase)
                    });
                }
            }
        }
    }
}
