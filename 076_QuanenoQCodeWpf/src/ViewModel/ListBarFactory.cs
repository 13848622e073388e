using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace Quaneno.QCode.Wpf.ViewModel
{
    /// <summary>
    /// One entry of a sidebar template: its text, image, the command class it runs (a name under
    /// Quaneno.QCode.Wpf.Command) and its child entries.
    /// </summary>
    public class ListItemInfo
    {
        public string Text { get; set; }

        public string Command { get; set; }

        public string Image { get; set; }

        public IList<ListItemInfo> Items { get; } = new List<ListItemInfo>();
    }

    /// <summary>
    /// Reads a sidebar template: an XML resource whose root holds one element per section, each
    /// with the attributes Text, Command and Image and its commands as child elements.
    /// </summary>
    public static class ListBarFactory
    {
        public static IList<ListItemInfo> GetItemInfo(string path)
        {
            using (var stream = Application.GetResourceStream(new Uri(path)).Stream)
            {
                return XDocument.Load(stream).Root.Elements().Select(Create).ToList();
            }
        }

        static ListItemInfo Create(XElement element)
        {
            var info = new ListItemInfo
            {
                Text = (string)element.Attribute("Text") ?? string.Empty,
                Command = (string)element.Attribute("Command") ?? string.Empty,
                Image = (string)element.Attribute("Image") ?? string.Empty,
            };
            foreach (var child in element.Elements())
            {
                info.Items.Add(Create(child));
            }
            return info;
        }
    }
}
