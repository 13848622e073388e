/*
 * Builds the NX1 version of the project XML from the shared SpiEncoderProject, using the XmlDoc
 * held by the base writer. Each section writer creates a "Section" element whose "name" attribute
 * identifies one kind of resource, appends one "Node" per project item, and returns the section.
 * Node attributes cover the source file path, that file's last-write ticks as "ageStamp", and
 * alignment and padding values. The Midi, Action, Resource and voice recognition sections are
 * returned even when they have no items. The Record, LEDString, LEDStrip, VoiceTag and reserved
 * writers return null instead. WriterInformation records project-wide settings and falls back to
 * factory defaults when the project has no NX1 information option.
 */
using Quaneno.Action;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Quaneno Spi Encoder - NX1 Project Writer
    /// </summary>
    internal class NX1_SpiEncoderProjectWriter : Abstract_SpiEncoderProjectWriter
    {
        /// <summary>
        /// Writer Voice Section Option
        /// </summary>
        /// <param name="document">Xml Element Documeent</param>
        /// <param name="section">section</param>
        protected override void WriterVoiceSectionOption(XmlElement document, Voice_Section section)
        {
            // A voice section without an NX1 option gets no attributes at all, not even alignment
            // and padding, because every write is inside the null check.
            var option = section.Options.GetOption<NX1Option>();

            if (option != null)
            {
                // Attributes are added in call order. Option-typed values such as Algorithm and
                // Factor go through the instance overload. Plain values are converted to strings
                // and go through the static one.
                this.WriterAttribute(document, "algorithm", option.Algorithm);
                this.WriterAttribute(document, "factor", option.Factor);
                this.WriterAttribute(document, "noiseFilter", section.NoiseFilter);
                this.WriterAttribute(document, "mark", section.Mark);
                this.WriterAttribute(document, "loop", section.Loop);
                this.WriterAttribute(document, "qioNumber", section.QIONumber);
                // The qio flag is derived here rather than stored. Convert.ToString of the bool
                // writes "True" only when QIONumber is enabled and nonzero. For example, enabled
                // with value 0, or disabled with value 5, both write "False".
                Abstract_SpiEncoderProjectWriter.WriterAttribute(document, "qio", Convert.ToString((section.QIONumber.Enabled && section.QIONumber.Value != 0)));
                this.WriterAttribute(document, "optimizer", section.Optimizer);
                this.WriterAttribute(document, "bandwidth", option.SubbandBandwidth);
                // Alignment and padding are written last and only for sections that carry an NX1
                // option.
                Abstract_SpiEncoderProjectWriter.WriterAttribute(document, "alignment", Convert.ToString(section.Alignment.Value));
                Abstract_SpiEncoderProjectWriter.WriterAttribute(document, "padding", Convert.ToString(section.Padding.Value));
            }
        }


        /// <summary>
        /// Writer Midi Section
        /// </summary>
        /// <returns>midi data elements</returns>
        protected override XmlElement WriterMidiSection()
        {

            // The Midi section is always returned. With no Midi items it is an empty Section named
            // "Midi".
            var rootSection = XmlDoc.CreateElement("Section");

            WriterAttribute(rootSection, "name", "Midi");


            // The explicit Midi_Section type in the loop casts each item at run time. Nodes follow
            // the collection's current order, which WriterInformation also records as
            // ToneFileSort.
            foreach (Midi_Section section in SpiEncoderProject.MidiSection.Items)
            {
                XmlElement node = XmlDoc.CreateElement("Node");

                // Each Midi node gets only what WriterMidiSectionOption writes, which for NX1 is
                // alignment and padding.
                WriterMidiSectionOption(node, section);

                rootSection.AppendChild(node);
            }

            return rootSection;
        }


        /// <summary>
        /// Writer Midi Section Option
        /// </summary>
        /// <param name="document">Xml Element Documeent</param>
        /// <param name="section">section</param>
        protected override void WriterMidiSectionOption(XmlElement document, Midi_Section section)
        {
            Abstract_SpiEncoderProjectWriter.WriterAttribute(document, "alignment", Convert.ToString(section.Alignment.Value));
            Abstract_SpiEncoderProjectWriter.WriterAttribute(document, "padding", Convert.ToString(section.Padding.Value));
        }

        /// <summary>
        /// Writer Action Section
        /// </summary>
        /// <returns>action data elements</returns>
        protected override XmlElement WriterActionSection()
        {
            var rootSection = XmlDoc.CreateElement("Section");

            WriterAttribute(rootSection, "name", "Action");


            // The paths map holds each distinct action file path with its resource index and its
            // last-write ticks as a string. The actionSections list pairs every action item with
            // the index of its path.
            Dictionary<string, Tuple<int, string>> paths = new Dictionary<string, Tuple<int, string>>();
            List<Tuple<int, Action_Section>> actionSections = new List<Tuple<int, Action_Section>>();

            // The index advances only when a new path is seen, so it counts distinct files, not
            // action items.
            int index = 0;

            foreach (var sectionItem in SpiEncoderProject.ActionSection.Items)
            {
                // Duplicate paths reuse the first entry. For example, items with paths A, B, A get
                // indices 0, 1, 0, and only two resource nodes are written.
                if (!paths.ContainsKey(sectionItem.Path))
                {
                    // An empty path records "0" instead of reading file metadata. Otherwise the
                    // value is FileInfo.LastWriteTime.Ticks, the count of 100-nanosecond
                    // intervals, written as a decimal number.
                    paths.Add(sectionItem.Path, Tuple.Create(
                        index,
                        Convert.ToString(
                            string.IsNullOrEmpty(sectionItem.Path) ? 0 : new FileInfo(sectionItem.Path).LastWriteTime.Ticks
                            )
                        ));
                    index++;
                }

                // The lookup comes after the insert, so new and repeated paths both resolve to the
                // index stored with their first occurrence.
                actionSections.Add(Tuple.Create(paths[sectionItem.Path].Item1, sectionItem));

            }

            // Every resource node is appended before any action node, so the section lists files
            // first and actions second.
            foreach (var pathItem in paths)
            {
                rootSection.AppendChild(
                    WriterActionResource(XmlDoc, pathItem.Key, pathItem.Value.Item2)
                    );
            }

            // Action nodes keep the original item order. Each one carries its path index, label,
            // alignment and padding rather than repeating the file path.
            foreach (var actionItem in actionSections)
            {
                rootSection.AppendChild(WriterActionSection(
                    XmlDoc,
                    actionItem.Item1,
                    actionItem.Item2.ActionLabel,
                    actionItem.Item2.Alignment.Value,
                    actionItem.Item2.Padding.Value
                    ));
            }

            return rootSection;

        }


        /// <summary>
        /// Writer User-Defined Sections Section
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterUserDefinedSection()
        {

            // The user-defined items are written under the section name "Resource". The section is
            // returned even when the list is empty.
            var rootSection = XmlDoc.CreateElement("Section");

            WriterAttribute(rootSection, "name", "Resource");


            foreach (var sectionItem in SpiEncoderProject.UserDefinedSection.Items)
            {
                var element = XmlDoc.CreateElement("Node");

                // The songFile attribute receives the Path object itself through the instance
                // overload, while ageStamp reads Path.Value directly.
                this.WriterAttribute(element, "songFile", sectionItem.Path);
                // An empty path value writes "0", so items without a file never touch the file
                // system here.
                WriterAttribute(element, "ageStamp", Convert.ToString(string.IsNullOrEmpty(sectionItem.Path.Value) ? 0 : new FileInfo(sectionItem.Path.Value).LastWriteTime.Ticks));
                WriterAttribute(element, "alignment", Convert.ToString(sectionItem.Alignment.Value));
                WriterAttribute(element, "padding", Convert.ToString(sectionItem.Padding.Value));

                rootSection.AppendChild(element);
            }

            return rootSection;
        }

        /// <summary>
        /// Writer CyberonVoiceRecognition Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterCyberonVoiceRecognitionSections()
        {

            // This section is always returned. Every node comes from
            // WriterCyberonVoiceRecognitionSection, called with this writer's own XmlDoc.
            var rootSection = XmlDoc.CreateElement("Section");

            WriterAttribute(rootSection, "name", "CyberonVoiceRecognition");


            foreach (var sectionItem in SpiEncoderProject.CyberonVoiceRecognitionSection.Items)
            {
                rootSection.AppendChild(WriterCyberonVoiceRecognitionSection(sectionItem, XmlDoc));
            }

            return rootSection;
        }

        /// <summary>
        /// Writer CyberonVoiceRecognition Section
        /// </summary>
        /// <param name="section">item</param>
        /// <param name="xmlDocument">Xml Document</param>
        /// <returns>resource data elements</returns>
        protected internal override XmlElement WriterCyberonVoiceRecognitionSection(CyberonVoiceRecognition_Section section, XmlDocument xmlDocument)
        {
            // The node is created by the document passed in. Because the method is protected
            // internal, a caller can supply a different XmlDocument. The returned element can only
            // be appended within that same document, unless it is imported first.
            var element = xmlDocument.CreateElement("Node");

            // Unlike most writers in this class, songFile is written from the plain Path.Value
            // string here.
            WriterAttribute(element, "songFile", section.Path.Value);
            WriterAttribute(element, "ageStamp", Convert.ToString(string.IsNullOrEmpty(section.Path.Value) ? 0 : new FileInfo(section.Path.Value).LastWriteTime.Ticks));

            // The vradapt value is an additional attribute that only voice recognition nodes
            // carry.
            this.WriterAttribute(element, "vradapt", section.VRAdapt);
            WriterAttribute(element, "alignment", Convert.ToString(section.Alignment.Value));
            WriterAttribute(element, "padding", Convert.ToString(section.Padding.Value));

            return element;
        }

        /// <summary>
        /// Writer Record Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterRecordSections()
        {
            // An empty record list yields null rather than an empty Section.
            if (SpiEncoderProject.RecordSection.Items.Count <= 0)
            {
                return null;
            }

            var rootSection = XmlDoc.CreateElement("Section");

            WriterAttribute(rootSection, "name", "Record");


            foreach (var sectionItem in SpiEncoderProject.RecordSection.Items)
            {
                rootSection.AppendChild(WriterRecordSection(sectionItem, XmlDoc));
            }

            return rootSection;
        }

        /// <summary>
        /// Writer Record Section
        /// </summary>
        /// <param name="section">item</param>
        /// <param name="xmlDocument">Xml Document</param>
        /// <returns>resource data elements</returns>
        protected internal override XmlElement WriterRecordSection(Abstract_VirtualUserDefined_Section<Record_Section> section, XmlDocument xmlDocument)
        {
            var element = xmlDocument.CreateElement("Node");

            // Record nodes describe in-memory data, so romsize is the length of ResourceData and
            // no songFile or ageStamp is written.
            WriterAttribute(element, "romsize", Convert.ToString(section.ResourceData.Length));
            WriterAttribute(element, "alignment", Convert.ToString(section.Alignment.Value));
            WriterAttribute(element, "padding", Convert.ToString(section.Padding.Value));

            return element;
        }

        /// <summary>
        /// Writer LEDString Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterLEDStringSections()
        {
            // An empty LEDString list yields null.
            if (SpiEncoderProject.LEDStringSection.Items.Count <= 0)
            {
                return null;
            }

            var rootSection = XmlDoc.CreateElement("Section");

            WriterAttribute(rootSection, "name", "LEDString");


            foreach (var sectionItem in SpiEncoderProject.LEDStringSection.Items)
            {
                var element = XmlDoc.CreateElement("Node");

                // These nodes are built inline with the same attributes as WriterLEDStringSection,
                // which this loop does not call, so a change to one does not reach the other.
                this.WriterAttribute(element, "songFile", sectionItem.Path);
                WriterAttribute(element, "ageStamp", Convert.ToString(string.IsNullOrEmpty(sectionItem.Path.Value) ? 0 : new FileInfo(sectionItem.Path.Value).LastWriteTime.Ticks));
                // LEDString nodes carry alignment but no padding attribute, unlike the LEDStrip
                // and reserved nodes.
                WriterAttribute(element, "alignment", Convert.ToString(sectionItem.Alignment.Value));

                rootSection.AppendChild(element);
            }

            return rootSection;
        }


        /// <summary>
        /// Writer LEDStrip Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterLEDStripSections()
        {
            // An empty LEDStrip list yields null.
            if (SpiEncoderProject.LEDStripSection.Items.Count <= 0)
            {
                return null;
            }

            var rootSection = XmlDoc.CreateElement("Section");

            WriterAttribute(rootSection, "name", "LEDStrip");


            foreach (var sectionItem in SpiEncoderProject.LEDStripSection.Items)
            {
                var element = XmlDoc.CreateElement("Node");

                // This loop writes the same attributes as WriterLEDStripSection without calling
                // it.
                this.WriterAttribute(element, "songFile", sectionItem.Path);
                WriterAttribute(element, "ageStamp", Convert.ToString(string.IsNullOrEmpty(sectionItem.Path.Value) ? 0 : new FileInfo(sectionItem.Path.Value).LastWriteTime.Ticks));
                // Format and file color order are written per item. The shared LED color settings
                // are written separately by WriterInformation.
                WriterAttribute(element, "format", Convert.ToString(sectionItem.Format.Value));
                WriterAttribute(element, "fileColorOrder", Convert.ToString(sectionItem.FileColorOrder.Value));
                WriterAttribute(element, "alignment", Convert.ToString(sectionItem.Alignment.Value));
                WriterAttribute(element, "padding", Convert.ToString(sectionItem.Padding.Value));

                rootSection.AppendChild(element);
            }

            return rootSection;
        }

        /// <summary>
        /// Writer VoiceTag Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterVoiceTagSections()
        {
            // An empty VoiceTag list yields null.
            if (SpiEncoderProject.VoiceTagSection.Items.Count <= 0)
            {
                return null;
            }
            var rootSection = XmlDoc.CreateElement("Section");

            WriterAttribute(rootSection, "name", "VoiceTag");


            foreach (var sectionItem in SpiEncoderProject.VoiceTagSection.Items)
            {
                // Each VoiceTag node comes from WriterVoiceTagSection, which writes romsize from
                // in-memory data rather than a file path.
                rootSection.AppendChild(WriterVoiceTagSection(sectionItem, XmlDoc));
            }

            return rootSection;
        }

        /// <summary>
        /// Writer LEDString Section
        /// </summary>
        /// <param name="section">item</param>
        /// <param name="xmlDocument">Xml Document</param>
        /// <returns>resource data elements</returns>
        protected internal override XmlElement WriterLEDStringSection(Abstract_UserDefined_Section<LEDString_Section> section, XmlDocument xmlDocument)
        {
            // This produces the same node as the inline loop in WriterLEDStringSections: songFile,
            // ageStamp and alignment only, created in the supplied document.
            var element = xmlDocument.CreateElement("Node");

            this.WriterAttribute(element, "songFile", section.Path);
            WriterAttribute(element, "ageStamp", Convert.ToString(string.IsNullOrEmpty(section.Path.Value) ? 0 : new FileInfo(section.Path.Value).LastWriteTime.Ticks));
            WriterAttribute(element, "alignment", Convert.ToString(section.Alignment.Value));

            return element;
        }


        /// <summary>
        /// Writer LEDStrip Section
        /// </summary>
        /// <param name="section">item</param>
        /// <param name="xmlDocument">Xml Document</param>
        /// <returns>resource data elements</returns>
        protected internal override XmlElement WriterLEDStripSection(LEDStrip_Section section, XmlDocument xmlDocument)
        {
            // This produces the same attributes as the inline loop in WriterLEDStripSections,
            // created in the supplied document.
            var element = xmlDocument.CreateElement("Node");

            this.WriterAttribute(element, "songFile", section.Path);
            WriterAttribute(element, "ageStamp", Convert.ToString(string.IsNullOrEmpty(section.Path.Value) ? 0 : new FileInfo(section.Path.Value).LastWriteTime.Ticks));
            WriterAttribute(element, "format", Convert.ToString(section.Format.Value));
            WriterAttribute(element, "fileColorOrder", Convert.ToString(section.FileColorOrder.Value));
            WriterAttribute(element, "alignment", Convert.ToString(section.Alignment.Value));
            WriterAttribute(element, "padding", Convert.ToString(section.Padding.Value));

            return element;
        }

        /// <summary>
        /// Writer Reserved Section
        /// </summary>
        /// <param name="section">item</param>
        /// <param name="xmlDocument">Xml Document</param>
        /// <returns>resource data elements</returns>
        protected internal override XmlElement WriterReservedSection(Abstract_UserDefined_Section<Reserved_Section> section, XmlDocument xmlDocument)
        {
            // This matches the node built inline by WriterReservedSections: songFile, ageStamp,
            // alignment and padding.
            var element = xmlDocument.CreateElement("Node");

            this.WriterAttribute(element, "songFile", section.Path);
            WriterAttribute(element, "ageStamp", Convert.ToString(string.IsNullOrEmpty(section.Path.Value) ? 0 : new FileInfo(section.Path.Value).LastWriteTime.Ticks));
            WriterAttribute(element, "alignment", Convert.ToString(section.Alignment.Value));
            WriterAttribute(element, "padding", Convert.ToString(section.Padding.Value));

            return element;
        }

        /// <summary>
        /// Writer VoiceTag Section
        /// </summary>
        /// <param name="section">item</param>
        /// <param name="xmlDocument">Xml Document</param>
        /// <returns>resource data elements</returns>
        protected internal override XmlElement WriterVoiceTagSection(Abstract_VirtualUserDefined_Section<VoiceTag_Section> section, XmlDocument xmlDocument)
        {
            var element = xmlDocument.CreateElement("Node");

            // The romsize value is the byte length of ResourceData, because voice tag items have
            // no source file.
            WriterAttribute(element, "romsize", Convert.ToString(section.ResourceData.Length));
            WriterAttribute(element, "alignment", Convert.ToString(section.Alignment.Value));
            WriterAttribute(element, "padding", Convert.ToString(section.Padding.Value));


            return element;
        }

        /// <summary>
        /// Writer Reserved Sections
        /// </summary>
        /// <param name="key">section key</param>
        /// <param name="sections">sections</param>
        /// <returns>section element</returns>
        protected override XmlElement WriterReservedSections(string key, Option_Reserved_Section sections)
        {
            // An empty reserved group yields null. The key becomes the name attribute, so this one
            // method serves each reserved group it is called for.
            if (sections.Items.Count <= 0)
            {
                return null;
            }

            var rootSection = XmlDoc.CreateElement("Section");

            WriterAttribute(rootSection, "name", key);

            // The display attribute is written only when the group has a non-empty SectionName. A
            // null or empty name leaves it out.
            if (!string.IsNullOrEmpty(sections.SectionName))
            {
                WriterAttribute(rootSection, "display", sections.SectionName);
            }


            foreach (var sectionItem in sections.Items)
            {
                var element = XmlDoc.CreateElement("Node");

                // Reserved nodes are built inline with the same attributes that
                // WriterReservedSection writes.
                this.WriterAttribute(element, "songFile", sectionItem.Path);
                WriterAttribute(element, "ageStamp", Convert.ToString(string.IsNullOrEmpty(sectionItem.Path.Value) ? 0 : new FileInfo(sectionItem.Path.Value).LastWriteTime.Ticks));
                WriterAttribute(element, "alignment", Convert.ToString(sectionItem.Alignment.Value));
                WriterAttribute(element, "padding", Convert.ToString(sectionItem.Padding.Value));

                rootSection.AppendChild(element);
            }

            return rootSection;
        }


        /// <summary>
        /// Writer Information
        /// </summary>
        /// <param name="element">data elements</param>
        protected override void WriterInformation(XmlElement element)
        {

            // Each WriterElement call passes the "Information" group with one key and one value.
            this.WriterElement(element, "Information", "ToneFile", this.SpiEncoderProject.ToneFile);
            // A project without a tone file records "0" as the tone file age stamp.
            WriterElement(element, "Information", "ToneFileAgeStamp", Convert.ToString(string.IsNullOrEmpty(SpiEncoderProject.ToneFile.Value) ? 0 : new FileInfo(SpiEncoderProject.ToneFile.Value).LastWriteTime.Ticks));
            // ToneFileSort joins each Midi item's OriginalIndex in current order. For example,
            // items first loaded as 0, 1, 2 and reordered to 2, 0, 1 write "2,0,1", and an empty
            // Midi list writes an empty string.
            WriterElement(element, "Information", "ToneFileSort", string.Join(",", SpiEncoderProject.MidiSection.Items.Select(section => section.OriginalIndex).ToList()));


            this.WriterElement(element, "Information", "TimeBase", this.SpiEncoderProject.ActionSection.TimeBase);
            // FrameRate is converted from its Value. TimeBase is passed as its object through the
            // instance overload.
            WriterElement(element, "Information", "FrameRate", Convert.ToString(this.SpiEncoderProject.ActionSection.FrameRate.Value));


            // These factory defaults stand when the project has no NX1 entry in Info.Options: the
            // highest clock frequency, the default NX1 body, and that body's default SPI access
            // mode.
            OscillatorClockType systemClock = OptionFactory.MAX_HIGH_CLOCK_FREQUENCY;
            SPIFlashModeType spiAccessMode = OptionFactory.DEFAULT_SPI_ACCESS_MODE_COLLECTION[OptionFactory.NX1_DEFAULT_BODY];
            Quaneno.Core.MaskRomId demoBody = Quaneno.SpiEncoder.Core.Factory.OptionFactory.NX1_DEFAULT_BODY;

            // When an NX1 entry exists, the body always comes from the project's MaskRomBody. The
            // "as" cast yields null if the entry is not an NX1InformationOption, and the
            // null-conditional chain then falls back to defaults.
            if (this.SpiEncoderProject.Info.Options.ContainsKey(ChipSeries.NX1))
            {
                var nx1InformationOption = this.SpiEncoderProject.Info.Options[ChipSeries.NX1] as NX1InformationOption;
                demoBody = this.SpiEncoderProject.Info.MaskRomBody.Value;
                systemClock = nx1InformationOption?.HighClockFrequency?.Value ?? OptionFactory.MAX_HIGH_CLOCK_FREQUENCY;
                // The SPI mode fallback uses the chosen body's default when the collection has
                // one. Otherwise it uses the NX1 default body's entry, the same entry the initial
                // default reads.
                spiAccessMode = nx1InformationOption?.SPIAccessMode?.Value ?? OptionFactory.DEFAULT_SPI_ACCESS_MODE_COLLECTION[OptionFactory.DEFAULT_SPI_ACCESS_MODE_COLLECTION.ContainsKey(demoBody) ? demoBody : OptionFactory.NX1_DEFAULT_BODY];
            }

            // Convert.ToString on these enum values writes their names rather than numbers.
            WriterElement(element, "Information", "DemoBody", Convert.ToString(demoBody));
            WriterElement(element, "Information", "SystemClock", Convert.ToString(systemClock));
            WriterElement(element, "Information", "SPIAccessMode", Convert.ToString(spiAccessMode));

            // ToneFileConfig is written only when a MIDI configuration value is set.
            if (!string.IsNullOrEmpty(SpiEncoderProject.ToneFile.MIDIConfig.Value))
            {
                WriterElement(element, "Information", "ToneFileConfig", SpiEncoderProject.ToneFile.MIDIConfig.Value);
            }

            if (!string.IsNullOrEmpty(SpiEncoderProject.VoiceSection.Option.VoiceConfig.Value))
            {
                // Because of nameof, the key written here is "VoiceConfig".
                WriterElement(element, "Information", nameof(SpiEncoderProject.VoiceSection.Option.VoiceConfig), SpiEncoderProject.VoiceSection.Option.VoiceConfig.Value);
            }

            // Both voice silence settings are always written, whatever voice items exist.
            WriterElement(element, "Information", "VoiceSubbandSilence", Convert.ToString(SpiEncoderProject.VoiceSection.Option.NX1GlobalVoiceEncodingConfigure.SubbandSilence));
            WriterElement(element, "Information", "VoiceADPCMSilence", Convert.ToString(SpiEncoderProject.VoiceSection.Option.NX1GlobalVoiceEncodingConfigure.ADPCMSilence));

            if (!string.IsNullOrEmpty(SpiEncoderProject.LEDStripSection.Option.LEDStripConfig.Value))
            {
                // Because of nameof, the key written here is "LEDStripConfig". It is added only
                // when the value is non-empty.
                WriterElement(element, "Information", nameof(SpiEncoderProject.LEDStripSection.Option.LEDStripConfig), SpiEncoderProject.LEDStripSection.Option.LEDStripConfig.Value);
            }

            // The LED strip option groups are written whether or not the project has any LEDStrip
            // items.
            WriterElement(element, "Information", "SingleStringLEDColorOrder", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.SingleString.LEDColorOrder));
            WriterElement(element, "Information", "SyncPlayLEDColorOrder", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.SyncPlay.LEDColorOrder));
            // The pin counts are joined with commas, so counts 8 and 16 write "8,16" and an empty
            // list writes an empty string.
            WriterElement(element, "Information", "SyncPlayLEDPinCounts", string.Join(",", SpiEncoderProject.LEDStripSection.Option.SyncPlay.LEDPinCounts.Select(item => string.Format("{0}", item))));
            WriterElement(element, "Information", "ScrollingTextLEDColorOrder", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.ScrollingText.LEDColorOrder));
            WriterElement(element, "Information", "ScrollingTextMatrixFormat", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.ScrollingText.MatrixFormat));
            WriterElement(element, "Information", "ScrollingTextMatrixUnit", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.ScrollingText.MatrixUnit));
            WriterElement(element, "Information", "ScrollingTextLEDWidth", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.ScrollingText.LEDWidth));
            WriterElement(element, "Information", "ScrollingTextLEDLength", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.ScrollingText.LEDLength));
            WriterElement(element, "Information", "ScrollingTextMatrixRotate", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.ScrollingText.MatrixRotate));
            // The POV pendulum settings are each written as a single converted value.
            WriterElement(element, "Information", "POVPendulumLEDColorOrder", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.POVPendulum.LEDColorOrder));
            WriterElement(element, "Information", "POVPendulumLEDPinCount", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.POVPendulum.LEDPinCount));
            WriterElement(element, "Information", "POVPendulumLEDCount", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.POVPendulum.LEDCount));
            WriterElement(element, "Information", "POVPendulumResolution", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.POVPendulum.Resolution));
            WriterElement(element, "Information", "POVPendulumPolarity", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.POVPendulum.Polarity));
            WriterElement(element, "Information", "POVPendulumLEDSequence", Convert.ToString(SpiEncoderProject.LEDStripSection.Option.POVPendulum.LEDSequence));

        }
    }
}
