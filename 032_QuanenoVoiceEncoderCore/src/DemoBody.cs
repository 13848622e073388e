/*
 * Turns a VoiceEncoderProject into an XML description. DemoBody.XmlGenerate asks ProjectFactory
 * for the AbstractDemoWriter that matches the project's Chip value and hands the project to it.
 * The base writer builds a Project root holding an InformationGroup with the chip, IC body and OTP
 * body entries, followed by a SentencesGroup with one Sentence per sentence and one Step per step.
 * Two abstract hooks let each chip-specific subclass add extra Option elements inside every Voice
 * element and extra Information elements after the common ones. Values go through helper overloads
 * that skip list-backed values not found in their list, and silently drop any value whose reading
 * or conversion throws.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core.Factory;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Quaneno.VoiceEncoder.Core.Rules;

namespace Quaneno.VoiceEncoder.Core
{
    public static class DemoBody
    {
        /// <summary>
        /// The writer is chosen from Chip.Value at call time, so the project's current chip decides
        /// which extra options appear; a new XmlDocument is built on every call.
        /// </summary>
        public static XmlDocument XmlGenerate(VoiceEncoderProject project) => ProjectFactory.GetDemoWriter(project.Info.Chip.Value).XmlGenerate(project);
    }

    /// <summary>
    /// Template for the XML export: subclasses supply only the two Writer...Option hooks, while the
    /// element order and the common fields are fixed here.
    /// </summary>
    internal abstract class AbstractDemoWriter
    {
        /// <summary>
        /// Called once for each Voice step, after time, path and lastWriteTime have been added, so
        /// chip-specific options follow the common ones inside the same Voice element.
        /// </summary>
        protected abstract void WriterSectionOption(Section section, XmlElement element, XmlDocument xmlDocument);

        /// <summary>
        /// Called after the Chup, ICBody and OtpBody entries have been added, so chip-level entries
        /// come last in InformationGroup.
        /// </summary>
        protected abstract void WriterProjectOption(ProjectInformation info, XmlElement element, XmlDocument xmlDocument);

        /// <summary>
        /// Builds the whole tree in one pass: the declaration, then the single Project root, with
        /// InformationGroup always placed before SentencesGroup; each Sentence element holds its
        /// Step elements, and each Step holds one Voice, Mute or MixCtrl child.
        /// </summary>
        internal XmlDocument XmlGenerate(VoiceEncoderProject project)
        {
            var xmlDocument = new XmlDocument();

            // The declaration is appended before the root, so it is the first node of the
            // document, as XML requires.
            var declaration = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDocument.AppendChild(declaration);

            XmlElement root = xmlDocument.CreateElement("Project");
            xmlDocument.AppendChild(root);

            root.AppendChild(WriterProjectInfo(project.Info, xmlDocument));
            root.AppendChild(WriterSentences(project.Sentences, xmlDocument));
            return xmlDocument;
        }

        /// <summary>
        /// An empty collection still yields an empty SentencesGroup element, so the document keeps
        /// the same shape.
        /// </summary>
        private XmlNode WriterSentences(IEnumerable<Sentence> sentences, XmlDocument xmlDocument)
        {
            XmlElement sentenceData = xmlDocument.CreateElement("SentencesGroup");

            foreach (var sentence in sentences)
            {
                sentenceData.AppendChild(WriterSentence(sentence, xmlDocument));
            }
            return sentenceData;
        }

        /// <summary>
        /// Each sentence is enumerated as its steps; a sentence with no steps becomes an empty
        /// Sentence element.
        /// </summary>
        private XmlNode WriterSentence(IEnumerable<Step> steps, XmlDocument xmlDocument)
        {
            XmlElement sentence = xmlDocument.CreateElement("Sentence");
            foreach (var step in steps)
            {
                sentence.AppendChild(WriterStep(step, xmlDocument));
            }
            return sentence;
        }

        /// <summary>
        /// The child element depends on the step's section type: Voice uses the section and its
        /// Time option, Mute uses only MuteLength, and MixCtrl uses only MixCtrl. Any other
        /// SectionType leaves the Step element empty instead of failing.
        /// </summary>
        private XmlNode WriterStep(Step step, XmlDocument xmlDocument)
        {
            XmlElement stepElement = xmlDocument.CreateElement("Step");
            switch (step.Section.Value.SectionType)
            {
                case SectionType.Voice:
                    stepElement.AppendChild(WriterVoice(step.Section.Value, step.Time, xmlDocument));
                    break;
                case SectionType.Mute:
                    stepElement.AppendChild(WriterMute(step.MuteLength, xmlDocument));
                    break;
                case SectionType.MixCtrl:
                    stepElement.AppendChild(WriterMixCtrl(step.MixCtrl, xmlDocument));
                    break;
            }
            return stepElement;
        }

        /// <summary>
        /// Writes the three common Voice options in a fixed order (time, path, lastWriteTime), then
        /// lets the subclass append its own options.
        /// </summary>
        private XmlNode WriterVoice(Section section, ListRuleOption_Step<TimeTypes> time, XmlDocument xmlDocument)
        {
            XmlElement voiceDocument = xmlDocument.CreateElement("Voice");

            WriterElement(xmlDocument, voiceDocument, "Option", "time", time);
            WriterElement(xmlDocument, voiceDocument, "Option", "path", section.Path.Value);
            // When no file exists at Path, lastWriteTime is written as an empty string; otherwise
            // it is the file's last write time in 100-nanosecond ticks, written as decimal text.
            WriterElement(xmlDocument, voiceDocument, "Option", "lastWriteTime", File.Exists(@section.Path.Value) ? Convert.ToString(File.GetLastWriteTime(section.Path.Value).Ticks) : string.Empty);

            WriterSectionOption(section, voiceDocument, xmlDocument);

            return voiceDocument;
        }

        /// <summary>
        /// Mute and MixCtrl store their value as an attribute on the element itself, not as a child
        /// Option element; for example, muteLength becomes an attribute named muteLength on the
        /// Mute element.
        /// </summary>
        private XmlNode WriterMute(RuleOption<int> muteLength, XmlDocument xmlDocument)
        {
            XmlElement document = xmlDocument.CreateElement("Mute");

            WriterAttribute(document, "muteLength", muteLength);
            return document;
        }

        private XmlNode WriterMixCtrl(RuleOption<PercentageTypes> mixCtrl, XmlDocument xmlDocument)
        {
            XmlElement document = xmlDocument.CreateElement("MixCtrl");
            WriterAttribute(document, "mixCtrl", mixCtrl);
            return document;
        }

        /// <summary>
        /// The common entries are written in the order chip, IC body, OTP body, each as an
        /// Information element with name and text attributes and each subject to the filtering of
        /// the WriterElement overload it reaches.
        /// </summary>
        private XmlNode WriterProjectInfo(ProjectInformation info, XmlDocument xmlDocument)
        {
            XmlElement infoDocument = xmlDocument.CreateElement("InformationGroup");
            WriterElement(xmlDocument, infoDocument, "Information", "Chup", info.Chip);
            WriterElement(xmlDocument, infoDocument, "Information", "ICBody", info.ICBody);
            WriterElement(xmlDocument, infoDocument, "Information", "OtpBody", info.OtpBody);

            WriterProjectOption(info, infoDocument, xmlDocument);
            return infoDocument;
        }

        /// <summary>
        /// Decides whether to emit an option. A ListRuleOption or a ListRuleOption_ChipSeries is
        /// written only when its Value is a key of its List and it is Enabled; any other RuleOption
        /// is always written. The value is converted with Convert.ToString, so a null Value becomes
        /// an empty text attribute.
        /// </summary>
        protected void WriterElement<T>(XmlDocument xmlDocument, XmlElement document, string elementName, string name, RuleOption<T> option)
        {
            // Any exception from reading List, Value or Enabled, or from the conversion, is
            // swallowed, so only that one element is left out and the rest of the document is
            // still written.
            try
            {
                bool writerInformation = false;

                // Example: a ListRuleOption whose List has the keys A and B and whose Value is C
                // produces no element; so does one whose Value is A but whose Enabled is false.
                if (option is ListRuleOption<T> listOption)
                {
                    if (listOption.List.ContainsKey(listOption.Value) && listOption.Enabled)
                        writerInformation = true;
                }
                else if (option is ListRuleOption_ChipSeries<T> iCBodyOption)
                {
                    if (iCBodyOption.List.ContainsKey(iCBodyOption.Value) && iCBodyOption.Enabled)
                        writerInformation = true;
                }
                else
                {
                    writerInformation = true;
                }

                if (writerInformation)
                    WriterElement(xmlDocument, document, elementName, name, Convert.ToString(option.Value));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Section-level values are written with no list or Enabled check, so every
        /// IGuiVoiceSectionOption passed in produces an element unless reading or converting its
        /// Value throws.
        /// </summary>
        protected void WriterElement<T>(XmlDocument xmlDocument, XmlElement document, string elementName, string name, IGuiVoiceSectionOption<T> option)
        {
            try
            {
                WriterElement(xmlDocument, document, elementName, name, Convert.ToString(option.Value));
            }
            catch
            {
            }
        }

        /// <summary>
        /// The final writer for both typed overloads. It appends an element such as Option with
        /// name set to path and text set to the file path; a null parent makes the call do nothing
        /// instead of throwing.
        /// </summary>
        private void WriterElement(XmlDocument xmlDocument, XmlElement document, string elementName, string name, string text)
        {
            if (document == null) return;

            XmlElement element = xmlDocument.CreateElement(elementName);
            element.SetAttribute("name", name);
            element.SetAttribute("text", text);
            document.AppendChild(element);
        }

        /// <summary>
        /// Filters like WriterElement, but a ListRuleOption needs only its Value among the List
        /// keys, and Enabled is not checked; any option that is not a ListRuleOption is written
        /// without any check.
        /// </summary>
        private void WriterAttribute<T>(XmlElement document, string name, RuleOption<T> option)
        {
            try
            {
                bool writerInformation = false;

                if (option is ListRuleOption<T> listOption)
                {
                    if (listOption.List.ContainsKey(listOption.Value))
                        writerInformation = true;
                }
                else
                {
                    writerInformation = true;
                }

                if (writerInformation)
                    WriterAttribute(document, name, Convert.ToString(option.Value));
            }
            catch
            {
            }
        }

        /// <summary>
        /// SetAttribute overwrites an existing attribute, so if the same name is written twice,
        /// only the last value is kept.
        /// </summary>
        protected void WriterAttribute(XmlElement document, string name, string text)
        {
            if (document == null) return;
            document.SetAttribute(name, text);
        }
    }

    /// <summary>
    /// Adds nothing in either hook, so its output holds only the fields written by the base class.
    /// </summary>
    internal class NullDemoWriter : AbstractDemoWriter
    {
        protected override void WriterSectionOption(Section section, XmlElement element, XmlDocument xmlDocument)
        {
        }

        protected override void WriterProjectOption(ProjectInformation info, XmlElement element, XmlDocument xmlDocument)
        {
        }
    }

    /// <summary>
    /// Each Voice gets factor, qioSignal, split and loop; the information group gets pwm and volume
    /// from the IxbeZo entry of Info.Options.
    /// </summary>
    internal class IxbeZoDemoWriter : AbstractDemoWriter
    {
        protected override void WriterSectionOption(Section section, XmlElement element, XmlDocument xmlDocument)
        {
            WriterElement(xmlDocument, element, "Option", "factor", section.Factor);
            WriterElement(xmlDocument, element, "Option", "qioSignal", section.QioSignal);
            WriterElement(xmlDocument, element, "Option", "split", section.Split);
            WriterElement(xmlDocument, element, "Option", "loop", section.Loop);
        }

        /// <summary>
        /// The options entry is read under its series key and cast with as, so a missing key or an
        /// entry of another type writes no chip-level information instead of throwing.
        /// </summary>
        protected override void WriterProjectOption(ProjectInformation info, XmlElement element, XmlDocument xmlDocument)
        {
            IxbeZoInformationOption projectOption = null;
            if (info.Options.ContainsKey(ChipSeries.IxbeZo))
                projectOption = info.Options[ChipSeries.IxbeZo] as IxbeZoInformationOption;

            if (projectOption != null)
            {
                WriterElement(xmlDocument, element, "Information", "pwm", projectOption.PWM);
                WriterElement(xmlDocument, element, "Information", "volume", projectOption.Volume);
            }
        }
    }

    /// <summary>
    /// Adds factor, noiseFilter, optimizer and split to each Voice, then voiceOutput, chMode,
    /// volume and pwm from the NY6 options entry, in that order.
    /// </summary>
    internal class NY6DemoWriter : AbstractDemoWriter
    {
        protected override void WriterSectionOption(Section section, XmlElement element, XmlDocument xmlDocument)
        {
            WriterElement(xmlDocument, element, "Option", "factor", section.Factor);
            WriterElement(xmlDocument, element, "Option", "noiseFilter", section.NoiseFilter);
            WriterElement(xmlDocument, element, "Option", "optimizer", section.Optimizer);
            WriterElement(xmlDocument, element, "Option", "split", section.Split);
        }

        protected override void WriterProjectOption(ProjectInformation info, XmlElement element, XmlDocument xmlDocument)
        {
            NY6InformationOption projectOption = null;
            if (info.Options.ContainsKey(ChipSeries.NY6))
                projectOption = info.Options[ChipSeries.NY6] as NY6InformationOption;

            if (projectOption != null)
            {
                WriterElement(xmlDocument, element, "Information", "voiceOutput", projectOption.VoiceOutput);
                WriterElement(xmlDocument, element, "Information", "chMode", projectOption.ChMode);
                WriterElement(xmlDocument, element, "Information", "volume", projectOption.Volume);
                WriterElement(xmlDocument, element, "Information", "pwm", projectOption.PWM);
            }
        }
    }

    /// <summary>
    /// Writes eight section options, starting with algorithm, and six information entries from the
    /// NX1 options entry; all six are skipped together when that entry is missing or of another
    /// type.
    /// </summary>
    internal class NX1DemoWriter : AbstractDemoWriter
    {
        protected override void WriterSectionOption(Section section, XmlElement element, XmlDocument xmlDocument)
        {
            WriterElement(xmlDocument, element, "Option", "algorithm", section.Algorithm);
            WriterElement(xmlDocument, element, "Option", "factor", section.Factor);
            WriterElement(xmlDocument, element, "Option", "noiseFilter", section.NoiseFilter);
            WriterElement(xmlDocument, element, "Option", "optimizer", section.Optimizer);
            WriterElement(xmlDocument, element, "Option", "qioSignal", section.QioSignal);
            WriterElement(xmlDocument, element, "Option", "split", section.Split);
            WriterElement(xmlDocument, element, "Option", "loop", section.Loop);
            WriterElement(xmlDocument, element, "Option", "mark", section.Mark);
        }

        protected override void WriterProjectOption(ProjectInformation info, XmlElement element, XmlDocument xmlDocument)
        {
            NX1InformationOption projectOption = null;
            if (info.Options.ContainsKey(ChipSeries.NX1))
                projectOption = info.Options[ChipSeries.NX1] as NX1InformationOption;

            if (projectOption != null)
            {
                WriterElement(xmlDocument, element, "Information", "highClockFrequency", projectOption.HighClockFrequency);
                WriterElement(xmlDocument, element, "Information", "voiceOutput", projectOption.VoiceOutput);
                WriterElement(xmlDocument, element, "Information", "ppGain", projectOption.PpGain);
                WriterElement(xmlDocument, element, "Information", "pwm", projectOption.PWM);
                WriterElement(xmlDocument, element, "Information", "volume", projectOption.Volume);
                WriterElement(xmlDocument, element, "Information", "speaker", projectOption.Speaker);
            }
        }
    }

    /// <summary>
    /// Adds factor, frameSize, qioSignal, noiseFilter, optimizer and split to each Voice; at
    /// project level it writes only pwm, taken from the NY4 options entry.
    /// </summary>
    internal class NY4DemoWriter : AbstractDemoWriter
    {
        protected override void WriterSectionOption(Section section, XmlElement element, XmlDocument xmlDocument)
        {
            WriterElement(xmlDocument, element, "Option", "factor", section.Factor);
            WriterElement(xmlDocument, element, "Option", "frameSize", section.FrameSize);
            WriterElement(xmlDocument, element, "Option", "qioSignal", section.QioSignal);
            WriterElement(xmlDocument, element, "Option", "noiseFilter", section.NoiseFilter);
            WriterElement(xmlDocument, element, "Option", "optimizer", section.Optimizer);
            WriterElement(xmlDocument, element, "Option", "split", section.Split);
        }

        protected override void WriterProjectOption(ProjectInformation info, XmlElement element, XmlDocument xmlDocument)
        {
            NY4InformationOption projectOption = null;
            if (info.Options.ContainsKey(ChipSeries.NY4))
                projectOption = info.Options[ChipSeries.NY4] as NY4InformationOption;

            if (projectOption != null)
            {
                WriterElement(xmlDocument, element, "Information", "pwm", projectOption.PWM);
            }
        }
    }

    /// <summary>
    /// Writes the same section options as the IxbeZo writer (factor, qioSignal, split and loop),
    /// plus pwm and volume from the NY5 options entry.
    /// </summary>
    internal class NY5DemoWriter : AbstractDemoWriter
    {
        protected override void WriterSectionOption(Section section, XmlElement element, XmlDocument xmlDocument)
        {
            WriterElement(xmlDocument, element, "Option", "factor", section.Factor);
            WriterElement(xmlDocument, element, "Option", "qioSignal", section.QioSignal);
            WriterElement(xmlDocument, element, "Option", "split", section.Split);
            WriterElement(xmlDocument, element, "Option", "loop", section.Loop);
        }

        protected override void WriterProjectOption(ProjectInformation info, XmlElement element, XmlDocument xmlDocument)
        {
            NY5InformationOption projectOption = null;
            if (info.Options.ContainsKey(ChipSeries.NY5))
                projectOption = info.Options[ChipSeries.NY5] as NY5InformationOption;

            if (projectOption != null)
            {
                WriterElement(xmlDocument, element, "Information", "pwm", projectOption.PWM);
                WriterElement(xmlDocument, element, "Information", "volume", projectOption.Volume);
            }
        }
    }

    /// <summary>
    /// Adds factor, noiseFilter, optimizer and split to each Voice; the project-level values come
    /// from the entry stored under ChipSeries.VALRATRA and are written only if that entry casts to
    /// NY7InformationOption.
    /// </summary>
    internal class NY7DemoWriter : AbstractDemoWriter
    {
        protected override void WriterSectionOption(Section section, XmlElement element, XmlDocument xmlDocument)
        {
            WriterElement(xmlDocument, element, "Option", "factor", section.Factor);
            WriterElement(xmlDocument, element, "Option", "noiseFilter", section.NoiseFilter);
            WriterElement(xmlDocument, element, "Option", "optimizer", section.Optimizer);
            WriterElement(xmlDocument, element, "Option", "split", section.Split);
        }

        protected override void WriterProjectOption(ProjectInformation info, XmlElement element, XmlDocument xmlDocument)
        {
            NY7InformationOption projectOption = null;
            if (info.Options.ContainsKey(ChipSeries.VALRATRA))
                projectOption = info.Options[ChipSeries.VALRATRA] as NY7InformationOption;

            if (projectOption != null)
            {
                WriterElement(xmlDocument, element, "Information", "voiceOutput", projectOption.VoiceOutput);
                WriterElement(xmlDocument, element, "Information", "ppGain", projectOption.PpGain);
                WriterElement(xmlDocument, element, "Information", "chMode", projectOption.ChMode);
                WriterElement(xmlDocument, element, "Information", "volume", projectOption.Volume);
                WriterElement(xmlDocument, element, "Information", "pwm", projectOption.PWM);
            }
        }
    }
}
