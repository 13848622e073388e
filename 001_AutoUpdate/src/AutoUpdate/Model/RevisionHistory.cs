/*
 * Turns a server's XML revision history into plain objects for display. HistoryReader.Read loads
 * the XML and makes one RevisionHistoryItem per Version element, keeping the order of the file.
 * Each Add, Change and Fix element becomes a HistoryItemData with its trimmed text and an optional
 * colour. Any failure while reading gives null, never a partial history.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;

namespace AutoUpdate.Model
{
    /// <summary>
    /// The revision history of one application, newest version first.
    /// </summary>
    public class RevisionHistoryInfo
    {
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Nothing here sorts the list, so "newest first" holds only if the file lists versions in
        /// that order.
        /// </summary>
        public List<RevisionHistoryItem> HistoryItems { get; } = new List<RevisionHistoryItem>();
    }

    /// <summary>
    /// What one version added, changed and fixed.
    /// </summary>
    public class RevisionHistoryItem
    {
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public bool Beta { get; set; }
        public DateTime BuildDate { get; set; }
        public List<HistoryItemData> AddList { get; } = new List<HistoryItemData>();
        public List<HistoryItemData> ChangeList { get; } = new List<HistoryItemData>();
        public List<HistoryItemData> FixList { get; } = new List<HistoryItemData>();
    }

    /// <summary>
    /// One line of the history and its colour.
    /// </summary>
    public class HistoryItemData
    {
        public string Data { get; set; }
        /// <summary>
        /// Used when the element has no Color attribute.
        /// </summary>
        public Brush Foreground { get; set; } = Brushes.Black;
    }

    /// <summary>
    /// Reads the history file of the server (Release_History/name.xml):
    /// &lt;History Name="..."&gt;&lt;Version Major="1" Minor="54" Beta="false" Date="2024-03-28"&gt;
    /// &lt;Add&gt;...&lt;/Add&gt;&lt;Change Color="Red"&gt;...&lt;/Change&gt;&lt;Fix&gt;...&lt;/Fix&gt;&lt;/Version&gt;...&lt;/History&gt;.
    /// </summary>
    internal class HistoryReader
    {
        public RevisionHistoryInfo Read(Stream stream)
        {
            try
            {
                var root = XDocument.Load(stream).Root;
                if (root == null) return null;

                // A missing Name attribute gives an empty name instead of null.
                var info = new RevisionHistoryInfo { Name = (string)root.Attribute("Name") ?? string.Empty };
                foreach (var version in root.Elements("Version"))
                {
                    // A missing attribute gives 0 or false. An attribute the cast cannot parse,
                    // such as Major="x", throws and makes Read return null.
                    var item = new RevisionHistoryItem
                    {
                        MajorVersion = (int?)version.Attribute("Major") ?? 0,
                        MinorVersion = (int?)version.Attribute("Minor") ?? 0,
                        Beta = (bool?)version.Attribute("Beta") ?? false
                    };
                    // A missing or unreadable Date makes TryParse leave date as DateTime.MinValue.
                    // The version is still added.
                    DateTime.TryParse((string)version.Attribute("Date"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var date);
                    item.BuildDate = date;
                    // Elements are added in document order within each list.
                    item.AddList.AddRange(version.Elements("Add").Select(ToData));
                    item.ChangeList.AddRange(version.Elements("Change").Select(ToData));
                    item.FixList.AddRange(version.Elements("Fix").Select(ToData));
                    info.HistoryItems.Add(item);
                }
                return info;
            }
            catch (Exception)
            {
                // Bad XML, a bad number or a bad colour all end here, and the caller gets null.
                return null;
            }
        }

        private static HistoryItemData ToData(XElement element)
        {
            // Trimming removes the indentation and line breaks that surround the text in the XML.
            var data = new HistoryItemData { Data = element.Value.Trim() };
            var color = (string)element.Attribute("Color");
            // An unknown colour name throws from ConvertFromString, and Read turns that into null
            // for the whole history.
            if (!string.IsNullOrEmpty(color) && ColorConverter.ConvertFromString(color) is Color value)
            {
                data.Foreground = new SolidColorBrush(value);
            }
            return data;
        }
    }
}
