using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Fills a <see cref="SpiEncoderProject"/> from a project document checked by the project
    /// reader. The information, voice sections and sentences are read here; each chip family reads
    /// its own options and sections in the overrides. Missing files are reported through the
    /// message hooks, which a front end replaces with dialogs; without them a missing file leaves
    /// its section empty, and with ShowMessage set the load fails.
    /// </summary>
    public abstract class Abstract_ProjectHelper
    {
        /// <summary>
        /// Answers of the message hooks, as the integer values of a message box result.
        /// </summary>
        protected const int CancelMessageBox = 2;
        protected const int NoMessageBox = 7;

        protected Abstract_ProjectHelper(SpiEncoderProject project)
        {
            Project = project;
        }

        /// <summary>
        /// 處理的檔案
        /// </summary>
        protected SpiEncoderProject Project { get; }

        /// <summary>
        /// Folder the project was saved from (ProjectDir); stored paths are re-based from it to the
        /// folder of the loaded document.
        /// </summary>
        protected string BasePath { get; private set; } = string.Empty;

        /// <summary>
        /// Version of the tool that wrote the project.
        /// </summary>
        protected ProductVersion Product { get; private set; }

        /// <summary>
        /// Whether problems are reported through the message hooks while loading.
        /// </summary>
        protected bool ShowMessage { get; private set; }

        /// <summary>
        /// Set once the user has answered No or Cancel; later problems reuse LastMessageBox.
        /// </summary>
        protected bool IsNotShowMessageChangePath { get; set; }

        protected int LastMessageBox { get; set; }

        /// <summary>
        /// True when something was repaired or changed while loading, so the project should be
        /// saved again.
        /// </summary>
        public bool OnlySave { get; protected set; }

        /// <summary>
        /// 將XML文件內容讀入專案
        /// </summary>
        /// <param name="xmlDocument">由專案讀取器驗證過的XML文件</param>
        /// <param name="showMessage">是否透過訊息顯示問題</param>
        /// <param name="onlySave">起始的OnlySave值</param>
        internal void XmlDocumentToProject(XmlDocument xmlDocument, bool showMessage, bool onlySave)
        {
            ShowMessage = showMessage;
            OnlySave = onlySave;
            IsNotShowMessageChangePath = false;
            LastMessageBox = 0;
            BasePath = GetValue(xmlDocument, NodeName.INFORMATION, NodeName.PROJECT_DIR);

            var root = xmlDocument.DocumentElement;
            Product = root == null ? new ProductVersion() : new ProductVersion(
                ValueOrZero(GetValue(NodeName.PRODUCT_MAJOR, root)),
                ValueOrZero(GetValue(NodeName.PRODUCT_MINOR, root)),
                ValueOrZero(GetValue("productNyBuild", root)),
                ValueOrZero(GetValue("productRevision", root)));

            SetInformation(xmlDocument);

            SetVoiceOption(xmlDocument);
            SetLEDStripOption(xmlDocument);
            SetMidiOption(xmlDocument);
            SetActionOption(xmlDocument);

            SetVoiceSection(xmlDocument);
            SetTone(xmlDocument);
            SetMidiSection(xmlDocument);
            SetActionSection(xmlDocument);
            SetUserDefinedSection(xmlDocument);
            SetCyberonVoiceRecognitionSection(xmlDocument);
            SetRecordSection(xmlDocument);
            SetLEDStringSection(xmlDocument);
            SetLEDStripSection(xmlDocument);
            SetVoiceTagSection(xmlDocument);
            SetReservedSections(xmlDocument);

            SetSentences(xmlDocument);
        }

        private static string ValueOrZero(string value) => string.IsNullOrEmpty(value) ? "0" : value;

        #region Information

        /// <summary>
        /// Series first, so that the rules of the project's chip family are in place before
        /// anything else is read; then flash size, pairing code and the protection flags.
        /// </summary>
        protected virtual void SetInformation(XmlDocument xmlDocument)
        {
            SetValue(Project.Info.Chip, xmlDocument, NodeName.INFORMATION, NodeName.SERIES);
            SetValue(Project.Info.SPIFlashSize, xmlDocument, NodeName.INFORMATION, NodeName.SPI_FLASH_SIZE);

            var pairingCode = GetValue(xmlDocument, NodeName.INFORMATION, NodeName.PAIRING_CODE);
            if (!string.IsNullOrEmpty(pairingCode))
            {
                Project.Info.PairingCode.Enabled = true;
                Project.Info.PairingCode.Value = ProjectFactory.PasswordDecrypt(pairingCode);
            }

            if (bool.TryParse(GetValue(xmlDocument, NodeName.INFORMATION, NodeName.N25Q_SERIES_ONLY), out var n25QSeriesOnly))
                Project.Info.N25QSeriesOnly.Value = n25QSeriesOnly;

            if (bool.TryParse(GetValue(xmlDocument, NodeName.INFORMATION, NodeName.ANTI_COPY), out var antiCopy))
            {
                Project.Info.AntiCopy.Enabled = true;
                Project.Info.AntiCopy.Value = antiCopy;
            }
        }

        #endregion

        #region Voice section

        /// <summary>
        /// Each Node becomes one voice section. The options that decide how the file is read are
        /// set before the path, the ones that depend on the file after it.
        /// </summary>
        protected virtual void SetVoiceSection(XmlDocument xmlDocument)
        {
            XmlNodeList list = GetXmlElement(xmlDocument.DocumentElement, NodeName.SECTION, NodeName.VOICE_SECTION)?.SelectNodes(NodeName.NODE);
            if (list == null || list.Count == 0)
                return;

            var isSetAgeStamp = true;
            var latestSongFilePath = string.Empty;

            foreach (XmlElement xmlNode in list.OfType<XmlElement>())
            {
                // Sections are capped at Max; further nodes are dropped.
                if (Project.VoiceSection.Max <= Project.VoiceSection.Items.Count)
                    break;

                AddVoiceSection();
                var section = Project.VoiceSection.Items[Project.VoiceSection.Items.Count - 1];
                SetBeforeVoiceSectionOption(section, xmlNode);

                var ageStampText = GetValue(NodeName.AGE_STAMP, xmlNode);
                var reAgeStamp = !string.IsNullOrEmpty(ageStampText) && Convert.ToInt64(ageStampText) != 0 ? new DateTime(Convert.ToInt64(ageStampText)) : DateTime.Now;
                var filePath = GetValue(NodeName.SONG_FILE, xmlNode);
                if (!bool.TryParse(GetValue(NodeName.PATH_RELATIVELY, xmlNode), out var isSetPathname))
                    isSetPathname = false;
                var reSongFile = GetValue(NodeName.SONG_FILE_BACKGROUND, xmlNode);

                if (!string.IsNullOrEmpty(filePath))
                {
                    if (!string.IsNullOrEmpty(BasePath) && !isSetPathname)
                        filePath = ProjectFactory.ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, ProjectFactory.GetRelativePath(BasePath, filePath));

                    // A folder the user chose for an earlier missing file is tried first.
                    if (!File.Exists(filePath) && !string.IsNullOrEmpty(latestSongFilePath))
                        filePath = Path.Combine(Path.GetDirectoryName(latestSongFilePath), Path.GetFileName(filePath));

                    var newFilePath = string.Empty;
                    var newTitle = string.Empty;
                    var isDone = false;
                    var isException = false;
                    var isNotShowMessage = false;
                    while (!isDone)
                    {
                        SaveMouse();
                        try
                        {
                            if (!File.Exists(!string.IsNullOrEmpty(newFilePath) ? newFilePath : filePath))
                            {
                                newFilePath = filePath;
                                newTitle = newFilePath;
                                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle)));
                            }
                            MouseWait();
                            newTitle = newFilePath != string.Empty ? newFilePath : filePath;
                            section.Path = newTitle;
                            LoadMouse();

                            if (isException && YesNoMessageBoxShow(ErrorCode.I0008))
                                latestSongFilePath = newTitle;

                            // A file changed since the project was saved is reported once per
                            // load, unless the user turns the check off.
                            if (isSetAgeStamp && File.Exists(section.Path) && Math.Abs(new TimeSpan(File.GetLastWriteTime(section.Path).Ticks - reAgeStamp.Ticks).TotalSeconds) >= 2)
                            {
                                if (MessageBoxShow(new[] { ErrorCode.W0000, ErrorCode.I0005 }, section.Label))
                                    isSetAgeStamp = false;
                                OnlySave = true;
                            }
                            isDone = true;
                        }
                        catch (Exception ex)
                        {
                            LoadMouse();
                            isException = ex.Message == MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle));
                            var result = 0;
                            if (ShowMessage)
                                result = IsNotShowMessageChangePath ? LastMessageBox : ErrorMessageBoxShow(ex.Message);
                            else
                                isNotShowMessage = true;
                            VoiceSectionErrorAction(xmlDocument, section, result, ref newFilePath, ref filePath, ref isDone);
                            if (ShowMessage && !IsNotShowMessageChangePath)
                                IsNotShowMessageChangePath = result == NoMessageBox || result == CancelMessageBox;
                            LastMessageBox = result;
                        }

                        if (isNotShowMessage && !ShowMessage)
                            break;
                    }

                    if (!string.IsNullOrEmpty(reSongFile) && section.Path != reSongFile)
                        OnlySave = true;
                }

                SetAfterVoiceSectionOption(section, xmlNode, Product);
            }
        }

        #endregion

        #region Sentence

        /// <summary>
        /// Rebuilds the sentences in document order. A step names its section by label (V000,
        /// M000, A000); MuteNNN and MarkNNN point at the NNN-th node of the Mute and Mark sections,
        /// which are created anew for the step. A name that matches nothing leaves an empty step.
        /// </summary>
        protected virtual void SetSentences(XmlDocument xmlDocument)
        {
            XmlNodeList sentences = GetXmlElement(xmlDocument.DocumentElement, "SentenceGroup", string.Empty, false)?.SelectNodes("Sentence");
            if (sentences == null || sentences.Count == 0)
                return;

            var sections = new Dictionary<string, ISection>();
            foreach (ISection section in Project.VoiceSection.Items.Cast<ISection>().Concat(Project.MidiSection.Items).Concat(Project.ActionSection.Items))
            {
                if (!sections.ContainsKey(section.Label))
                    sections.Add(section.Label, section);
            }

            var mutes = GetXmlElement(xmlDocument.DocumentElement, NodeName.SECTION, NodeName.MUTE_SECTION)?.SelectNodes(NodeName.NODE)?.OfType<XmlElement>().Select(node => GetValue(NodeName.MUTE, node)).ToList() ?? new List<string>();
            var marks = GetXmlElement(xmlDocument.DocumentElement, NodeName.SECTION, NodeName.MARK_SECTION)?.SelectNodes(NodeName.NODE)?.OfType<XmlElement>().Select(node => GetValue(NodeName.NUMBER, node)).ToList() ?? new List<string>();

            var sentenceIndex = 0;
            foreach (XmlElement sentence in sentences.OfType<XmlElement>())
            {
                var steps = sentence.SelectNodes("Step")?.OfType<XmlElement>().ToList();
                if (steps == null || steps.Count == 0)
                    continue;
                if (sentenceIndex >= Project.Sentences.Items.MaxSentenceCount)
                    break;

                foreach (var step in steps)
                {
                    var name = GetValue("sectionname", step);
                    ISection section = null;
                    if (sections.ContainsKey(name))
                    {
                        section = sections[name];
                    }
                    else if (TryGetIndex(name, NodeName.MUTE_SECTION, out var muteIndex) && muteIndex < mutes.Count && int.TryParse(mutes[muteIndex], out var mute))
                    {
                        section = Project.GenerateMuteSection(mute);
                    }
                    else if (TryGetIndex(name, NodeName.MARK_SECTION, out var markIndex) && markIndex < marks.Count && int.TryParse(marks[markIndex], out var mark))
                    {
                        section = Project.GenerateMarkSection(mark);
                    }
                    Project.AddStep(sentenceIndex, section);
                }
                sentenceIndex++;
            }
        }

        private static bool TryGetIndex(string name, string prefix, out int index)
        {
            index = -1;
            return name != null && name.StartsWith(prefix, StringComparison.Ordinal) && int.TryParse(name.Substring(prefix.Length), out index);
        }

        #endregion

        #region Chip family parts

        protected abstract void SetVoiceOption(XmlDocument xmlDocument);
        protected abstract void SetLEDStripOption(XmlDocument xmlDocument);
        protected abstract void SetMidiOption(XmlDocument xmlDocument);
        protected abstract void SetActionOption(XmlDocument xmlDocument);
        protected abstract void SetTone(XmlDocument xmlDocument);
        protected abstract void SetMidiSection(XmlDocument xmlDocument);
        protected abstract void SetActionSection(XmlDocument xmlDocument);
        protected abstract void SetUserDefinedSection(XmlDocument xmlDocument);
        protected abstract void SetCyberonVoiceRecognitionSection(XmlDocument xmlDocument);
        protected abstract void SetRecordSection(XmlDocument xmlDocument);
        protected abstract void SetLEDStringSection(XmlDocument xmlDocument);
        protected abstract void SetLEDStripSection(XmlDocument xmlDocument);
        protected abstract void SetVoiceTagSection(XmlDocument xmlDocument);
        protected abstract void SetReservedSections(XmlDocument xmlDocument);

        /// <summary>
        /// 增加語音區段預設值。
        /// </summary>
        protected internal abstract void AddVoiceSection();

        /// <summary>
        /// 設定路徑之前的語音區段選項。
        /// </summary>
        protected internal abstract void SetBeforeVoiceSectionOption(Voice_Section section, XmlElement xmlNode);

        /// <summary>
        /// 設定路徑之後的語音區段選項。
        /// </summary>
        protected internal abstract void SetAfterVoiceSectionOption(Voice_Section section, XmlElement xmlNode, ProductVersion product);

        /// <summary>
        /// Called when a voice file cannot be used; result is the answer of ErrorMessageBoxShow.
        /// A handler may give another file through filePath or end the retry through isSetNewData.
        /// </summary>
        protected virtual void VoiceSectionErrorAction(XmlDocument xmlDocument, Voice_Section section, int result, ref string filePath, ref string pathName, ref bool isSetNewData)
        {
        }

        #endregion

        #region Message hooks

        /// <summary>
        /// Cursor hooks around file loading; nothing to do without a window.
        /// </summary>
        protected virtual void SaveMouse()
        {
        }

        protected virtual void MouseWait()
        {
        }

        protected virtual void LoadMouse()
        {
        }

        /// <summary>
        /// A question with no one to answer it is answered No.
        /// </summary>
        protected virtual bool YesNoMessageBoxShow(ErrorCode type, params object[] parameter) => false;

        /// <summary>
        /// Without a window, an error ends a load that reports its problems (ShowMessage); any
        /// other message is only traced.
        /// </summary>
        protected virtual void MessageBoxShow(ErrorCode type, params object[] parameter)
        {
            var text = MessageFactory.GetMaessage(type, parameter);
            if (ShowMessage && type.IsError())
                throw new Exception(text);
            System.Diagnostics.Trace.TraceWarning(text);
        }

        /// <summary>
        /// Reports a file that changed since the project was saved; true turns the check off for
        /// the rest of the load. Without a window, a load that reports its problems fails, as the
        /// project must be built again; otherwise the notice is traced once.
        /// </summary>
        protected virtual bool MessageBoxShow(ErrorCode[] types, params object[] parameter)
        {
            var text = string.Join(Environment.NewLine, types.Select(type => MessageFactory.GetMaessage(type, parameter)));
            if (ShowMessage)
                throw new Exception(text);
            System.Diagnostics.Trace.TraceWarning(text);
            return true;
        }

        /// <summary>
        /// Reports a file that cannot be used and returns the answer as a message box result.
        /// Without a window the load fails with the message.
        /// </summary>
        protected virtual int ErrorMessageBoxShow(string text)
        {
            throw new Exception(text);
        }

        #endregion

        #region Xml

        /// <summary>
        /// text of the first nodeName element whose name attribute is name and whose text is not
        /// empty, anywhere in the document; string.Empty when there is none.
        /// </summary>
        protected internal static string GetValue(XmlDocument xmlDocument, string nodeName, string name)
        {
            if (xmlDocument?.DocumentElement == null)
                return string.Empty;
            var nodeList = xmlDocument.DocumentElement.SelectNodes("//" + nodeName + (name == string.Empty ? name : "[@name='" + name + "' and @text!='']"));
            if (nodeList == null || nodeList.Count <= 0)
                return string.Empty;
            return ((XmlElement)nodeList[0]).GetAttributeNode(NodeName.TEXT)?.Value ?? string.Empty;
        }

        /// <summary>
        /// Value of an attribute of the element; string.Empty when it is absent.
        /// </summary>
        protected internal static string GetValue(string name, XmlElement xmlElement)
        {
            var nodeList = xmlElement?.SelectNodes("@" + name);
            if (nodeList == null || nodeList.Count == 0)
                return string.Empty;
            return nodeList[0].Value ?? string.Empty;
        }

        /// <summary>
        /// First nodeName element with the given name attribute, searched in the whole document or
        /// only among the direct children; null when there is none.
        /// </summary>
        protected internal static XmlElement GetXmlElement(XmlElement xmlElement, string nodeName, string name = "", bool isDocumentElement = true)
        {
            var nodeList = xmlElement?.SelectNodes((isDocumentElement ? "//" : string.Empty) + nodeName + (name == string.Empty ? string.Empty : "[@name='" + name + "']"));
            if (nodeList == null || nodeList.Count == 0)
                return null;
            return (XmlElement)nodeList[0];
        }

        /// <summary>
        /// Sets an option from an Information element; a missing or unreadable text leaves the
        /// option as it is, and a list option refuses values that are not in its list.
        /// </summary>
        protected internal static void SetValue<T>(BaseOption<T> option, XmlDocument xmlDocument, string nodeName, string name)
        {
            SetText(option, GetValue(xmlDocument, nodeName, name), false);
        }

        /// <summary>
        /// Sets an option from an attribute of a section node.
        /// </summary>
        protected internal static void SetValue<T>(BaseOption<T> option, string name, XmlElement xmlNode, bool showMessage = false)
        {
            SetText(option, GetValue(name, xmlNode), showMessage);
        }

        private static void SetText<T>(BaseOption<T> option, string text, bool showMessage)
        {
            if (option == null || string.IsNullOrEmpty(text))
                return;
            try
            {
                option.Value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
            }
            catch (Exception ex)
            {
                // The stored text does not fit the option; the option keeps its value.
                if (showMessage)
                    System.Diagnostics.Trace.TraceWarning($"{text}: {ex.Message}");
            }
        }

        #endregion
    }
}
