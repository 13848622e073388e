/*
 * Writes a project's sections as XML for NY6 chips by filling in the hooks of the shared project
 * writer. Information records the tone file, its modification ticks, the original order of the
 * Midi sections, and the action time base and frame rate. Voice, Midi and resource sections become
 * nodes carrying alignment and padding. Action sections split into one resource element per
 * distinct file plus one element per section that points at its resource by index. Section kinds
 * that NY6 lacks return null from their hooks.
 */
namespace Quaneno.SpiEncoder.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.IO;

    /// <summary>
    /// 壓縮器。NY6 系列晶片專案寫入＆壓縮器。
    /// </summary>
    class NY6_SpiEncoderProjectWriter : Abstract_SpiEncoderProjectWriter
    {
        /// <summary>
        /// 寫入 Information
        /// </summary>
        protected override void WriterInformation(XmlElement element)
        {
            this.WriterElement(element, "Information", "ToneFile", this.SpiEncoderProject.ToneFile);
            // The age stamp is the file's last-write time in ticks, or 0 when no tone file is set.
            // GetLastWriteTime does not throw for a missing file; it returns a fixed placeholder
            // time, so a stale path still gets a stamp.
            WriterElement(element, "Information", "ToneFileAgeStamp", Convert.ToString(string.IsNullOrEmpty(this.SpiEncoderProject.ToneFile.Value) ? 0 : File.GetLastWriteTime(this.SpiEncoderProject.ToneFile.Value).Ticks));
            // Lists each Midi section's OriginalIndex in current order, so "2,0,1" means the first
            // listed section was originally third. An empty Midi list writes an empty string.
            WriterElement(element, "Information", "ToneFileSort", string.Join(",", this.SpiEncoderProject.MidiSection.Items.Select(section => section.OriginalIndex).ToList()));
            this.WriterElement(element, "Information", "TimeBase", this.SpiEncoderProject.ActionSection.TimeBase);
            WriterElement(element, "Information", "FrameRate", Convert.ToString(this.SpiEncoderProject.ActionSection.FrameRate.Value));

            // When no MIDI config is set, the element is left out entirely rather than written
            // empty.
            if (!string.IsNullOrEmpty(this.SpiEncoderProject.ToneFile.MIDIConfig.Value))
            {
                WriterElement(element, "Information", "ToneFileConfig", this.SpiEncoderProject.ToneFile.MIDIConfig.Value);
            }
        }

        /// <summary>
        /// 寫入語音段落選項
        /// </summary>
        protected override void WriterVoiceSectionOption(XmlElement document, Voice_Section section)
        {
            // Sections without an NY6Option get no option attributes, so no factor, filter,
            // optimizer, alignment or padding is written for them.
            NY6Option option = section.Options.GetOption<NY6Option>();
            if (option != null)
            {
                this.WriterAttribute(document, "factor", option.Factor);
                this.WriterAttribute(document, "noiseFilter", section.NoiseFilter);
                this.WriterAttribute(document, "optimizer", section.Optimizer);
                WriterAttribute(document, "alignment", Convert.ToString(section.Alignment.Value));
                WriterAttribute(document, "padding", Convert.ToString(section.Padding.Value));
            }
        }

        /// <summary>
        /// 寫入 Midi節點
        /// </summary>
        protected override XmlElement WriterMidiSection()
        {
            // Emits one Node per Midi section in collection order, with its attributes filled by
            // WriterMidiSectionOption.
            XmlElement xmlMidiSection = XmlDoc.CreateElement("Section");
            WriterAttribute(xmlMidiSection, "name", "Midi");
            foreach (var section in SpiEncoderProject.MidiSection.Items)
            {
                XmlElement instruction = XmlDoc.CreateElement("Node");
                WriterMidiSectionOption(instruction, section);
                xmlMidiSection.AppendChild(instruction);
            }
            return xmlMidiSection;
        }

        /// <summary>
        /// 寫入Action節點
        /// </summary>
        protected override XmlElement WriterActionSection()
        {
            XmlElement xmlActionSection = XmlDoc.CreateElement("Section");
            WriterAttribute(xmlActionSection, "name", "Action");

            Dictionary<string, Tuple<int, string>> paths = new Dictionary<string, Tuple<int, string>>();
            List<Tuple<int, Action_Section>> sections = new List<Tuple<int, Action_Section>>();

            // Each distinct path receives a source index in order of first appearance, and every
            // section is paired with its path's index, so sections that share a file share one
            // resource.
            int sourceIndex = 0;
            foreach (Action_Section section in SpiEncoderProject.ActionSection.Items)
            {
                if (!paths.ContainsKey(section.Path))
                {
                    // Paths are dictionary keys, so a null path throws ArgumentNullException. An
                    // empty path is kept as a resource with an age stamp of 0.
                    paths.Add(section.Path, Tuple.Create(sourceIndex, System.Convert.ToString(string.IsNullOrEmpty(section.Path) ? 0 : File.GetLastWriteTime(section.Path).Ticks)));
                    sourceIndex++;
                }

                // For example, paths A, B, A map to indices 0, 1, 0, which produces two resources
                // and three section elements.
                sections.Add(Tuple.Create(paths[section.Path].Item1, section));
            }

            foreach (KeyValuePair<string, Tuple<int, string>> source in paths)
            {
                // Every resource element is appended before any section element, so the index a
                // section refers to already appears earlier in the output.
                xmlActionSection.AppendChild(WriterActionResource(XmlDoc, source.Key, source.Value.Item2));
            }

            foreach (var section in sections)
            {
                // Each section element carries its resource index, the action label, and its
                // alignment and padding.
                xmlActionSection.AppendChild(WriterActionSection(XmlDoc, section.Item1, section.Item2.ActionLabel, section.Item2.Alignment.Value, section.Item2.Padding.Value));
            }
            return xmlActionSection;
        }

        /// <summary>
        /// 寫入 Resource 節點
        /// </summary>
        protected override XmlElement WriterUserDefinedSection()
        {
            XmlElement xmlSection = XmlDoc.CreateElement("Section");
            WriterAttribute(xmlSection, "name", "Resource");
            // Writes one Node per user-defined section in collection order. Each node holds the
            // path, a last-write age stamp (0 for an empty path), and alignment and padding as
            // decimal text. No resource bytes are written.
            foreach (Abstract_UserDefined_Section<UserDefined_Section> section in SpiEncoderProject.UserDefinedSection.Items)
            {
                XmlElement instruction = XmlDoc.CreateElement("Node");
                this.WriterAttribute(instruction, "songFile", section.Path);
                WriterAttribute(instruction, "ageStamp", Convert.ToString(string.IsNullOrEmpty(section.Path.Value) ? 0 : File.GetLastWriteTime(section.Path.Value).Ticks));
                WriterAttribute(instruction, "alignment", Convert.ToString(section.Alignment.Value));
                WriterAttribute(instruction, "padding", Convert.ToString(section.Padding.Value));
                xmlSection.AppendChild(instruction);
            }
            return xmlSection;
        }

        /// <summary>
        /// 寫入 CyberonVoiceRecognition节点
        /// </summary>
        /// <returns>XML CyberonVoiceRecognition Element</returns>
        protected override XmlElement WriterCyberonVoiceRecognitionSections()
        {
            //NY6原本就沒有關於此區塊。故有需要再補滿Rule即可。
            return null;
        }

        /// <summary>
        /// 寫入 CyberonVoiceRecognition 段落
        /// </summary>
        /// <param name="section">區段</param>
        /// <param name="xmlDocument">Xml檔案</param>
        /// <returns>CyberonVoiceRecognition Element</returns>
        protected internal override XmlElement WriterCyberonVoiceRecognitionSection(CyberonVoiceRecognition_Section section, XmlDocument xmlDocument)
        {
            //NY6原本就沒有關於此區塊。故有需要再補滿Rule即可。
            return null;
        }

        /// <summary>
        /// 寫入 Record節点
        /// </summary>
        /// <returns>XML Resource Element</returns>
        protected override XmlElement WriterRecordSections()
        {
            //NY6原本就沒有關於此區塊。故有需要再補滿Rule即可。
            return null;
        }

        /// <summary>
        /// 寫入 Record 段落
        /// </summary>
        /// <param name="section">區段</param>
        /// <param name="xmlDocument">Xml檔案</param>
        /// <returns>Record Element</returns>
        protected internal override XmlElement WriterRecordSection(Abstract_VirtualUserDefined_Section<Record_Section> section, XmlDocument xmlDocument)
        {
            //NY6原本就沒有關於此區塊。故有需要再補滿Rule即可。
            return null;
        }

        /// <summary>
        /// 寫入 LEDString节点
        /// </summary>
        /// <returns>XML Resource Element</returns>
        protected override XmlElement WriterLEDStringSections()
        {
            //NY6原本就沒有關於此區塊。故有需要再補滿Rule即可。
            return null;
        }

        /// <summary>
        /// 寫入 LEDStrip 节点
        /// </summary>
        /// <returns>XML Resource Element</returns>
        protected override XmlElement WriterLEDStripSections()
        {
            //NY6原本就沒有關於此區塊。故有需要再補滿Rule即可。
            return null;
        }

        /// <summary>
        /// 寫入 VoiceTag Resource节点
        /// </summary>
        /// <returns>XML VoiceTag Resource Element</returns>
        protected override XmlElement WriterVoiceTagSections()
        {
            //NY6原本就沒有關於此區塊。故有需要再補滿Rule即可。
            return null;
        }

        /// <summary>
        /// 寫入 Reserved Resource节点
        /// </summary>
        /// <returns>XML Reserved Resource Element</returns>
        protected override XmlElement WriterReservedSections(string key, Option_Reserved_Section sections)
        {
            //NY6原本就沒有關於此區塊。故有需要再補滿Rule即可。
            return null;
        }

        /// <summary>
        /// 寫入 LEDString 段落
        /// </summary>
        /// <param name="section">區段</param>
        /// <param name="xmlDocument">Xml檔案</param>
        /// <returns>LEDString Element</returns>
        protected internal override XmlElement WriterLEDStringSection(Abstract_UserDefined_Section<LEDString_Section> section, XmlDocument xmlDocument)
        {
            //NY6原本就沒有關於此區塊。故有需要再補滿Rule即可。
            return null;
        }

        /// <summary>
        /// 寫入 LEDStrip段落
        /// </summary>
        /// <param name="section">區段</param>
        /// <param name="xmlDocument">Xml檔案</param>
        /// <returns>LEDStrip Element</returns>
        protected internal override XmlElement WriterLEDStripSection(LEDStrip_Section section, XmlDocument xmlDocument)
        {
            //NY6原本就沒有關於此區塊。故有需要再補滿Rule即可。
            return null;
        }

        /// <summary>
        /// 寫入 VoiceTag 段落
        /// </summary>
        /// <param name="section">區段</param>
        /// <param name="xmlDocument">Xml檔案</param>
        /// <returns>VoiceTag Element</returns>
        protected internal override XmlElement WriterVoiceTagSection(Abstract_VirtualUserDefined_Section<VoiceTag_Section> section, XmlDocument xmlDocument)
        {
            //NY6原本就沒有關於此區塊。故有需要再補滿Rule即可。
            return null;
        }

        /// <summary>
        /// 寫入 Reserved 段落
        /// </summary>
        /// <param name="section">區段</param>
        /// <param name="xmlDocument">Xml檔案</param>
        /// <returns>Reserved Element</returns>
        protected internal override XmlElement WriterReservedSection(Abstract_UserDefined_Section<Reserved_Section> section, XmlDocument xmlDocument)
        {
            //NY6原本就沒有關於此區塊。故有需要再補滿Rule即可。
            return null;
        }

        /// <summary>
        /// 寫入Midi區段選項
        /// </summary>
        /// <param name="document">Document Element</param>
        /// <param name="section">專案 Midi 區段項目</param>
        protected override void WriterMidiSectionOption(XmlElement document, Midi_Section section)
        {
            // Midi nodes carry only alignment and padding and no path of their own; the tone file
            // is recorded once in the Information element.
            WriterAttribute(document, "alignment", Convert.ToString(section.Alignment.Value));
            WriterAttribute(document, "padding", Convert.ToString(section.Padding.Value));
        }
    }
}
