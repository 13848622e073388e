/*
 * Reads a project XML file in the past format and builds a new QToneProject from it. Read loads
 * the document and checks the required nodes, the version and the IC body. The checks also set
 * Version, ICBody and Series. It then fills the project in a fixed order: info, options,
 * envelopes, patches, pins, after-options, sections, sentences and ranges. Subclasses supply the
 * chip-specific parts through the abstract hooks and through maps that link pins, matrix ranges
 * and sentence ranges to element names under qtone/other. All state lives in properties that each
 * Read call overwrites.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;

using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Coro;
using Quaneno.Util;

namespace Quaneno.QTone.Core
{
    /// <summary>
    ///  專案檔讀取器 - 抽象類別
    /// </summary>
    internal abstract class AbstractPastProjectReader : IProjectReader
    {
        /// <summary>
        /// Hook called after every pin has gone through SetPin and before sections and sentences
        /// are loaded.
        /// </summary>
        protected abstract void SetAfterOption();

        /// <summary>
        /// Maps a pin to the step attribute that holds its output signal. Steps leave the output
        /// signal of any pin missing from this map unchanged.
        /// </summary>
        protected abstract Dictionary<PinType, string> OutputSignalPinCollection { get; }

        /// <summary>
        /// Called once for each key in QToneProject.Pins, in the dictionary's enumeration order.
        /// </summary>
        protected abstract void SetPin(PinType key);

        /// <summary>
        /// Hook called after SetInfo and before SetEnvelope. At that point the project and its chip
        /// are already set.
        /// </summary>
        protected abstract void SetOption();

        /// <summary>
        /// Maps a pin to the element name under qtone/other that holds the pin's Range. The same
        /// name with "_oky2" appended selects the range's sentence type.
        /// </summary>
        protected abstract Dictionary<PinType, string> PinRangeCollection { get; }

        /// <summary>
        /// Same as PinRangeCollection, but it fills each pin's Range_2nd.
        /// </summary>
        protected abstract Dictionary<PinType, string> PinRangeCollection_2nd { get; }

        /// <summary>
        /// Each key is a range option that SetRanges writes into directly. The value is its element
        /// name under qtone/other.
        /// </summary>
        protected abstract Dictionary<RuleOption_SentenceRange<int>, string> MatrixRangeCollection { get; }

        /// <summary>
        /// Second set of matrix range options, read the same way as MatrixRangeCollection.
        /// </summary>
        protected abstract Dictionary<RuleOption_SentenceRange<int>, string> MatrixRangeCollection_2nd { get; }

        /// <summary>
        /// Sentence range options, read by SetRanges in the same way as the matrix ranges.
        /// </summary>
        protected abstract Dictionary<RuleOption_SentenceRange<int>, string> SentenceCollection { get; }

        /// <summary>
        /// Wraps the document that Read loaded. Every reading method queries it.
        /// </summary>
        protected XmlUtility XmlDoc { get; private set; }

        /// <summary>
        /// Holds the directory of the project file, not the file itself. Relative section paths are
        /// combined with it.
        /// </summary>
        protected string FileFullPath { get; private set; }

        /// <summary>
        /// Parsed from qtone/version by VerifyVersion. It is set only when parsing succeeds.
        /// </summary>
        protected System.Version Version { get; private set; }

        /// <summary>
        /// Set by VerifyBody from the IC body text. The series argument of Read goes only into the
        /// error message, and the project is built with this value.
        /// </summary>
        protected ChipSeries Series { get; private set; }

        /// <summary>
        /// The ICBody enum member that VerifyBody matched. SetChip copies it to the project's chip.
        /// </summary>
        protected ICBody ICBody { get; private set; }

        /// <summary>
        /// The project being filled. It is created partway through Read, so the Set methods need it
        /// to exist before they run.
        /// </summary>
        protected QToneProject QToneProject { get; private set; }

        /// <summary>
        /// Builds the E0004 fault that Read throws. The message gets the bare file name and the
        /// series description followed by a space.
        /// </summary>
        protected Exception DefaultException(string path, ChipSeries series)
        {
            return new FaultException<ErrorCode>(ErrorCode.E0004,
                new Exception(MessageFactory.GetMessage(ErrorCode.E0004,
                Path.GetFileName(path), series.GetDescription() + " ")));
        }

        /// <summary>
        /// Load errors from XmlDocument, such as a missing file or malformed XML, come out of the
        /// Load call unchanged. Only failed checks and a failed chip assignment become the E0004
        /// fault.
        /// </summary>
        public QToneProject Read(string path, ChipSeries series = ChipSeries.NY2A)
        {
            // Relative section paths are later resolved against this directory, so it must be set
            // before SetSections runs.
            FileFullPath = Path.GetDirectoryName(path);
            XmlDoc = new XmlUtility(new XmlDocument());
            XmlDoc.Load(path);

            // The || operators stop at the first failing check. VerifyBody runs only after the
            // node and version checks pass, and it is the check that sets Series and ICBody for
            // the next steps.
            if (!VerifyProjectFile || !VerifyVersion || !VerifyBody)
            {
                throw DefaultException(path, series);
            }

            // Series here comes from VerifyBody, not from the series parameter.
            this.QToneProject = new QToneProject(this.Series);

            if (!SetChip())
            {
                throw DefaultException(path, series);
            }

            // The order matters. SetPatch reads the patch setting before it reads patch values.
            // Sections must exist before SetSentences matches step labels to them. Pins must be
            // set before step output signals and ranges look them up.
            SetInfo();
            SetOption();
            SetEnvelope();
            SetPatch();
            SetPins();
            SetAfterOption();
            SetSections();
            SetSentences();
            SetRanges();

            return QToneProject;
        }

        /// <summary>
        /// Four node and table pairs are tried. SetSentence returns at once when the target option
        /// has no table of the given type, so the chip's own tables decide which pairs take effect.
        /// </summary>
        protected virtual void SetSentences()
        {
            SetSentence("sentences", QToneProject.Sentences, StepTableType.OKY1);
            SetSentence("sentences_oky2", QToneProject.Sentences, StepTableType.OKY2);
            SetSentence("sentences_p1", QToneProject.Sentences_Page2, StepTableType.OKY1);
            SetSentence("sentences_p1", QToneProject.Sentences_Page2, StepTableType.OKY2);
        }

        #region Set Sentence

        /// <summary>
        /// Loads each sentence element found under nodeName into the step table of the given type.
        /// Tables are grown first so that every sentence id and every step position exists. Then
        /// each labelled step gets its section, speed or tempo, envelope length and output signals.
        /// </summary>
        protected void SetSentence(string nodeName, Option_Sentence sentences, StepTableType type)
        {
            if (!sentences.Items.ContainsKey(type))
            {
                return;
            }

            XmlNodeList sentenceNodes = XmlDoc.GetXmlElements(XmlDoc.XmlDocument.DocumentElement, nodeName + "/sentence", "", true);
            if (sentenceNodes == null || sentenceNodes.Count == 0)
            {
                return;
            }

            NY2StepTable stepTable = sentences.Items[type];
            foreach (XmlElement sentenceNode in sentenceNodes.OfType<XmlElement>())
            {
                // Sentence ids count from 1, so id 3 addresses SentenceCollection[2] and ids below
                // 1 are skipped. A non-numeric id makes Convert.ToInt32 throw, and nothing here
                // catches that.
                int sentenceIndex = Convert.ToInt32(XmlDoc.GetValue("id", sentenceNode));
                if (sentenceIndex < 1)
                {
                    continue;
                }

                // Keeps adding until the table holds sentenceIndex entries. With one sentence and
                // id 3, it adds at index 1 and then at index 2, and the skipped ids stay empty.
                // The loop ends only because each call adds to the collection.
                while (stepTable.SentenceCollection.Count < sentenceIndex)
                {
                    // When the table belongs to the second page, it is grown through the page-2
                    // method. Otherwise the first-page method is used.
                    if (QToneProject.Sentences_Page2.Items.ContainsValue(stepTable))
                    {
                        QToneProject.AddStep_Page2(type, stepTable.SentenceCollection.Count);
                    }
                    else
                    {
                        QToneProject.AddStep(type, stepTable.SentenceCollection.Count);
                    }
                }

                XmlNodeList stepNodes = XmlDoc.GetXmlElements(sentenceNode, "step", "", false);
                if (stepNodes == null || stepNodes.Count == 0)
                {
                    continue;
                }

                // The step position comes from document order, not from any attribute. It starts
                // at -1 so that the first step becomes index 0.
                int stepIndex = -1;
                foreach (XmlElement stepNode in stepNodes.OfType<XmlElement>())
                {
                    stepIndex += 1;
                    // Grows sentence sentenceIndex - 1 until it has a slot at stepIndex.
                    // Unlabelled steps still take up their position.
                    while (stepTable.SentenceCollection[sentenceIndex - 1].Count < stepIndex + 1)
                    {
                        if (QToneProject.Sentences_Page2.Items.ContainsValue(stepTable))
                        {
                            QToneProject.AddStep_Page2(type, sentenceIndex - 1);
                        }
                        else
                        {
                            QToneProject.AddStep(type, sentenceIndex - 1);
                        }
                    }

                    string label = XmlDoc.GetValue("label", stepNode);
                    if (string.IsNullOrEmpty(label))
                    {
                        continue;
                    }

                    NY2Step target = stepTable.SentenceCollection[sentenceIndex - 1][stepIndex];
                    // Keeps only the digits and only the letters V and T from the label, then
                    // formats them with three-digit padding. "V12" becomes "V012" and "T5" becomes
                    // "T005". A label with no digits makes Convert.ToInt32("") throw.
                    string index = System.Text.RegularExpressions.Regex.Replace(label, @"[^0-9]", string.Empty);
                    string tone = System.Text.RegularExpressions.Regex.Replace(label, @"[^VT]", string.Empty);
                    string newSectionstring = string.Format("{0}{1:000}", tone, Convert.ToInt32(index));

                    #region Section

                    // A voice section matches only when it has a path or a non-zero mute. If
                    // several match, the last one wins. The step's play speed comes from the "ps"
                    // attribute.
                    foreach (NY2VoiceSection section in this.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>().Where(
                         section => section.Label == newSectionstring && (section.Path.Value != string.Empty || section.Mute.Value != 0)))
                    {
                        target.Section.Value = section;
                        XmlDoc.SetPastValue(target.PlaySpeed, PastNodeName.SECTION_PLAY_SPEED_LIST, XmlDoc.GetPastValue("ps", stepNode, false));
                    }

                    // Midi sections are checked after voice sections, so a midi match replaces a
                    // voice match. The tempo is copied from the section, which SetMidiSection
                    // filled earlier. The envelope length comes from "env1".
                    foreach (NY2MidiSection section in this.QToneProject.MidiSection.Items.OfType<NY2MidiSection>().Where(
                         section => section.Label == newSectionstring && section.Path.Value != string.Empty))
                    {
                        target.Section.Value = section;
                        target.PlayTempo.Value = section.PlayTempo.Value;
                        XmlDoc.SetPastValue(target.EnvelopeLength, PastNodeName.STEP_ENVELOPE_LENGTH_LIST,
                            XmlDoc.GetPastValue("env1", stepNode, false));
                    }

                    #endregion

                    #region Out

                    // For each mapped pin the stored signal is read first. Any value other than
                    // None, QIO or QLED is then replaced by the signal type derived from the pin's
                    // configured output type. It becomes None when the project has no such pin or
                    // the pin is not an NY2Pin.
                    foreach (KeyValuePair<PinType, ListRuleOption_Step<StepOutputSignalType>>
                        key in target.OutputSignal)
                    {
                        if (OutputSignalPinCollection.ContainsKey(key.Key))
                        {
                            XmlDoc.SetPastValue(key.Value, PastNodeName.STEP_OUTPUT_SIGNAL_LIST,
                                XmlDoc.GetPastValue(OutputSignalPinCollection[key.Key], stepNode, false));
                            if (key.Value.Value != StepOutputSignalType.None && key.Value.Value != StepOutputSignalType.QIO &&
                                key.Value.Value != StepOutputSignalType.QLED)
                            {
                                if (!QToneProject.Pins.ContainsKey(key.Key))
                                {
                                    key.Value.Value = StepOutputSignalType.None;
                                }
                                else
                                {
                                    NY2Pin pin = this.QToneProject.Pins[key.Key] as NY2Pin;
                                    key.Value.Value = pin == null
                                        ? StepOutputSignalType.None
                                        : OptionFactory.GetOutputSignal(QToneProject.Chip.ICSeries, pin.OutputOption.OutputType.Value);
                                }
                            }
                        }
                    }

                    #endregion
                }
            }
        }

        #endregion

        #region Set Section

        /// <summary>
        /// 設定 Section
        /// </summary>
        protected void SetSections()
        {
            /// 音樂
            SetMidiSection();
            /// 說話聲
            SetVoiceSection();
        }

        #region SetVoiceSection

        /// <summary>
        /// Adds one voice section for each file element under qtone/voice and fills Items[i] from
        /// file i. These line up only if the list starts empty. Once Max is reached the method
        /// returns, and the remaining files are dropped.
        /// </summary>
        private void SetVoiceSection()
        {
            XmlElement fileRoot = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "qtone/voice", "", true);
            XmlNodeList fileNodes = fileRoot.SelectNodes("file");

            if (fileNodes == null || fileNodes.Count == 0)
            {
                return;
            }

            for (int i = 0; i < fileNodes.Count; i++)
            {
                // Adding the section before filling it makes Items[i] exist. The Max check stops
                // at capacity without an error.
                if (QToneProject.VoiceSection.Max > QToneProject.VoiceSection.Items.Count)
                {
                    QToneProject.AddVoiceSection();
                }
                else
                {
                    return;
                }

                XmlElement fileNode = (XmlElement)fileNodes[i];
                NY2VoiceSection section = this.QToneProject.VoiceSection.Items[i] as NY2VoiceSection;
                if (section == null)
                {
                    continue;
                }

                // Rooted paths are kept as written. Relative ones are joined to the project
                // directory. An empty path stays empty, so the section later matches steps only if
                // it is muted.
                string path = fileNode.InnerText;
                if (!string.IsNullOrEmpty(path) && string.IsNullOrEmpty(Path.GetPathRoot(path)))
                {
                    path = Path.Combine(FileFullPath, (string)path);
                }

                section.Path.Value = path;
                // The "compress" attribute feeds Factor and "sr" feeds PlaySpeed. Both are mapped
                // through their lookup lists.
                XmlDoc.SetPastValue(section.Factor, "compress", PastNodeName.SECTION_FACTOR_LIST, fileNode);
                XmlDoc.SetPastValue(section.PlaySpeed, "sr", PastNodeName.SECTION_PLAY_SPEED_LIST, fileNode);

                // Mute changes only when the attribute parses as an integer. Otherwise the section
                // keeps its current mute.
                string muteString = XmlDoc.GetValue("mute", fileNode);
                int mute;
                if (!string.IsNullOrEmpty(muteString) && int.TryParse(muteString, out mute))
                {
                    section.Mute.Value = mute;
                }
            }
        }

        #endregion

        #region SetMidiSection

        /// <summary>
        /// Same pattern as SetVoiceSection, but for file elements under qtone/melody. Each file
        /// adds one midi section up to Max and sets its path and tempo.
        /// </summary>
        private void SetMidiSection()
        {
            XmlElement fileRoot = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "qtone/melody", "", true);
            XmlNodeList fileNodes = fileRoot.SelectNodes("file");

            if (fileNodes == null || fileNodes.Count == 0)
            {
                return;
            }

            for (int i = 0; i < fileNodes.Count; i++)
            {
                if (QToneProject.MidiSection.Max > QToneProject.MidiSection.Items.Count)
                {
                    QToneProject.AddMidiSection();
                }
                else
                {
                    return;
                }

                XmlElement fileNode = (XmlElement)fileNodes[i];
                NY2MidiSection section = this.QToneProject.MidiSection.Items[i] as NY2MidiSection;
                if (section == null)
                {
                    continue;
                }

                string path = fileNode.InnerText;
                if (!string.IsNullOrEmpty(path) && string.IsNullOrEmpty(Path.GetPathRoot(path)))
                {
                    path = Path.Combine(FileFullPath, (string)path);
                }

                section.Path.Value = path;
                XmlDoc.SetPastValue(section.PlayTempo, "rtempo", PastNodeName.SECTION_PLAY_TEMPO_LIST, fileNode);

                // A stored rtempo of exactly "95" is replaced by the list entry for "65",
                // overriding the value set just above.
                if (XmlDoc.GetValue("rtempo", fileNode) == "95")
                {
                    XmlDoc.SetPastValue(section.PlayTempo, PastNodeName.SECTION_PLAY_TEMPO_LIST, "65");
                }
            }
        }

        #endregion

        #endregion

        #region Set Pin

        /// <summary>
        /// Calls SetPin for each pin key the project already has. A pin that appears only in the
        /// file is never visited.
        /// </summary>
        private void SetPins()
        {
            foreach (var item in this.QToneProject.Pins)
            {
                SetPin(item.Key);
            }
        }

        #endregion

        #region Set Eavelope

        /// <summary>
        /// Collects the dot points of the envelope elements. Channel "0" goes to Tone1 and "1" to
        /// Tone2, and other channels are ignored. X is clamped to 0–255 and Y to 0–127, and only
        /// the first point at a given X is kept. Dots (10,100) and (200,20) become (0,127),
        /// (10,100), (200,20), (255,0) once the endpoints are added.
        /// </summary>
        private void SetEnvelope()
        {
            ObservableCollection<CurveNode> envelope1 = new ObservableCollection<CurveNode>();
            ObservableCollection<CurveNode> envelope2 = new ObservableCollection<CurveNode>();

            XmlNodeList fileNodes = XmlDoc.GetXmlElements(XmlDoc.XmlDocument.DocumentElement, "envelope", "", true);

            if (fileNodes == null || fileNodes.Count == 0)
            {
                return;
            }

            foreach (XmlElement fileNode in fileNodes.OfType<XmlElement>())
            {
                // Elements without attributes cannot carry "ch", so they are skipped.
                if (!fileNode.HasAttributes)
                {
                    continue;
                }

                string ch = XmlDoc.GetValue("ch", fileNode);
                XmlNodeList chNodes = fileNode.SelectNodes("dot");
                if (chNodes == null || chNodes.Count == 0)
                {
                    continue;
                }

                foreach (XmlElement chNode in chNodes.OfType<XmlElement>())
                {
                    // Clamping happens before the duplicate check. X values of -5 and 0 both
                    // become 0, so only the first of them is kept.
                    int abscissa = Convert.ToInt32(XmlDoc.GetValue("x", chNode));
                    if (abscissa < 0)
                    {
                        abscissa = 0;
                    }
                    if (abscissa > 255)
                    {
                        abscissa = 255;
                    }

                    int ordinate = Convert.ToInt32(XmlDoc.GetValue("y", chNode));
                    if (ordinate < 0)
                    {
                        ordinate = 0;
                    }
                    if (ordinate > 127)
                    {
                        ordinate = 127;
                    }
                    
                    switch (ch)
                    {
                        case "0":
                            if (envelope1.All(_envelope => _envelope.Abscissa != abscissa))
                            {
                                envelope1.Add(new CurveNode(abscissa, ordinate, envelope1));
                            }

                            break;
                        case "1":
                            if (envelope2.All(_envelope => _envelope.Abscissa != abscissa))
                            {
                                envelope2.Add(new CurveNode(abscissa, ordinate, envelope2));
                            }

                            break;
                    }
                }
            }

            // The count uses unique clamped points before any endpoints are added, so a channel
            // with one dot is reset rather than padded.
            if (envelope1.Count < 2)
            {
                this.QToneProject.Tone1Envelope.Reset();
            }
            else
            {
                // The default start point (0,127) and end point (255,0) are added only when
                // missing. A dot already at X 0 or 255 keeps its own Y.
                if (envelope1.All(_envelope => _envelope.Abscissa != 0))
                {
                    envelope1.Insert(0, new CurveNode(0, 127, envelope1));
                }
                if (envelope1.All(_envelope => _envelope.Abscissa != 255))
                {
                    envelope1.Add(new CurveNode(255, 0, envelope1));
                }

                this.QToneProject.Tone1Envelope.Load(envelope1);
                // Sorts ascending by X after loading. The duplicate check means no two points
                // share an X, so the 0 branch does not decide any order.
                this.QToneProject.Tone1Envelope.Sort((x, y) =>
                {
                    if (x.Abscissa > y.Abscissa)
                    {
                        return 1;
                    }
                    else
                    {
                        return x.Abscissa < y.Abscissa ? -1 : 0;
                    }
                });
            }

            if (envelope2.Count < 2)
            {
                this.QToneProject.Tone2Envelope.Reset();
            }
            else
            {
                if (envelope2.All(_envelope => _envelope.Abscissa != 0))
                {
                    envelope2.Insert(0, new CurveNode(0, 127, envelope2));
                }
                if (envelope2.All(_envelope => _envelope.Abscissa != 255))
                {
                    envelope2.Add(new CurveNode(255, 0, envelope2));
                }

                this.QToneProject.Tone2Envelope.Load(envelope2);
                this.QToneProject.Tone2Envelope.Sort((x, y) =>
                {
                    if (x.Abscissa > y.Abscissa)
                    {
                        return 1;
                    }
                    else
                    {
                        return x.Abscissa < y.Abscissa ? -1 : 0;
                    }
                });
            }
        }

        #endregion

        #region Set Patch

        /// <summary>
        /// First sets each channel's patch setting and envelope length from option/melody through
        /// reverse lookups in the name lists. Then it builds each channel's patch curve from the
        /// value elements under patch. The width of a channel is 16 values when its setting is Exp
        /// and 8 otherwise.
        /// </summary>
        private void SetPatch()
        {
            XmlNodeList optionNodes = XmlDoc.GetXmlElements(XmlDoc.XmlDocument.DocumentElement, "option/melody", "", true);
            if (optionNodes != null && optionNodes.Count > 0)
            {
                foreach (XmlElement optionNode in optionNodes.OfType<XmlElement>())
                {
                    if (!optionNode.HasAttributes)
                    {
                        continue;
                    }

                    string ch = XmlDoc.GetValue("ch", optionNode);
                    string mode = XmlDoc.GetValue("mode", optionNode);
                    string note = XmlDoc.GetValue("note", optionNode);

                    switch (ch)
                    {
                        case "0":
                            // Reverse lookup by text, taking the first matching key. When nothing
                            // matches, the patch setting stays as it was.
                            foreach (KeyValuePair<PatchSettingType, string>
                                key in PastNodeName.PATCH_SETTING_LIST.Where(
                                    list => list.Value == mode))
                            {
                                QToneProject.Tone1Patch.PatchSetting.Value = key.Key;
                                break;
                            }
                            foreach (KeyValuePair<EnvelopeLengthType, string>
                                key in PastNodeName.STEP_ENVELOPE_LENGTH_LIST.Where(
                                    list => list.Value == note))
                            {
                                QToneProject.Tone1Envelope.EnvelopeLength.Value = key.Key;
                                break;
                            }
                            break;
                        case "1":
                            foreach (KeyValuePair<PatchSettingType, string>
                                key in PastNodeName.PATCH_SETTING_LIST.Where(
                                    list => list.Value == mode))
                            {
                                QToneProject.Tone2Patch.PatchSetting.Value = key.Key;
                                break;
                            }
                            foreach (KeyValuePair<EnvelopeLengthType, string>
                              key in PastNodeName.STEP_ENVELOPE_LENGTH_LIST.Where(
                                  list => list.Value == note))
                            {
                                QToneProject.Tone2Envelope.EnvelopeLength.Value = key.Key;
                                break;
                            }
                            break;
                    }

                }
            }

            ObservableCollection<CurveNode> patch1 = new ObservableCollection<CurveNode>();
            ObservableCollection<CurveNode> patch2 = new ObservableCollection<CurveNode>();

            XmlNodeList patchNodes = XmlDoc.GetXmlElements(XmlDoc.XmlDocument.DocumentElement, "patch", "", true);

            // Without patch elements the method returns here, and neither patch is reset.
            if (patchNodes == null || patchNodes.Count == 0)
            {
                return;
            }

            foreach (XmlElement patchNode in patchNodes.OfType<XmlElement>())
            {
                if (!patchNode.HasAttributes)
                {
                    continue;
                }

                string ch = XmlDoc.GetValue("ch", patchNode);
                XmlNodeList chNodes = patchNode.SelectNodes("value");
                if (chNodes == null || chNodes.Count == 0)
                {
                    continue;
                }

                // X is the position of the value among its siblings. It restarts at 0 for each
                // patch element.
                int abscissa = 0;
                foreach (XmlNode chNode in chNodes.OfType<XmlElement>())
                {
                    // Only 0, 25, 50 and 100 are kept, and any other number becomes 100. Text that
                    // is not numeric makes Convert.ToInt32 throw.
                    int ordinate = Convert.ToInt32(chNode.InnerText);
                    switch (ordinate)
                    {
                        case 0:
                        case 25:
                        case 50:
                        case 100:
                            break;
                        default:
                            ordinate = 100;
                            break;
                    }

                    switch (ch)
                    {
                        case "0":
                            {
                                // The width depends on the patch setting chosen in the first part
                                // of this method. A position past the width is clamped to the last
                                // slot, which is already taken, so the value is dropped. With
                                // width 8 and ten values, only the first eight are used.
                                int absolut = this.QToneProject.Tone1Patch.PatchSetting.Value == PatchSettingType.Exp ? 16 : 8;
                                if (abscissa >= absolut)
                                {
                                    abscissa = absolut - 1;
                                }

                                if (patch1.All(_envelope => _envelope.Abscissa != abscissa))
                                {
                                    patch1.Add(new CurveNode(abscissa, ordinate, patch1));
                                }
                            }

                            break;
                        case "1":
                            {
                                int absolut = this.QToneProject.Tone2Patch.PatchSetting.Value == PatchSettingType.Exp ? 16 : 8;
                                if (abscissa >= absolut)
                                {
                                    abscissa = absolut - 1;
                                }

                                if (patch2.All(_envelope => _envelope.Abscissa != abscissa))
                                {
                                    patch2.Add(new CurveNode(abscissa, ordinate, patch2));
                                }
                            }

                            break;
                    }

                    abscissa += 1;
                }
            }

            // A channel loads only when it holds exactly the width's number of distinct points.
            // Any other count resets the patch.
            if (patch1.Count != (this.QToneProject.Tone1Patch.PatchSetting.Value == PatchSettingType.Exp ? 16 : 8))
            {
                this.QToneProject.Tone1Patch.Reset();
            }
            else
            {
                int max = this.QToneProject.Tone1Patch.PatchSetting.Value == PatchSettingType.Exp ? 16 : 8;
                for (int index = 0; index < max; index++)
                {
                    if (patch1.All(_envelope => _envelope.Abscissa != index))
                    {
                        patch1.Add(new CurveNode(index, 100, patch1));
                    }
                }

                // Loads the points and sorts them ascending by X, as is done for the envelopes.
                this.QToneProject.Tone1Patch.Load(patch1);
                this.QToneProject.Tone1Patch.Sort((x, y) =>
                {
                    if (x.Abscissa > y.Abscissa)
                    {
                        return 1;
                    }
                    else
                    {
                        return x.Abscissa < y.Abscissa ? -1 : 0;
                    }
                });
            }

            // Channel "1" goes through the same count check, load and sort, using Tone2Patch's own
            // setting for the width.
            if (patch2.Count != (this.QToneProject.Tone2Patch.PatchSetting.Value == PatchSettingType.Exp ? 16 : 8))
            {
                this.QToneProject.Tone2Patch.Reset();
            }
            else
            {
                int max = this.QToneProject.Tone2Patch.PatchSetting.Value == PatchSettingType.Exp ? 16 : 8;
                for (int index = 0; index < max; index++)
                {
                    if (patch2.All(_envelope => _envelope.Abscissa != index))
                    {
                        patch2.Add(new CurveNode(index, 100, patch1));
                    }
                }

                this.QToneProject.Tone2Patch.Load(patch2);
                this.QToneProject.Tone2Patch.Sort((x, y) =>
                {
                    if (x.Abscissa > y.Abscissa)
                    {
                        return 1;
                    }
                    else
                    {
                        return x.Abscissa < y.Abscissa ? -1 : 0;
                    }
                });
            }
        }

        #endregion

        #region SetInfo

        /// <summary>
        /// 設定專案基本資訊
        /// </summary>
        private void SetInfo()
        {
            // Each info field is copied from the node with the same path. VerifyProjectFile has
            // already required all four nodes.
            XmlDoc.SetPastValue(QToneProject.Info.Client, "qtone/client");
            XmlDoc.SetPastValue(QToneProject.Info.ProjectNO, "qtone/project_no");
            XmlDoc.SetPastValue(QToneProject.Info.ProjectName, "qtone/project_name");
            XmlDoc.SetPastValue(QToneProject.Info.Description, "qtone/description");
        }

        #endregion

        #region Verify

        /// <summary>
        /// Requires all ten paths to be present. A single missing node makes Read throw E0004
        /// before anything else is read.
        /// </summary>
        private bool VerifyProjectFile
        {
            get
            {
                if (!XmlDoc.VerifyNode("qtone", "", null))
                {
                    return false;
                }
                if (!XmlDoc.VerifyNode("qtone/version", "", null))
                {
                    return false;
                }
                if (!XmlDoc.VerifyNode("qtone/client", "", null))
                {
                    return false;
                }
                if (!XmlDoc.VerifyNode("qtone/icbody", "", null))
                {
                    return false;
                }
                if (!XmlDoc.VerifyNode("qtone/project_name", "", null))
                {
                    return false;
                }
                if (!XmlDoc.VerifyNode("qtone/project_no", "", null))
                {
                    return false;
                }
                if (!XmlDoc.VerifyNode("qtone/description", "", null))
                {
                    return false;
                }
                if (!XmlDoc.VerifyNode("qtone/option", "", null))
                {
                    return false;
                }
                if (!XmlDoc.VerifyNode("qtone/envelope", "", null))
                {
                    return false;
                }
                if (!XmlDoc.VerifyNode("qtone/patch", "", null))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// The text must parse as System.Version, which needs at least major.minor. "1.2" succeeds,
        /// while "1" throws inside the try and the check returns false.
        /// </summary>
        private bool VerifyVersion
        {
            get
            {
                try
                {
                    string version = XmlDoc.GetPastValue("qtone/version", null, false);
                    if (!string.IsNullOrEmpty(version))
                    {
                        Version = new System.Version(version);
                    }
                    else
                    {
                        return false;
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Matches alphanumerics, an optional underscore and an optional alphanumeric suffix.
        /// "ab12x_2B" gives group 1 "ab12x" and group 2 "2B". Group 1 is greedy, so without an
        /// underscore group 2 is always empty. Mask ROM bodies are tried first and OTP bodies
        /// second. Any exception counts as a failure.
        /// </summary>
        private bool VerifyBody
        {
            get
            {
                try
                {
                    string body = XmlDoc.GetPastValue("qtone/icbody", null, false);
                    if (string.IsNullOrEmpty(body))
                    {
                        return false;
                    }

                    System.Text.RegularExpressions.Regex reg =
                        new System.Text.RegularExpressions.Regex(@"^([0-9A-Za-z]+)[_]?([0-9A-Za-z]*)$");
                    System.Text.RegularExpressions.Match mat = reg.Match(body);
                    if (!mat.Success)
                    {
                        return false;
                    }

                    // For the mask ROM lookup, group 1 is upper-cased and a trailing X becomes A,
                    // so "ab12x" is looked up as "AB12A". The OTP lookup below uses group 1
                    // unchanged.
                    string value = mat.Groups[1].Value.ToUpper();
                    if (value.EndsWith("X"))
                    {
                        value = value.Substring(0, value.Length - 1) + "A";
                    }

                    // An Id of -1 means the lookup found nothing. The first ICBody whose
                    // description resolves to the same mask ROM id wins, and the series comes from
                    // that ROM.
                    IMaskRom rom = MaskRomManager.GetBody(value);
                    Otp otp;
                    if ((int)rom.Id != -1)
                    {
                        /// 判斷 MaskRom
                        foreach (ICBody body1 in Enum.GetValues(typeof(ICBody)))
                        {
                            IMaskRom rom1 = MaskRomManager.GetBody(body1.GetDescription());
                            if ((int)rom1.Id != -1)
                            {
                                if (rom.Id == rom1.Id)
                                {
                                    this.ICBody = body1;
                                    this.Series = new SeriesConvet().Convet(rom1.Series);
                                    return true;
                                }
                            }
                        }
                        return false;
                    }

                    // An OTP body needs the suffix, and the series is parsed from it. Suffix text
                    // outside "2a" to "2d", in any case, yields ChipSeries' default value.
                    otp = OtpManager.GetBody(mat.Groups[1].Value);
                    if ((int)otp.Id != -1)
                    {
                        if (string.IsNullOrEmpty(mat.Groups[2].Value))
                        {
                            return false;
                        }

                        /// 判斷 Otp
                        foreach (ICBody body1 in Enum.GetValues(typeof(ICBody)))
                        {
                            Otp otp1 = OtpManager.GetBody(body1.GetDescription());
                            if ((int)otp1.Id != -1)
                            {
                                if (otp.Id == otp1.Id)
                                {
                                    this.ICBody = body1;
                                    this.Series = new SeriesConvet().Convet(mat.Groups[2].Value);
                                    return true;
                                }
                            }
                        }
                        return false;
                    }

                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        #endregion

        #region SetChip

        /// <summary>
        /// Any exception from the chip setter becomes false, which Read turns into E0004.
        /// </summary>
        private bool SetChip()
        {
            try
            {
                this.QToneProject.Chip.Value = this.ICBody;
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region SetRange

        /// <summary>
        /// Range values in the file count from 1. Non-negative values are stored minus one and
        /// negative values are kept, so "3" becomes 2, "0" becomes -1 and "-1" stays -1.
        /// </summary>
        private void SetRanges()
        {
            foreach (var pair in this.PinRangeCollection)
            {
                NY2Pin solidPin = this.QToneProject.Pins[pair.Key] as NY2Pin;
                if (solidPin == null)
                {
                    continue;
                }

                string valueString = XmlDoc.GetPastValue("qtone/other/" + pair.Value, null, false);
                int value;
                // The value is applied only when it is present, the project has the pin and the
                // text parses as an integer. Otherwise the pin's Range keeps its current value.
                if (!string.IsNullOrEmpty(valueString) && this.QToneProject.Pins.ContainsKey(pair.Key) && int.TryParse(valueString, out value))
                {
                    solidPin.Range.Value = (value >= 0) ? value - 1 : value;
                }

                // The name with "_oky2" added picks between OKY2 and OKY1 for this range's sentence
                // type. It is read even when the range value itself is missing.
                XmlDoc.SetPastValue(solidPin.Range.SentenceType,
                    "qtone/other/" + pair.Value + "_oky2", StepTableType.OKY2, StepTableType.OKY1);
            }

            foreach (var pair in this.PinRangeCollection_2nd)
            {
                NY2Pin solidPin = this.QToneProject.Pins[pair.Key] as NY2Pin;
                if (solidPin == null)
                {
                    continue;
                }

                string valueString = XmlDoc.GetPastValue("qtone/other/" + pair.Value, null, false);
                int value;
                if (!string.IsNullOrEmpty(valueString) && this.QToneProject.Pins.ContainsKey(pair.Key) && int.TryParse(valueString, out value))
                {
                    solidPin.Range_2nd.Value = (value >= 0) ? value - 1 : value;
                }

                XmlDoc.SetPastValue(solidPin.Range_2nd.SentenceType,
                    "qtone/other/" + pair.Value + "_oky2", StepTableType.OKY2, StepTableType.OKY1);
            }

            foreach (var pair in this.MatrixRangeCollection)
            {
                string valueString = XmlDoc.GetPastValue("qtone/other/" + pair.Value, null, false);
                // Unlike the pin ranges, a missing value here skips the whole entry, including the
                // "_oky2" sentence type.
                if (string.IsNullOrEmpty(valueString))
                {
                    continue;
                }

                int value;
                // Text that does not parse leaves the value unchanged, but the sentence type is
                // still read.
                if (int.TryParse(valueString, out value))
                {
                    pair.Key.Value = (value >= 0) ? value - 1 : value;
                }

                XmlDoc.SetPastValue(pair.Key.SentenceType,
                    "qtone/other/" + pair.Value + "_oky2", StepTableType.OKY2, StepTableType.OKY1);
            }

            foreach (var pair in this.MatrixRangeCollection_2nd)
            {
                string valueString = XmlDoc.GetPastValue("qtone/other/" + pair.Value, null, false);
                if (string.IsNullOrEmpty(valueString))
                {
                    continue;
                }

                int value;
                if (int.TryParse(valueString, out value))
                {
                    pair.Key.Value = (value >= 0) ? value - 1 : value;
                }

                XmlDoc.SetPastValue(pair.Key.SentenceType,
                    "qtone/other/" + pair.Value + "_oky2", StepTableType.OKY2, StepTableType.OKY1);
            }

            // Sentence ranges follow the same rules as the matrix ranges: one-based values,
            // skipped when missing.
            foreach (var pair in this.SentenceCollection)
            {
                string valueString = XmlDoc.GetPastValue("qtone/other/" + pair.Value, null, false);
                if (string.IsNullOrEmpty(valueString))
                {
                    continue;
                }

                int value;
                if (int.TryParse(valueString, out value))
                {
                    pair.Key.Value = (value >= 0) ? value - 1 : value;
                }

                XmlDoc.SetPastValue(pair.Key.SentenceType,
                    "qtone/other/" + pair.Value + "_oky2", StepTableType.OKY2, StepTableType.OKY1);
            }
        }

        #endregion

        /// <summary>
        /// Converts between this project's ChipSeries, Quaneno.Core.ChipSeries and the lower-case
        /// suffix text used in icbody.
        /// </summary>
        private class SeriesConvet
        {
            /// <summary>
            /// Maps this project's series onto Quaneno.Core.ChipSeries for the four NY2 series.
            /// </summary>
            private readonly Dictionary<ChipSeries, Quaneno.Core.ChipSeries> collection =
                new Dictionary<ChipSeries, Quaneno.Core.ChipSeries>
                    {
                        { ChipSeries.NY2A, Quaneno.Core.ChipSeries.NY2A },
                        { ChipSeries.NY2B, Quaneno.Core.ChipSeries.NY2B },
                        { ChipSeries.NY2C, Quaneno.Core.ChipSeries.NY2C },
                        { ChipSeries.NY2D, Quaneno.Core.ChipSeries.NY2D },
                    };

            /// <summary>
            /// The lower-case suffix text that Convet(string) compares against.
            /// </summary>
            private readonly Dictionary<ChipSeries, string> collection2 =
                new Dictionary<ChipSeries, string>
                    {
                        { ChipSeries.NY2A, "2a" },
                        { ChipSeries.NY2B, "2b" },
                        { ChipSeries.NY2C, "2c" },
                        { ChipSeries.NY2D, "2d" },
                    };

            /// <summary>
            /// Lower-cases the input first, so "2B" matches "2b". Text with no match yields the
            /// default ChipSeries value.
            /// </summary>
            internal ChipSeries Convet(string series)
            {
                return this.collection2.Where(value => value.Value == series.ToLower()).Select(value => value.Key).FirstOrDefault();
            }

            /// <summary>
            /// Reverse lookup into the first map. A core series that is not listed yields the
            /// default ChipSeries value.
            /// </summary>
            internal ChipSeries Convet(Quaneno.Core.ChipSeries series)
            {
                return this.collection.Where(value => value.Value == series).Select(value => value.Key).FirstOrDefault();
            }

            /// <summary>
            /// A series that is not in the map falls back to Quaneno.Core.ChipSeries.NY2A.
            /// </summary>
            internal Quaneno.Core.ChipSeries Convet(ChipSeries series)
            {
                if (!this.collection.ContainsKey(series))
                {
                    return Quaneno.Core.ChipSeries.NY2A;
                }
                return this.collection[series];
            }
        }
    }
}
