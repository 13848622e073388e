/*
 * Serializes a SpiEncoderProject into an SPI_Encoder project XML document, written either to a
 * file path or to any stream. The path overload checks write permission and creates the file. It
 * then hands the stream to the stream overload, prints a console summary, and deletes the file
 * again if anything fails. The stream overload stores the project and a fresh XmlDocument in the
 * SpiEncoderProject and XmlDoc properties, which every builder here reads. It then appends the
 * Project root with its InformationGroup, SectionGroup and SentenceGroup children, in that order.
 * Chip-specific subclasses supply the abstract parts.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Quaneno.Audio;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Tools;
using Quaneno.Tools.SPI_Encoder;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Base writer shared by the chip-specific writers; an instance keeps per-call state in its two
    /// properties, so two overlapping Writer calls on one instance would overwrite each other's
    /// project and document.
    /// </summary>
    internal abstract class Abstract_SpiEncoderProjectWriter
    {

        /// <summary>
        /// Set at the start of each stream Writer call and read by all section builders; it is null
        /// until the first call.
        /// </summary>
        protected SpiEncoderProject SpiEncoderProject { get; private set; }
        /// <summary>
        /// Replaced by a new document on each call; helpers that take no XmlDocument parameter
        /// create their nodes in this one.
        /// </summary>
        protected XmlDocument XmlDoc { get; private set; }

        /// <summary>
        /// Abstract_SpiEncoderProjectWriter 寫出 SPI_Encoder 工程檔
        /// </summary>
        /// <param name="path">寫出路徑</param>
        /// <param name="spiEncoderProject">SpiEncoderProject 實體</param>
        internal void Writer(string path, SpiEncoderProject spiEncoderProject,
                            string major = "2", 
                            string minor = "14", 
                            string nyBuild = "250828", 
                            string revision = "00")
        {
            // Refuses to write when the target's access rules are protected and the current user
            // is not an administrator; the error text is built from code E000A with the path, or
            // with an empty string when path is null.
            if (Quaneno.Windows.SystemInfo.AreAccessRulesProtected(path)
                && !Windows.SystemInfo.IsUserAdministrator)
            {
                throw new System.Exception(MessageFactory.GetMaessage(ErrorCode.E000A,path ?? ""));
            }
            // FileMode.Create truncates an existing file of the same name before anything is
            // written.
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
            {
                try
                {
                    // With releaseStream true the inner call closes this stream when it finishes;
                    // the using block then disposes it again.
                    Writer(stream, spiEncoderProject, major, minor, nyBuild, revision,true);

                    // The console summary names the first recognition item whose file exists on
                    // disk, or an empty string when the section is disabled or no item file
                    // exists.
                    string cvrPath = string.Empty;
                    if (spiEncoderProject.CyberonVoiceRecognitionSection.Enabled)
                    {
                        foreach (var item in spiEncoderProject.CyberonVoiceRecognitionSection.Items)
                        {
                            if (File.Exists(item.Path.Value))
                            {
                                cvrPath = item.Path.Value;
                                break;
                            }
                        }
                    }

                    string midPath = string.Empty;
                    // The tone file is reported only when the MIDI section is enabled and the file
                    // exists.
                    if ((spiEncoderProject.MidiSection.Enabled) && (File.Exists(spiEncoderProject.ToneFile.Value)))
                    {
                        midPath = spiEncoderProject.ToneFile.Value;
                    }
                    // Reached only after the XML was saved, because the inner Writer call rethrows
                    // any failure.
                    Console.WriteLine((new SpiEncoderConsoleReturnFile(path, cvrPath, midPath)).GetConsoleText());
                }
                catch
                {
                    // Any failure deletes the partial project file, and the exception is
                    // passed on to the caller.
                    if (File.Exists(path))
                        File.Delete(path);
                    throw;
                }
            }
        }

        /// <summary>
        /// Abstract_SpiEncoderProjectWriter 寫出 SPI_Encoder 工程檔
        /// </summary>
        /// <param name="stream">寫出流</param>
        /// <param name="spiEncoderProject">SpiEncoderProject 實體</param>
        /// <param name="releaseStream">是否釋放寫出流</param>
        internal void Writer(Stream stream, SpiEncoderProject spiEncoderProject,
                            string major = "2",
                            string minor = "14",
                            string nyBuild = "250828",
                            string revision = "00",
                            bool releaseStream = true)
        {
            try
            {
                // A stream that is not a FileStream has no name, so ProjectDir is then written as
                // an empty string.
                var fileStream = stream as FileStream;

                SpiEncoderProject = spiEncoderProject;
                XmlDoc = new XmlDocument();
                // WriterProjectInfo also appends the XML declaration to XmlDoc, so the declaration
                // comes before the Project root appended on the next line.
                XmlElement element = WriterProjectInfo(major, minor, nyBuild, revision);
                XmlDoc.AppendChild(element);
                element.AppendChild(WriterInformationGroup(fileStream == null ? string.Empty : fileStream.Name));
                element.AppendChild(WriterSectionGroup());
                element.AppendChild(WriterSentenceGroup());

                // A failure during building or saving is passed on to the caller; the stream may
                // hold partial content.
                XmlDoc.Save(stream);
            }
            catch
            {
                // When the caller asked for it, the stream is released before rethrowing; the
                // finally block below runs as well.
                if (releaseStream)
                {
                    stream.Close();
                    stream.Dispose();
                }
                throw;
            }
            finally
            {
                // With releaseStream false the stream stays open and the caller remains
                // responsible for closing it.
                if (releaseStream)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes Series and SPIFlashSize from the project info and ProjectDir, then lets the
        /// subclass append its own Information entries after them.
        /// </summary>
        private XmlElement WriterInformationGroup(string path)
        {
            var element = XmlDoc.CreateElement("InformationGroup");

            WriterElement(element, "Information", "Series", SpiEncoderProject.Info.Chip);
            WriterElement(element, "Information", "SPIFlashSize", SpiEncoderProject.Info.SPIFlashSize);
            // ProjectDir is the directory of the saved file, e.g. C:\proj\a.xml gives C:\proj; it
            // is empty for streams without a file name.
            WriterElement(element, "Information", "ProjectDir", (string.IsNullOrEmpty(path))
                                                                ?string.Empty:
                                                                Path.GetDirectoryName(path));
            WriterInformation(element);

            return element;
        }

        private XmlElement WriterProjectInfo(string major, string minor, string nyBuild, string revision)
        {
            XmlDeclaration xmldec = XmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlDoc.AppendChild(xmldec);
            var element = XmlDoc.CreateElement("Project");
            element.SetAttribute("version", "1.00");
            element.SetAttribute("product", "SPI_Encoder");
            element.SetAttribute("productMajor", major);
            element.SetAttribute("productMinor", minor);
            element.SetAttribute("productNyBuild", nyBuild);
            element.SetAttribute("productRevision", revision);
            return element;
        }

        /// <summary>
        /// Section order in the file is fixed: Voice first and always present. MIDI, Mute, Mark,
        /// Action, user-defined, recognition, Record, VoiceTag, LED string and LED strip follow,
        /// each skipped when its builder returns null. The reserved sections come last.
        /// </summary>
        private XmlElement WriterSectionGroup()
        {
            var element = XmlDoc.CreateElement("SectionGroup");
            element.AppendChild(WriterVoiceSections());
            XmlElement temp = WriterMidiSection();
            if (temp != null)
                element.AppendChild(temp);
            temp = WriterMuteSection();
            if (temp != null)
                element.AppendChild(temp);
            temp = WriterMarkSection();
            if (temp != null)
                element.AppendChild(temp);
            temp = WriterActionSection();
            if (temp != null)
                element.AppendChild(temp);
            temp = WriterUserDefinedSection();
            if (temp != null)
                element.AppendChild(temp);
            temp = WriterCyberonVoiceRecognitionSections();
            if (temp != null)
                element.AppendChild(temp);
            temp = WriterRecordSections();
            if (temp != null)
                element.AppendChild(temp);
            temp = WriterVoiceTagSections();
            if (temp != null)
                element.AppendChild(temp);
            temp = WriterLEDStringSections();
            if (temp != null)
                element.AppendChild(temp);
            temp = WriterLEDStripSections();
            if (temp != null)
                element.AppendChild(temp);

            // Only entries of the shared section-type collection whose second item is a key in
            // ReservedSections are written, in the collection's order; the first item becomes the
            // key passed to the subclass builder.
            foreach(var item in OptionFactory.USER_DEFINED_SECTION_TYPES_COLLECTION.Where(item => SpiEncoderProject.ReservedSections.ContainsKey(item.Item2)))
            {
                temp = WriterReservedSections(item.Item1, SpiEncoderProject.ReservedSections[item.Item2]);
                if (temp != null)
                    element.AppendChild(temp);
            }
            
            return element;
        }

        /// <summary>
        /// One Node per voice item, in the order of VoiceSection.Items.
        /// </summary>
        private XmlElement WriterVoiceSections()
        {
            var element = XmlDoc.CreateElement("Section");
            WriterAttribute(element, "name", "Voice");
            foreach (var item in SpiEncoderProject.VoiceSection.Items)
                element.AppendChild(WriterVoiceSection(item, XmlDoc));
            return element;
        }

        /// <summary>
        /// ageStamp holds the last write time of the song file in ticks, or 0 when the section has
        /// no path; the chip-specific voice options complete the node.
        /// </summary>
        internal XmlNode WriterVoiceSection(Voice_Section section, XmlDocument xmlDocument)
        {
            var element = xmlDocument.CreateElement("Node");
            WriterAttribute(element, "songFile", section.Path);
            WriterAttribute(element, "ageStamp", Convert.ToString(string.IsNullOrEmpty(section.Path) ?
                                                                                        0 :
                                                                                        File.GetLastWriteTime(section.Path).Ticks));
            WriterVoiceSectionOption(element, section);
            return element;
        }

        /// <summary>
        /// Same songFile and ageStamp pattern as voice nodes, here taken from the path option's
        /// Value, plus the alignment value.
        /// </summary>
        protected internal XmlElement WriterUserDefinedSection(Abstract_UserDefined_Section<UserDefined_Section> section, XmlDocument xmlDocument)
        {
            var element = xmlDocument.CreateElement("Node");
            WriterAttribute(element, "songFile", section.Path);
            WriterAttribute(element, "ageStamp", Convert.ToString(string.IsNullOrEmpty(section.Path.Value) ?
                                                                                        0 :
                                                                                        File.GetLastWriteTime(section.Path.Value).Ticks));
            WriterAttribute(element, "alignment", Convert.ToString(section.Alignment.Value));
            return element;
        }

        private XmlElement WriterSentenceGroup()
        {
            var element = XmlDoc.CreateElement("SentenceGroup");
            // Sentence numbers are scanned from 0 to SentenceCount - 1, and a number with no steps
            // gets no Sentence element. Written names can therefore have gaps, e.g. steps only in
            // sentences 0 and 2 give Sentence 0 and Sentence 2.
            for (int sentence = 0; sentence < SpiEncoderProject.Sentences.SentenceCount; sentence++)
            {
                // Steps keep their order within Items, and the count check guarantees a non-empty
                // list for WriterSteps, which reads steps[0].
                var sentenceSteps = SpiEncoderProject.Sentences.Items.Where(step => step.SentenceNO == sentence).ToList();
                if (sentenceSteps.Count > 0)
                {
                    element.AppendChild(WriterSteps(sentenceSteps));
                }
            }
            return element;
        }

        /// <summary>
        /// Builds one Sentence element with a Step child per step. The sectionname refers to Mute
        /// and Mark sections by position, to other sections by label, and is empty for steps with
        /// no section.
        /// </summary>
        private XmlNode WriterSteps(System.Collections.Generic.IList<Step> steps)
        {
            var element = WriterSteps(steps[0].SentenceNO, XmlDoc);
            foreach (var step in steps)
            {
                string _sectionname = string.Empty;

                if (step.Section.Value != null)
                {
                    switch (step.Section.Value.SectionType)
                    {
                        case SectionTypes.Mute:
                            // Mute names count the Mute-type steps that come before this one
                            // across all sentences in Items order, with three-digit padding, e.g.
                            // the third Mute step overall becomes Mute002.
                            int _muteNodeIndex = 0;
                            foreach (var item in SpiEncoderProject.Sentences.Items)
                            {
                                // Counting stops at the first item equal to this step, so the
                                // step's own position decides its number.
                                if (item.Equals(step))
                                {
                                    _sectionname = string.Format("{0}{1:000}", "Mute", _muteNodeIndex);
                                    break;
                                }
                                if ((item.Section.Value != null) &&
                                    (item.Section.Value.SectionType == SectionTypes.Mute))
                                {
                                    _muteNodeIndex++;
                                }
                            }
                            break;
                        // Mark steps are numbered the same way, with a count kept separate from
                        // the Mute count.
                        case SectionTypes.Mark:
                            int _markNodeIndex = 0;
                            foreach (var item in SpiEncoderProject.Sentences.Items)
                            {
                                if (item.Equals(step))
                                {
                                    _sectionname = string.Format("{0}{1:000}", "Mark", _markNodeIndex);
                                    break;
                                }
                                if ((item.Section.Value != null) &&
                                    (item.Section.Value.SectionType == SectionTypes.Mark))
                                {
                                    _markNodeIndex++;
                                }
                            }
                            break;

                        default:
                            // Any other section type is referenced by its label.
                            _sectionname = step.Section.Value.Label;
                            break;
                    }
                }
                
                element.AppendChild(WriterStep(_sectionname, XmlDoc));
            }
            return element;
        }

        /// <summary>
        /// The sentence number becomes the name attribute.
        /// </summary>
        protected internal XmlElement WriterSteps(int sentenceKey, XmlDocument xmlDocument)
        {
            var element = xmlDocument.CreateElement("Sentence");
            WriterAttribute(element, "name", Convert.ToString(sentenceKey));
            return element;
        }
        protected internal XmlNode WriterStep(string sectionname, XmlDocument xmlDocument)
        {
            var element = xmlDocument.CreateElement("Step");
            WriterAttribute(element, "sectionname", sectionname);
            return element;
        }

        #region 工單函式

        /// <summary>
        /// Per-item node builders supplied by each chip subclass; they take the target document
        /// explicitly, so they can build nodes for a document other than XmlDoc.
        /// </summary>
        protected internal abstract XmlElement WriterCyberonVoiceRecognitionSection(CyberonVoiceRecognition_Section section, XmlDocument xmlDocument);
        protected internal abstract XmlElement WriterRecordSection(Abstract_VirtualUserDefined_Section<Record_Section> section, XmlDocument xmlDocument);
        protected internal abstract XmlElement WriterLEDStringSection(Abstract_UserDefined_Section<LEDString_Section> section, XmlDocument xmlDocument);
        protected internal abstract XmlElement WriterLEDStripSection(LEDStrip_Section section, XmlDocument xmlDocument);
        protected internal abstract XmlElement WriterVoiceTagSection(Abstract_VirtualUserDefined_Section<VoiceTag_Section> section, XmlDocument xmlDocument);
        protected internal abstract XmlElement WriterReservedSection(Abstract_UserDefined_Section<Reserved_Section> section, XmlDocument xmlDocument);

        /// <summary>
        /// Writes the option's value as an attribute. A list option is written only when its
        /// current value is a key of its list. Any exception while checking or converting leaves
        /// the attribute out instead of failing the write.
        /// </summary>
        protected void WriterAttribute<T>(XmlElement document, string name, RuleOption<T> option)
        {
            try
            {
                bool writerFlag = false;
                {
                    if (option is ListRuleOption<T> _listRuleOption)
                    {
                        if (_listRuleOption.List.ContainsKey(option.Value))
                        {
                            writerFlag = true;
                        }
                    }
                    else
                    {
                        writerFlag = true;
                    }
                }
                if (writerFlag)
                {
                    WriterAttribute(document, name, Convert.ToString(option.Value));
                }
            }
            catch { }
        }
        /// <summary>
        /// Same filtering and exception handling as the attribute overload, but the value is
        /// written as a child element with name and text attributes.
        /// </summary>
        protected void WriterElement<T>(XmlElement document, string elementName, string name, RuleOption<T> option)
        {
            try
            {
                bool writerFlag = false;
                {
                    if (option is ListRuleOption<T> _listRuleOption)
                    {
                        if (_listRuleOption.List.ContainsKey(option.Value))
                        {
                            writerFlag = true;
                        }
                    }
                    else
                    {
                        writerFlag = true;
                    }
                }
                if (writerFlag)
                {
                    WriterElement(document, elementName, name, Convert.ToString(option.Value));
                }
            }
            catch { }
        }
        
        /// <summary>
        /// A null target element is ignored rather than throwing.
        /// </summary>
        protected static void WriterAttribute(XmlElement document, string name, string text)
        {
            if (document == null)
                return;
            document.SetAttribute(name, text);
        }
        protected void WriterElement(XmlElement document, string elementName, string name, string text)
        {
            if (document == null)
                return;
            // Nodes are created from XmlDoc, so the target must belong to that document for
            // AppendChild to accept them.
            var element = XmlDoc.CreateElement(elementName);
            element.SetAttribute("name", name);
            element.SetAttribute("text", text);
            document.AppendChild(element);
        }
        protected abstract void WriterInformation(XmlElement element);
        protected abstract void WriterVoiceSectionOption(XmlElement document, Voice_Section section);
        protected abstract XmlElement WriterMidiSection();
        protected abstract void WriterMidiSectionOption(XmlElement document, Midi_Section section);
        /// <summary>
        /// Writes one Node per step whose section is a Voice_Section of Mute type, walking Items in
        /// the same order WriterSteps uses to number Mute names. The base version returns an
        /// element even when there are no nodes.
        /// </summary>
        protected virtual XmlElement WriterMuteSection()
        {
            var element = XmlDoc.CreateElement("Section");
            WriterAttribute(element, "name", "Mute");
            foreach (var item in SpiEncoderProject.Sentences.Items)
            {
                if ((item.Section.Value is Voice_Section section) && (section.SectionType == SectionTypes.Mute))
                {
                    // Each node carries only the mute value of that section.
                    element.AppendChild(WriterMuteSection(section.Mute.Value,XmlDoc));
                }
            }
            return element;
        }
        internal XmlElement WriterMuteSection(int mute, XmlDocument xmlDocument)
        {
            var element = xmlDocument.CreateElement("Node");
            WriterAttribute(element, "mute", Convert.ToString(mute));
            return element;
        }
        /// <summary>
        /// Writes one Node with the mark number per step whose section is a MarkSection, in Items
        /// order, and also returns an element when there are none.
        /// </summary>
        protected virtual XmlElement WriterMarkSection() 
        {
            var element = XmlDoc.CreateElement("Section");
            WriterAttribute(element, "name", "Mark");
            foreach (var item in SpiEncoderProject.Sentences.Items)
            {
                if (item.Section.Value is MarkSection section)
                {
                    var temp = XmlDoc.CreateElement("Node");
                    WriterAttribute(temp, "number", Convert.ToString(section.Number.Value));
                    element.AppendChild(temp);
                }
            }
            return element;
        }
        protected abstract XmlElement WriterActionSection();
        protected abstract XmlElement WriterUserDefinedSection();
        /// <summary>
        /// Returns null for a null or empty password, so callers have to skip appending it;
        /// otherwise the text is the result of ProjectFactory.PasswordEncrypt.
        /// </summary>
        protected internal XmlElement WriterPairingCode(string password, XmlDocument xmlDocument)
        {
            return  (string.IsNullOrEmpty(password)) ? null :
                                                        WriterInformationOpton(ProjectFactory.PasswordEncrypt(password), "PairingCode", xmlDocument);
        }

        /// <summary>
        /// Convert.ToString on a bool writes True or False.
        /// </summary>
        protected internal XmlElement WriterN25QSeriesOnly(bool option, XmlDocument xmlDocument)
        {
            return WriterInformationOpton(Convert.ToString(option), "N25QSeriesOnly",xmlDocument);
        }

        protected internal XmlElement WriterAntiCopy(bool option, XmlDocument xmlDocument)
        {
            return WriterInformationOpton(Convert.ToString(option), "AntiCopy", xmlDocument);
        }
        /// <summary>
        /// Creates a detached Information element with name and text; the caller decides where to
        /// append it.
        /// </summary>
        private static XmlElement WriterInformationOpton(string text, string name, XmlDocument xmlDocument)
        {
            var element = xmlDocument.CreateElement("Information");
            element.SetAttribute("name", name);
            element.SetAttribute("text", text);
            return element;
        }

        /// <summary>
        /// A ResourceSource element holding a file path and an age stamp that the caller has
        /// already formatted as text.
        /// </summary>
        protected internal XmlElement WriterActionResource(XmlDocument xmlDocument, string filePath, string ageStamp)
        {
            var element = xmlDocument.CreateElement("ResourceSource");
            WriterAttribute(element, "songFile", filePath);
            WriterAttribute(element, "ageStamp", ageStamp);
            return element;
        }

        /// <summary>
        /// Numeric arguments are written as their decimal text.
        /// </summary>
        protected internal XmlElement WriterActionSection(XmlDocument xmlDocument, int sourceIndex, string actionLabel,
                                                        int alignment, int padding)
        {
            var element = xmlDocument.CreateElement("Node");
            WriterAttribute(element, "sourceIndex", $"{sourceIndex}");
            WriterAttribute(element, "label", actionLabel);
            WriterAttribute(element, "alignment", $"{alignment}");
            WriterAttribute(element, "padding", $"{padding}");
            return element;
        }

        /// <summary>
        /// Group builders supplied by each chip subclass; returning null leaves that section out of
        /// SectionGroup.
        /// </summary>
        protected abstract XmlElement WriterCyberonVoiceRecognitionSections();
        protected abstract XmlElement WriterRecordSections();
        protected abstract XmlElement WriterLEDStringSections();
        protected abstract XmlElement WriterLEDStripSections();
        protected abstract XmlElement WriterVoiceTagSections();
        /// <summary>
        /// Called once for each reserved section type present in the project, with the type key
        /// taken from the shared collection.
        /// </summary>
        protected abstract XmlElement WriterReservedSections(string key, Option_Reserved_Section sections);

        
        #endregion 工單函式
    }
}
