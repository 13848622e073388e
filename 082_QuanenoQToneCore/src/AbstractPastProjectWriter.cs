/*
 * Turns a QToneProject into the older qtone XML layout and builds the whole document in memory
 * before saving it to a stream. Both public Write overloads and Export end in the private Write.
 * That method stores the project, the base folder and a new XmlUtility in properties that every
 * helper reads, so the helpers only work during that call. The private Write fixes the element
 * order: info, then option (chip options, pins, melody channels), envelopes, patches, sections,
 * the subclass's sentence groups, and last other. Subclasses supply the series-specific parts: pin
 * and option writers, sentence groups, and the tables that map pins and sentence ranges to element
 * names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.QTone.Coro;

namespace Quaneno.QTone.Core
{
    /// <summary>
    ///  專案檔寫入器 (舊格式) - 抽象類別
    /// <para>Writes the older "qtone" format that AbstractPastProjectReader reads: the same nodes,
    /// the same value tables, flags written as the presence of an element.</para>
    /// </summary>
    internal abstract class AbstractPastProjectWriter : IProjectWriter
    {
        /// <summary>Version written into qtone/version.</summary>
        private const string FILE_VERSION = "1.80";

        /// <summary>
        /// The icbody suffix that names the series of an OTP body, e.g. "NY2P010A_2c".
        /// </summary>
        private static readonly Dictionary<ChipSeries, string> SERIES_SUFFIX = new Dictionary<ChipSeries, string>
        {
            { ChipSeries.NY2A, "2a" },
            { ChipSeries.NY2B, "2b" },
            { ChipSeries.NY2C, "2c" },
            { ChipSeries.NY2D, "2d" },
        };

        /// <summary>
        /// Writes one pin's settings into the option element, once for each NY2Pin of the project
        /// and after the chip options; isModeSwitch is true only when the project has an NY2Option
        /// whose ModeSwitch is Off.
        /// </summary>
        protected abstract void WriterPin(XmlElement element, Tuple<PinType, NY2Pin> value, bool isModeSwitch = false);

        /// <summary>
        /// Writes the series' chip options into the option element; it is only called when the
        /// project option is an NY2Option, so option is never null here.
        /// </summary>
        protected abstract void WriterOption(XmlElement element, NY2Option option);

        /// <summary>
        /// Appends the sentence groups of the series (see WriterSentenceGroup).
        /// </summary>
        protected abstract void WriterPinGroup(XmlNode element);

        /// <summary>
        /// Maps a pin to the attribute name that stores a step's output signal for that pin;
        /// WriterSentenceGroup drops signals whose pin is not a key here.
        /// </summary>
        protected abstract Dictionary<PinType, string> OutputSignalPinCollection { get; }

        /// <summary>
        /// Maps a pin to the qtone/other element name for its first sentence range; WriterOther
        /// writes an entry only when the pin is in the project and is an NY2Pin.
        /// </summary>
        protected abstract Dictionary<PinType, string> PinRangeCollection { get; }

        /// <summary>
        /// Same as PinRangeCollection, but for each pin's Range_2nd.
        /// </summary>
        protected abstract Dictionary<PinType, string> PinRangeCollection_2nd { get; }

        /// <summary>
        /// Project-wide sentence ranges and their element names, written last in qtone/other, after
        /// both matrix tables.
        /// </summary>
        protected abstract Dictionary<RuleOption_SentenceRange<int>, string> SentenceCollection { get; }

        protected abstract Dictionary<RuleOption_SentenceRange<int>, string> MatrixRangeCollection { get; }

        protected abstract Dictionary<RuleOption_SentenceRange<int>, string> MatrixRangeCollection_2nd { get; }

        /// <summary>
        /// The document being built; every call of the private Write replaces it, so the helpers
        /// only ever see the current document.
        /// </summary>
        protected XmlUtility XmlDoc { get; private set; }

        /// <summary>
        /// Set at the start of the private Write, before any helper runs; every helper reads the
        /// project from here.
        /// </summary>
        protected QToneProject Project { get; private set; }

        /// <summary>Folder of the file being written; section paths are stored relative to it.</summary>
        protected string BasePath { get; private set; }

        #region IProjectWriter

        /// <summary>
        /// FileMode.Create makes or truncates the file, and its full folder becomes the base for
        /// relative section paths; the using block closes the file even if writing throws.
        /// </summary>
        public void Write(string path, QToneProject project)
        {
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                Write(stream, project, Path.GetDirectoryName(Path.GetFullPath(path)));
            }
        }

        /// <summary>
        /// The stream is disposed only when releaseStream is true and writing returned normally; if
        /// Write throws, the stream stays open for the caller.
        /// </summary>
        public void Write(Stream stream, QToneProject project, bool releaseStream = true)
        {
            // A stream has no folder of its own, so paths stay as they are.
            Write(stream, project, string.Empty);
            if (releaseStream)
            {
                stream.Dispose();
            }
        }

        /// <summary>
        /// Hands the whole export to ProjectExport and passes this writer, so the export writes in
        /// the older format.
        /// </summary>
        public bool Export(string projectPath, string outProjectDirectoryOrOutProjectPath, bool copyFile = true, string outputResourceDirectory = "")
        {
            return ProjectExport.Export(this, projectPath, outProjectDirectoryOrOutProjectPath, copyFile);
        }

        #endregion

        private void Write(Stream stream, QToneProject project, string basePath)
        {
            // All three properties must be set before any helper runs, because every helper reads
            // Project, BasePath or XmlDoc.
            Project = project;
            BasePath = basePath;
            XmlDoc = new XmlUtility(new XmlDocument());
            // The declaration is appended before the root, so the saved file starts with an XML
            // declaration that names utf-8.
            XmlDoc.AppendChild(XmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = XmlDoc.CreateElement(PastNodeName.QTONE);
            XmlDoc.AppendChild(root);

            WriterInfo(root);

            // The option element is appended even when the project has no NY2Option; it then holds
            // only the pins and the melody channels.
            XmlElement optionElement = XmlDoc.CreateElement(PastNodeName.OPTION);
            root.AppendChild(optionElement);
            // A project option of another type gives null here, and the chip options are skipped.
            var option = project.Option as NY2Option;
            if (option != null)
            {
                WriterOption(optionElement, option);
            }
            foreach (var pin in project.Pins)
            {
                // Pins that are not NY2Pin get no elements at all.
                var ny2Pin = pin.Value as NY2Pin;
                if (ny2Pin != null)
                {
                    // With no NY2Option, isModeSwitch is false whatever the pins hold.
                    WriterPin(optionElement, Tuple.Create(pin.Key, ny2Pin), option != null && option.ModeSwitch.Value == SwitchType.Off);
                }
            }
            // The melody channel settings follow all pins inside the option element.
            WriterMelodyOption(optionElement);

            // Channel "0" is tone 1 and "1" is tone 2, for both envelopes and patches.
            WriterEnvelope(root, "0", project.Tone1Envelope);
            WriterEnvelope(root, "1", project.Tone2Envelope);
            WriterPatch(root, "0", project.Tone1Patch);
            WriterPatch(root, "1", project.Tone2Patch);

            WriterSections(root);
            // The subclass hook gets the root and appends its own sentence groups to it.
            WriterPinGroup(root);
            // option may be null here; WriterOther then writes only the ranges and leaves out the
            // tone-2 flags.
            WriterOther(root, option);

            // The document is saved only here, after every part is built.
            XmlDoc.Save(stream);
        }

        #region Info

        private void WriterInfo(XmlElement root)
        {
            // The root gets its info children in a fixed order: version, client, icbody, project
            // name, number and description.
            XmlDoc.WriterPastElement(root, PastNodeName.VERSION, FILE_VERSION);
            // The icbody element after this joins the chip description and the series suffix with
            // an underscore; a series missing from SERIES_SUFFIX leaves a bare trailing underscore
            // after the description.
            XmlDoc.WriterPastElement(root, PastNodeName.CLIENT, Project.Info.Client.Value);
            // The series suffix is what the reader needs to place an OTP body; a mask ROM body is
            // found by its name alone and ignores it.
            XmlDoc.WriterPastElement(root, PastNodeName.ICBODY, string.Format("{0}_{1}",
                Project.Chip.Value.GetDescription(), SERIES_SUFFIX.ContainsKey(Project.Chip.ICSeries) ? SERIES_SUFFIX[Project.Chip.ICSeries] : string.Empty));
            XmlDoc.WriterPastElement(root, PastNodeName.PROJECT_NAME, Project.Info.ProjectName.Value);
            XmlDoc.WriterPastElement(root, PastNodeName.PROJECT_NO, Project.Info.ProjectNO.Value);
            XmlDoc.WriterPastElement(root, PastNodeName.DESCRIPTION, Project.Info.Description.Value);
        }

        #endregion

        #region Envelope / Patch

        /// <summary>
        /// Adds one melody element per tone channel to the option element, pairing each tone's
        /// patch setting with its envelope length.
        /// </summary>
        private void WriterMelodyOption(XmlElement optionElement)
        {
            WriterMelodyOption(optionElement, "0", Project.Tone1Patch, Project.Tone1Envelope);
            WriterMelodyOption(optionElement, "1", Project.Tone2Patch, Project.Tone2Envelope);
        }

        /// <summary>
        /// A value with no entry in a lookup table is written as an empty attribute instead of
        /// throwing.
        /// </summary>
        private void WriterMelodyOption(XmlElement optionElement, string channel, Patch patch, Envelope envelope)
        {
            XmlElement melody = XmlDoc.CreateElement(PastNodeName.MIDI);
            XmlDoc.WriterAttribute(melody, PastNodeName.CHANNEL, channel);
            XmlDoc.WriterAttribute(melody, PastNodeName.PATCH_SETTING, PastNodeName.PATCH_SETTING_LIST.ContainsKey(patch.PatchSetting.Value)
                ? PastNodeName.PATCH_SETTING_LIST[patch.PatchSetting.Value] : string.Empty);
            XmlDoc.WriterAttribute(melody, PastNodeName.ENVELOPE_PATCH_ENVELOPE_LENGTH, PastNodeName.STEP_ENVELOPE_LENGTH_LIST.ContainsKey(envelope.EnvelopeLength.Value)
                ? PastNodeName.STEP_ENVELOPE_LENGTH_LIST[envelope.EnvelopeLength.Value] : string.Empty);
            optionElement.AppendChild(melody);
        }

        private void WriterEnvelope(XmlElement root, string channel, Envelope envelope)
        {
            XmlElement element = XmlDoc.CreateElement(PastNodeName.ENVELOPE);
            XmlDoc.WriterAttribute(element, PastNodeName.CHANNEL, channel);
            // A null item list still writes the envelope element, holding only its channel;
            // envelope points keep their stored order and both coordinates.
            foreach (var node in envelope.Items.Value ?? Enumerable.Empty<CurveNode>())
            {
                XmlElement dot = XmlDoc.CreateElement(PastNodeName.DOT);
                XmlDoc.WriterAttribute(dot, PastNodeName.ENVELOPE_PATCH_ABSCISSA, node.Abscissa);
                XmlDoc.WriterAttribute(dot, PastNodeName.ENVELOPE_PATCH_ORDINATE, node.Ordinate);
                element.AppendChild(dot);
            }
            root.AppendChild(element);
        }

        /// <summary>
        /// Patch points are stored as their levels only, in x order.
        /// </summary>
        private void WriterPatch(XmlElement root, string channel, Patch patch)
        {
            XmlElement element = XmlDoc.CreateElement(PastNodeName.PATCH);
            XmlDoc.WriterAttribute(element, PastNodeName.CHANNEL, channel);
            // Sorted by abscissa because only ordinates are written: points (2,5) and (0,7) give
            // the values 7 then 5.
            foreach (var node in (patch.Items.Value ?? Enumerable.Empty<CurveNode>()).OrderBy(node => node.Abscissa))
            {
                XmlDoc.WriterPastElement(element, PastNodeName.VALUE, Convert.ToString(node.Ordinate));
            }
            root.AppendChild(element);
        }

        #endregion

        #region Sections

        /// <summary>
        /// Voice sections go under the voice element and midi sections under the midi element;
        /// OfType drops items of any other section type, and both elements are appended even when
        /// empty.
        /// </summary>
        private void WriterSections(XmlElement root)
        {
            XmlElement voice = XmlDoc.CreateElement(PastNodeName.VOICE);
            foreach (var section in Project.VoiceSection.Items.OfType<NY2VoiceSection>())
            {
                XmlElement file = XmlDoc.CreateElement(PastNodeName.FILE);
                // Factor and play speed fall back to an empty attribute when their value has no
                // table entry.
                XmlDoc.WriterAttribute(file, PastNodeName.SECTION_FACTOR, PastNodeName.SECTION_FACTOR_LIST.ContainsKey(section.Factor.Value)
                    ? PastNodeName.SECTION_FACTOR_LIST[section.Factor.Value] : string.Empty);
                XmlDoc.WriterAttribute(file, PastNodeName.SECTION_PLAY_SPEED, PastNodeName.SECTION_PLAY_SPEED_LIST.ContainsKey(section.PlaySpeed.Value)
                    ? PastNodeName.SECTION_PLAY_SPEED_LIST[section.PlaySpeed.Value] : string.Empty);
                XmlDoc.WriterAttribute(file, PastNodeName.SECTION_MUTE, section.Mute.Value);
                // The path is the element text, made relative to BasePath only when the base
                // folder is known.
                file.InnerText = RelativePath(section.Path.Value);
                voice.AppendChild(file);
            }
            root.AppendChild(voice);

            XmlElement melody = XmlDoc.CreateElement(PastNodeName.MIDI);
            // Midi sections store only their tempo code and path.
            foreach (var section in Project.MidiSection.Items.OfType<NY2MidiSection>())
            {
                XmlElement file = XmlDoc.CreateElement(PastNodeName.FILE);
                XmlDoc.WriterAttribute(file, PastNodeName.SECTION_PLAY_TEMPO, PastNodeName.SECTION_PLAY_TEMPO_LIST.ContainsKey(section.PlayTempo.Value)
                    ? PastNodeName.SECTION_PLAY_TEMPO_LIST[section.PlayTempo.Value] : string.Empty);
                file.InnerText = RelativePath(section.Path.Value);
                melody.AppendChild(file);
            }
            root.AppendChild(melody);
        }

        /// <summary>
        /// Returns the path unchanged when there is no base folder (stream writes) or no path, and
        /// an empty string for null, so InnerText never gets null.
        /// </summary>
        private string RelativePath(string path)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(BasePath))
            {
                return path ?? string.Empty;
            }
            // Otherwise XmlUtility works out the path relative to the written file's folder.
            return XmlDoc.GetRelativePath(BasePath, path);
        }

        #endregion

        #region Sentences

        /// <summary>
        /// One group node: a sentence node per sentence of the table (ids one-based), a step node
        /// per step with its section label, speed, envelope length and output signals. A table the
        /// project lacks gives an empty group. With writeSectionType the step also names the type
        /// of its section.
        /// </summary>
        protected XmlNode WriterSentenceGroup(string nodeName, StepTableType type, Option_Sentence sentences, bool writeSectionType)
        {
            // The group is created before the check, so a table the project lacks still gives a
            // group the caller can append.
            XmlElement group = XmlDoc.CreateElement(nodeName);
            if (!sentences.Items.ContainsKey(type))
            {
                return group;
            }
            NY2StepTable stepTable = sentences.Items[type];
            // Ids are one-based: the sentence at index 0 is written with id 1 and index 2 with id
            // 3.
            for (int index = 0; index < stepTable.SentenceCollection.Count; index++)
            {
                XmlElement sentence = XmlDoc.CreateElement(PastNodeName.SENTENCE);
                XmlDoc.WriterAttribute(sentence, PastNodeName.SENTENCE_ID, index + 1);
                foreach (NY2Step step in stepTable.SentenceCollection[index])
                {
                    XmlElement stepElement = XmlDoc.CreateElement(PastNodeName.STEP);
                    NY2Section section = step.Section.Value;
                    // A step without a section gets an empty label, and its section type is
                    // written only when writeSectionType is set and the section exists.
                    XmlDoc.WriterAttribute(stepElement, PastNodeName.STEP_SECTION_NAME, section == null ? string.Empty : section.Label);
                    if (section != null && writeSectionType)
                    {
                        XmlDoc.WriterAttribute(stepElement, PastNodeName.STEP_SECTION_TYPE, section.SectionType);
                    }
                    // Speed and envelope length are left out when their value has no table entry,
                    // unlike the section attributes, which are written empty.
                    if (PastNodeName.SECTION_PLAY_SPEED_LIST.ContainsKey(step.PlaySpeed.Value))
                    {
                        XmlDoc.WriterAttribute(stepElement, PastNodeName.STEP_PLAY_SPEED, PastNodeName.SECTION_PLAY_SPEED_LIST[step.PlaySpeed.Value]);
                    }
                    if (PastNodeName.STEP_ENVELOPE_LENGTH_LIST.ContainsKey(step.EnvelopeLength.Value))
                    {
                        XmlDoc.WriterAttribute(stepElement, PastNodeName.STEP_ENVELOPE_LENGTH, PastNodeName.STEP_ENVELOPE_LENGTH_LIST[step.EnvelopeLength.Value]);
                    }
                    // Only signals whose pin has a name in OutputSignalPinCollection and whose
                    // value has a code in STEP_OUTPUT_SIGNAL_LIST are written; all others are
                    // dropped silently.
                    foreach (var signal in step.OutputSignal.Where(signal => OutputSignalPinCollection.ContainsKey(signal.Key)))
                    {
                        if (PastNodeName.STEP_OUTPUT_SIGNAL_LIST.ContainsKey(signal.Value.Value))
                        {
                            XmlDoc.WriterAttribute(stepElement, OutputSignalPinCollection[signal.Key], PastNodeName.STEP_OUTPUT_SIGNAL_LIST[signal.Value.Value]);
                        }
                    }
                    sentence.AppendChild(stepElement);
                }
                group.AppendChild(sentence);
            }
            return group;
        }

        #endregion

        #region Other

        /// <summary>
        /// The ranges of qtone/other: values one-based (negatives as they are), and a "_oky2"
        /// element beside a range whose sentence type is OKY2.
        /// </summary>
        private void WriterOther(XmlElement root, NY2Option option)
        {
            XmlElement other = XmlDoc.CreateElement(PastNodeName.OTHER);
            // A pin listed in the table but absent from the project, or not an NY2Pin, writes no
            // range.
            foreach (var pair in PinRangeCollection.Where(pair => Project.Pins.ContainsKey(pair.Key)))
            {
                var pin = Project.Pins[pair.Key] as NY2Pin;
                if (pin != null)
                {
                    WriterRange(other, pair.Value, pin.Range);
                }
            }
            foreach (var pair in PinRangeCollection_2nd.Where(pair => Project.Pins.ContainsKey(pair.Key)))
            {
                var pin = Project.Pins[pair.Key] as NY2Pin;
                if (pin != null)
                {
                    WriterRange(other, pair.Value, pin.Range_2nd);
                }
            }
            // Elements follow in this order: pin ranges, second pin ranges, matrix ranges, second
            // matrix ranges, then sentence ranges.
            foreach (var pair in MatrixRangeCollection.Concat(MatrixRangeCollection_2nd).Concat(SentenceCollection))
            {
                WriterRange(other, pair.Value, pair.Key);
            }
            if (option != null)
            {
                // The tone-2 sharing flags are written under other rather than option, and only
                // when an NY2Option exists.
                XmlDoc.WriterPastElement<SwitchType>(other, PastNodeName.TONE2_ENVELOPE_AS_TONE1, option.Tone2EnvelopeAsTone1, SwitchType.Off, SwitchType.On);
                XmlDoc.WriterPastElement<SwitchType>(other, PastNodeName.TONE2_PATCH_AS_TONE1, option.Tone2PatchAsTone1, SwitchType.Off, SwitchType.On);
            }
            root.AppendChild(other);
        }

        private void WriterRange(XmlElement other, string name, RuleOption_SentenceRange<int> range)
        {
            // Non-negative values are stored one-based, so 0 is written as "1" and 4 as "5"; a
            // negative such as -1 stays "-1".
            XmlDoc.WriterPastElement(other, name, Convert.ToString(range.Value >= 0 ? range.Value + 1 : range.Value));
            // The companion "_oky2" element is chosen by the range's sentence type, OKY2 against
            // OKY1.
            XmlDoc.WriterPastElement<StepTableType>(other, name + "_oky2", range.SentenceType, StepTableType.OKY2, StepTableType.OKY1);
        }

        #endregion
    }
}
