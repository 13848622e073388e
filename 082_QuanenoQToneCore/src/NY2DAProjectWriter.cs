/*
 * Turns a QToneProject into the newer XML layout: a Project root with an information group and a
 * setting group. Most values are passed to XmlUtility as typed values instead of going through the
 * older lookup tables. As in the older writers, the public Write overloads and Export end in a
 * private Write that sets Project and a new XmlDoc, which the helpers then read. The setting group
 * gets, in order: the chip options, two envelopes, two patches, a Pin element per project pin, the
 * midi, voice and mute sections, the pop and jump ranges of both pages, and a SentencePin per
 * non-null step table of page one and then page two.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Coro;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Writes the XML project format that NY2DAProjectReader reads: a "Project" root with the
    /// information group and the setting group, values in name/text nodes.
    /// </summary>
    internal class NY2DAProjectWriter : IProjectWriter
    {
        /// <summary>
        /// Written as the version attribute of the root element.
        /// </summary>
        private const string FILE_VERSION = "1.80";

        private XmlUtility XmlDoc { get; set; }

        private QToneProject Project { get; set; }

        #region IProjectWriter

        public void Write(string path, QToneProject project)
        {
            // FileMode.Create makes or truncates the file; the using block closes it even if
            // writing throws.
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                // The file's full folder is what ends up in ProjectDir.
                Write(stream, project, Path.GetDirectoryName(Path.GetFullPath(path)));
            }
        }

        public void Write(Stream stream, QToneProject project, bool releaseStream = true)
        {
            // A stream has no folder, so ProjectDir is written empty; the stream is disposed only
            // when releaseStream is true and writing returned normally.
            Write(stream, project, string.Empty);
            if (releaseStream)
            {
                stream.Dispose();
            }
        }

        public bool Export(string projectPath, string outProjectDirectoryOrOutProjectPath, bool copyFile = true, string outputResourceDirectory = "")
        {
            // Hands the export to ProjectExport and passes this writer, so the export writes in
            // this format.
            return ProjectExport.Export(this, projectPath, outProjectDirectoryOrOutProjectPath, copyFile);
        }

        #endregion

        /// <summary>
        /// Section paths are written in full, with the folder of the file as ProjectDir, so the
        /// reader can follow a project folder that was moved.
        /// </summary>
        private void Write(Stream stream, QToneProject project, string projectDirectory)
        {
            // Project and XmlDoc must be set before any helper runs, because the helpers read
            // them.
            Project = project;
            XmlDoc = new XmlUtility(new XmlDocument());
            XmlDoc.AppendChild(XmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            // The root carries the product name and the file version as attributes.
            XmlElement root = XmlDoc.CreateElement("Project");
            XmlDoc.WriterAttribute(root, "product", "Q-Tone");
            XmlDoc.WriterAttribute(root, "version", FILE_VERSION);
            XmlDoc.AppendChild(root);

            XmlElement information = XmlDoc.CreateElement("InformationGroup");
            root.AppendChild(information);
            // Series and IC body are written as separate items, unlike the older format, which
            // joins them in one icbody value.
            XmlDoc.WriterElement(information, "Information", "Series", project.Chip.ICSeries);
            XmlDoc.WriterElement(information, "Information", "IcBody", project.Chip.Value);
            XmlDoc.WriterElement(information, "Information", "Client", project.Info.Client.Value);
            XmlDoc.WriterElement(information, "Information", "ProjectNumber", project.Info.ProjectNO.Value);
            XmlDoc.WriterElement(information, "Information", "ProjectName", project.Info.ProjectName.Value);
            XmlDoc.WriterElement(information, "Information", "Description", project.Info.Description.Value);
            XmlDoc.WriterElement(information, "Information", "ProjectDir", projectDirectory);

            // The setting group is appended at once, and every helper below adds its children to
            // it in call order.
            XmlElement setting = XmlDoc.CreateElement("SettingGroup");
            root.AppendChild(setting);
            WriterOption(setting);
            // Envelopes pass null so no patch setting is written; patches pass their own setting.
            WriterCurve(setting, "Envelope", "0", project.Tone1Envelope.Items.Value, null);
            WriterCurve(setting, "Envelope", "1", project.Tone2Envelope.Items.Value, null);
            WriterCurve(setting, "Patch", "0", project.Tone1Patch.Items.Value, project.Tone1Patch.PatchSetting.Value);
            WriterCurve(setting, "Patch", "1", project.Tone2Patch.Items.Value, project.Tone2Patch.PatchSetting.Value);
            // Every project pin gets a Pin element; one that is not an NY2Pin gets a bare element
            // holding only its name.
            foreach (var pin in project.Pins)
            {
                WriterPin(setting, pin.Key, pin.Value as NY2Pin);
            }
            WriterSections(setting);
            WriterPinGroup(setting);
            // Step tables with a null value get no SentencePin; all page one tables come before
            // page two.
            foreach (var stepTable in project.Sentences.Items.Where(item => item.Value != null))
            {
                WriterSentence(setting, stepTable.Key, stepTable.Value, false);
            }
            foreach (var stepTable in project.Sentences_Page2.Items.Where(item => item.Value != null))
            {
                WriterSentence(setting, stepTable.Key, stepTable.Value, true);
            }

            XmlDoc.Save(stream);
        }

        private void WriterOption(XmlElement setting)
        {
            // The Setting element is appended before the null check, so a project without an
            // NY2Option still gets an empty Setting.
            XmlElement element = XmlDoc.CreateElement("Setting");
            setting.AppendChild(element);
            var option = Project.Option as NY2Option;
            if (option == null)
                return;
            XmlDoc.WriterElement(element, "Option", "Channel", option.Channel.Value);
            XmlDoc.WriterElement(element, "Option", "VDD", option.VDD.Value);
            XmlDoc.WriterElement(element, "Option", "PowerOnPlay", option.PowerOnPlay.Value);
            XmlDoc.WriterElement(element, "Option", "PowerOnLoop", option.PowerOnLoop.Value);
            XmlDoc.WriterElement(element, "Option", "InternalFeedback", option.InternalFeedback.Value);
            XmlDoc.WriterElement(element, "Option", "LVR", option.LVR.Value);
            XmlDoc.WriterElement(element, "Option", "Tone2EnvelopeAsTone1", option.Tone2EnvelopeAsTone1.Value);
            XmlDoc.WriterElement(element, "Option", "Tone2PatchAsTone1", option.Tone2PatchAsTone1.Value);
        }

        /// <summary>
        /// An envelope or patch curve: its points, and for a patch its setting.
        /// </summary>
        private void WriterCurve(XmlElement setting, string elementName, string name, System.Collections.Generic.IEnumerable<CurveNode> nodes, PatchSettingType? patchSetting)
        {
            XmlElement element = XmlDoc.CreateElement(elementName);
            XmlDoc.WriterAttribute(element, "name", name);
            if (patchSetting.HasValue)
            {
                // The patch setting item comes before the points, and is written only for patches.
                XmlDoc.WriterElement(element, "Option", "PathSetting", patchSetting.Value);
            }
            // A null point list writes the curve element with only its name and, for a patch, its
            // setting.
            foreach (var node in nodes ?? Enumerable.Empty<CurveNode>())
            {
                XmlElement point = XmlDoc.CreateElement("Node");
                XmlDoc.WriterAttribute(point, "abscissa", node.Abscissa);
                XmlDoc.WriterAttribute(point, "ordinate", node.Ordinate);
                element.AppendChild(point);
            }
            setting.AppendChild(element);
        }

        private void WriterPin(XmlElement setting, PinType key, NY2Pin pin)
        {
            XmlElement element = XmlDoc.CreateElement("Pin");
            // The pin is named by the enum's string form, not by its description as in the older
            // format.
            XmlDoc.WriterAttribute(element, "name", Convert.ToString(key));
            setting.AppendChild(element);
            if (pin == null)
                return;
            XmlDoc.WriterElement(element, "Option", "IO", pin.IO.Value);
            XmlDoc.WriterElement(element, "Option", "InputType", pin.InputOption.InputType.Value);
            XmlDoc.WriterElement(element, "Option", "EL", pin.InputOption.TriggerMode.EL.Value);
            XmlDoc.WriterElement(element, "Option", "UH", pin.InputOption.TriggerMode.UH.Value);
            XmlDoc.WriterElement(element, "Option", "RI", pin.InputOption.TriggerMode.RI.Value);
            XmlDoc.WriterElement(element, "Option", "Debounce", pin.InputOption.Debounce.Value);
            XmlDoc.WriterElement(element, "Option", "OutputType", pin.OutputOption.OutputType.Value);
            XmlDoc.WriterElement(element, "Option", "ConnectedType", pin.OutputOption.ConnectType.Value);
            // Ranges and sentence types are stored as they are, with no one-based shift as in the
            // older format.
            XmlDoc.WriterElement(element, "Option", "Range", pin.Range.Value);
            XmlDoc.WriterElement(element, "Option", "Range_2nd", pin.Range_2nd.Value);
            XmlDoc.WriterElement(element, "Option", "SentenceType", pin.Range.SentenceType.Value);
            XmlDoc.WriterElement(element, "Option", "SentenceType_2nd", pin.Range_2nd.SentenceType.Value);
        }

        private void WriterSections(XmlElement setting)
        {
            XmlElement midi = XmlDoc.CreateElement("Section");
            XmlDoc.WriterAttribute(midi, "name", "Midi");
            foreach (var section in Project.MidiSection.Items.OfType<NY2MidiSection>())
            {
                XmlElement node = XmlDoc.CreateElement("Node");
                // Paths are written as stored, not made relative; ageStamp holds the section's
                // last write time in ticks.
                XmlDoc.WriterAttribute(node, "songfile", section.Path.Value);
                XmlDoc.WriterAttribute(node, "tempo", section.PlayTempo.Value);
                XmlDoc.WriterAttribute(node, "ageStamp", section.LastWriteTime.Ticks);
                midi.AppendChild(node);
            }
            setting.AppendChild(midi);

            XmlElement voice = XmlDoc.CreateElement("Section");
            XmlDoc.WriterAttribute(voice, "name", "Voice");
            // Voice nodes store factor, mute and play speed as raw values, not as table codes.
            foreach (var section in Project.VoiceSection.Items.OfType<NY2VoiceSection>())
            {
                XmlElement node = XmlDoc.CreateElement("Node");
                XmlDoc.WriterAttribute(node, "songfile", section.Path.Value);
                XmlDoc.WriterAttribute(node, "factor", section.Factor.Value);
                XmlDoc.WriterAttribute(node, "mute", section.Mute.Value);
                XmlDoc.WriterAttribute(node, "playspeed", section.PlaySpeed.Value);
                XmlDoc.WriterAttribute(node, "ageStamp", section.LastWriteTime.Ticks);
                voice.AppendChild(node);
            }
            setting.AppendChild(voice);

            XmlElement mute = XmlDoc.CreateElement("Section");
            XmlDoc.WriterAttribute(mute, "name", "Mute");
            // Mute sections have no file, only their mute value and tempo.
            foreach (var section in Project.MuteSection.Items.OfType<NY2MuteSection>())
            {
                XmlElement node = XmlDoc.CreateElement("Node");
                XmlDoc.WriterAttribute(node, "mute", section.Mute.Value);
                XmlDoc.WriterAttribute(node, "tempo", section.PlayTempo.Value);
                mute.AppendChild(node);
            }
            setting.AppendChild(mute);
        }

        private void WriterPinGroup(XmlElement setting)
        {
            XmlElement element = XmlDoc.CreateElement("PinGroup");
            setting.AppendChild(element);
            // Each range writes its sentence type before its value, page one first and then page
            // two.
            XmlDoc.WriterElement(element, "Option", "PopSentenceType", Project.Sentences.POPSentence.SentenceType.Value);
            XmlDoc.WriterElement(element, "Option", "PopSentence", Project.Sentences.POPSentence.Value);
            XmlDoc.WriterElement(element, "Option", "JumpSentenceType", Project.Sentences.JumpSentence.SentenceType.Value);
            XmlDoc.WriterElement(element, "Option", "JumpSentence", Project.Sentences.JumpSentence.Value);
            XmlDoc.WriterElement(element, "Option", "PopSentenceType_2nd", Project.Sentences_Page2.POPSentence.SentenceType.Value);
            XmlDoc.WriterElement(element, "Option", "PopSentence_2nd", Project.Sentences_Page2.POPSentence.Value);
            XmlDoc.WriterElement(element, "Option", "JumpSentenceType_2nd", Project.Sentences_Page2.JumpSentence.SentenceType.Value);
            XmlDoc.WriterElement(element, "Option", "JumpSentence_2nd", Project.Sentences_Page2.JumpSentence.Value);
        }

        /// <summary>
        /// One SentencePin per step table ("_2nd" on the second page), its sentences named by
        /// index; each step names its section and holds its output signals under the pin names in
        /// lower case.
        /// </summary>
        private void WriterSentence(XmlElement setting, StepTableType key, NY2StepTable stepTable, bool isPage2)
        {
            XmlElement sentencePin = XmlDoc.CreateElement("SentencePin");
            // The Main table of the second page, for example, is named "Main_2nd".
            XmlDoc.WriterAttribute(sentencePin, "name", string.Format("{0}{1}", key, isPage2 ? "_2nd" : string.Empty));
            XmlElement group = XmlDoc.CreateElement("SentenceGroup");
            sentencePin.AppendChild(group);
            for (int index = 0; index < stepTable.SentenceCollection.Count; index++)
            {
                XmlElement sentence = XmlDoc.CreateElement("Sentence");
                // Sentences are named by their zero-based index, unlike the one-based ids of the
                // older format.
                XmlDoc.WriterAttribute(sentence, "name", index);
                foreach (NY2Step step in stepTable.SentenceCollection[index])
                {
                    XmlElement stepElement = XmlDoc.CreateElement("Step");
                    XmlDoc.WriterAttribute(stepElement, "sectionname", step.Section.Value == null ? string.Empty : step.Section.Value.Label);
                    foreach (var signal in step.OutputSignal)
                    {
                        // The attribute name is the pin's enum name in lower case, and every
                        // signal is written with no filtering by pin.
                        XmlDoc.WriterAttribute(stepElement, Convert.ToString(signal.Key).ToLower(), signal.Value.Value);
                    }
                    XmlDoc.WriterAttribute(stepElement, "playspeed", step.PlaySpeed.Value);
                    // The envelope length attribute is named "envlenght", and that exact name is
                    // what ends up in the file.
                    XmlDoc.WriterAttribute(stepElement, "envlenght", step.EnvelopeLength.Value);
                    sentence.AppendChild(stepElement);
                }
                group.AppendChild(sentence);
            }
            setting.AppendChild(sentencePin);
        }
    }
}
