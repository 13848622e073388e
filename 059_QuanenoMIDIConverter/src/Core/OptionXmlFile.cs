/*
 * Loads and saves the multi-chip MIDI converter option file. Read accepts two legacy root
 * elements, each read as a single VALRATRA config at version 0, and a versioned QmdFile root that
 * lists supported chip families and holds one section per family, parsed by that family's option
 * reader. A family that is listed but has no section stays null unless the file is older than
 * version 4, in which case it is derived from the first loaded config. Write always produces a
 * version 5 QmdFile, so a file that is read and then written comes out at version 5.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Quaneno.MIDIConverter.Core
{
    internal class OptionXmlFile
    {
        internal const string DefaultName = "midiOption";
        /// <summary>
        /// Keys are the families found in the file; a null value marks a listed family whose
        /// settings were not loaded.
        /// </summary>
        internal Dictionary<ChipFamily, AbstractQMidiConfig> Options { get; } = new Dictionary<ChipFamily, AbstractQMidiConfig>();
        /// <summary>
        /// Saved as MainChipFamily. Read resets it to a loaded key when the file names a family
        /// that is absent.
        /// </summary>
        internal ChipFamily MainChipFamily { get; set; } = ChipFamily.VALRATRA;

        /// <summary>
        /// Reads either an old single-chip file (always VALRATRA, version 0) or a versioned QmdFile
        /// listing several chip families.
        /// </summary>
        internal void Read(Stream stream)
        {
            // The reader detects the encoding from a byte order mark. The stream is rewound before
            // loading so that a stream already read from still loads from its start; this needs a
            // seekable stream.
            using (var sr = new StreamReader(stream, true))
            {
                stream.Position = 0;
                var xml = XDocument.Load(sr);
                // Key tells whether the root is a QmdFile. Value is the root element, and it is
                // null for an unknown root, which is rejected with error E0017.
                var fileFormat = AnalysisElement(xml);
                if (fileFormat.Value == null)
                {
                    throw new Exception(MessageServices.GetMaessage(Collection.MidiErrorCode.E0017));

                }
                if (!fileFormat.Key)
                {
                    Options.Add(ChipFamily.VALRATRA, new NY7OptionXmlFile().Read(fileFormat.Value, 0));
                    return;
                }
                // A QmdFile whose Version attribute is missing or not a number leaves Options
                // empty without raising an error.
                if (fileFormat.Value.Attribute("Version") != null &&
                    int.TryParse(fileFormat.Value.Attribute("Version").Value, out var version))
                {
                    var mcf = fileFormat.Value.Element("MainChipFamily");
                    if (mcf != null && Enum.TryParse(mcf.Value, out ChipFamily chipFamily))
                    {
                        MainChipFamily = chipFamily;
                    }
                    var scf = fileFormat.Value.Element("SupportChipFamily");
                    if (scf != null)
                    {
                        foreach (var c in scf.Elements("ChipFamily"))
                        {
                            // Unknown names and duplicates are skipped. Each listed family first
                            // gets a null placeholder until its section is parsed.
                            if (Enum.TryParse(c.Value, out ChipFamily option) && !Options.ContainsKey(option))
                            {
                                Options.Add(option, null);
                            }
                        }
                    }
                    // Parsed configs are gathered in a separate dictionary because Options cannot
                    // be changed while it is being enumerated.
                    var tempOptions = new Dictionary<ChipFamily, AbstractQMidiConfig>();
                    foreach (var option in Options)
                    {
                        var xOption = fileFormat.Value.Element(OptionXmlFileNode.ConfigName[option.Key]);
                        if (xOption != null)
                        {
                            // Families with no case here keep their null placeholder.
                            switch (option.Key)
                            {
                                case ChipFamily.IxbeZo:
                                    tempOptions.Add(option.Key, new IxbeZoOptionXmlFile().Read(xOption, version));
                                    break;
                                case ChipFamily.NY6:
                                    tempOptions.Add(option.Key, new NY6OptionXmlFile().Read(xOption, version));
                                    break;
                                case ChipFamily.VALRATRA:
                                    tempOptions.Add(option.Key, new NY7OptionXmlFile().Read(xOption, version));
                                    break;
                                case ChipFamily.NX1:
                                    tempOptions.Add(option.Key, new NX1OptionXmlFile().Read(xOption, version));
                                    break;
                            }
                        }
                    }

                    // A version 3 file that lists no families still has its VALRATRA section read.
                    if (Options.Count == 0 && fileFormat.Value != null && version == 3)
                    {
                        var xOption = fileFormat.Value.Element(OptionXmlFileNode.ConfigName[ChipFamily.VALRATRA]);

                        if (xOption != null)
                        {
                            tempOptions.Add(ChipFamily.VALRATRA, new NY7OptionXmlFile().Read(xOption, version));
                        }
                    }

                    foreach (var temp in tempOptions)
                    {
                        Options[temp.Key] = temp.Value;
                    }
                    // Before version 4, families with no section are filled in. The first non-null
                    // config is converted into the shared Qmd config, which is then asked for each
                    // missing family's settings. For example, a file that lists NY6 but has only a
                    // VALRATRA section gets an NY6 config derived from the VALRATRA one.
                    if (version < 4)
                    {
                        var config = Options.Select(option => option.Value).FirstOrDefault(value => value != null);
                        var convertConfig = config != null ? Services.GetConvertQmdFileConfig(Services.GetQmdFileConfig(config)) : null;
                        if (convertConfig != null)
                        {
                            var orphanConfig = Options.Where(option => option.Value == null).ToDictionary(option => option.Key, option => convertConfig.GetQMidiConfig(option.Key));
                            foreach (var middleware in orphanConfig)
                            {
                                Options[middleware.Key] = middleware.Value;
                            }
                        }
                    }
                    // Keeps MainChipFamily pointing at a loaded family; the default VALRATRA is
                    // replaced by the first key when absent.
                    if (Options.Count > 0 && !Options.ContainsKey(MainChipFamily))
                    {
                        MainChipFamily = Options.Keys.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Throws E0018 when there are no options. Otherwise it emits version 5 with the main
        /// family, the family list in dictionary order, and one section per family in that same
        /// order.
        /// </summary>
        internal void Write(Stream stream)
        {
            if (Options.Count == 0)
            {
                throw new Exception(MessageServices.GetMaessage(Collection.MidiErrorCode.E0018));
            }
            var xml = new XElement("QmdFile");
            xml.SetAttributeValue("Version", 5);
            xml.Add(new XElement("MainChipFamily") { Value = MainChipFamily.ToString() });
            var maskRomIdContainer = new XElement("SupportChipFamily");
            foreach (var option in Options.Keys)
            {
                maskRomIdContainer.Add(new XElement("ChipFamily") { Value = option.ToString() });
            }
            xml.Add(maskRomIdContainer);
            foreach (var option in Options)
            {
                switch (option.Key)
                {
                    case ChipFamily.IxbeZo:
                        xml.Add(new IxbeZoOptionXmlFile().Write(Options[option.Key] as IxbeZoQMidiConfig));
                        break;
                    case ChipFamily.NY6:
                        xml.Add(new NY6OptionXmlFile().Write(Options[option.Key] as NY6QMidiConfig));
                        break;
                    case ChipFamily.VALRATRA:
                        xml.Add(new NY7OptionXmlFile().Write(Options[option.Key] as NY7QMidiConfig));
                        break;
                    case ChipFamily.NX1:
                        xml.Add(new NX1OptionXmlFile().Write(Options[option.Key] as NX1QMidiConfig));
                        break;
                }
            }
            new XDocument(xml).Save(stream);
        }
        /// <summary>
        /// Md3 and Md7 roots both count as legacy, with Key false, and Read handles both as
        /// VALRATRA.
        /// </summary>
        private KeyValuePair<bool, XElement> AnalysisElement(XDocument xml)
        {
            var element = xml.Element("Md3FileConverterOptions");
            if (element != null)
            {
                return new KeyValuePair<bool, XElement>(false, element);
            }
            element = xml.Element("Md7FileConverterOptions");
            if (element != null)
            {
                return new KeyValuePair<bool, XElement>(false, element);
            }
            element = xml.Element("QmdFile");
            if (element != null)
            {
                return new KeyValuePair<bool, XElement>(true, element);
            }

            return new KeyValuePair<bool, XElement>(false, null);
        }
    }
}
