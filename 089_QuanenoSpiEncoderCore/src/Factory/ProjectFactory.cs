/*
 * Edits, exports and size-optimizes XML project files for an SPI flash encoder. Every
 * chip-specific job goes through DEFINITION_COLLECTION, keyed by the ChipSeries read from each
 * file's Information/Series node. Most quick-setting methods follow one path: detect the series,
 * load that series' reader with the file, load a second XmlDocument, append nodes that the series'
 * writer produces from a throw-away SpiEncoderProject, and save over the same file, returning
 * false on any exception. ExportProject rewrites resource paths and copies the referenced files
 * into a resources folder beside the exported project. Optimize rebuilds a project once per
 * candidate encoding factor, records each voice section's ROM size per factor, and searches for
 * the factor combination that best fills the flash. The only shared mutable state is the static
 * _progressHandler, which maps bin-generator progress into the slice belonging to the build
 * currently running.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.MIDIConverter;
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.SpiEncoder.Core.Collection;

namespace Quaneno.SpiEncoder.Core.Factory
{
    /// <summary>
    /// Many members are extension methods on ChipSeries, so callers write series.GetProjectWriter()
    /// and similar. Each such lookup falls back to a null object, null, zero or a default when the
    /// series has no definition.
    /// </summary>
    public static class ProjectFactory
    {
        /// <summary>
        /// Per-series definitions: each entry supplies the project reader, writer, helper, bin
        /// generator, option factory, rules table, demo writer and size calculators used below.
        /// Every accessor checks ContainsKey first, because a file whose Series text fails to parse
        /// yields a value with no entry.
        /// </summary>
        internal static readonly DefinitionCollection DEFINITION_COLLECTION = new DefinitionCollection();

        /// <summary>
        /// Progress sink for the build in progress. Optimize replaces it with a new
        /// RangeProgressHandler before each build, so BinGeneraterOnProgressChanged maps the
        /// generator's percentage into that build's slice of the whole run.
        /// </summary>
        private static IProgressHandler _progressHandler;

        /// <summary>
        /// Returns a path in the system temp folder with a random name and a .tmp extension,
        /// drawing again while the name already exists. The file is not created here, so the name
        /// is only known to be unused at the moment of the check.
        /// </summary>
        internal static string GetTempFilePath
        {
            get
            {
                var filePath = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), "tmp");
                while (File.Exists(filePath))
                    filePath = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), "tmp");
                return filePath;
            }
        }

        /// <summary>
        /// Reads the text of the first Information node named Series and parses it,
        /// case-sensitively, as a ChipSeries name. An unknown name yields the enum value cast from
        /// -1. A file that cannot be loaded or parsed as XML yields ChipSeries.Unknow. Callers
        /// detect unsupported results through DEFINITION_COLLECTION.ContainsKey.
        /// </summary>
        public static ChipSeries GetChipSeries(string filePath)
        {
            try
            {
                var xmldoc = new XmlDocument();
                xmldoc.Load(filePath);
                ChipSeries chipSeries;
                return (ChipSeries)(Enum.TryParse(GetValue(xmldoc, "Information", "Series"), false, out chipSeries) ? (int)chipSeries : -1);
            }
            catch
            {
                return ChipSeries.Unknow;
            }
        }

        /// <summary>
        /// Loads the file through the reader for its own series. GetProjectReader throws E0001 when
        /// the series has no definition, and that exception is not caught here.
        /// </summary>
        public static XmlDocument ReaderXml(string filePath)
        {
            return GetProjectReader(filePath).ReaderXml(filePath);
        }

        /// <summary>
        /// Loads xmlDocument into destProject through the helper for chipSeries, then checks that
        /// no resource reference was lost. It counts resource elements (song-file nodes plus a
        /// non-empty ToneFile) before loading, serializes the project to memory, reloads it and
        /// counts again; different counts throw E0065. When chipSeries has no helper the load is
        /// skipped, but the round trip and comparison still run.
        /// </summary>
        public static void XmlDocumentToProject(this SpiEncoderProject destProject, XmlDocument xmlDocument, ChipSeries chipSeries, bool showMessage)
        {
            var resourcesElements = GetResourcesElement(xmlDocument, true);
            GetProjectHelper(chipSeries, destProject)?.XmlDocumentToProject(xmlDocument, showMessage, false);
            using (var temp = new MemoryStream())
            {
                // The four fixed strings go to the writer unchanged; the serialized bytes serve
                // only the count comparison below.
                destProject.WriterXmlDocument(temp, Convert.ToString("2"), Convert.ToString("14"), Convert.ToString("00"), Convert.ToString("2013"));
                var xmldoc = new XmlDocument();
                // Reloads from a fresh stream over a copy of the buffer, because temp's position
                // sits at its end after writing.
                xmldoc.Load(new MemoryStream(temp.ToArray()));
                var resourcesElements2 = GetResourcesElement(xmldoc, true);
                if (resourcesElements.Count != resourcesElements2.Count)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0065));
            }
        }

        /// <summary>
        /// Copies a project into outProjectDirectory. It returns false for empty arguments, a
        /// missing project file or any exception. Resource paths in the XML are rewritten to point
        /// into an SPI_Encoder_Resources folder under the output directory, the referenced files
        /// are copied there, and the edited XML is saved under the project's original file name.
        /// </summary>
        public static bool ExportProject(string projectPath, string outProjectDirectory)
        {
            if (string.IsNullOrEmpty(projectPath) || string.IsNullOrEmpty(outProjectDirectory) || !File.Exists(projectPath))
                return false;
            try
            {
                var resourcesDirectory = Path.Combine(outProjectDirectory, "SPI_Encoder_Resources");
                var outFileList = new List<Tuple<string, string>>();
                var tempFileList = new List<string>();
                // The base directory for resolving stored paths defaults to the project file's
                // folder and is replaced below by a recorded ProjectDir.
                var projectDir = Path.GetDirectoryName(projectPath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectPath);
                GetResourcesElement(xmlDoc, true);
                // A non-empty ProjectDir records where the project was authored. Its old value
                // becomes the base for the relative-path step in ChangeFilePath, and the attribute
                // itself is repointed at the output directory.
                var nodeList = xmlDoc.SelectNodes("//Information[@name='ProjectDir' and @text!='']");
                if (nodeList != null && nodeList.Count > 0)
                {
                    var xmlAttribute = ((XmlElement)nodeList[0]).GetAttributeNode("text");
                    var attributeValue = xmlAttribute == null ? string.Empty : xmlAttribute.Value;
                    if (!string.IsNullOrEmpty(attributeValue))
                        projectDir = attributeValue;
                    if (xmlAttribute != null)
                        xmlAttribute.Value = outProjectDirectory;
                }
                // The tone file is handled on its own because GetResourcesElement(..., false)
                // below leaves it out, and its path lives in the text attribute rather than
                // songFile.
                nodeList = xmlDoc.SelectNodes("//Information[@name='ToneFile' and @text!='']");
                if (nodeList != null && nodeList.Count > 0)
                {
                    var xmlAttribute = ((XmlElement)nodeList[0]).GetAttributeNode("text");
                    ChangeFilePath(xmlDoc, xmlAttribute, projectPath, projectDir, resourcesDirectory, outFileList, tempFileList);
                }
                // Every song-file element gets the same rewrite. ChangeFilePath appends to
                // outFileList and tempFileList, and VerifyFilePath consults both lists, so two
                // resources with the same file name get distinct targets.
                foreach (var xmlElement in GetResourcesElement(xmlDoc, false))
                {
                    var xmlAttribute = xmlElement.GetAttributeNode("songFile");
                    ChangeFilePath(xmlDoc, xmlAttribute, projectPath, projectDir, resourcesDirectory, outFileList, tempFileList);
                }
                var tempDirectory = string.Empty;
                // tempFileList holds sources that already sit at their target path inside the
                // resources folder. They are first copied to a temporary directory because that
                // folder is deleted just below and would take them with it.
                if (tempFileList.Count != 0)
                {
                    tempDirectory = TempFileManager.CreateTempDirectory();
                    foreach (var filePath in tempFileList)
                    {
                        File.Copy(filePath, Path.Combine(tempDirectory, Path.GetFileName(filePath)), true);
                    }
                }
                // Deleting the resources folder removes files left from an earlier export, so
                // afterwards it holds only what this project references.
                if (Directory.Exists(resourcesDirectory))
                    IOUtils.SafeDeleteDirectory(resourcesDirectory);
                // Each pair is (source, destination). Destinations were made unique by
                // VerifyFilePath, and existing files are overwritten.
                if (outFileList.Count != 0)
                {
                    if (!Directory.Exists(resourcesDirectory))
                        Directory.CreateDirectory(resourcesDirectory);
                    foreach (var file in outFileList)
                    {
                        File.Copy(file.Item1, file.Item2, true);
                    }
                }
                // Copies the files rescued into the temporary directory back into the recreated
                // resources folder under their own names, then removes the temporary directory.
                if (!string.IsNullOrEmpty(tempDirectory))
                {
                    if (!Directory.Exists(resourcesDirectory))
                        Directory.CreateDirectory(resourcesDirectory);
                    foreach (var file in Directory.EnumerateFiles(tempDirectory))
                    {
                        File.Copy(file, Path.Combine(resourcesDirectory, Path.GetFileName(file)), true);
                    }
                    if (Directory.Exists(tempDirectory))
                        IOUtils.SafeDeleteDirectory(tempDirectory);
                }
                // The output keeps the input's file name and carries the rewritten ProjectDir,
                // ToneFile and songFile attributes.
                xmlDoc.Save(Path.Combine(outProjectDirectory, Path.GetFileName(projectPath)));
                var tmp = xmlDoc.Clone();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Collects elements that reference a resource file: Node, ResourceSource and the
        /// voice-recognition elements with a non-empty songFile, grouped by kind in document order.
        /// When allResources is true it also adds Information nodes named ToneFile with non-empty
        /// text. A document with none of these yields an empty list.
        /// </summary>
        private static List<XmlElement> GetResourcesElement(XmlDocument xmlDocument, bool allResources)
        {
            var elements = new List<XmlElement>();
            var nodeList = xmlDocument.SelectNodes("//Node[@songFile!='']");
            if (nodeList != null && nodeList.Count > 0)
                elements.AddRange(nodeList.OfType<XmlElement>());
            nodeList = xmlDocument.SelectNodes("//ResourceSource[@songFile!='']");
            if (nodeList != null && nodeList.Count > 0)
                elements.AddRange(nodeList.OfType<XmlElement>());
            nodeList = xmlDocument.SelectNodes("//CyberonVoiceRecognition[@songFile!='']");
            if (nodeList != null && nodeList.Count > 0)
                elements.AddRange(nodeList.OfType<XmlElement>());
            if (allResources)
            {
                nodeList = xmlDocument.SelectNodes("//Information[@name='ToneFile' and @text!='']");
                if (nodeList != null && nodeList.Count > 0)
                    elements.AddRange(nodeList.OfType<XmlElement>());
            }
            return elements;
        }

        /// <summary>
        /// Rewrites one path attribute to a target in outResourcesDirectory and records how the
        /// file must be copied. It tries sources in this order: the stored path made relative to
        /// projectDirectory and resolved against the loaded document's folder, or failing that a
        /// file of the same name beside projectPath; then the stored value itself as an existing
        /// path. If neither exists, it only rewrites the attribute into the resources folder and
        /// queues no copy.
        /// </summary>
        private static void ChangeFilePath(XmlDocument xmlDocument, XmlAttribute xmlAttribute, string projectPath, string projectDirectory, string outResourcesDirectory, List<Tuple<string, string>> outFileList, List<string> tempFileList)
        {
            var attributeValue = xmlAttribute == null ? string.Empty : xmlAttribute.Value;
            var changed = false;
            if (!string.IsNullOrEmpty(attributeValue))
            {
                // The relative form lets a project moved together with its resources find them
                // again: the relative part is reapplied under the document's current location,
                // taken from its BaseURI.
                var relativePath = GetRelativePath(projectDirectory, attributeValue);
                var sourcePath = ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, relativePath);
                // Fallback for resources kept flat beside the project file; only the file name of
                // the resolved path is reused.
                if (!string.IsNullOrEmpty(sourcePath) && !File.Exists(sourcePath) && File.Exists(Path.Combine(Path.GetDirectoryName(projectPath), Path.GetFileName(sourcePath))))
                    sourcePath = Path.Combine(Path.GetDirectoryName(projectPath), Path.GetFileName(sourcePath));
                if (File.Exists(sourcePath))
                {
                    // VerifyFilePath adds a _0, _1 ... suffix when another resource already
                    // claimed the target. If the source already is that target because it lives in
                    // the resources folder, it goes to tempFileList instead of being copied onto
                    // itself.
                    var outPath = VerifyFilePath(Path.Combine(outResourcesDirectory, Path.GetFileName(sourcePath)), outFileList, tempFileList);
                    if (sourcePath != outPath)
                        outFileList.Add(Tuple.Create(sourcePath, outPath));
                    else
                        tempFileList.Add(sourcePath);
                    if (xmlAttribute != null)
                        xmlAttribute.Value = outPath;
                    changed = true;
                }
            }
            // Second attempt uses the stored value directly. File.Exists returns false for an
            // empty value, so an empty attribute falls through to the last step.
            if (!changed && File.Exists(attributeValue))
            {
                var outPath = VerifyFilePath(Path.Combine(outResourcesDirectory, Path.GetFileName(attributeValue)), outFileList, tempFileList);
                if (attributeValue != outPath)
                    outFileList.Add(Tuple.Create(attributeValue, outPath));
                else
                    tempFileList.Add(attributeValue);
                if (xmlAttribute != null)
                    xmlAttribute.Value = outPath;
                changed = true;
            }
            // Nothing was found on disk: the attribute still points into the resources folder so
            // all paths in the exported XML share one layout, but no file is queued for copying.
            if (!changed && xmlAttribute != null)
                xmlAttribute.Value = Path.Combine(outResourcesDirectory, Path.GetFileName(attributeValue));
        }

        #region 快速設定 - 清除指定區段
        /// <summary>
        /// Tone File
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public static bool ClearVoiceSection(string projectFilePath)
        {
            // Each Clear wrapper delegates to the reader for the file's series. An unsupported
            // series makes GetProjectReader throw, and these wrappers let that exception
            // propagate, unlike the Add methods, which return false.
            return GetProjectReader(projectFilePath).ClearVoiceSection(projectFilePath);
        }

        /// <summary>
        /// Cyberon Voice Recognition
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public static bool ClearCyberonVoiceRecognitionSection(string projectFilePath)
        {
            return GetProjectReader(projectFilePath).ClearCyberonVoiceRecognitionSection(projectFilePath);
        }

        /// <summary>
        /// Step
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public static bool ClearStep(string projectFilePath)
        {
            return GetProjectReader(projectFilePath).ClearStep(projectFilePath);
        }

        /// <summary>
        /// Record
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public static bool ClearRecordSection(string projectFilePath)
        {
            return GetProjectReader(projectFilePath).ClearRecordSection(projectFilePath);
        }

        /// <summary>
        /// LED String
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public static bool ClearLEDStringSection(string projectFilePath)
        {
            return GetProjectReader(projectFilePath).ClearLEDStringSection(projectFilePath);
        }

        /// <summary>
        /// LED Strip
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public static bool ClearLEDStripSection(string projectFilePath)
        {
            return GetProjectReader(projectFilePath).ClearLEDStripSection(projectFilePath);
        }

        /// <summary>
        /// Reserved
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public static bool ClearReservedSection(string projectFilePath, byte dataType)
        {
            // dataType is passed through unchanged to choose which reserved section kind the
            // reader clears.
            return GetProjectReader(projectFilePath).ClearReservedSection(projectFilePath, dataType);
        }

        /// <summary>
        /// VoiceTag
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public static bool ClearVoiceTagSection(string projectFilePath)
        {
            return GetProjectReader(projectFilePath).ClearVoiceTagSection(projectFilePath);
        }

        /// <summary>
        /// UserDefined
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public static bool ClearUserDefinedSection(string projectFilePath)
        {
            return GetProjectReader(projectFilePath).ClearUserDefinedSection(projectFilePath);
        }

        /// <summary>
        /// Pairing Code
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        internal static bool ClearPairingCode(string projectFilePath)
        {
            // These three Information group entries share one reader routine and differ only in
            // the node name passed.
            return GetProjectReader(projectFilePath).ClearInformationGroupNode(projectFilePath, "PairingCode");
        }

        /// <summary>
        /// N25Q Series Only
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        internal static bool ClearN25QSeriesOnly(string projectFilePath)
        {
            return GetProjectReader(projectFilePath).ClearInformationGroupNode(projectFilePath, "N25QSeriesOnly");
        }

        /// <summary>
        /// Anti-Copy
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        internal static bool ClearAntiCopy(string projectFilePath)
        {
            return GetProjectReader(projectFilePath).ClearInformationGroupNode(projectFilePath, "AntiCopy");
        }
        #endregion

        #region 快速設定 - 加入指定區段
        /// <summary>
        /// Cyberon Voice Recognition
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="cyberonVoiceRecognitionFilePaths"></param>
        /// <param name="cyberonVoiceRecognitionAdapt"></param>
        /// <returns></returns>
        public static bool AddCyberonVoiceRecognitionSection(string projectFilePath, List<string> cyberonVoiceRecognitionFilePaths, bool cyberonVoiceRecognitionAdapt)
        {
            // Appends one voice-recognition entry per given path to an existing section of that
            // kind. It never creates the section, so a project without it is saved unchanged and
            // true is still returned. An unsupported series or any exception returns false.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                var project = new SpiEncoderProject(chipSeries, false);
                // Loads the series reader with this file first, because the reader's GetValue call
                // below takes no document argument.
                projectReader.ReaderXml(projectFilePath);
                // A second, independent XmlDocument is the one edited and saved back to
                // projectFilePath.
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var cyberonVoiceRecognitionElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "Section", "CyberonVoiceRecognition", true);
                if (cyberonVoiceRecognitionElement != null)
                {
                    var projectDir = projectReader.GetValue("Information", "ProjectDir");
                    foreach (var item in cyberonVoiceRecognitionFilePaths)
                    {
                        var filePath = item;
                        // When the project records a ProjectDir, the given path is made relative
                        // to the project file's folder and resolved again under ProjectDir.
                        // Appending a file name to ProjectDir makes URI resolution use ProjectDir
                        // itself as the base, since resolution replaces the last segment.
                        if (!string.IsNullOrEmpty(projectDir))
                        {
                            var relativePath = GetRelativePath(Path.GetDirectoryName(projectFilePath), item);
                            filePath = ConvertToAbsoluteURL(new Uri(Path.Combine(projectDir, "test.spiprj"), UriKind.Absolute).ToString(), relativePath);
                        }
                        // The temporary project creates a fully defaulted item, and the last item
                        // in its list is the one just added.
                        project.AddCyberonVoiceRecognitionSection(filePath);
                        if(project.CyberonVoiceRecognitionSection.Items.Count>0)
                        {
                            // The adapt flag maps true to SwitchType.On and false to Off before
                            // the item is serialized.
                            project.CyberonVoiceRecognitionSection.Items[project.CyberonVoiceRecognitionSection.Items.Count - 1].VRAdapt.Value = cyberonVoiceRecognitionAdapt ? Bin.Core.Options.SwitchType.On : Bin.Core.Options.SwitchType.Off;
                            cyberonVoiceRecognitionElement.AppendChild(projectWriter.WriterCyberonVoiceRecognitionSection(project.CyberonVoiceRecognitionSection.Items[project.CyberonVoiceRecognitionSection.Items.Count - 1], xmlDoc));
                            // Removing the item after writing keeps the temporary project empty,
                            // so each iteration serializes only its own entry.
                            project.RemoveCyberonVoiceRecognitionSection(project.CyberonVoiceRecognitionSection.Items.Count - 1);
                        }
                    }
                }
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tone File
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="filePath"></param>
        /// <param name="algorithm"></param>
        /// <param name="bandwidth"></param>
        /// <param name="factor"></param>
        /// <param name="options"> 可以額外自訂寫入的編碼設定 </param>
        /// <returns></returns>
        public static bool AddVoiceSection(string projectFilePath, string filePath, VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandwidth, VoiceEncodingFactor factor, Dictionary<string, Object> options = null)
        {
            // Appends one voice entry, built from the given path and encoding choices, to an
            // existing Voice section. Settings can be overridden by property name through options.
            // The section must already exist; otherwise the file is saved untouched and true is
            // returned.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                var project = new SpiEncoderProject(chipSeries, false);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var voiceElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "Section", "Voice", true);
                if (voiceElement != null)
                {
                    var projectDir = projectReader.GetValue("Information", "ProjectDir");
                    var originalFilePath = filePath;
                    if (!string.IsNullOrEmpty(projectDir))
                    {
                        var relativePath = GetRelativePath(Path.GetDirectoryName(projectFilePath), originalFilePath);
                        filePath = ConvertToAbsoluteURL(new Uri(Path.Combine(projectDir, "test.spiprj"), UriKind.Absolute).ToString(), relativePath);
                    }
                    // The temporary project starts with no voice items, so the new one is at index
                    // 0.
                    project.AddVoiceSection(filePath, algorithm, bandwidth, factor);
                    if (project.VoiceSection.Items.Count > 0)
                    {
                        var voiceSection = project.VoiceSection.Items[0];
                        if (options != null)
                        {
                            // Each option key names a property, looked up first on the voice
                            // section itself and then on its chip-specific option object. That
                            // property's object must expose a Value whose type equals the option
                            // value's runtime type exactly; a boxed int, for example, is not
                            // applied to a long Value. Null values and unknown keys are skipped
                            // silently.
                            foreach (var option in options)
                            {
                                // find option 
                                var ruleOption = voiceSection.GetType().GetProperty(option.Key);
                                if (ruleOption != null)
                                {
                                    var rule = ruleOption.GetValue(voiceSection, null);
                                    var ruleValue = rule?.GetType().GetProperty("Value");
                                    // check property type
                                    if (ruleValue != null && option.Value != null && ruleValue.PropertyType == option.Value.GetType())
                                        ruleValue.SetValue(rule, option.Value, null);
                                }
                                else if (voiceSection.Options.ContainsKey(project.Info.Chip.Value))
                                {
                                    var optionSection = voiceSection.Options[project.Info.Chip.Value];
                                    if (optionSection != null)
                                    {
                                        ruleOption = optionSection.GetType().GetProperty(option.Key);
                                        var rule = ruleOption?.GetValue(optionSection, null);
                                        var ruleValue = rule?.GetType().GetProperty("Value");
                                        // check property type
                                        if (ruleValue != null && option.Value != null && ruleValue.PropertyType == option.Value.GetType())
                                            ruleValue.SetValue(rule, option.Value, null);
                                    }
                                }
                            }
                        }

                        // WriterVoiceSection serializes the configured item into a node owned by
                        // xmlDoc, which is then appended.
                        voiceElement.AppendChild(projectWriter.WriterVoiceSection(voiceSection, xmlDoc));
                    }
                }
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Step
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="sentenceKey"></param>
        /// <param name="sectionType"></param>
        /// <param name="sectionIndex"></param>
        /// <returns></returns>
        public static bool AddStep(string projectFilePath, int sentenceKey, int sectionType, int sectionIndex)
        {
            // Adds one step reference to the sentence with key sentenceKey under SentenceGroup,
            // creating that sentence when missing. It returns false when the project has no
            // SentenceGroup, the series is unsupported or anything throws.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var sentenceGroupElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "SentenceGroup", string.Empty, false);
                if (sentenceGroupElement == null)
                    return false;
                var sentenceElement = projectReader.GetXmlElement(sentenceGroupElement, "Sentence", Convert.ToString(sentenceKey), false);
                var prefix = "V";
                // sectionType 0 to 3 selects V, M, A or Mute; any other value keeps the default V.
                switch (sectionType)
                {
                    case 0:
                        prefix = "V";
                        break;
                    case 1:
                        prefix = "M";
                        break;
                    case 2:
                        prefix = "A";
                        break;
                    case 3:
                        prefix = "Mute";
                        break;
                }
                if (sentenceElement == null)
                {
                    sentenceElement = projectWriter.WriterSteps(sentenceKey, xmlDoc);
                    sentenceGroupElement.AppendChild(sentenceElement);
                }
                // The step name is the prefix plus sectionIndex padded to at least three digits.
                // Type 1 with index 7 gives M007, type 3 with index 12 gives Mute012, and index
                // 1234 stays V1234.
                sentenceElement.AppendChild(projectWriter.WriterStep(prefix + sectionIndex.ToString("D3"), xmlDoc));
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Record
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="romSize"></param>
        /// <param name="alignment"></param>
        /// <returns></returns>
        public static bool AddRecordSection(string projectFilePath, int romSize, int alignment)
        {
            // Adds a Record entry whose content is romSize bytes of 0xFF, creating a Section named
            // Record under SectionGroup when missing. If SectionGroup is missing too, nothing is
            // added, but the file is still saved and true is returned.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                var project = new SpiEncoderProject(chipSeries, false);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var recordElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "Section", "Record", true);
                if (recordElement == null)
                {
                    var rootElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "SectionGroup", "", true);
                    if (rootElement != null)
                    {
                        recordElement = xmlDoc.CreateElement("Section");
                        recordElement.SetAttribute("name", "Record");
                        rootElement.AppendChild(recordElement);
                    }
                }
                if (recordElement != null)
                {
                    project.AddRecordSection();
                    if (project.RecordSection.Items.Count > 0)
                    {
                        var recordSection = project.RecordSection.Items[0];
                        // Enumerable.Repeat throws for a negative romSize, and the catch turns
                        // that into false; zero gives an empty data block.
                        recordSection.ResourceData = Enumerable.Repeat((byte)0xFF, romSize).ToArray();
                        recordSection.Alignment.Value = alignment;
                        recordElement.AppendChild(projectWriter.WriterRecordSection(recordSection, xmlDoc));
                    }
                }
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// LED String
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="filePath"></param>
        /// <param name="alignment"></param>
        /// <returns></returns>
        public static bool AddLEDStringSection(string projectFilePath, string filePath, int alignment)
        {
            // Follows the same create-if-missing pattern as the Record method for a section named
            // LEDString. It adds a single entry that points at filePath, rebased under ProjectDir
            // when one is recorded, with the given alignment.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                var project = new SpiEncoderProject(chipSeries, false);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var ledStringElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "Section", "LEDString", true);
                if(ledStringElement == null)
                {
                    var rootElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "SectionGroup", "", true);
                    if (rootElement != null)
                    {
                        ledStringElement = xmlDoc.CreateElement("Section");
                        ledStringElement.SetAttribute("name", "LEDString");
                        rootElement.AppendChild(ledStringElement);
                    }
                }
                if (ledStringElement != null)
                {
                    var projectDir = projectReader.GetValue("Information", "ProjectDir");
                    var originalFilePath = filePath;
                    if (!string.IsNullOrEmpty(projectDir))
                    {
                        var relativePath = GetRelativePath(Path.GetDirectoryName(projectFilePath), originalFilePath);
                        filePath = ConvertToAbsoluteURL(new Uri(Path.Combine(projectDir, "test.spiprj"), UriKind.Absolute).ToString(), relativePath);
                    }
                    project.AddLEDStringSection();
                    if (project.LEDStringSection.Items.Count > 0)
                    {
                        var ledStringSection = project.LEDStringSection.Items[0];
                        ledStringSection.Path.Value = filePath;
                        ledStringSection.Alignment.Value = alignment;
                        ledStringElement.AppendChild(projectWriter.WriterLEDStringSection(ledStringSection, xmlDoc));
                    }
                }
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// LED Strip
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="lEDStripFilePaths"></param>
        /// <param name="alignment"></param>
        /// <returns></returns>
        public static bool AddLEDStripSection(string projectFilePath, List<string> lEDStripFilePaths, int alignment)
        {
            // Adds one LEDStrip entry per path with a shared alignment, creating the section under
            // SectionGroup when needed. Each entry is written and then removed from the temporary
            // project, so the last item is always the new one.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                var project = new SpiEncoderProject(chipSeries, false);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var ledStripElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "Section", "LEDStrip", true);
                if (ledStripElement == null)
                {
                    var rootElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "SectionGroup", "", true);
                    if (rootElement != null)
                    {
                        ledStripElement = xmlDoc.CreateElement("Section");
                        ledStripElement.SetAttribute("name", "LEDStrip");
                        rootElement.AppendChild(ledStripElement);
                    }
                }
                if (ledStripElement != null)
                {
                    var projectDir = projectReader.GetValue("Information", "ProjectDir");
                    foreach (var item in lEDStripFilePaths)
                    {
                        var filePath = item;
                        if (!string.IsNullOrEmpty(projectDir))
                        {
                            var relativePath = GetRelativePath(Path.GetDirectoryName(projectFilePath), item);
                            filePath = ConvertToAbsoluteURL(new Uri(Path.Combine(projectDir, "test.spiprj"), UriKind.Absolute).ToString(), relativePath);
                        }
                        project.AddLEDStripSection();
                        if (project.LEDStripSection.Items.Count > 0)
                        {
                            var ledStringSection = project.LEDStripSection.Items[project.LEDStripSection.Items.Count - 1];
                            ledStringSection.Path.Value = filePath;
                            ledStringSection.Alignment.Value = alignment;
                            ledStripElement.AppendChild(projectWriter.WriterLEDStripSection(ledStringSection, xmlDoc));
                            project.RemoveLEDStripSection(project.LEDStripSection.Items.Count - 1);
                        }
                    }
                }
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reserved
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="sectionName"></param>
        /// <param name="dataType"></param>
        /// <param name="reservedFilePaths"></param>
        /// <param name="alignment"></param>
        /// <returns></returns>
        public static bool AddReservedSection(string projectFilePath, string sectionName, byte dataType, List<string> reservedFilePaths, int alignment)
        {
            // Selects the reserved section kinds whose third tuple element equals dataType; Item1
            // is the XML section name and Item2 the key into project.ReservedSections. The loop
            // body saves and returns true on its first pass, so only the first matching kind is
            // handled. false comes back when no kind matches.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                var project = new SpiEncoderProject(chipSeries, false);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
               foreach(var userDefinedSectionTypes in OptionFactory.USER_DEFINED_SECTION_TYPES_COLLECTION.Where(item => item.Item3 == dataType))
                {
                    var reservedSection = projectReader.GetXmlElement(xmlDoc.DocumentElement, "Section", userDefinedSectionTypes.Item1, true);
                    if (reservedSection == null)
                    {
                        var rootElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "SectionGroup", "", true);
                        if (rootElement != null)
                        {
                            reservedSection = xmlDoc.CreateElement("Section");
                            reservedSection.SetAttribute("name", userDefinedSectionTypes.Item1);
                            rootElement.AppendChild(reservedSection);
                        }
                    }
                    if(reservedSection!=null)
                    {
                        // Display name precedence: a non-empty sectionName argument, then the
                        // display attribute already in the file, then the default SectionName of
                        // the temporary project's reserved section.
                        var displayName = reservedSection.GetAttribute("display");
                        if (!string.IsNullOrEmpty(sectionName))
                            displayName = sectionName;
                        if (string.IsNullOrEmpty(displayName))
                            displayName = project.ReservedSections[userDefinedSectionTypes.Item2].SectionName;
                        reservedSection.SetAttribute("display", displayName);

                        var projectDir = projectReader.GetValue("Information", "ProjectDir");
                        foreach (var item in reservedFilePaths)
                        {
                            var filePath = item;
                            if (!string.IsNullOrEmpty(projectDir))
                            {
                                var relativePath = GetRelativePath(Path.GetDirectoryName(projectFilePath), item);
                                filePath = ConvertToAbsoluteURL(new Uri(Path.Combine(projectDir, "test.spiprj"), UriKind.Absolute).ToString(), relativePath);
                            }
                            project.AddReservedSection(userDefinedSectionTypes.Item2);
                            if (project.ReservedSections[userDefinedSectionTypes.Item2].Items.Count > 0)
                            {
                                var reservedFileSection = project.ReservedSections[userDefinedSectionTypes.Item2].Items[project.ReservedSections[userDefinedSectionTypes.Item2].Items.Count - 1];
                                reservedFileSection.Path.Value = filePath;
                                reservedFileSection.Alignment.Value = alignment;
                                reservedSection.AppendChild(projectWriter.WriterReservedSection(reservedFileSection, xmlDoc));
                                // Dropping the entry just written makes the next path's entry the
                                // last item again.
                                project.RemovReservedSection(userDefinedSectionTypes.Item2, project.ReservedSections[userDefinedSectionTypes.Item2].Items.Count - 1);
                            }
                        }
                    }
                    xmlDoc.Save(projectFilePath);   
                    return true;
                }
                
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// VoiceTag
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="romSize"></param>
        /// <param name="alignment"></param>
        /// <returns></returns>
        public static bool AddVoiceTagSection(string projectFilePath, int romSize, int alignment)
        {
            // Mirrors the Record method for a VoiceTag section: romSize bytes of 0xFF and the
            // given alignment, with the section created under SectionGroup when missing.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                var project = new SpiEncoderProject(chipSeries, false);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var voiceTagElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "Section", "VoiceTag", true);
                if (voiceTagElement == null)
                {
                    var rootElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "SectionGroup", "", true);
                    if (rootElement != null)
                    {
                        voiceTagElement = xmlDoc.CreateElement("Section");
                        voiceTagElement.SetAttribute("name", "VoiceTag");
                        rootElement.AppendChild(voiceTagElement);
                    }
                }
                if (voiceTagElement != null)
                {
                    project.AddVoiceTagSection();
                    if (project.VoiceTagSection.Items.Count > 0)
                    {
                        var voicetagSection = project.VoiceTagSection.Items[0];
                        voicetagSection.ResourceData = Enumerable.Repeat((byte)0xFF, romSize).ToArray();
                        voicetagSection.Alignment.Value = alignment;
                        voiceTagElement.AppendChild(projectWriter.WriterVoiceTagSection(voicetagSection, xmlDoc));
                    }
                }
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// UserDefined
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="userDefinedSectionFilePaths"></param>
        /// <param name="alignment"></param>
        /// <returns></returns>
        public static bool AddUserDefinedSection(string projectFilePath, List<string> userDefinedSectionFilePaths, int alignment)
        {
            // Adds one user-defined entry per path with a shared alignment, creating a section
            // under SectionGroup when none is found. Path rebasing and the write-then-remove cycle
            // work as in the LED strip method.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                var project = new SpiEncoderProject(chipSeries, false);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var resourceElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "Section", "Resource", true);
                if (resourceElement == null)
                {
                    var rootElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "SectionGroup", "", true);
                    if (rootElement != null)
                    {
                        resourceElement = xmlDoc.CreateElement("Section");
                        resourceElement.SetAttribute("name", "ResourceSource");
                        rootElement.AppendChild(resourceElement);
                    }
                }
                if (resourceElement != null)
                {
                    var projectDir = projectReader.GetValue("Information", "ProjectDir");
                    foreach (var item in userDefinedSectionFilePaths)
                    {
                        var filePath = item;
                        if (!string.IsNullOrEmpty(projectDir))
                        {
                            var relativePath = GetRelativePath(Path.GetDirectoryName(projectFilePath), item);
                            filePath = ConvertToAbsoluteURL(new Uri(Path.Combine(projectDir, "test.spiprj"), UriKind.Absolute).ToString(), relativePath);
                        }
                        project.AddUserDefinedSection(filePath);
                        if (project.UserDefinedSection.Items.Count > 0)
                        {
                            var resourceSourceSection = project.UserDefinedSection.Items[project.UserDefinedSection.Items.Count - 1];
                            resourceSourceSection.Alignment.Value = alignment;
                            resourceElement.AppendChild(projectWriter.WriterUserDefinedSection(resourceSourceSection, xmlDoc));
                            project.RemoveUserDefinedSection(project.UserDefinedSection.Items.Count - 1);
                        }
                    }
                }
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        
        /// <summary>
        /// 快速製作新專案
        /// </summary>
        /// <param name="outputProjectFilePath"></param>
        /// <param name="family"></param>
        /// <returns></returns>
        public static bool GenerateEmptyProjectFile(string outputProjectFilePath, ChipFamily family)
        {
            // Writes a fresh default project for the first ChipSeries, in enum declaration order,
            // whose family equals family. An existing .spiprj at the target is deleted first, and
            // success is judged by whether the .spiprj path exists afterwards. No matching series,
            // or any exception, returns false.
            try
            {
                var projectPath = Path.ChangeExtension(outputProjectFilePath, "spiprj");

                if(File.Exists(projectPath))
                    File.Delete(projectPath);
                foreach (var item in Enum.GetValues(typeof(ChipSeries)).OfType<ChipSeries>())
                {
                    if (OptionFactory.GetChipFamily(item) != family)
                        continue;
                    var project = new SpiEncoderProject(item, true);
                    project.Initialize();
                    // The fixed strings are handed to the writer as they are.
                    project.Writer(outputProjectFilePath, "2", "14", "250828", "00");
                    return File.Exists(projectPath);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 最佳化專案
        /// </summary>
        /// <param name="inputProjectPath"></param>
        /// <param name="handler"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static BuildProjectResult Optimize(string inputProjectPath, IProgressHandler handler, CancellationToken cancellationToken)
        {
            // Finds the encoding factor per voice section that best fills the flash. Builds run in
            // this order: one at the file's current factors to learn the fixed ROM cost, one per
            // distinct candidate factor to fill each section's size table, and one with the chosen
            // combination. Cancellation or any exception returns an empty BuildProjectResult.
            // Success is set only when the final build fits.
            var project = new SpiEncoderProject(ChipSeries.VALRATRA, true);
            try
            {
                project.Initialize();
                // The project is constructed for one series and then loaded from the file through
                // the helper for the file's own series.
                project.XmlDocumentToProject(ReaderXml(inputProjectPath), GetChipSeries(inputProjectPath), false);
                var voiceSections = new Dictionary<string, VoiceSectionInformation>();
                var totalFactor = new List<VoiceEncodingFactor>();
                // First pass: for each voice section with a path and a factor option, it records
                // the factors the section may use and a default factor computed from its algorithm
                // and bandwidth.
                foreach (var section in project.VoiceSection.Items)
                {
                    if (string.IsNullOrEmpty(section.Path))
                        continue;
                    var ruleOption = GetFactor(project.Info.Chip.Value, section);
                    if (ruleOption == null)
                        continue;
                    var nx1Option = section.Options.GetOption<NX1Option>();
                    // Without that option, algorithm and bandwidth fall back to fixed defaults
                    // before DefaultFactor is computed.
                    var algorithm = nx1Option?.Algorithm?.Value ?? VoiceEncodingAlgorithm.NovatecNX14;
                    var bandwidth = nx1Option?.SubbandBandwidth?.Value ?? VoiceEncodingBandwidth.Khz4;
                    List<VoiceEncodingFactor> list;
                    switch (project.Info.Chip.Value)
                    {
                        // For this series, algorithms outside the listed set get the single
                        // candidate Auto, while listed ones use every factor enabled in the
                        // option.
                        case ChipSeries.NX1:
                            {
                                var baseOption = section.Options.GetOption<NX1Option>();
                                if (baseOption == null || string.IsNullOrEmpty(section.Path))
                                    continue;
                                if (!new[]
                                {
                                    VoiceEncodingAlgorithm.AdpcmImaPcm16Khz4, VoiceEncodingAlgorithm.AdpcmImaPcm16Khz8,VoiceEncodingAlgorithm.RawPcm16, VoiceEncodingAlgorithm.AdpcmImaAlaw, VoiceEncodingAlgorithm.AdpcmImaUlaw, VoiceEncodingAlgorithm.AdpcmImaQuanenoNX1
                                }.Any(item => item == baseOption.Algorithm.Value))
                                {
                                    list = new List<VoiceEncodingFactor>()
                                    {
                                        VoiceEncodingFactor.Auto
                                    };
                                }
                                else
                                {
                                    list = baseOption.Factor.List.Where(factor => factor.Value.Enabled).Select(factor => factor.Key).ToList();
                                }
                            }
                            break;
                        case ChipSeries.VALRATRA:
                            {
                                var baseOption = section.Options.GetOption<NY7Option>();
                                if (baseOption == null || string.IsNullOrEmpty(section.Path))
                                    continue;
                                list = baseOption.Factor.List.Where(factor => factor.Value.Enabled).Select(factor => factor.Key).ToList();
                            }
                            break;
                        case ChipSeries.NY6:
                            {
                                var baseOption = section.Options.GetOption<NY6Option>();
                                if (baseOption == null || string.IsNullOrEmpty(section.Path))
                                    continue;
                                list = baseOption.Factor.List.Where(factor => factor.Value.Enabled).Select(factor => factor.Key).ToList();
                            }
                            break;
                        default:
                            list = section.Factor.List.Where(factor => factor.Value.Enabled).Select(factor => factor.Key).ToList();
                            break;
                    }
                    // Entries are keyed by path, so two sections sharing one path make Add throw,
                    // and the outer catch turns that into an empty result.
                    voiceSections.Add(section.Path, new VoiceSectionInformation()
                    {
                        Factor = ruleOption.DefaultFactor(algorithm, bandwidth),
                        List = list,
                        Bandwidth = bandwidth
                    });
                }
                // Builds the union of all candidate factors across sections, each factor once; its
                // length sets how many trial builds follow.
                totalFactor = new List<VoiceEncodingFactor>();
                // 確定列舉大小
                foreach (var section in voiceSections)
                {
                    foreach (var factor in section.Value.List)
                    {
                        if (!totalFactor.Contains(factor))
                            totalFactor.Add(factor);
                    }
                }
                // Fixed order for the trial builds: the named factors first, then the decibel
                // steps from 0 dB downwards, then the positive gains.
                var factorSort = new List<VoiceEncodingFactor>
                {
                    VoiceEncodingFactor.FactorMax,
                    VoiceEncodingFactor.FactorA,
                    VoiceEncodingFactor.FactorB,
                    VoiceEncodingFactor.FactorC,
                    VoiceEncodingFactor.Factor_minus_0_dB,
                    VoiceEncodingFactor.Factor_minus_1_5_dB,
                    VoiceEncodingFactor.Factor_minus_3_dB,
                    VoiceEncodingFactor.Factor_minus_4_dB,
                    VoiceEncodingFactor.Factor_minus_6_dB,
                    VoiceEncodingFactor.Factor_minus_9_dB,
                    VoiceEncodingFactor.Factor_minus_12_dB,
                    VoiceEncodingFactor.Factor_minus_15_dB,
                    VoiceEncodingFactor.Factor_minus_18_dB,
                    VoiceEncodingFactor.Factor_minus_21_dB,
                    VoiceEncodingFactor.Factor_minus_24_dB,
                    VoiceEncodingFactor.Factor_minus_27_dB,
                    VoiceEncodingFactor.Factor_minus_30_dB,
                    VoiceEncodingFactor.Factor_minus_36_dB,
                    VoiceEncodingFactor.Factor_minus_42_dB,
                    VoiceEncodingFactor.Factor_minus_48_dB,
                    VoiceEncodingFactor.Factor_minus_60_dB,
                    VoiceEncodingFactor.Factor_minus_96_dB,
                    VoiceEncodingFactor.Factor_plus_6_dB,
                    VoiceEncodingFactor.Factor_plus_12_dB,
                    VoiceEncodingFactor.Factor_plus_18_dB
                };
                // Sorts by position in factorSort. A factor missing from that list gets index -1
                // and sorts before all listed ones. Equal indices compare as 0, so this comparer
                // does not fix the order among unlisted factors.
                totalFactor.Sort((a, b) =>
                {
                    var aIndex = factorSort.IndexOf(a);
                    var bIndex = factorSort.IndexOf(b);
                    if (aIndex > bIndex)
                        return 1;
                    else if (aIndex < bIndex)
                        return -1;
                    return 0;
                });
                // --- 確定列舉大小

                var factorList = totalFactor.ToArray();
                // No section offers any factor, so there is nothing to try and an empty result is
                // returned.
                if (factorList.Length == 0)
                    return new BuildProjectResult();
                var j = 0;
                var tempPath = TempFileManager.RequestDirectoryTempFilePath(FileType.BIN.GetFileTypeExtension(), "tmp");
                // Progress is split into factorList.Length + 2 slices of 0 to 99, one per build.
                // With 3 factors the slices are 0–19, 19–39, 39–59, 59–79 and 79–99; 100 is
                // reported only on success.
                _progressHandler = new RangeProgressHandler(handler, j * 99 / (factorList.Length + 2), (j + 1) * 99 / (factorList.Length + 2));
                // The handler is attached for the duration of each build and detached right after,
                // so the next += does not leave two subscriptions reporting twice.
                project.BinGenerater.ProgressChanged += BinGeneraterOnProgressChanged;
                // The build writes to a temp path with no output file, no htm and no over-size
                // message, because only the size figures are needed.
                var buildResult = project.Build(tempPath, new BuildProjectConfigure(cancellationToken)
                {
                    Generatehtm = false,
                    MultiFile = false,
                    OutputFile = false,
                    ShowOverRomSizeMessage = false,
                    ResourceLogStream = EncodeFactory.ResourceLogStream
                });
                project.BinGenerater.ProgressChanged -= BinGeneraterOnProgressChanged;
                if (cancellationToken.IsCancellationRequested)
                    return new BuildProjectResult();
                // GetBaseRomSize turns the used size into the fixed part consumed by SumRomSize:
                // Item1 and Item2 are added as they are, and Item3 lists (size, alignment) blocks.
                var baseRomSize = project.GetBaseRomSize(buildResult.UsedRomSize);
                // Records each section's size at the factor it had in the file. A section without
                // a path, or one missing from voiceSections, ends the optimization with an empty
                // result.
                foreach (var section in project.VoiceSection.Items)
                {
                    if (string.IsNullOrEmpty(section.Path) || !voiceSections.ContainsKey(section.Path))
                        return new BuildProjectResult();
                    var voiceSectionFactor = GetFactor(project.Info.Chip.Value, section);
                    if (voiceSectionFactor == null)
                        continue;
                    voiceSections[section.Path].VoiceRomSize.Add(voiceSectionFactor.Value, section.RomSize);
                }
                try
                {
                    // Temp bins are deleted after each build, and delete failures are ignored so
                    // they never abort the optimization.
                    File.Delete(tempPath);
                }
                catch
                {
                    // ignored
                }
                // One build per candidate factor: every section that allows this factor is
                // switched to it, and sections that do not allow it keep their previous value.
                foreach (var factor in factorList)
                {
                    j++;
                    _progressHandler = new RangeProgressHandler(handler, j * 99 / (factorList.Length + 2), (j + 1) * 99 / (factorList.Length + 2));
                    foreach (var section in project.VoiceSection.Items)
                    {
                        if (string.IsNullOrEmpty(section.Path))
                            continue;
                        var voiceSectionFactor = GetFactor(project.Info.Chip.Value, section);
                        if (voiceSectionFactor != null && !string.IsNullOrEmpty(section.Path) && voiceSectionFactor.List.ContainsKey(factor) && voiceSectionFactor.List[factor].Enabled)
                            voiceSectionFactor.Value = factor;
                    }
                    // Each trial build gets a fresh temp path from TempFileManager.
                    tempPath = TempFileManager.RequestDirectoryTempFilePath(FileType.BIN.GetFileTypeExtension(), "tmp");
                    project.BinGenerater.ProgressChanged += BinGeneraterOnProgressChanged;
                    project.Build(tempPath, new BuildProjectConfigure(cancellationToken)
                    {
                        Generatehtm = false,
                        MultiFile = false,
                        OutputFile = false,
                        ShowOverRomSizeMessage = false,
                        ResourceLogStream = EncodeFactory.ResourceLogStream
                    });
                    project.BinGenerater.ProgressChanged -= BinGeneraterOnProgressChanged;
                    if (cancellationToken.IsCancellationRequested)
                        return new BuildProjectResult();
                    foreach (var section in project.VoiceSection.Items)
                    {
                        if (string.IsNullOrEmpty(section.Path))
                            continue;
                        if (!voiceSections.ContainsKey(section.Path))
                            return new BuildProjectResult();
                        var voiceSectionFactor = GetFactor(project.Info.Chip.Value, section)?.Value;
                        // Only the first size seen for a factor is kept per path. Factors cast
                        // from -1 and sections without a factor option are skipped.
                        if (voiceSectionFactor != null && (voiceSectionFactor != (VoiceEncodingFactor)(-1)) && !string.IsNullOrEmpty(section.Path) && !voiceSections[section.Path].VoiceRomSize.ContainsKey(voiceSectionFactor.Value))
                            voiceSections[section.Path].VoiceRomSize.Add(voiceSectionFactor.Value, section.RomSize);
                    }
                    try
                    {
                        File.Delete(tempPath);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                Tuple<bool, Dictionary<string, VoiceEncodingFactor>> factorCombinations;
                // Exhaustive search runs for up to 10 sections, because its work can grow with the
                // product of the factor list lengths; above that a greedy search runs. Both
                // measure against the flash size from project info, where Unlimited maps to
                // long.MaxValue, so the all-MaxFactor shortcut then applies.
                if (project.VoiceSection.Items.Count <= 10)
                    factorCombinations = BestSearchSolution(project.Info.SPIFlashSize.Value.GetSpiFlashSize(), baseRomSize, voiceSections);
                else
                    factorCombinations = EasySearchSolution(project.Info.SPIFlashSize.Value.GetSpiFlashSize(), baseRomSize, voiceSections);
                // When the search reports failure, each section falls back to its MinFactor.
                var combinations = factorCombinations.Item1 ? factorCombinations.Item2 : voiceSections.ToDictionary(romSize => romSize.Key, romSize => voiceSections[romSize.Key].MinFactor);
                // Applies the chosen factor only when the section's list contains it and it is
                // enabled; otherwise the section keeps the factor left by the last trial build.
                foreach (var newSection in project.VoiceSection.Items)
                {
                    if (string.IsNullOrEmpty(newSection.Path) || !combinations.ContainsKey(newSection.Path))
                        continue;
                    var factorSection = GetFactor(project.Info.Chip.Value, newSection);
                    if (factorSection != null && factorSection.List.ContainsKey(combinations[newSection.Path]) && factorSection.List[combinations[newSection.Path]].Enabled)
                        factorSection.Value = combinations[newSection.Path];
                }

                // The final build with the chosen combination takes the last progress slice and
                // supplies the reported sizes.
                j++;
                _progressHandler = new RangeProgressHandler(handler, j * 99 / (factorList.Length + 2), (j + 1) * 99 / (factorList.Length + 2));
                tempPath = TempFileManager.RequestDirectoryTempFilePath(FileType.BIN.GetFileTypeExtension(), "tmp");
                project.BinGenerater.ProgressChanged += BinGeneraterOnProgressChanged;
                buildResult = project.Build(tempPath, new BuildProjectConfigure(cancellationToken)
                {
                    Generatehtm = false,
                    MultiFile = false,
                    OutputFile = false,
                    ShowOverRomSizeMessage = false,
                    ResourceLogStream = EncodeFactory.ResourceLogStream
                });
                project.BinGenerater.ProgressChanged -= BinGeneraterOnProgressChanged;
                if (cancellationToken.IsCancellationRequested)
                    return new BuildProjectResult();
                var result = new BuildProjectResult
                {
                    UsedRomSize = buildResult.UsedRomSize,
                    MaxRomSize = buildResult.MaxRomSize
                };
                // Reports only sections that have an option entry for the project's chip and took
                // part in the search. Factor is refreshed from the project so it shows the value
                // actually built.
                foreach (var section in project.VoiceSection.Items)
                {
                    if (string.IsNullOrEmpty(section.Path) || !section.Options.ContainsKey(project.Info.Chip.Value) || !voiceSections.ContainsKey(section.Path))
                        continue;
                    var voiceSectionFactor = GetFactor(project.Info.Chip.Value, section);
                    if (voiceSectionFactor == null)
                        continue;
                    voiceSections[section.Path].Factor = voiceSectionFactor.Value;
                    result.VoiceSectionInformation.Add(section.Path, voiceSections[section.Path]);
                }

                try
                {
                    File.Delete(tempPath);
                }
                catch
                {
                    // ignored
                }
                // Over the limit, the result is returned with OverRomSize set, Success false and
                // no final 100 report.
                if (result.UsedRomSize > result.MaxRomSize)
                {
                    result.OverRomSize = true;
                    return result;
                }
                result.Success = true;
                handler.ProgressChange(100);
                return result;
            }
            catch
            {
                return new BuildProjectResult();
            }
        }

        /// <summary>
        /// Forwards the generator's percentage to the current range handler; the null check covers
        /// events that arrive before Optimize sets one.
        /// </summary>
        private static void BinGeneraterOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
            _progressHandler?.ProgressChange(progressChangedEventArgs.ProgressPercentage);
        }

        /// <summary>
        /// 最佳解
        /// </summary>
        /// <returns></returns>
        private static Tuple<bool, Dictionary<string, VoiceEncodingFactor>> BestSearchSolution(long maxRomSize, Tuple<long, long, IEnumerable<Tuple<long, int>>> baseRomSize, Dictionary<string, VoiceSectionInformation> voiceSectionInformations)
        {
            // Exhaustive search for the factor set that leaves the least non-negative free space.
            // Two shortcuts come first. If every section at MaxFactor fits, that set is returned.
            // If every section at MinFactor leaves no positive room, that set is returned even
            // though it may exceed the flash. Otherwise Combination walks the whole tree, with the
            // MinFactor set as the answer when no complete assignment fits.
            var remainingRomSize = maxRomSize;
            var tempCombinations = voiceSectionInformations.ToDictionary(section => section.Key, section => section.Value.MinFactor);
            var tempCombinations2 = voiceSectionInformations.ToDictionary(section => section.Key, section => section.Value.MaxFactor);
            if (maxRomSize - SumRomSize(baseRomSize, tempCombinations2, voiceSectionInformations) >= 0)
                return Tuple.Create(true, tempCombinations2);
            if (maxRomSize - SumRomSize(baseRomSize, tempCombinations, voiceSectionInformations) <= 0)
                return Tuple.Create(true, tempCombinations);
            tempCombinations2 = new Dictionary<string, VoiceEncodingFactor>();
            // remainingRomSize starts at maxRomSize as the worst possible gap and shrinks through
            // ref as better fits turn up. tempCombinations2 is reset to serve as the empty working
            // assignment.
            return Tuple.Create(true, Combination(maxRomSize, baseRomSize, voiceSectionInformations, tempCombinations, ref tempCombinations2,ref remainingRomSize).Item2);
        }

        /// <summary>
        /// 壓到最小
        /// </summary>
        /// <returns></returns>
        private static Tuple<bool, Dictionary<string, VoiceEncodingFactor>> EasySearchSolution(long maxRomSize, Tuple<long, long, IEnumerable<Tuple<long, int>>> baseRomSize, Dictionary<string, VoiceSectionInformation> voiceSectionInformations)
        {
            // Greedy search for many sections, starting from each section's Factor. Phase one
            // shifts all sections together along their factor lists while the total overflows.
            // Phase two moves sections one at a time to the list entry before their Index, undoing
            // any step that overflows. An exact fit returns at once in either phase.
            var tempCombinations = voiceSectionInformations.ToDictionary(section => section.Key, section => section.Value.Factor);
            var shift = 0;
            while (true)
            {
                // diff is the free space; a negative value means the current set overflows.
                var diff = maxRomSize - SumRomSize(baseRomSize, tempCombinations, voiceSectionInformations);
                if (diff<0)
                {
                    shift++;
                    var temp = new Dictionary<string, VoiceEncodingFactor>();
                    var over = false;
                    foreach (var voice in voiceSectionInformations)
                    {
                        // A candidate clamps each section to its last list entry once Index plus
                        // shift runs past the list. The candidate replaces the current set only
                        // when some section's Index plus shift exceeds its list length; otherwise
                        // phase one ends with the current set.
                        if(!over && voice.Value.Index + shift > voice.Value.List.Count)
                            over = true;
                        temp.Add(voice.Key, (voice.Value.Index + shift < voice.Value.List.Count)? voice.Value.List[voice.Value.Index + shift]: voice.Value.List[voice.Value.List.Count - 1]);
                    }
                    if (!over)
                        break;
                    tempCombinations = temp;
                }
                else
                {
                    // An exact fit is returned at once, while spare room ends phase one and leaves
                    // phase two to use it.
                    if (diff == 0)
                        return Tuple.Create(true, tempCombinations);
                    break;
                }   
            }
            foreach (var section in voiceSectionInformations)
            {
                // Sections whose Index is already 0 or less cannot step back, so they are marked
                // done.
                if (section.Value.Index <= 0)
                    section.Value.IsOverRomSize = true;

            }
            // Phase two runs until every section is marked. Each round picks the unmarked section
            // with the smallest ShiftCount, taking the first one on ties, so sections advance in
            // turn.
            while (voiceSectionInformations.Any(section => !section.Value.IsOverRomSize))
            {
                VoiceSectionInformation targetSection = null;
                int shiftCount = Int32.MaxValue;
                foreach (var voice in voiceSectionInformations)
                {
                    if (!voice.Value.IsOverRomSize && voice.Value.ShiftCount < shiftCount)
                    {
                        targetSection = voice.Value;
                        shiftCount = voice.Value.ShiftCount;
                    }
                }
                if (targetSection != null)
                {
                    // Tries the list entry before Index and counts the step; the total is then
                    // recomputed from every section's current Factor.
                    targetSection.Factor = targetSection.List[targetSection.Index - 1];
                    targetSection.ShiftCount++;
                    tempCombinations = voiceSectionInformations.ToDictionary(section => section.Key, section => section.Value.Factor);
                    var diff = maxRomSize - SumRomSize(baseRomSize, tempCombinations, voiceSectionInformations);
                    if (diff >= 0)
                    {
                        if (diff == 0)
                            return Tuple.Create(true, voiceSectionInformations.ToDictionary(section => section.Key, section => section.Value.Factor));
                        if (targetSection.Index <= 0)
                            targetSection.IsOverRomSize = true;
                    }
                    else
                    {
                        // The step overflowed, so Factor is set to the entry after Index, the step
                        // count is taken back and the section is marked done.
                        targetSection.Factor = targetSection.List[targetSection.Index + 1];
                        targetSection.IsOverRomSize = true;
                        targetSection.ShiftCount--;
                    }
                        
                }
            }
            // Returns the sections' current Factor values, always with true in Item1.
            return Tuple.Create(true, voiceSectionInformations.ToDictionary(section => section.Key, section => section.Value.Factor));
        }

        /// <summary>
        /// 找到最適當factor組合並回傳
        /// </summary>
        /// <param name="maxRomSize"></param>
        /// <param name="baseRomSize"> 固定大小 </param>
        /// <param name="voiceSectionInformations"></param>
        /// <param name="optimumCombinations"></param>
        /// <param name="combinations"></param>
        /// <param name="remainingRomSize"> 假設的剩於大小 </param>
        /// <returns></returns>
        private static Tuple<bool, Dictionary<string, VoiceEncodingFactor>> Combination(long maxRomSize, Tuple<long, long, IEnumerable<Tuple<long, int>>> baseRomSize, IDictionary<string, VoiceSectionInformation> voiceSectionInformations, Dictionary<string, VoiceEncodingFactor> optimumCombinations, ref Dictionary<string, VoiceEncodingFactor> combinations, ref long remainingRomSize)
        {
            // Depth-first search over sections in dictionary key order. combinations holds the
            // factors fixed so far, and its count is the index of the section chosen at this
            // level. A complete assignment that fits and leaves less room than remainingRomSize
            // becomes the new best. Item1 true means an exact fit ended the search; false carries
            // the best set found in this subtree.
            var vs = voiceSectionInformations.Select(value => value.Key).ToList();
            var optimumCombination = optimumCombinations;
            var i = combinations.Count;
            // Tries each factor of this section in list order. The finally block removes the entry
            // again, so the shared dictionary is restored before the next try or the return to the
            // caller.
            foreach (var voiceSectionInformationFactor in voiceSectionInformations[vs[i]].List)
            {
                combinations.Add(vs[i], voiceSectionInformationFactor);
                try
                {
                    if (combinations.Count == voiceSectionInformations.Count)
                    {
                        var diff = maxRomSize - SumRomSize(baseRomSize, combinations, voiceSectionInformations);
                        // Example: with maxRomSize 1000, a total of 960 gives diff 40. If the best
                        // so far left 100, 40 replaces it; a later total of exactly 1000 (diff 0)
                        // ends the search.
                        if (diff >= 0 && remainingRomSize > diff)
                        {
                            remainingRomSize = diff;
                            optimumCombination = combinations.ToDictionary(combination => combination.Key, combination => combination.Value);
                            if(diff == 0)
                                return Tuple.Create(true, optimumCombination);
                        }
                    }
                    else
                    {
                        // For a partial assignment, the remaining sections are filled once with
                        // MaxFactor and once with MinFactor to bound what this branch can reach.
                        // Either bound hitting an exact fit returns that full set at once.
                        var compareInfos = combinations.ToDictionary(combination => combination.Key, combination => combination.Value);
                        for (var j = i + 1; j < voiceSectionInformations.Count; j++)
                        {
                            compareInfos.Add(vs[j], voiceSectionInformations[vs[j]].MaxFactor);
                        }
                        var minDiff = maxRomSize - SumRomSize(baseRomSize, compareInfos, voiceSectionInformations);
                        if (minDiff == 0)
                            return Tuple.Create(true, compareInfos.ToDictionary(combination => combination.Key, combination => combination.Value));
                        compareInfos = combinations.ToDictionary(combination => combination.Key, combination => combination.Value);
                        for (var j = i + 1; j < voiceSectionInformations.Count; j++)
                        {
                            compareInfos.Add(vs[j], voiceSectionInformations[vs[j]].MinFactor);
                        }
                        var maxDiff = maxRomSize - SumRomSize(baseRomSize, compareInfos, voiceSectionInformations);
                        if (maxDiff == 0)
                            return Tuple.Create(true, compareInfos.ToDictionary(combination => combination.Key, combination => combination.Value));
                        // The branch is pruned when both bounds overflow, or when neither bound
                        // leaves less room than the best so far.
                        if (minDiff < 0 && maxDiff < 0)
                            continue;
                        if (remainingRomSize <= minDiff && remainingRomSize <= maxDiff)
                            continue;
                        var result = Combination(maxRomSize, baseRomSize, voiceSectionInformations, optimumCombination, ref combinations, ref remainingRomSize);
                        if (result.Item1)
                            return result;
                        // A failed subtree hands back its best set, which this level keeps as its
                        // own best.
                        optimumCombination = result.Item2;
                    }
                }
                finally
                {
                    combinations.Remove(vs[i]);
                }
            }
            // Returns a copy of the best set, so later backtracking on the shared dictionary
            // cannot change it.
            return Tuple.Create(false, optimumCombination.ToDictionary(combination => combination.Key, combination => combination.Value));
        }

        /// <summary>
        /// 計算總大小
        /// </summary>
        /// <param name="baseRomSize"></param>
        /// <param name="combinations"></param>
        /// <param name="voiceSectionInformations"></param>
        /// <returns></returns>
        private static long SumRomSize(Tuple<long, long, IEnumerable<Tuple<long, int>>> baseRomSize, Dictionary<string, VoiceEncodingFactor>  combinations, IDictionary<string, VoiceSectionInformation> voiceSectionInformations)
        {
            // Total size of a factor assignment: Item1, plus each section's stored size for its
            // chosen factor (pairs without a recorded size are skipped), then each Item3 block
            // padded up to its alignment when that is above 1, then Item2. Example: Item1 1000 and
            // voices 500 give 1500; block (200, 256) pads 1500 to 1536 since 1500 % 256 is 220,
            // then adds 200 for 1736; Item2 64 makes 1800.
            var sumRomSize = baseRomSize.Item1 + combinations.Where(combination => voiceSectionInformations.ContainsKey(combination.Key) && voiceSectionInformations[combination.Key].VoiceRomSize.ContainsKey(combination.Value)).Sum(combination => voiceSectionInformations[combination.Key].VoiceRomSize[combination.Value]);
            foreach (var value in baseRomSize.Item3)
            {
                if (value.Item2 > 1 && sumRomSize % value.Item2 != 0)
                    sumRomSize += value.Item2 - (sumRomSize % value.Item2);
                sumRomSize += value.Item1;
            }
            sumRomSize += baseRomSize.Item2;
            return sumRomSize;
        }

        /// <summary>
        /// Returns the factor option for the section. For three series it comes from that series'
        /// option object and is null when the object is missing; every other series uses the
        /// section's own Factor.
        /// </summary>
        private static ListRuleOption_Factor_Section GetFactor(ChipSeries series, Voice_Section section)
        {
            ListRuleOption_Factor_Section factor;
            switch (series)
            {
                case ChipSeries.NX1:
                    {
                        var option = section.Options.GetOption<NX1Option>();
                        if (option == null)
                            return null;
                        factor = option.Factor;
                    }
                    break;
                case ChipSeries.NY6:
                    {
                        var option = section.Options.GetOption<NY6Option>();
                        if (option == null)
                            return null;
                        factor = option.Factor;
                    }
                    break;
                case ChipSeries.VALRATRA:
                    {
                        var option = section.Options.GetOption<NY7Option>();
                        if (option == null)
                            return null;
                        factor = option.Factor;
                    }
                    break;
                default:
                    factor = section.Factor;
                    break;
            }
            return factor;
        }

        /// <summary>
        /// N25Q Series Only
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="encrypt"></param>
        /// <returns></returns>
        internal static bool AddN25QSeriesOnly(string projectFilePath, bool encrypt)
        {
            // Appends the node the writer builds from encrypt to InformationGroup. It returns
            // false when the project has no InformationGroup, the series is unsupported or
            // anything throws.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var nx2Element = projectReader.GetXmlElement(xmlDoc.DocumentElement, "InformationGroup", "", true);
                if (nx2Element == null)
                    return false;
                nx2Element.AppendChild(projectWriter.WriterN25QSeriesOnly(encrypt, xmlDoc));
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Anti-Copy Protection
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="encrypt"></param>
        /// <returns></returns>
        internal static bool AddAntiCopy(string projectFilePath, bool encrypt)
        {
            // Same flow as the previous method, appending the anti-copy node.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var nx2Element = projectReader.GetXmlElement(xmlDoc.DocumentElement, "InformationGroup", "", true);
                if (nx2Element == null)
                    return false;
                nx2Element.AppendChild(projectWriter.WriterAntiCopy(encrypt, xmlDoc));
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Pairing Code
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        internal static bool AddPairingCode(string projectFilePath, string password)
        {
            try
            {
                // The limit is on encoded size, not characters. Eight ASCII characters pass, while
                // three characters that take 3 UTF-8 bytes each (9 bytes) are rejected. A null
                // password throws, and the catch returns false.
                if (Encoding.UTF8.GetBytes(password).Length > 8)
                    return false;
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var nx2Element = projectReader.GetXmlElement(xmlDoc.DocumentElement, "InformationGroup", "", true);
                if (nx2Element == null)
                    return false;
                nx2Element.AppendChild(projectWriter.WriterPairingCode(password, xmlDoc));
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Action Section
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="actionFilePaths"></param>
        /// <returns></returns>
        public static bool AddActionSection(string projectFilePath, List<string> actionFilePaths)
        {
            // Appends action entries for each path to an existing Action section; the section is
            // not created when missing.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                var project = new SpiEncoderProject(chipSeries, true);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var resourceElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "Section", "Action", true);
                if (resourceElement != null)
                {
                    // tid is the number of ResourceSource children already present and is passed
                    // to every action entry written in this call.
                    var tid = resourceElement.SelectNodes("ResourceSource")?.Count ?? 0;
                    var projectDir = projectReader.GetValue("Information", "ProjectDir");
                    foreach (var item in actionFilePaths)
                    {
                        var filePath = item;
                        if (!string.IsNullOrEmpty(projectDir))
                        {
                            var relativePath = GetRelativePath(Path.GetDirectoryName(projectFilePath), item);
                            filePath = ConvertToAbsoluteURL(new Uri(Path.Combine(projectDir, "test.spiprj"), UriKind.Absolute).ToString(), relativePath);
                        }
                        project.AddActionSection(filePath, -1);
                        if (project.ActionSection.Items.Count > 0)
                        {
                            // The resource entry records the file path together with its last
                            // write time in ticks, written as decimal text.
                            resourceElement.AppendChild(projectWriter.WriterActionResource(xmlDoc, filePath, $"{File.GetLastWriteTime(filePath).Ticks}"));
                        }
                        foreach (var actionSection in project.ActionSection.Items)
                        {
                            // Action entries are written for every item currently in the temporary
                            // project, each with tid and the item's label, alignment and padding.
                            resourceElement.AppendChild(projectWriter.WriterActionSection(xmlDoc, tid, actionSection.ActionLabel, actionSection.Alignment.Value, actionSection.Padding.Value));
                        }
                    }
                }
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///  Mute Section
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public static bool ClearMuteSection(string projectFilePath)
        {
            return GetProjectReader(projectFilePath).ClearMuteSection(projectFilePath);
        }

        /// <summary>
        ///  Mute Section
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="mute"></param>
        /// <returns></returns>
        public static bool AddMuteSection(string projectFilePath, int mute)
        {
            // Appends a mute entry with the given value when a Section named Mute exists. Without
            // it, the file is still saved and true is returned.
            try
            {
                var chipSeries = GetChipSeries(projectFilePath);
                if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                    return false;
                var projectReader = DEFINITION_COLLECTION[chipSeries].ProjectReader;
                var projectWriter = GetProjectWriter(chipSeries);
                projectReader.ReaderXml(projectFilePath);
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(projectFilePath);
                var muteElement = projectReader.GetXmlElement(xmlDoc.DocumentElement, "Section", "Mute", true);
                muteElement?.AppendChild(projectWriter.WriterMuteSection(mute, xmlDoc));
                xmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Change MIDI DataBase File
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="filePath"></param>
        /// <param name="midiFileCount"></param>
        /// <returns></returns>
        public static bool ChangeMIDIDatabase(string projectFilePath, string filePath, int midiFileCount)
        {
            // This and the other Change wrappers below delegate to the series reader like the
            // Clear wrappers and let its exceptions propagate.
            return GetProjectReader(projectFilePath).UpdateMIDIDatabase(projectFilePath, filePath, midiFileCount);
        }

        /// <summary>
        /// Change Action Option
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="timeBase"></param>
        /// <param name="frameRate"></param>
        /// <returns></returns>
        public static bool ChangeActionOption(string projectFilePath, ulong timeBase, ushort frameRate)
        {
            return GetProjectReader(projectFilePath).UpdateActionOption(projectFilePath, timeBase, frameRate);
        }

        /// <summary>
        /// Clear Action Section
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public static bool ClearActionSection(string projectFilePath)
        {
            return GetProjectReader(projectFilePath).ClearActionSection(projectFilePath);
        }

        /// <summary>
        /// Change MIDI Option
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="systemClock"></param>
        /// <param name="spiAccessMode"></param>
        /// <param name="isEmbeddedFlash"></param>
        /// <returns></returns>
        public static bool ChangeMIDIOption(string projectFilePath, byte systemClock, byte spiAccessMode, bool isEmbeddedFlash)
        {
            return GetProjectReader(projectFilePath).UpdateMIDIOption(projectFilePath, systemClock, spiAccessMode, isEmbeddedFlash);
        }

        /// <summary>
        /// 修改 MIDI 設定啟用狀態
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="midiConfig"></param>
        /// <returns></returns>
        public static bool ChangeMIDIOption(string projectFilePath, string midiConfig)
        {
            return GetProjectReader(projectFilePath).UpdateMIDIOption(projectFilePath, midiConfig);
        }

        /// <summary>
        /// 修改 LEDStrip 設定啟用狀態
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="ledStripConfig"></param>
        /// <returns></returns>
        public static bool ChangeLEDStripOption(string projectFilePath, string ledStripConfig)
        {
            return GetProjectReader(projectFilePath).UpdateLEDStripOption(projectFilePath, ledStripConfig);
        }

        /// <summary>
        /// 修改 VoiceSection 設定啟用狀態
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="voiceConfig"></param>
        /// <returns></returns>
        public static bool ChangeVoiceOption(string projectFilePath, string voiceConfig)
        {
            return GetProjectReader(projectFilePath).UpdateVoiceOption(projectFilePath, voiceConfig);
        }

        public static List<string> ExamineBinFileWarning(string binFilePath)
        {
            // Reads a generated bin file and returns warning texts; a read failure throws with the
            // reader's message.
            var result = BinFileManager.Read(binFilePath);
            if (!result.IsReadOk)
                throw new Exception(result.Message);
            var warnings = new List<string>();
            // Only bins of this series that contain both voice and action sections are checked.
            if (result.BinFile.Chip.ChipSeries == Quaneno.Core.ChipSeries.VALRATRA)
            {
                var voiceSections = result.BinFile.GetSections<SpiVoiceSection>();
                var actionSections = result.BinFile.GetSections<SpiActionSection>();
                var enumerable = voiceSections as SpiVoiceSection[] ?? voiceSections.ToArray();
                if (enumerable.Length != 0 && actionSections.Count() != 0)
                {
                    foreach (var voice in enumerable)
                    {
                        Option<Dictionary<VoiceEncodingFactor, bool>> factorOption;
                        Option<int> sampleRateOption;
                        // Sections lacking either the factor option or the sample-rate option are
                        // skipped.
                        if (!voice.TryGetOption(OptionItem.VoiceEncodingFactor, out factorOption) ||
                            !voice.TryGetOption(OptionItem.SampleRate, out sampleRateOption)) continue;
                        var over = false;
                        // With the +18 dB factor enabled, the sample-rate limit is 10000;
                        // otherwise it is 16000. A rate above the limit, such as 12000 with +18 dB
                        // enabled, adds warning W0010 once and stops the scan.
                        if (factorOption.Value.ContainsKey(VoiceEncodingFactor.Factor_plus_18_dB) &&
                            factorOption.Value[VoiceEncodingFactor.Factor_plus_18_dB])
                        {
                            if (sampleRateOption.Value > 10000)
                                over = true;
                        }
                        else if (sampleRateOption.Value > 16000)
                            over = true;
                        if (!over) continue;
                        warnings.Add(MessageFactory.GetMaessage(ErrorCode.W0010));
                        break;
                    }
                }
            }
            return warnings;
        }

        /// <summary>
        /// 取得binGenerate
        /// </summary>
        /// <returns></returns>
        internal static IBinFileGenerate GetBinGenerate(this ChipSeries series)
        {
            // Unsupported series get a Null_BinFileGenerater instead of null.
            if (!DEFINITION_COLLECTION.ContainsKey(series))
            {
                IBinFileGenerate fileGenerater = new Null_BinFileGenerater();
                return fileGenerater;
            }
            return DEFINITION_COLLECTION[series].BinGenerate;
        }

        /// <summary>
        /// 取得setting
        /// </summary>
        /// <returns></returns>
        internal static IOption<Voice_Section> GetOption(this ChipSeries series,Voice_Section section, Rules.RulesTable ruleTable)
        {
            // Unsupported series get a NullOption built on the same section and rules table.
            if (!DEFINITION_COLLECTION.ContainsKey(series))
            {
                var setting = new NullOption(section,ruleTable);
                return setting;
            }
            return DEFINITION_COLLECTION[series].Option(section, ruleTable);
        }

        /// <summary>
        /// Unlike the neighbouring accessors, this one throws E0001 with the path when the series
        /// is unsupported.
        /// </summary>
        internal static Abstract_SpiEncoderProjectReader GetProjectReader(string filePath)
        {
            var chipSeries = GetChipSeries(filePath);
            if (DEFINITION_COLLECTION.ContainsKey(chipSeries))
                return DEFINITION_COLLECTION[chipSeries].ProjectReader;
            throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0001, filePath));
        }

        internal static Abstract_SpiEncoderProjectWriter GetProjectWriter(this ChipSeries series)
        {
            if (!DEFINITION_COLLECTION.ContainsKey(series))
                return new Null_SpiEncoderProjectWriter();
            return DEFINITION_COLLECTION[series].ProjectWriter;
        }

        internal static Rules.RulesTable GetRulesTable(this ChipSeries series, SpiEncoderProject project)
        {
            // Callers receive null for an unsupported series.
            if (!DEFINITION_COLLECTION.ContainsKey(series))
                return null;
            return DEFINITION_COLLECTION[series].RulesTable(project);
        }

        private static Abstract_ProjectHelper GetProjectHelper(ChipSeries chipSeries, SpiEncoderProject destProject)
        {
            // Returns null for an unsupported series, which is why XmlDocumentToProject calls
            // through ?. on the result.
            if (!DEFINITION_COLLECTION.ContainsKey(chipSeries))
                return null;
            return DEFINITION_COLLECTION[chipSeries].ProjectHelper(destProject);
        }

        private static string GetValue(XmlDocument xmlDoc, string nodeName, string name = "", XmlNode xmlElement = null)
        {
            if (xmlElement == null)
            {
                if (xmlDoc.DocumentElement != null)
                {
                    var nodeList = xmlDoc.DocumentElement.SelectNodes("//" + nodeName + (name == string.Empty ? name : "[@name='" + name + "' and @text!='']"));
                    if (nodeList == null || nodeList.Count <= 0)
                        return string.Empty;
                    var xmlAttribute = ((XmlElement)nodeList[0]).GetAttributeNode("text");
                    if (xmlAttribute != null)
                        return xmlAttribute.Value;
                    return string.Empty;
                }
            }
            else
            {
                var nodeList = xmlElement.SelectNodes(nodeName + "[@name='" + name + "' and @text!='']");
                if (nodeList == null || nodeList.Count <= 0)
                    return string.Empty;
                var xmlAttribute = ((XmlElement)nodeList[0]).GetAttributeNode("text");
                if (xmlAttribute != null)
                    return xmlAttribute.Value;
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns filePath when no queued copy targets it and no in-place file uses it. Otherwise
        /// it appends _0, _1 ... to the base name until the name is free: out\a.wav taken gives
        /// out\a_0.wav, and if that is also taken, out\a_1.wav. Only the two lists are checked.
        /// </summary>
        private static string VerifyFilePath(string filePath, List<Tuple<string, string>> outFileList,
            List<string> tempFileList)
        {
            if (tempFileList.Contains(filePath) || outFileList.Where(item => item.Item2 == filePath).Count() != 0)
            {
                var count = 0;
                var newFilePath = string.Empty;
                // newFilePath starts empty, so the loop always computes at least one suffixed
                // name.
                while (string.IsNullOrEmpty(newFilePath) || tempFileList.Contains(newFilePath) ||
                       outFileList.Where(item => item.Item2 == newFilePath).Count() != 0)
                {
                    newFilePath = Path.Combine(Path.GetDirectoryName(filePath),
                        Path.ChangeExtension(
                            string.Format("{0}_{1}", Path.GetFileNameWithoutExtension(filePath), count++),
                            Path.GetExtension(filePath)));
                }
                return newFilePath;
            }
            return filePath;
        }

        /// <summary>
        /// Resolves checkURL against baseURL as URIs and returns a local path. Each segment is
        /// escaped first so characters such as spaces survive Uri parsing, with segments split only
        /// on the platform separator. Resolution replaces the last segment of baseURL, so callers
        /// pass a file path in the folder they mean. If TryCreate fails, checkURL is returned
        /// unchanged; a non-absolute baseURL makes the Uri constructor throw.
        /// </summary>
        internal static string ConvertToAbsoluteURL(string baseURL, string checkURL)
        {
            var url = string.Join(string.Format("{0}", Path.DirectorySeparatorChar), baseURL.Split(Path.DirectorySeparatorChar).Select(item => Uri.EscapeUriString(item)).ToArray());
            var url2 = string.Join(string.Format("{0}", Path.DirectorySeparatorChar), checkURL.Split(Path.DirectorySeparatorChar).Select(item => Uri.EscapeUriString(item)).ToArray());
            Uri uri;
            var path = !Uri.TryCreate(new Uri(url, UriKind.Absolute), new Uri(url2, UriKind.RelativeOrAbsolute), out uri) ? checkURL : Uri.UnescapeDataString(uri.LocalPath);
            // Alternate separators in the unescaped result become the platform separator.
            return path.Replace(string.Format("{0}", Path.AltDirectorySeparatorChar), string.Format("{0}", Path.DirectorySeparatorChar));
        }

        internal static string GetRelativePath(string basePath, string targetPath)
        {
            // The arguments are passed to PathUtils.MakeRelativePath in swapped order: target
            // first, base second.
            return PathUtils.MakeRelativePath(targetPath, basePath);
        }

        internal static AbstractDemoWriter GetDemoWriter(ChipSeries series)
        {
            if (!DEFINITION_COLLECTION.ContainsKey(series))
                return new NullDemoWriter();
            return DEFINITION_COLLECTION[series].DemoWriter;
        }

        public static long GetSpiFlashSize(this SPIFlashSize flashSize, long maxFlashSize = long.MaxValue)
        {
            // Other values scale the enum's numeric value by 1024 × 128 = 131072, so a value of 8
            // gives 1,048,576. Unlimited returns maxFlashSize, which defaults to long.MaxValue.
            if (flashSize != SPIFlashSize.Unlimited)
                return (long)flashSize * 1024 * 128;
            return maxFlashSize;
        }

        internal static Audio.Encode.IFileConfig VoiceFileSupportConfig(this ChipSeries series, string filePath)
        {
            if (!DEFINITION_COLLECTION.ContainsKey(series))
            {
                // Unsupported series get an NY6FileConfig for the path rather than null.
                Audio.Encode.IFileConfig config = new Audio.Encode.NY6FileConfig(filePath, true);
                return config;
            }
            return DEFINITION_COLLECTION[series].VoiceFileSupportConfig(filePath);
        }

        internal static string Record(this ChipSeries series, Voice_Section section)
        {
            if (!DEFINITION_COLLECTION.ContainsKey(series))
                return string.Empty;
            // The section's own VoiceConfig is used when non-empty. Otherwise a global
            // configuration is generated from NX1GlobalVoiceEncodingConfigure and decoded as UTF-8
            // text.
            return DEFINITION_COLLECTION[series].Record(section, string.IsNullOrEmpty(section.Sections.Option.VoiceConfig.Value)
                    ? 
                    Encoding.UTF8.GetString(Audio.Encode.Util.VoiceConfigService.GenerateGlobalVoiceEncodingConfigData(new[] { section.Sections.Option.NX1GlobalVoiceEncodingConfigure })) : section.Sections.Option.VoiceConfig.Value);
        }

        internal static int CalculationVoiceSectionRomSize(this ChipSeries series, int encodeRomSize)
        {
            // Unsupported series report a size of 0, and the MIDI variant below does the same.
            if (!DEFINITION_COLLECTION.ContainsKey(series))
                return 0;
            return DEFINITION_COLLECTION[series].VoiceSectionRomSize(encodeRomSize);
        }

        internal static int CalculationMidiSectionRomSize(this ChipSeries series, int encodeRomSize)
        {
            if (!DEFINITION_COLLECTION.ContainsKey(series))
                return 0;
            return DEFINITION_COLLECTION[series].MidiSectionRomSize(encodeRomSize);
        }

        internal static Audio.Encode.IEncodingConfigure GenerateEncodingConfigure(this ChipSeries series, Voice_Section section, CancellationToken cancellationToken)
        {
            // Returns null for unsupported series, and the decoding variant below does the same.
            if (!DEFINITION_COLLECTION.ContainsKey(series))
                return null;
            return DEFINITION_COLLECTION[series].GenerateEncodingConfigure(section, cancellationToken);
        }

        internal static Audio.Decode.IDecodingConfigure GenerateDencodingConfigure(this ChipSeries series, Voice_Section section)
        {
            if (!DEFINITION_COLLECTION.ContainsKey(series))
                return null;
            return DEFINITION_COLLECTION[series].GenerateDencodingConfigure(section);
        }

        internal static int VoiceOutputMask(this ChipSeries series)
        {
            // Unsupported series get 0xFFFF as the mask.
            if (!DEFINITION_COLLECTION.ContainsKey(series))
                return 0xFFFF;
            return DEFINITION_COLLECTION[series].VoiceOutputMask;
        }
        
        internal static bool IsCyberonVoiceRecognitionExtension(this string filePath)
        {
            // Compares the lower-cased extension with a dot plus the CZZ file type extension.
            // GetExtension returns null for a null path, which compares unequal, so the result is
            // false.
            return Path.GetExtension(filePath)?.ToLower() == $@".{FileType.CZZ.GetFileTypeExtension()}";
        }

        public static bool IsChooseCyberonVoiceRecognitionAdapt(this CyberonVoiceRecognition_Section section)
        {
            // A section without a VRAdapt option counts as not chosen.
            return section.VRAdapt != null && section.VRAdapt.Value ==   Bin.Core.Options.SwitchType.On;
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes of data with AES, using a key and IV taken from the UTF-8 bytes
        /// of two fixed literals. It returns the ciphertext as upper-case hex, two digits per byte,
        /// so bytes 0x0A and 0xFF give 0AFF. Any failure returns an empty string.
        /// </summary>
        internal static string PasswordEncrypt(string data)
        {
            try
            {
                using (var aes = new AesCryptoServiceProvider())
                {
                    aes.Key = Encoding.UTF8.GetBytes("AES-KEY-PLACEHLD");
                    aes.IV = Encoding.UTF8.GetBytes("AES-IV--PLACEHLD");
                    using (var e = new MemoryStream())
                    {
                        using (var cs = new CryptoStream(e, aes.CreateEncryptor(aes.Key, aes.IV), CryptoStreamMode.Write))
                        {
                            using (var writer = new BinaryWriter(cs))
                            {
                                writer.Write(Encoding.UTF8.GetBytes(data));
                            }
                            // ToArray runs only after the writer's using block has disposed the
                            // writer and, with it, the CryptoStream, which writes the final padded
                            // block; reading earlier would miss that block.
                            var result = e.ToArray();
                            return string.Join(string.Empty, result.Select(value => string.Format("{0:X2}", value)).ToArray());
                        }
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reverses PasswordEncrypt: it parses data two hex digits at a time into bytes, then
        /// decrypts them with the same key and IV. A trailing odd digit is ignored and pairs that
        /// do not parse are dropped. Input that fails decryption returns an empty string.
        /// </summary>
        internal static string PasswordDecrypt(string data)
        {
            try
            {
                using (var aes = new AesCryptoServiceProvider())
                {
                    aes.Key = Encoding.UTF8.GetBytes("AES-KEY-PLACEHLD");
                    aes.IV = Encoding.UTF8.GetBytes("AES-IV--PLACEHLD");
                    var list = new List<byte>();
                    for (var i = 0; i < data.Length - 1; i += 2)
                    {
                        int value;
                        if (StringUtils.TryParseInteger("0x" + data.Substring(i, 2), out value))
                            list.Add((byte)value);
                    }
                    using (var e = new MemoryStream(list.ToArray()))
                    {
                        using (var cs = new CryptoStream(e, aes.CreateDecryptor(aes.Key, aes.IV), CryptoStreamMode.Read))
                        {
                            // StreamReader decodes the plaintext with its default UTF-8 encoding,
                            // matching the UTF-8 bytes written by PasswordEncrypt.
                            using (var reader = new StreamReader(cs))
                            {
                                return reader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
