/*
 * Builds a project XML document from a QSpeechProject and writes it to a file or stream, and
 * separately retargets an existing project file to a new folder. Writer sets the shared
 * QSpeechProject and a fresh XmlDoc. The private builders then add InformationGroup, SettingGroup,
 * SectionGroup and PinGroup under a Project root, in that order. Derived classes supply the
 * Setting and Pin contents and may override the virtual hooks for the mute section, play speed and
 * page-2 sentences. Every option value goes through WriterElement or WriterAttribute, whose
 * list-rule check decides whether it is written at all. Export reloads a saved file into XmlDoc,
 * rewrites its ProjectDir and songFile paths and may copy the referenced files.
 */
namespace Quaneno.QSpeech.Core.Project
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;

    using Quaneno.Bin.Core.Options;
    using Quaneno.QSpeech.Core.Factory;
    using Quaneno.QSpeech.Core.Util;

    /// <summary>
    /// XmlProject writer with a certain product.
    /// </summary>
    internal abstract class AbstractXmlProjectWriter
    {
        #region Properties

        /// <summary>
        /// Gets or sets the QSpeechProject.
        /// </summary>
        protected QSpeechProject QSpeechProject { get; private set; }

        /// <summary>
        /// Gets or sets the xml document.
        /// </summary>
        protected XmlDocument XmlDoc { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// WriterSetting.
        /// </summary>
        /// <returns>
        /// The System.Xml.XmlElement.
        /// </returns>
        protected abstract XmlElement WriterSetting();

        /// <summary>
        /// WriterPin.
        /// </summary>
        /// <param name="pinType">
        /// The pinType.
        /// </param>
        /// <returns>
        /// The System.Xml.XmlElement.
        /// </returns>
        protected abstract XmlElement WriterPin(PinType pinType);

        #region Writer

        /// <summary>
        /// Writers the specified path.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <param name="qSpeechProject">
        /// The qSpeechProject.
        /// </param>
        internal void Writer(string path, QSpeechProject qSpeechProject)
        {
            // FileMode.Create creates the file or truncates an existing one, so a failed write
            // would leave a partial file behind; the catch below removes it.
            using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
            {
                try
                {
                    this.Writer(fileStream, qSpeechProject);
                }
                catch
                {
                    // The stream overload has already closed the stream before rethrowing, so the
                    // file is no longer held open when it is deleted here. The exception is not
                    // rethrown, so the caller sees a normal return with the file removed.
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
            }
        }

        /// <summary>
        /// WriterXML to stream.
        /// </summary>
        /// <param name="stream">
        /// The stream.
        /// </param>
        /// <param name="qSpeechProject">
        /// The qSpeechProject.
        /// </param>
        /// <param name="releaseStream">
        /// The releaseStream.
        /// </param>
        internal void Writer(Stream stream, QSpeechProject qSpeechProject, bool releaseStream = true)
        {
            try
            {
                // Both shared fields are set before any builder runs, because WriterSetting,
                // WriterPin and the private builders read them. A new XmlDocument per call keeps
                // nodes from an earlier write or Export out of this one.
                this.QSpeechProject = qSpeechProject;
                var fileStream = stream as FileStream;
                this.XmlDoc = new XmlDocument();
                // WriterProjectInfo appends the XML declaration itself and returns the unattached
                // root, which is appended next so the declaration comes first in the document.
                var documentElement = this.WriterProjectInfo(
                    BinFileFactory.QuanenoProductVersion.Major, 
                    BinFileFactory.QuanenoProductVersion.Minor, 
                    BinFileFactory.QuanenoProductVersion.Build, 
                    BinFileFactory.QuanenoProductVersion.Revision);
                this.XmlDoc.AppendChild(documentElement);
                // Only a FileStream has a name, so any other stream gives an empty path and
                // therefore an empty ProjectDir entry.
                documentElement.AppendChild(this.WriterInformationGroup(fileStream == null ? string.Empty : fileStream.Name));
                documentElement.AppendChild(this.WriterSettingGroup());
                documentElement.AppendChild(this.WriterSectionGroup());
                documentElement.AppendChild(this.WriterPinGroup());

                // Saving happens only after the whole tree is built, so an exception in any
                // builder means nothing is written to the stream by this call.
                this.XmlDoc.Save(stream);
            }
            catch
            {
                // When releaseStream is set the stream is closed here and again in finally, and
                // the exception is rethrown, so Writer(path) deletes the truncated file. When it
                // is false the caller keeps the stream and judges the write by its length.
                if (releaseStream)
                {
                    stream.Close();
                    stream.Dispose();
                    throw;
                }
            }
            finally
            {
                // With releaseStream false, the stream stays open for the caller on both success
                // and failure.
                if (releaseStream)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// WriterSettingGroup.
        /// </summary>
        /// <returns>
        /// The System.Xml.XmlElement.
        /// </returns>
        private XmlElement WriterSettingGroup()
        {
            // Setting is the first child. One Pin element follows for each key of the project's
            // pin collection, in that collection's enumeration order.
            var settingGroupElement = this.XmlDoc.CreateElement(@"SettingGroup");
            settingGroupElement.AppendChild(this.WriterSetting());

            foreach (var pin in this.QSpeechProject.Pins)
            {
                settingGroupElement.AppendChild(this.WriterPin(pin.Key));
            }

            return settingGroupElement;
        }

        /// <summary>
        /// WriterPinGroup.
        /// </summary>
        /// <returns>
        /// The System.Xml.XmlElement.
        /// </returns>
        private XmlElement WriterPinGroup()
        {
            var pinGroupElement = this.XmlDoc.CreateElement(@"PinGroup");
            // The POP sentence and its SentenceType are written for both pages before any
            // SentencePin, each subject to the rule check in WriterElement.
            this.WriterElement(
                pinGroupElement, @"Option", @"PopSentence", this.QSpeechProject.Sentences.POPSentence);
            this.WriterElement(
                pinGroupElement, @"Option", @"PopSentence_2nd", this.QSpeechProject.Sentences_Page2.POPSentence);
            this.WriterElement(
                pinGroupElement, 
                @"Option", 
                @"SentenceType", 
                this.QSpeechProject.Sentences.POPSentence.SentenceType);
            this.WriterElement(
                pinGroupElement, 
                @"Option", 
                @"SentenceType_2nd", 
                this.QSpeechProject.Sentences_Page2.POPSentence.SentenceType);
            // Only step table types whose page-1 table is non-null get a SentencePin, in the order
            // Enum.GetValues returns the type's values.
            foreach (StepTableType stepTableType in from StepTableType type in Enum.GetValues(typeof(StepTableType))
                                                    where this.QSpeechProject.Sentences[type] != null
                                                    select type)
            {
                pinGroupElement.AppendChild(this.WriterSentenceGroup(stepTableType, this.QSpeechProject.Sentences));
            }

            // Page-2 groups come after all page-1 groups through a virtual hook, so a derived
            // writer can change or drop them.
            this.WriterSentences_Page2(pinGroupElement);
            return pinGroupElement;
        }

        /// <summary>
        /// WriterVoiceSection.
        /// </summary>
        /// <returns>
        /// The System.Xml.XmlElement.
        /// </returns>
        private XmlElement WriterVoiceSection()
        {
            var sectionElement = this.XmlDoc.CreateElement(@"Section");
            this.WriterAttribute(sectionElement, @"name", @"Voice");

            foreach (var ny3Section in this.QSpeechProject.VoiceSection.Items)
            {
                var secElement = this.XmlDoc.CreateElement(@"Node");
                this.WriterAttribute(secElement, @"songFile", ny3Section.Path);
                // Mute is written from its raw Value without the rule check, while factor goes
                // through the generic WriterAttribute and may be left out.
                this.WriterAttribute(secElement, @"Mute".ToLower(), string.Format(@"{0}", ny3Section.Mute.Value));
                this.WriterAttribute(secElement, @"factor", ny3Section.Factor);
                // ageStamp is the sound file's last write time in ticks, read from disk at the
                // moment of writing, or 0 when the path is null or empty.
                this.WriterAttribute(
                    secElement, 
                    @"ageStamp", 
                    string.Format(
                        @"{0}", 
                        string.IsNullOrEmpty(ny3Section.Path.Value)
                            ? 0
                            : File.GetLastWriteTime(ny3Section.Path.Value).Ticks));
                // PlaySpeed is delegated to a virtual method so derived writers can change or omit
                // it.
                this.WriterVoiceSectionPlaySpeed(secElement, ny3Section);
                sectionElement.AppendChild(secElement);
            }

            return sectionElement;
        }

        /// <summary>
        /// Returns the Mute section. WriterSectionGroup leaves the section out when an override
        /// returns null.
        /// </summary>
        protected virtual XmlElement WriterMuteSection()
        {
            var sectionElement = this.XmlDoc.CreateElement(@"Section");
            this.WriterAttribute(sectionElement, @"name", @"Mute");

            foreach (var ny3Section in this.QSpeechProject.MuteSection.Items)
            {
                var secElement = this.XmlDoc.CreateElement(@"Node");
                this.WriterAttribute(secElement, @"mute", string.Format(@"{0}", ny3Section.Mute.Value));
                // Mute nodes carry only mute and playspeed and have no songFile attribute, so
                // Export's songFile query never selects them.
                this.WriterAttribute(secElement, @"PlaySpeed".ToLower(), ny3Section.PlaySpeed);
                sectionElement.AppendChild(secElement);
            }

            return sectionElement;
        }

        private XmlElement WriterProjectInfo(string major, string minor, string nyBuild, string revision)
        {
            // The declaration is added to XmlDoc here, so this must run on an empty document and
            // before the root element is appended.
            var docNode = this.XmlDoc.CreateXmlDeclaration(@"1.0", @"UTF-8", null);
            this.XmlDoc.AppendChild(docNode);

            var documentElement = this.XmlDoc.CreateElement(@"Project");
            // The format version and product name are fixed constants; the four product version
            // values are stored as the strings passed in.
            documentElement.SetAttribute(@"version", @"1.10");
            documentElement.SetAttribute(@"product", @"Q-Speech");
            documentElement.SetAttribute(@"productMajor", major);
            documentElement.SetAttribute(@"productMinor", minor);
            documentElement.SetAttribute(@"productNyBuild", nyBuild);
            documentElement.SetAttribute(@"productRevision", revision);
            return documentElement;
        }

        /// <summary>
        /// WriterInformationGroup.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <returns>
        /// The System.Xml.XmlElement.
        /// </returns>
        private XmlElement WriterInformationGroup(string path)
        {
            var informationGroup = this.XmlDoc.CreateElement(@"InformationGroup");
            this.WriterElement(informationGroup, @"Information", @"IcName", this.QSpeechProject.Chip);
            // Series is the chip's ICSeries text in upper case. Being a plain string, it uses the
            // string overload and bypasses the rule check.
            this.WriterElement(
                informationGroup, 
                @"Information", 
                @"Series", 
                string.Format(@"{0}", this.QSpeechProject.Chip.ICSeries).ToUpper());
            this.WriterElement(informationGroup, @"Information", @"Client", this.QSpeechProject.Info.Client.Value);
            this.WriterElement(informationGroup, @"Information", @"ProjectNumber", this.QSpeechProject.Info.ProjectNO);
            this.WriterElement(
                informationGroup, @"Information", @"ProjectName", this.QSpeechProject.Info.ProjectName);
            this.WriterElement(
                informationGroup, 
                @"Information", 
                @"Description", 
                this.QSpeechProject.Info.Description);

            // ProjectDir holds only the directory of the target file, or an empty string when
            // writing to a non-file stream. Export later reads and replaces this value.
            WriterElement(
                informationGroup, 
                @"Information", 
                @"ProjectDir", 
                string.IsNullOrEmpty(path) ? string.Empty : Path.GetDirectoryName(path));

            return informationGroup;
        }

        /// <summary>
        /// WriterSectionGroup.
        /// </summary>
        /// <returns>
        /// The System.Xml.XmlElement.
        /// </returns>
        private XmlElement WriterSectionGroup()
        {
            var secGroup = this.XmlDoc.CreateElement(@"SectionGroup");
            // Voice is always added first; Mute follows only when WriterMuteSection returns an
            // element.
            secGroup.AppendChild(this.WriterVoiceSection());

            var muteSection = this.WriterMuteSection();
            if (muteSection != null)
            {
                secGroup.AppendChild(muteSection);
            }

            return secGroup;
        }

        /// <summary>
        /// WriterSentenceGroup.
        /// </summary>
        /// <param name="stepTableType">
        /// The stepTableType.
        /// </param>
        /// <param name="sentences">
        /// The sentences.
        /// </param>
        /// <returns>
        /// The System.Xml.XmlElement.
        /// </returns>
        protected XmlElement WriterSentenceGroup(StepTableType stepTableType, Option_Sentence sentences)
        {
            var groupElement = this.XmlDoc.CreateElement(@"SentencePin");
            // The name is the table type's text, plus _2nd only when sentences is the very
            // Sentences_Page2 instance. The check compares references, so an equal but separate
            // object gets no suffix. For a type T on page 2, the name is T_2nd.
            this.WriterAttribute(
                groupElement, 
                @"name", 
                string.Format(
                    @"{0}{1}", 
                    stepTableType, ReferenceEquals(sentences, this.QSpeechProject.Sentences_Page2) ? "_2nd" : string.Empty));
            // The table comes from sentences[stepTableType]; both callers pass only types whose
            // table is non-null.
            groupElement.AppendChild(this.WriterSentence(sentences[stepTableType], sentences));
            return groupElement;
        }

        protected virtual void WriterVoiceSectionPlaySpeed(XmlElement secElement, NY3Section section)
        {
            this.WriterAttribute(secElement, @"PlaySpeed".ToLower(), section.PlaySpeed);
        }

        protected virtual void WriterSentences_Page2(XmlElement element)
        {
            // Same filter as page 1, applied to Sentences_Page2, so each page lists only its own
            // non-null tables.
            foreach (StepTableType stepTableType in from StepTableType type in Enum.GetValues(typeof(StepTableType))
                                                    where this.QSpeechProject.Sentences_Page2[type] != null
                                                    select type)
            {
                element.AppendChild(
                    this.WriterSentenceGroup(stepTableType, this.QSpeechProject.Sentences_Page2));
            }
        }

        /// <summary>
        /// WriterSentence.
        /// </summary>
        /// <param name="steps">
        /// The steps.
        /// </param>
        /// <param name="sentences">
        /// The sentences.
        /// </param>
        /// <returns>
        /// The System.Xml.XmlElement.
        /// </returns>
        private XmlElement WriterSentence(NY3StepTable steps, Option_Sentence sentences)
        {
            // Sentence numbers 0 to SentenceCount − 1 of this table are scanned in order, and each
            // pass collects the steps with that number. Numbers with no steps produce no element,
            // and steps numbered outside that range are not written. With SentenceCount 3 and
            // steps numbered 0, 0 and 2, the result is two Sentence elements named 0 and 2, the
            // first holding two Step children.
            var sentenceElement = this.XmlDoc.CreateElement(@"SentenceGroup");

            // Writer steps.
            for (var sentence = 0; sentence < sentences[steps.TableType].SentenceCount; sentence++)
            {
                var sentenceList = steps.Where(step => step.SentenceNO == sentence).ToList();
                // Skipping empty groups also keeps WriterStep from reading steps[0] of an empty
                // list.
                if (sentenceList.Count > 0)
                {
                    sentenceElement.AppendChild(this.WriterStep(sentenceList));
                }
            }

            return sentenceElement;
        }

        /// <summary>
        /// WriterStep.
        /// </summary>
        /// <param name="steps">
        /// The steps.
        /// </param>
        /// <returns>
        /// The System.Xml.XmlElement.
        /// </returns>
        private XmlElement WriterStep(IList<NY3Step> steps)
        {
            var sentenceEle = this.XmlDoc.CreateElement(@"Sentence");
            // The caller groups steps by SentenceNO, so the first step's number names the whole
            // group.
            this.WriterAttribute(sentenceEle, @"name", string.Format(@"{0}", steps[0].SentenceNO));
            foreach (var step in steps)
            {
                var seqEle = this.XmlDoc.CreateElement(@"Step");
                this.WriterAttribute(
                    seqEle,
                    @"sectionname",
                    step.Section.Value == null ? string.Empty : step.Section.Value.Label);

                // Each output signal becomes an attribute named by the lower-case text of its key.
                // Keys that lower-case to the same name overwrite one another, since SetAttribute
                // replaces an existing attribute.
                foreach (var key in step.OutputSignal)
                {
                    this.WriterAttribute(
                        seqEle, string.Format(@"{0}", key.Key).ToLower(), key.Value);
                }

                // Appending before the last two attributes are set makes no difference, because
                // they are set on the same element object that is already in the tree.
                sentenceEle.AppendChild(seqEle);
                this.WriterAttribute(seqEle, @"PlaySpeed".ToLower(), step.PlaySpeed);
                this.WriterAttribute(seqEle, @"invert", step.Invert);
            }

            return sentenceEle;
        }

        #region Tool

        /// <summary>
        /// Writes a rule option as a child element only when it passes the list rule. A plain
        /// RuleOption is always written. A ListRuleOption is written when its value is a key of its
        /// list, or when its rule is disabled and the list is non-empty. With keys {1, 2} and value
        /// 3, the element is written only if RuleEnable is false. Any exception is swallowed, so a
        /// failing option is left out and the rest of the write goes on.
        /// </summary>
        protected void WriterElement<T>(
            XmlElement document, string elementName, string name, RuleOption<T> option)
        {
            try
            {
                var isSave = false;
                var ruleOption = option as ListRuleOption<T>;
                if (ruleOption != null)
                {
                    if ((!option.RuleEnable && ruleOption.List.Count > 0)
                        || ruleOption.List.ContainsKey(ruleOption.Value))
                    {
                        isSave = true;
                    }
                }
                else
                {
                    isSave = true;
                }

                if (isSave)
                {
                    // The value is turned into text with Convert.ToString before it is stored.
                    this.WriterElement(document, elementName, name, Convert.ToString(option.Value));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each element carries the option name and its text as two attributes; a null parent makes
        /// the call do nothing.
        /// </summary>
        private void WriterElement(XmlNode document, string elementName, string name, string text)
        {
            if (document == null)
            {
                return;
            }

            var element = this.XmlDoc.CreateElement(elementName);
            element.SetAttribute(@"name", name);
            element.SetAttribute(@"text", text);
            document.AppendChild(element);
        }

        /// <summary>
        /// Same list rule and exception handling as the generic WriterElement, but the value is set
        /// as an attribute on the given element instead of a new child.
        /// </summary>
        private void WriterAttribute<T>(XmlElement document, string name, RuleOption<T> option)
        {
            try
            {
                var isSave = false;
                var ruleOption = option as ListRuleOption<T>;
                if (ruleOption != null)
                {
                    if ((!option.RuleEnable && ruleOption.List.Count > 0)
                        || ruleOption.List.ContainsKey(ruleOption.Value))
                    {
                        isSave = true;
                    }
                }
                else
                {
                    isSave = true;
                }

                if (isSave)
                {
                    this.WriterAttribute(document, name, Convert.ToString(option.Value));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A null element is ignored, and an existing attribute with the same name is replaced.
        /// </summary>
        protected void WriterAttribute(XmlElement document, string name, string text)
        {
            if (document != null)
            {
                document.SetAttribute(name, text);
            }
        }

        /// <summary>
        /// Loads the project at projectPath, points ProjectDir and every non-empty songFile at the
        /// output folder, optionally copies those files there, and saves the result. With copyFile
        /// true, the second argument is the output directory and the project keeps its file name.
        /// With copyFile false, it is the full output path and its directory is used. Returns false
        /// for empty arguments, a missing source, a document without a root, or any exception.
        /// Export replaces XmlDoc, so it must not run while a Writer call on the same instance is
        /// building.
        /// </summary>
        public bool Export(string projectPath, string outProjectDirectoryOrOutProjectPath, bool copyFile = true)
        {
            try
            {
                if (string.IsNullOrEmpty(projectPath) 
                    || string.IsNullOrEmpty(outProjectDirectoryOrOutProjectPath)
                    || !File.Exists(projectPath))
                {
                    return false;
                }

                var outDir = 
                    copyFile 
                    ? outProjectDirectoryOrOutProjectPath 
                    : Path.GetDirectoryName(outProjectDirectoryOrOutProjectPath);
                var outPath = copyFile
                    ?  Path.Combine(outProjectDirectoryOrOutProjectPath, Path.GetFileName(projectPath))
                    : outProjectDirectoryOrOutProjectPath;
                var projectDir = Path.GetDirectoryName(projectPath);

                this.XmlDoc = new XmlDocument();
                // With no resolver set, loading does not fetch external resources that the
                // document refers to.
                this.XmlDoc.XmlResolver = null;
                var xmlUtility = new XmlUtility(this.XmlDoc);

                this.XmlDoc.Load(projectPath);

                if (this.XmlDoc.DocumentElement == null)
                {
                    return false;
                }

                // A stored non-empty ProjectDir replaces the project file's folder as the base for
                // song paths. It is then overwritten with outDir, so the saved copy names its new
                // folder.
                var eles = this.XmlDoc.DocumentElement.SelectNodes(@"//Information[@name='ProjectDir' and @text!='']");
                if (eles != null && eles.Count > 0)
                {
                    var prjDirAttr = ((XmlElement)eles[0]).GetAttributeNode(@"text");
                    var tmpPrjDrct = prjDirAttr == null ? string.Empty : prjDirAttr.Value;
                    if (!string.IsNullOrEmpty(tmpPrjDrct))
                    {
                        projectDir = tmpPrjDrct;
                    }

                    if (prjDirAttr != null)
                    {
                        prjDirAttr.Value = outDir;
                    }
                }

                var fileLists = new List<XmlElement>();
                // In XPath, a comparison with an absent attribute is false, so only nodes whose
                // songFile exists and is non-empty are selected.
                eles = this.XmlDoc.DocumentElement.SelectNodes(@"//Node[@songFile!='']");
                if (eles != null && eles.Count > 0)
                {
                    fileLists.AddRange(eles.OfType<XmlElement>());
                }

                foreach (var element in fileLists)
                {
                    var songFileAttr = element.GetAttributeNode(@"songFile");
                    var songFilePath = songFileAttr == null ? string.Empty : songFileAttr.Value;
                    var modifySongFileStatus = false;
                    if (!string.IsNullOrEmpty(songFilePath))
                    {
                        // XmlUtility turns the stored path, projectDir and the loaded file's local
                        // path into a candidate absolute path.
                        var relativePath = xmlUtility.GetRelativePath(projectDir, songFilePath);
                        var absoluteUrl = xmlUtility.ConvertToAbsoluteURL(new Uri(this.XmlDoc.BaseURI).LocalPath, relativePath);
                        // If that candidate is missing but a file with the same name sits beside
                        // the project file, that file is used instead.
                        if (!string.IsNullOrEmpty(absoluteUrl) && !File.Exists(absoluteUrl)
                            && File.Exists(Path.Combine(Path.GetDirectoryName(projectPath), Path.GetFileName(absoluteUrl))))
                        {
                            absoluteUrl = Path.Combine(Path.GetDirectoryName(projectPath), Path.GetFileName(absoluteUrl));
                        }

                        if (File.Exists(absoluteUrl))
                        {
                            var newAbsoulteUrl = Path.Combine(outDir, Path.GetFileName(absoluteUrl));
                            // Nothing is copied when copyFile is false or when the target string
                            // equals the source; the attribute is redirected to the target either
                            // way, and an existing target is overwritten.
                            if (copyFile && absoluteUrl != newAbsoulteUrl)
                            {
                                if (!Directory.Exists(outDir))
                                {
                                    Directory.CreateDirectory(outDir);
                                }

                                File.Copy(absoluteUrl, newAbsoulteUrl, true);
                            }
                            
                            if (songFileAttr != null)
                            {
                                songFileAttr.Value = newAbsoulteUrl;
                            }

                            modifySongFileStatus = true;
                        }
                    }
                    
                    // As a second try, the stored path is used as written, but only when the
                    // resolved candidate did not exist.
                    if (!modifySongFileStatus && File.Exists(songFilePath))
                    {
                        var newAbsoulteUrl = Path.Combine(outDir, Path.GetFileName(songFilePath));
                        if (copyFile && songFilePath != newAbsoulteUrl)
                        {
                            if (!Directory.Exists(outDir))
                            {
                                Directory.CreateDirectory(outDir);
                            }

                            File.Copy(songFilePath, newAbsoulteUrl, true);
                        }

                        if (songFileAttr != null)
                        {
                            songFileAttr.Value = newAbsoulteUrl;
                        }

                        modifySongFileStatus = true;
                    }

                    // When neither path exists, the attribute still gets outDir plus the file
                    // name, although nothing was copied: a stored dir\x.wav with output folder out
                    // becomes out\x.wav.
                    if (!modifySongFileStatus && songFileAttr != null)
                    {
                        songFileAttr.Value = Path.Combine(outDir, Path.GetFileName(songFilePath));
                    }
                }

                // Every node other than ProjectDir and the songFile attributes is saved as it was
                // loaded.
                this.XmlDoc.Save(outPath);
                this.XmlDoc.Clone();

                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #endregion
        #endregion
    }
}
