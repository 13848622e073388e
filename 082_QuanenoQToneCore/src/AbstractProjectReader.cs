/*
 * Reads a Q-Tone project XML file and builds a QToneProject from it. Read is the only entry point.
 * It loads the document, checks that the required nodes exist, parses the series and version,
 * creates the project and reads the chip body, and throws the E0004 fault if any of these steps
 * fails. It then fills the project in a fixed order: info, options, envelopes, patches, pins,
 * sections and sentences. State passes between steps through the protected properties set during
 * Read, so SetInfo must run before the sections (which use BasePath), and the sections must exist
 * before sentences look them up by label.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Coro;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.Util;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Base reader that subclasses complete by supplying SetOption and SetPin; they may also
    /// override how sections and page-two sentences are read. Each Read call replaces all the state
    /// the instance holds.
    /// </summary>
    abstract class AbstractProjectReader : IProjectReader
    {
        #region Properties

        /// <summary>
        /// Wrapper over the loaded document; every Set step reads through it, so it is only usable
        /// after Read has loaded a file.
        /// </summary>
        protected XmlUtility XmlDoc { get; private set; }
        /// <summary>
        /// Parsed from the root element's version attribute by SetVersion.
        /// </summary>
        protected System.Version Version { get; private set; }
        /// <summary>
        /// Series parsed from the file, which is not always the series passed to Read; the new
        /// QToneProject is built with this one.
        /// </summary>
        protected ChipSeries Series { get; private set; }
        /// <summary>
        /// Directory recorded in the file under Information/ProjectDir and set by SetInfo; the
        /// section readers use it to rebase song file paths.
        /// </summary>
        protected string BasePath { get; private set; }
        /// <summary>
        /// Project being filled; created in Read after series and version parse, and returned at
        /// the end of Read.
        /// </summary>
        protected QToneProject QToneProject { get; private set; }
        /// <summary>
        /// Holds the directory of the file passed to Read, not the file path itself; sections fall
        /// back to it when a song file is not found.
        /// </summary>
        protected string FileFullPath { get; private set; }

        /// <summary>
        /// True only when every required node and the Project product attribute check pass; checks
        /// run in order and stop at the first failure.
        /// </summary>
        private bool VerifyProjectFile
        {
            get
            {
                if (!this.XmlDoc.VerifyNode("Project", string.Empty))
                    return false;

                if (!this.XmlDoc.VerifyAttribute("Project", "product", "Q-Tone"))
                    return false;

                if (!this.XmlDoc.VerifyNode("InformationGroup", string.Empty))
                    return false;

                if (!this.XmlDoc.VerifyNode("SettingGroup", string.Empty))
                    return false;

                if (!this.XmlDoc.VerifyNode("Information", "IcBody"))
                    return false;

                if (!this.XmlDoc.VerifyNode("Information", "Series"))
                    return false;

                return true;
            }
        }

        #endregion

        #region Func

        /// <summary>
        /// Builds the E0004 fault with the file name and the description of the series argument
        /// passed to Read, followed by a trailing space, as its message values.
        /// </summary>
        protected Exception DefaultException(String path, ChipSeries series)
        {
            return new FaultException<ErrorCode>(ErrorCode.E0004, new Exception(MessageFactory.GetMessage(ErrorCode.E0004, new object[] { Path.GetFileName(path), series.GetDescription() + " " })));
        }

        #endregion

        #region IProjectReader

        /// <summary>
        /// Fills a new project from the file at path; series only feeds the error message, while
        /// the project itself uses the series read from the file.
        /// </summary>
        public QToneProject Read(string path, ChipSeries series = ChipSeries.NY2A)
        {
            // Stores the directory only, so sections can search beside the project file for moved
            // song files.
            this.FileFullPath = Path.GetDirectoryName(path);
            this.XmlDoc = new XmlUtility(new XmlDocument());
            this.XmlDoc.Load(path);
            if (!this.VerifyProjectFile)
            {
                throw DefaultException(path, series);
            }
            else
            {
                // Short-circuit evaluation means SetVersion runs only after SetSeries succeeds,
                // and either failure rejects the file.
                if (!this.SetSeries() || !this.SetVersion())
                {
                    throw DefaultException(path, series);
                }
                else
                {
                    // The project must exist before SetChip, because SetChip writes into its Chip
                    // value.
                    this.QToneProject = new QToneProject(this.Series, false);
                    if (!this.SetChip())
                    {
                        throw DefaultException(path, series);
                    }
                    else
                    {
                        // These steps have no failure result; the section steps depend on BasePath
                        // set by SetInfo, and SetSentences depends on the sections already being
                        // loaded.
                        this.SetInfo();
                        this.SetOption();
                        this.SetEnvelope();
                        this.SetPatch();
                        this.SetPins();
                        this.SetSections();
                        this.SetSentences();

                        return this.QToneProject;
                    }
                }
            }
        }


        /// <summary>
        /// Builds the two envelope curves from Envelope elements named "0" (tone 1) and "1" (tone
        /// 2); elements with other names or without attributes add nothing. If the file has no
        /// Envelope elements, the method returns before either envelope is reset or loaded. A tone
        /// with fewer than two points is reset. For example, points (10,50) and (100,20) become
        /// (0,127), (10,50), (100,20), (255,0) once the end points are added and the list is
        /// sorted.
        /// </summary>
        private void SetEnvelope()
        {
            String nodeType;
            Int32 abscissa;
            Int32 ordinate;

            ObservableCollection<CurveNode> values_tone1 = new ObservableCollection<CurveNode>();
            ObservableCollection<CurveNode> values_tone2 = new ObservableCollection<CurveNode>();

            XmlNodeList envelopeNodeList = this.XmlDoc.GetXmlElements(this.XmlDoc.XmlDocument.DocumentElement, "Envelope", string.Empty, true);
            if (envelopeNodeList == null || envelopeNodeList.Count == 0)
                return;

            foreach (XmlElement envelopeElement in envelopeNodeList.OfType<XmlElement>())
            {
                if (!envelopeElement.HasAttributes)
                    continue;

                nodeType = this.XmlDoc.GetValue("name", envelopeElement);
                XmlNodeList pointNodeList = envelopeElement.SelectNodes("Node");
                if (pointNodeList == null || pointNodeList.Count == 0)
                    continue;

                foreach (XmlElement pointElement in pointNodeList.OfType<XmlElement>())
                {
                    // Convert.ToInt32 gives 0 for a null string and throws on text that is not a
                    // number; the value is then clamped to 0..255.
                    abscissa = Convert.ToInt32(this.XmlDoc.GetValue("abscissa", pointElement));

                    if (abscissa < 0)
                        abscissa = 0;
                    else if (abscissa > 255)
                        abscissa = 255;

                    // Ordinate is clamped to 0..127, so for example 200 becomes 127.
                    ordinate = Convert.ToInt32(this.XmlDoc.GetValue("ordinate", pointElement));

                    if (ordinate < 0)
                        ordinate = 0;
                    else if (ordinate > 127)
                        ordinate = 127;

                    switch (nodeType)
                    {
                        case "0":
                            // Keeps only the first point at a given abscissa; later duplicates are
                            // dropped.
                            if (values_tone1.All(delegate(CurveNode envelope) { return envelope.Abscissa != abscissa; }))
                                values_tone1.Add(new CurveNode(abscissa, ordinate, values_tone1));
                            break;

                        case "1":
                            if (values_tone2.All(delegate(CurveNode envelope) { return envelope.Abscissa != abscissa; }))
                                values_tone2.Add(new CurveNode(abscissa, ordinate, values_tone2));
                            break;
                    }
                }
            }

            if (values_tone1.Count < 2)
            {
                this.QToneProject.Tone1Envelope.Reset();
            }
            else
            {
                // Adds a full-level start point only when no point sits at 0, so a point read from
                // the file at 0 is kept as it is.
                if (values_tone1.All(delegate(CurveNode envelope) { return envelope.Abscissa != 0; }))
                    values_tone1.Insert(0, new CurveNode(0, 127, values_tone1));

                if (values_tone1.All(delegate(CurveNode envelope) { return envelope.Abscissa != 255; }))
                    values_tone1.Add(new CurveNode(255, 0, values_tone1));

                this.QToneProject.Tone1Envelope.Load(values_tone1);
                // Sorts after loading so that an inserted (255,0) point and points read out of
                // order end up in ascending abscissa order.
                this.QToneProject.Tone1Envelope.Sort(delegate(CurveNode x, CurveNode y) { return x.Abscissa > y.Abscissa ? 1 : x.Abscissa == y.Abscissa ? 0 : -1; });
            }

            if (values_tone2.Count < 2)
            {
                this.QToneProject.Tone2Envelope.Reset();
            }
            else
            {
                if (values_tone2.All(delegate(CurveNode envelope) { return envelope.Abscissa != 0; }))
                    values_tone2.Insert(0, new CurveNode(0, 127, values_tone2));

                if (values_tone2.All(delegate(CurveNode envelope) { return envelope.Abscissa != 255; }))
                    values_tone2.Add(new CurveNode(255, 0, values_tone2));

                this.QToneProject.Tone2Envelope.Load(values_tone2);
                this.QToneProject.Tone2Envelope.Sort(delegate(CurveNode x, CurveNode y) { return x.Abscissa > y.Abscissa ? 1 : x.Abscissa == y.Abscissa ? 0 : -1; });
            }
        }

        /// <summary>
        /// Builds the tone 1 and tone 2 patch curves from Patch elements named "0" and "1". Each
        /// element first sets that tone's PatchSetting, which fixes its point limit: 16 for Patch2,
        /// otherwise 8. A tone whose final point count does not equal that limit is reset.
        /// </summary>
        private void SetPatch()
        {
            Int32 vibratoOrdinate;
            Int32 abscissa;
            Int32 ordinate;

            ObservableCollection<CurveNode> values_tone1 = new ObservableCollection<CurveNode>();
            ObservableCollection<CurveNode> values_tone2 = new ObservableCollection<CurveNode>();

            XmlNodeList patchNodeList = this.XmlDoc.GetXmlElements(this.XmlDoc.XmlDocument.DocumentElement, "Patch", string.Empty, true);
            if (patchNodeList == null || patchNodeList.Count == 0)
                return;

            foreach (XmlElement patchElement in patchNodeList.OfType<XmlElement>())
            {
                if (!patchElement.HasAttributes)
                    continue;

                var nodeType = this.XmlDoc.GetValue("name", patchElement);
                switch (nodeType)
                {
                    case "0":
                        // Sets PatchSetting before reading this element's nodes, so the abscissa
                        // limit below uses the setting from the same element.
                        this.XmlDoc.SetValue<PatchSettingType>(this.QToneProject.Tone1Patch.PatchSetting, "Option", "PathSetting", patchElement);
                        break;

                    case "1":
                        this.XmlDoc.SetValue<PatchSettingType>(this.QToneProject.Tone2Patch.PatchSetting, "Option", "PathSetting", patchElement);
                        break;
                }

                XmlNodeList pointNodeList = patchElement.SelectNodes("Node");
                if (pointNodeList == null || pointNodeList.Count == 0)
                    continue;

                foreach (XmlElement pointElement in pointNodeList.OfType<XmlElement>())
                {
                    abscissa = Convert.ToInt32(this.XmlDoc.GetValue("abscissa", pointElement));

                    // Only negative abscissas are raised to 0 here; the upper limit depends on the
                    // tone's patch setting and is applied per tone below.
                    if (abscissa < 0)
                        abscissa = 0;

                    ordinate = Convert.ToInt32(this.XmlDoc.GetValue("ordinate", pointElement));
                    // Only 0, 25, 50 and 100 are kept; any other ordinate, such as 30, becomes
                    // 100.
                    switch (ordinate)
                    {
                        case 0:
                            break;

                        case 25:
                            break;

                        case 50:
                            break;

                        case 100:
                            break;

                        default:
                            ordinate = 100;
                            break;
                    }

                    switch (nodeType)
                    {
                        case "0":
                            // With Patch2 an abscissa of 20 is lowered to 16; with any other
                            // setting it is lowered to 8.
                            vibratoOrdinate = this.QToneProject.Tone1Patch.PatchSetting.Value == PatchSettingType.Patch2 ? 16 : 8;
                            abscissa = abscissa > vibratoOrdinate ? vibratoOrdinate : abscissa;

                            if (values_tone1.All(delegate(CurveNode envelope) { return envelope.Abscissa != abscissa; }))
                                values_tone1.Add(new CurveNode(abscissa, ordinate, values_tone1));
                            break;

                        case "1":
                            vibratoOrdinate = this.QToneProject.Tone2Patch.PatchSetting.Value == PatchSettingType.Patch2 ? 16 : 8;
                            abscissa = abscissa > vibratoOrdinate ? vibratoOrdinate : abscissa;

                            if (values_tone2.All(delegate(CurveNode envelope) { return envelope.Abscissa != abscissa; }))
                                values_tone2.Add(new CurveNode(abscissa, ordinate, values_tone2));
                            break;
                    }
                }
            }

            // A tone with no Patch nodes, or with a point count different from its limit, is reset
            // rather than loaded.
            if (values_tone1.Count != (this.QToneProject.Tone1Patch.PatchSetting.Value == PatchSettingType.Patch2 ? 16 : 8))
            {
                this.QToneProject.Tone1Patch.Reset();
            }
            else
            {
                // For each index from 0 up to the limit that has no point, adds a point at
                // ordinate 100 before the curve is loaded.
                for (int index = 0, @max = (this.QToneProject.Tone1Patch.PatchSetting.Value == PatchSettingType.Patch2 ? 16 : 8); index < @max; index++)
                {
                    if (values_tone1.All(delegate(CurveNode envelope) { return envelope.Abscissa != index; }))
                        values_tone1.Add(new CurveNode(index, 100, values_tone1));
                }

                this.QToneProject.Tone1Patch.Load(values_tone1);
                this.QToneProject.Tone1Patch.Sort(delegate(CurveNode x, CurveNode y) { return x.Abscissa > y.Abscissa ? 1 : x.Abscissa == y.Abscissa ? 0 : -1; });
            }

            if (values_tone2.Count != (this.QToneProject.Tone2Patch.PatchSetting.Value == PatchSettingType.Patch2 ? 16 : 8))
            {
                this.QToneProject.Tone2Patch.Reset();
            }
            else
            {
                for (int index = 0, @max = (this.QToneProject.Tone2Patch.PatchSetting.Value == PatchSettingType.Patch2 ? 16 : 8); index < @max; index++)
                {
                    if (values_tone2.All(delegate(CurveNode envelope) { return envelope.Abscissa != index; }))
                        values_tone2.Add(new CurveNode(index, 100, values_tone1));
                }

                this.QToneProject.Tone2Patch.Load(values_tone2);
                this.QToneProject.Tone2Patch.Sort(delegate(CurveNode x, CurveNode y) { return x.Abscissa > y.Abscissa ? 1 : x.Abscissa == y.Abscissa ? 0 : -1; });
            }
        }


        /// <summary>
        /// Parses Information/Series without regard to case; a missing or unknown value returns
        /// false, and Read then throws.
        /// </summary>
        private Boolean SetSeries()
        {
            ChipSeries series;

            bool success = System.Enum.TryParse<ChipSeries>(XmlDoc.GetValue("Information", "Series"),
                true, out series);
            if (success)
            {
                this.Series = series;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the root element's version attribute. Empty values return false, and so does any
        /// text that System.Version rejects: for example "1.2" parses, while "1" or "abc" throws
        /// and is caught.
        /// </summary>
        private Boolean SetVersion()
        {
            try
            {
                String version = this.XmlDoc.GetValue("version", this.XmlDoc.XmlDocument.DocumentElement);
                if (string.IsNullOrEmpty(version))
                    return false;

                this.Version = new System.Version(version);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the result of SetValue; false makes Read throw before any later step runs.
        /// </summary>
        private Boolean SetChip()
        {
            return this.XmlDoc.SetValue<ICBody>(this.QToneProject.Chip, "Information", "IcBody");
        }

        /// <summary>
        /// Copies the descriptive Information values into the project and records ProjectDir as
        /// BasePath for the section readers.
        /// </summary>
        private void SetInfo()
        {
            this.XmlDoc.SetValue(this.QToneProject.Info.Client, "Information", "Client");
            this.XmlDoc.SetValue(this.QToneProject.Info.ProjectNO, "Information", "ProjectNumber");
            this.XmlDoc.SetValue(this.QToneProject.Info.ProjectName, "Information", "ProjectName");
            this.XmlDoc.SetValue(this.QToneProject.Info.Description, "Information", "Description");
            this.BasePath = this.XmlDoc.GetValue("Information", "ProjectDir");
        }

        /// <summary>
        /// Calls the subclass's SetPin once for each pin key the project defines, so which pins are
        /// read depends on the project's Pins, not on the file.
        /// </summary>
        private void SetPins()
        {
            foreach (var pin in QToneProject.Pins)
            {
                SetPin(pin.Key);
            }
        }

        /// <summary>
        /// Order matters to the sentence step, which looks sections up by label in the voice, mute
        /// and midi collections after all three are filled.
        /// </summary>
        protected void SetSections()
        {
            SetMidiSection();
            SetVoiceSection();
            SetMuteSection();
        }
        
        /// <summary>
        /// Fills midi sections from the Node children of the Midi section element, where node i
        /// fills Items[i]. One section is added per node until the collection reaches Max; at that
        /// point the method stops and ignores the rest of the nodes.
        /// </summary>
        protected virtual void SetMidiSection()
        {
            var midiNode = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Section", "Midi", true);
            var nodeList = midiNode.SelectNodes("Node");
            if (nodeList == null)
                return;
            if (nodeList.Count == 0)
                return;
            for (Int32 index = 0; index < nodeList.Count; index++)
            {
                if (this.QToneProject.MidiSection.Max > this.QToneProject.MidiSection.Items.Count)
                    this.QToneProject.AddMidiSection(PlayTempo.F117);
                else
                    return;

                XmlElement node = (XmlElement)nodeList[index];
                var section = this.QToneProject.MidiSection.Items[index] as NY2MidiSection;

                NY2MidiSection midiSection = section as NY2MidiSection;
                if (midiSection == null)
                    continue;

                // ageStamp holds DateTime ticks; a missing or zero value uses the current time, so
                // "0" gives DateTime.Now.
                String timestamp = this.XmlDoc.GetValue("ageStamp", node);
                midiSection.LastWriteTime = (!string.IsNullOrEmpty(timestamp) && Convert.ToInt64(timestamp) != 0) ?
                    new DateTime(Convert.ToInt64(timestamp)) : DateTime.Now;

                String path = this.XmlDoc.GetValue("songfile", node);

                // When both are set, the song path is made relative to ProjectDir and then made
                // absolute against the loaded file's local path, so it follows the project file
                // when the file has moved.
                if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(this.BasePath))
                {
                    String basePath = this.XmlDoc.GetRelativePath(this.BasePath, path);
                    path = this.XmlDoc.ConvertToAbsoluteURL(
                       new Uri(this.XmlDoc.XmlDocument.BaseURI).LocalPath,
                       basePath);
                }

                // If the rebased path is missing, a file with the same name in the project file's
                // directory is used instead; otherwise the missing path is kept.
                if (!string.IsNullOrEmpty(path) && !File.Exists(path))
                {
                    if (File.Exists(Path.Combine(this.FileFullPath, Path.GetFileName(path))))
                    {
                        path = Path.Combine(this.FileFullPath, Path.GetFileName(path));
                    }
                }

                midiSection.Path.Value = path;
                this.XmlDoc.SetValue(midiSection.PlayTempo, "tempo", node);
            }
        }

        /// <summary>
        /// Same per-node scheme as the midi sections: each node adds one voice section until Max is
        /// reached, and node i fills Items[i]. Factor, mute, play speed, timestamp and song path
        /// are read for each section that is an NY2VoiceSection.
        /// </summary>
        protected virtual void SetVoiceSection()
        {
            XmlElement sectionGroup = this.XmlDoc.GetXmlElement(this.XmlDoc.XmlDocument.DocumentElement, "Section", "Voice", true);
            XmlNodeList sectionNodeList = sectionGroup.SelectNodes("Node");
            if (sectionNodeList == null || sectionNodeList.Count == 0)
                return;

            for (Int32 index = 0; index < sectionNodeList.Count; index++)
            {
                if (this.QToneProject.VoiceSection.Max > this.QToneProject.VoiceSection.Items.Count)
                    this.QToneProject.AddVoiceSection();
                else
                    return;

                XmlElement node = (XmlElement)sectionNodeList[index];
                
                NY2VoiceSection thisVoiceSection = this.QToneProject.VoiceSection.Items[index] as NY2VoiceSection;
                if (thisVoiceSection != null)
                {
                    this.XmlDoc.SetValue(thisVoiceSection.Factor, "factor", node);
                    String mute = this.XmlDoc.GetValue("mute", node);
                    // Mute is changed only when the attribute has text, so the section keeps its
                    // default mute value otherwise.
                    if (!string.IsNullOrEmpty(mute))
                    {
                        thisVoiceSection.Mute.Value = Convert.ToInt32(mute);
                    }

                    this.XmlDoc.SetValue(thisVoiceSection.PlaySpeed, "playspeed", node);
                    String timestamp = this.XmlDoc.GetValue("ageStamp", node);
                    thisVoiceSection.LastWriteTime = (!string.IsNullOrEmpty(timestamp) && Convert.ToInt64(timestamp) != 0) ?
                                        new DateTime(Convert.ToInt64(timestamp)) : DateTime.Now;

                    String path = this.XmlDoc.GetValue("songfile", node);

                    if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(this.BasePath))
                    {
                        String basePath = this.XmlDoc.GetRelativePath(this.BasePath, path);
                        path = this.XmlDoc.ConvertToAbsoluteURL(
                           new Uri(this.XmlDoc.XmlDocument.BaseURI).LocalPath,
                           basePath);
                    }

                    if (!string.IsNullOrEmpty(path) && !File.Exists(path))
                    {
                        // 當專案資料移置後, 如果 xml 仍指向相對位置則可能指向不正確, 由專案目錄先比對
                        if (File.Exists(Path.Combine(this.FileFullPath, Path.GetFileName(path))))
                        {
                            path = Path.Combine(this.FileFullPath, Path.GetFileName(path));
                        }
                    }

                    thisVoiceSection.Path.Value = path;
                }
            }
        }

        /// <summary>
        /// Adds one mute section per node until Max is reached. Mute and tempo are read only when
        /// the mute attribute is non-empty and the item is an NY2MuteSection; the ?. lets a file
        /// without a Mute section element simply return.
        /// </summary>
        protected virtual void SetMuteSection()
        {
            var voiceSectionNode = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Section", "Mute", true);
            var nodeList = voiceSectionNode?.SelectNodes("Node");

            if (nodeList == null || nodeList.Count == 0)
                return;

            for (Int32 index = 0; index < nodeList.Count; index++)
            {
                if (this.QToneProject.MuteSection.Max > this.QToneProject.MuteSection.Items.Count)
                    this.QToneProject.AddMuteSection();
                else
                    return;

                XmlElement node = (XmlElement)nodeList[index];

                var section = this.QToneProject.MuteSection.Items[index] as NY2MuteSection;
                String mute = this.XmlDoc.GetValue("mute", node);
                if (!string.IsNullOrEmpty(mute) && section != null)
                {
                    section.Mute.Value = Convert.ToInt32(mute);
                    this.XmlDoc.SetValue(section.PlayTempo, "tempo", node);
                }
            }
        }

        /// <summary>
        /// Reads the sentences of both pages, then each pin's range, then the POP and Jump sentence
        /// options of both pages from the PinGroup element. Ranges and options are read after the
        /// step tables are filled.
        /// </summary>
        private void SetSentences()
        {
            XmlElement pinGroup = this.XmlDoc.GetXmlElement(this.XmlDoc.XmlDocument.DocumentElement, "PinGroup", String.Empty, true);

            foreach (var stepTable in this.QToneProject.Sentences.Items.Where(sentence => sentence.Value != null))
            {
                this.SetSentence(stepTable.Key, this.QToneProject.Sentences);
            }

            this.SetSentence_Page2();

            foreach (var pin in this.QToneProject.Pins)
            {
                this.SetPinRange(pin.Key);
            }

            this.XmlDoc.SetValue(this.QToneProject.Sentences.POPSentence.SentenceType, "Option", "PopSentenceType", pinGroup);
            this.XmlDoc.SetValue(this.QToneProject.Sentences.POPSentence, "Option", "PopSentence", pinGroup);
            this.XmlDoc.SetValue(this.QToneProject.Sentences.JumpSentence.SentenceType, "Option", "JumpSentenceType", pinGroup);
            this.XmlDoc.SetValue(this.QToneProject.Sentences.JumpSentence, "Option", "JumpSentence", pinGroup);

            this.XmlDoc.SetValue(this.QToneProject.Sentences_Page2.POPSentence.SentenceType, "Option", "PopSentenceType_2nd", pinGroup);
            this.XmlDoc.SetValue(this.QToneProject.Sentences_Page2.POPSentence, "Option", "PopSentence_2nd", pinGroup);
            this.XmlDoc.SetValue(this.QToneProject.Sentences_Page2.JumpSentence.SentenceType, "Option", "JumpSentenceType_2nd", pinGroup);
            this.XmlDoc.SetValue(this.QToneProject.Sentences_Page2.JumpSentence, "Option", "JumpSentence_2nd", pinGroup);
        }

        /// <summary>
        /// Reads the sentence type and range, for both pages, from the Pin element whose identifier
        /// is the key's enum name.
        /// </summary>
        private void SetPinRange(PinType key)
        {
            var pin = this.QToneProject.Pins[key];
            var pinElement = this.XmlDoc.GetXmlElement(this.XmlDoc.XmlDocument.DocumentElement, "Pin", Convert.ToString(key), true);

            this.XmlDoc.SetValue(pin.Range.SentenceType, "Option", "SentenceType", pinElement);
            this.XmlDoc.SetValue(pin.Range_2nd.SentenceType, "Option", "SentenceType_2nd", pinElement);
            this.XmlDoc.SetValue(pin.Range, "Option", "Range", pinElement);
            this.XmlDoc.SetValue(pin.Range_2nd, "Option", "Range_2nd", pinElement);
        }

        /// <summary>
        /// Fills the step table for key from the SentencePin element named after the key, with
        /// "_2nd" appended when sentence is the page-two object (a reference comparison). Sentences
        /// are read by index, "0", "1" and so on, up to the number of child nodes of the
        /// SentenceGroup element.
        /// </summary>
        private void SetSentence(StepTableType key, Option_Sentence sentence)
        {
            var stepTable = sentence[key];
            var sentencePinElement = this.XmlDoc.GetXmlElement(this.XmlDoc.XmlDocument.DocumentElement, "SentencePin", string.Format("{0}{1}", key, ((this.QToneProject.Sentences_Page2 == sentence) ? "_2nd" : string.Empty)), true);
            var sentenceGroupElement = this.XmlDoc.GetXmlElement(sentencePinElement, "SentenceGroup", string.Empty, false);

            for (Int32 sentenceNO = 0; sentenceNO < sentenceGroupElement.ChildNodes.Count; sentenceNO++)
            {
                XmlNodeList stepNodeList = this.XmlDoc.GetXmlElement(sentenceGroupElement, "Sentence", Convert.ToString(sentenceNO), false)?.SelectNodes("Step");
                // The first sentence that is missing or has no steps ends the whole method, so the
                // sentences after it are not read.
                if (stepNodeList == null || stepNodeList.Count <= 0)
                    return;

                for (Int32 stepNO = 0; stepNO < stepNodeList.Count; stepNO++)
                {
                    XmlElement stepNode = (XmlElement)stepNodeList[stepNO];

                    // Stops all reading once the table holds MaxStepCount steps; each new step
                    // takes the SentenceNO of the current last step, or 0 when the table is empty.
                    if (sentence[key].MaxStepCount > stepTable.Count)
                        sentence.AddStep(stepTable.TableType, stepTable.Count == 0 ? 0 : stepTable[stepTable.Count - 1].SentenceNO);
                    else
                        return;

                    String sectionName = this.XmlDoc.GetValue("sectionname", stepNode);
                    if (!string.IsNullOrEmpty(sectionName))
                    {
                        // Normalises the name to its V/T letters plus a three-digit number, so
                        // "V12" becomes "V012" and "T5" becomes "T005".
                        String section_number = global::System.Text.RegularExpressions.Regex.Replace(sectionName, "[^0-9]", string.Empty);
                        String section_type = global::System.Text.RegularExpressions.Regex.Replace(sectionName, "[^VT]", string.Empty);
                        String newSectionstring = string.Format("{0}{1:000}", section_type, Convert.ToInt32(section_number));
                        // Matches are checked over voice, then mute, then midi sections, and each
                        // match overwrites the last, so a midi match wins over a mute match and a
                        // mute match wins over a voice match.
                        foreach (var section in QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>()
                                .Where(section => section.Label == newSectionstring &&
                                    (section.Path.Value != string.Empty || section.Mute.Value != 0)))
                        {
                            stepTable[stepTable.Count - 1].Section.Value = section;
                        }

                        foreach (var section in QToneProject.MuteSection.Items.OfType<NY2MuteSection>()
                            .Where(section => section.Label == newSectionstring &&
                                section.Mute.Value != 0))
                        {
                            stepTable[stepTable.Count - 1].Section.Value = section;
                        }

                        foreach (var section in QToneProject.MidiSection.Items.OfType<NY2MidiSection>()
                                .Where(section => section.Label == newSectionstring && section.Path.Value != string.Empty))
                        {
                            stepTable[stepTable.Count - 1].Section.Value = section;
                        }

                        // Each output signal is read from the step attribute named by its key in
                        // lower case; these reads and the two below happen only for steps that
                        // have a section name.
                        foreach (var outputSingal in stepTable[stepTable.Count - 1].OutputSignal)
                        {
                            this.XmlDoc.SetValue(outputSingal.Value, Convert.ToString(outputSingal.Key).ToLower(), stepNode);
                        }

                        this.XmlDoc.SetValue(stepTable[stepTable.Count - 1].PlaySpeed, "playspeed", stepNode);
                        // The attribute is read under the name "envlenght", spelled exactly as
                        // written.
                        this.XmlDoc.SetValue(stepTable[stepTable.Count - 1].EnvelopeLength, "envlenght", stepNode);
                    }
                }
            }
        }

        /// <summary>
        /// Virtual so that a subclass can change or skip how page-two sentences are read; the base
        /// version fills every step table of page two that is not null.
        /// </summary>
        protected virtual void SetSentence_Page2()
        {
            foreach (var stepTable in this.QToneProject.Sentences_Page2.Items.Where(sentence => sentence.Value != null))
            {
                this.SetSentence(stepTable.Key, this.QToneProject.Sentences_Page2);
            }
        }


        /// <summary>
        /// Subclass reads the option settings; Read calls it after SetInfo and before the
        /// envelopes.
        /// </summary>
        protected abstract void SetOption();
        /// <summary>
        /// Subclass reads one pin's settings; SetPins calls it once for each key in the project's
        /// Pins.
        /// </summary>
        protected abstract void SetPin(PinType key);

        #endregion
    }
}
