/*
 * Answers which chips Q-Code supports and builds their property sets. A static table, loaded once
 * from an embedded XML resource, maps each chip series to its tag, hidden flag and owning Template
 * element. CreateChipBody, SupportsBody and GetBodies each look a body up through MaskRomManager
 * and then consult that table. CreateChipBody also reads the group's attributes into a new
 * BodyItemProperty on each call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Core.Service.Chip;

namespace Quaneno.QCode.Core.Service
{
    /// <summary>
    /// The chips Q-Code supports. Each chip series belongs to a template group of the embedded
    /// table ChipProperty.xml, which gives the series its tag (the name the chip lists use) and
    /// the group's limits and editor resources.
    /// </summary>
    public class ChipService : IBodyFilter
    {
        /// <summary>
        /// If this embedded resource is absent, the table stays empty and no chip is supported.
        /// </summary>
        private const string ResourceName = "Quaneno.QCode.Core.Resources.ChipProperty.xml";

        private class SeriesEntry
        {
            public string Tag;
            public bool Hidden;
            public XmlElement Group;
        }

        /// <summary>
        /// Filled once when the class is first used and only read after that.
        /// </summary>
        private static readonly Dictionary<ChipSeries, SeriesEntry> series = Load();

        private static Dictionary<ChipSeries, SeriesEntry> Load()
        {
            var result = new Dictionary<ChipSeries, SeriesEntry>();
            // With no resolver, external references in the XML are not fetched.
            var doc = new XmlDocument { XmlResolver = null };
            using (var stream = typeof(ChipService).Assembly.GetManifestResourceStream(ResourceName))
            {
                if (stream == null)
                {
                    return result;
                }
                doc.Load(stream);
            }
            foreach (XmlElement group in doc.DocumentElement.GetElementsByTagName("Template"))
            {
                foreach (XmlElement item in group.GetElementsByTagName("Series"))
                {
                    ChipSeries id;
                    // Series names that are not ChipSeries values are skipped, and a series listed
                    // twice keeps its last entry.
                    if (Enum.TryParse(item.GetAttribute("Name"), out id))
                    {
                        result[id] = new SeriesEntry
                        {
                            Tag = item.GetAttribute("Tag"),
                            Hidden = item.GetAttribute("Hidden") == "true",
                            Group = group,
                        };
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the chip of an ICBody name; false when the name is no chip Q-Code supports.
        /// </summary>
        public bool CreateChipBody(string name, out ChipBody chip)
        {
            chip = null;
            // The name counts only if its body is an IMicronMaskRom whose series has a table
            // entry.
            var body = MaskRomManager.GetBody(name) as IMicronMaskRom;
            SeriesEntry entry;
            if (body == null || !series.TryGetValue(body.Series, out entry))
            {
                return false;
            }
            // Each call builds a new property object, so changing one chip's property does not
            // affect another chip.
            var property = CreateProperty(entry.Group);
            chip = new ChipBody(body)
            {
                Property = property,
                MaximumQFIDGroup = property.MaximumQFIDGroup,
                Support_0_25ms = property.Support_0_25ms,
            };
            return true;
        }

        /// <summary>
        /// Whether Q-Code supports the chip; hidden chips count only when ignore_hidden_flag is set.
        /// </summary>
        public bool SupportsBody(MaskRomId id, bool ignore_hidden_flag)
        {
            var body = MaskRomManager.GetBody(id);
            SeriesEntry entry;
            return body is IMicronMaskRom && series.TryGetValue(body.Series, out entry) && (ignore_hidden_flag || !entry.Hidden);
        }

        /// <summary>
        /// Gives the supported, not hidden chips whose series has one of the tags.
        /// </summary>
        public IEnumerable<MaskRomId> GetBodies(string[] tags)
        {
            // Tags match without regard to case, so "abc" and "ABC" count as the same tag.
            var wanted = new HashSet<string>(tags, StringComparer.OrdinalIgnoreCase);
            foreach (MaskRomId id in Enum.GetValues(typeof(MaskRomId)))
            {
                var body = MaskRomManager.GetBody(id);
                SeriesEntry entry;
                // The body.Id == id test skips enum values whose body reports a different id, so
                // each body is yielded once under its own id.
                if (body is IMicronMaskRom && body.Id == id && series.TryGetValue(body.Series, out entry)
                    && !entry.Hidden && wanted.Contains(entry.Tag))
                {
                    yield return id;
                }
            }
        }

        private static BodyItemProperty CreateProperty(XmlElement group)
        {
            var property = new BodyItemProperty
            {
                MaximumWaveMark = ReadInt(group, "MaximumWaveMark"),
                MaximumActionMark = ReadInt(group, "MaximumActionMark"),
                MaximumMelodyMark = ReadInt(group, "MaximumMelodyMark"),
                MaximumRandom = ReadInt(group, "MaximumRandom"),
                MaximumQFIDGroup = ReadInt(group, "MaximumQFIDGroup"),
                Support_0_25ms = group.GetAttribute("Support_0_25ms") == "true",
            };
            property.Template.Parser = group.GetAttribute("Parser");
            property.Template.Highlight = group.GetAttribute("Highlight");
            property.Template.Exporter = group.GetAttribute("Exporter");
            property.Template.ListBar = group.GetAttribute("ListBar");
            property.Table.Min = ReadInt(group, "TableMin");
            property.Table.Max = ReadInt(group, "TableMax");
            property.LEDStrip.ScrollingText.Max = ReadInt(group, "ScrollingTextMax");
            // NoteOn holds comma-separated channel numbers, so "1, 2" gives [1, 2]; a non-number
            // entry makes int.Parse throw.
            foreach (var ch in group.GetAttribute("NoteOn").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                property.NoteOn.CHs.Add(int.Parse(ch.Trim(), CultureInfo.InvariantCulture));
            }
            foreach (var name in group.GetAttribute("Capability").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Each listed name is one QCodeFunction value OR'd into Capability, and an unknown
                // name makes Enum.Parse throw.
                property.Capability |= (QCodeFunction)Enum.Parse(typeof(QCodeFunction), name.Trim());
            }
            return property;
        }

        private static int ReadInt(XmlElement element, string name)
        {
            int value;
            // A missing or non-integer attribute reads as 0.
            return int.TryParse(element.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
