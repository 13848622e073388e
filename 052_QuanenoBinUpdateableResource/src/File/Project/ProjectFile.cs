/*
 * Reads, writes and exports the XML project file whose FormatVersion is tagged UpdateableResource.
 * Read loads a Project root and checks its FormatVersion major number against this class's own
 * Version. It then gathers the chip options, the LED build options, the IAP reserve option and the
 * per-section source lists into a ProjectFileInfo with absolute paths. Write turns such a
 * ProjectFileInfo back into XML, with paths relative to info.FilePath. Export chains the two: it
 * re-reads a project from disk, copies its section files into a temporary udrResource tree,
 * re-points the in-memory paths to those copies, writes the project beside them and copies the
 * tree to the destination. Reader and writer both find elements by their Name attributes, so they
 * must keep the same element and attribute names.
 */
using Quaneno.Action;
using Quaneno.Bin.UpdateableResource.Data.Export;
using Quaneno.Bin.UpdateableResource.Data.Option.LedStrip;
using Quaneno.Bin.UpdateableResource.Data.Option.Reserve;
using Quaneno.Bin.UpdateableResource.Data.Section;
using Quaneno.Bin.UpdateableResource.Data.Version;
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Bin.UpdateableResource.Utils;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Quaneno.Bin.UpdateableResource.File.Project
{
    /// <summary>
    /// 工程檔
    /// </summary>
    public class ProjectFile : IFile
    {
        #region 基本
        #region IFile 成員

        /// <summary>
        /// Written as the Name of the FormatVersion element on every save through Version. Read
        /// requires the Name it reads back to be non-empty but never compares it with this value.
        /// </summary>
        private const string ProjectName = "UpdateableResource";
        public VersionData Version => new VersionData() { Name = ProjectName, Version = new System.Version(2, 5, 0, 0) };

        /// <summary>
        /// Does not throw to the caller: each failure becomes a ProjectFileResult with
        /// ResultType.Error and a null FileInfo. Faults raised deliberately below as
        /// FaultException&lt;string&gt; keep their own text. Any other exception, such as malformed
        /// XML or a failed Enum.Parse inside a section reader, is reported only as the generic
        /// "doesn't support!" text. The parameter argument is not read.
        /// </summary>
        public IFileResult Read(string filePath, object parameter = null)
        {
            try
            {
                string path = filePath;
                // Checking existence before XDocument.Load gives a missing file its own message
                // instead of the generic one the outer catch would produce.
                if (!System.IO.File.Exists(path))
                {
                    throw new FaultException<string>($"{path} file is not exist!");
                }
                XDocument xDocument = XDocument.Load(path);
                // Element on the document looks only at the root. A root not named Project, or one
                // in an XML namespace, is rejected with the unsupported message.
                XElement projectElement = xDocument.Element("Project");
                if (projectElement == null)
                {
                    throw new FaultException<string>($"{path} doesn't support!");
                }
                // FormatVersion is mandatory. ReadVersionData returns null unless the element has
                // a Name and four integer parts, and that null is turned into the same unsupported
                // fault.
                VersionData fileVersionData = ReadFormatVersion(projectElement);
                if ((fileVersionData == null) || (fileVersionData.Version == null))
                {
                    throw new FaultException<string>($"{path} doesn't support!");
                }

                var versionData = this.Version.Version;
                if (fileVersionData.Version.Major > versionData.Major)
                {
                    throw new FaultException<string>($"{path} is created in a newer version not supported by the current version.");

                }
                // ToolInformation is optional. A missing or malformed element leaves ToolVersion
                // null, and Write then leaves the element out.
                VersionData? toolVersionData = ReadToolInformation(projectElement);
                // ReadSeries and ReadIcBody catch their own errors and fall back to Non, so a bad
                // chip option never fails the read.
                ChipFamily seriesEnum = ReadSeries(projectElement);
                MaskRomId ibBodyEnum = ReadIcBody(projectElement);


                // The four option readers return null instead of throwing when their element is
                // missing or a value cannot be converted. A null here makes Write omit the
                // matching element later.
                IapReserveOption iapReserveOption = ReadIapReserveOption(projectElement);
                SingleStringOption ledSingleStringOption = ReadSingleStringOption(projectElement);
                SyncPlayOption ledSyncPlayOption = ReadSyncPlayOption(projectElement);
                ScrollingTextOption ledScrollingTextOption = ReadScrollingTextOption(projectElement);

                // The section readers do not catch exceptions. One audio or LED strip entry with
                // an unparsable enum setter makes the whole Read fail. Each returned list is
                // non-null and is empty when its group element is absent.
                List<UserDefinedData> userDefinedSource = ReadUserDefinedSource(projectElement, path);
                List<CvrData> cvrSource = ReadCvrSource(projectElement, path);
                List<RecordData> recordSource = ReadRecordSource(projectElement, path);
                List<VoiceTagData> voiceTagSource = ReadVoiceTagSource(projectElement, path);
                List<LedStripData> ledStripSource = ReadLedStripSource(projectElement, path);
                List<ActionData> actionSource = ReadActionSource(projectElement, path);
                // QMD is a single entry rather than a list, and it is null when the file has no
                // Qmd element with a Path.
                QmdData qmdSource = ReadQmdSource(projectElement, path);
                List<MidiData> midiSource = ReadMidiSource(projectElement, path);
                List<AudioData> audioSource = ReadAudioSource(projectElement, path);


                // FilePath keeps the path that was read. Write later saves to it and uses it as
                // the base for every relative source path.
                ProjectFileInfo info = new ProjectFileInfo()
                {
                    FilePath = path,
                    ToolVersion = toolVersionData,
                    ChipFamily = seriesEnum,
                    IcBody = ibBodyEnum,

                    IapReserveOption = iapReserveOption,
                    LedSingleStringOption = ledSingleStringOption,
                    LedSyncPlayOption = ledSyncPlayOption,
                    LedScrollingTextOption = ledScrollingTextOption,

                    AudioSource = audioSource,
                    QmdSource = qmdSource,
                    MidiSource = midiSource,
                    CvrSource = cvrSource,
                    ActionSource = actionSource,
                    UserDefinedSource = userDefinedSource,
                    LedStripSource = ledStripSource,
                    VoiceTagSource = voiceTagSource,
                    RecordSource = recordSource,

                };
                return new ProjectFileResult()
                {
                    ResultType = ResultType.Success,
                    Message = string.Empty,
                    FileInfo = info
                };
            }
            catch (FaultException<string> fex)
            {
                // Deliberate faults raised above are reported with the exception's Code, which
                // keeps them apart from the fixed text of the next catch.
                string errorMessage = fex.Code;
                return new ProjectFileResult()
                {
                    ResultType = ResultType.Error,
                    Message = errorMessage,
                    FileInfo = null
                };
            }
            catch (Exception ex)
            {
                // The result message is the fixed "doesn't support!" text with filePath, whatever
                // the exception was.
                string message = ex.Message;
                return new ProjectFileResult()
                {
                    ResultType = ResultType.Error,
                    Message = $"{filePath} doesn't support!",
                    FileInfo = null
                };
            }
        }

        /// <summary>
        /// Serialises the whole ProjectFileInfo to info.FilePath and overwrites any file there. It
        /// returns false and passes a message when fileInfo is not a ProjectFileInfo or when any
        /// step throws, for example a null string reaching an XAttribute or a null list being
        /// enumerated. All elements are built before the file is opened, so failures while building
        /// leave an existing file untouched.
        /// </summary>
        public bool Write(Action<string> message, IFileInfo fileInfo)
        {
            try
            {
                ProjectFileInfo info = fileInfo as ProjectFileInfo;
                if (info == null)
                {
                    // A null fileInfo also lands here, since the as cast yields null.
                    message($"fileInfo type error!");
                    return false;
                }

                // The stamp written is this class's own Version, not the one the file was read
                // with, so saving a 2.x file rewrites its FormatVersion as 2.5.0.0.
                var versionData = Version;
                XElement fileVersionElement = FileVersionElement(versionData);

                VersionData toolVersionData = info.ToolVersion;
                // ToolVersionElement, ReserveOptionGroupElemenet and BuildOptionGroupElemenet can
                // return null. XContainer.Add ignores null content, so those elements are simply
                // absent from the saved file.
                XElement toolVersionElement = ToolVersionElement(toolVersionData);
                XElement optionGroupElement = OptionGroupElement(info);
                XElement reserveOptionElements = ReserveOptionGroupElemenet(info);
                XElement buildOptionElements = BuildOptionGroupElemenet(info);

                // The nine source group builders return an element even when their list is null or
                // empty, so a saved project carries each of these group elements.
                XElement userDefinedGroup = UserDefinedGroupElement(info);
                XElement cvrGroup = CvrGroupElement(info);
                XElement voiceTagGroup = VoiceTagGroupElement(info);
                XElement recordGroup = RecordGroupElement(info);
                XElement ledStripGroup = LedStripGroupElement(info);
                XElement actionGroup = ActionGroupElement(info);
                XElement qmdGroup = QmdGroupElement(info);
                XElement midiGroup = MidiGroupElement(info);
                XElement audioGroup = AudioGroupElement(info);



                // Every group element above computed its relative paths from this same path.
                // Export changes FilePath before calling Write so that the relative paths match
                // the place the file is saved.
                string path = info.FilePath;

                // The order of Add calls is the order of elements in the saved file. Read finds
                // each element by name, so reordering does not affect loading.
                XElement uDRProjectData = new XElement("Project");
                uDRProjectData.Add(fileVersionElement);
                uDRProjectData.Add(toolVersionElement);
                uDRProjectData.Add(optionGroupElement);
                uDRProjectData.Add(reserveOptionElements);
                uDRProjectData.Add(buildOptionElements);
                uDRProjectData.Add(userDefinedGroup);
                uDRProjectData.Add(cvrGroup);
                uDRProjectData.Add(recordGroup);
                uDRProjectData.Add(voiceTagGroup);
                uDRProjectData.Add(ledStripGroup);
                uDRProjectData.Add(actionGroup);
                uDRProjectData.Add(qmdGroup);
                uDRProjectData.Add(midiGroup);
                uDRProjectData.Add(audioGroup);
                // UTF8Encoding(false) writes no byte-order mark, and Formatting.Indented puts each
                // element on its own line. The using block closes the file even if Save throws.
                using (XmlTextWriter writer = new XmlTextWriter(path, new UTF8Encoding(false)) { Formatting=Formatting.Indented})
                {
                    XDocument xml = new XDocument(uDRProjectData);
                    xml.Save(writer);
                }
                return true;
            }
            catch (Exception ex)
            {
                string errorMessage = ex.Message;
                message(errorMessage);
                return false;
            }
        }
        #endregion IFile 成員

        #region 導出

        /// <summary>
        /// 匯出工程檔
        /// </summary>
        /// <param name="callBack"></param>
        /// <param name="exportInfo"></param>
        /// <returns></returns>
        public bool Export(Action<string> callBack, ExportProjectInfo exportInfo)
        {
            // Works from the project file on disk, not from an in-memory ProjectFileInfo: it
            // re-reads exportInfo.ProjectPath, so unsaved edits are not exported. The steps must
            // run in this order. Copying uses each entry's original FilePath, the path rewrite
            // then overwrites those paths, and Write computes relative paths from the rewritten
            // project path. Each failure is reported through callBack and returns false.
            try
            {
                string projectPath = exportInfo.ProjectPath;
                string targetFolder = exportInfo.DestinationFolder;
                bool isCheckSourceExist = exportInfo.IsCheckSourceExist;
                // Only an empty destination is rejected here. Whether the folder exists is left to
                // the IOUtils.CopyDirectory call at the end.
                if (string.IsNullOrEmpty(targetFolder))
                {
                    callBack($"Destination folder is empty!");
                    return false;
                }

                // Read does not throw and returns a ProjectFileResult on every path, so the cast
                // succeeds, and its Message is the text to pass on when loading fails.
                ProjectFileResult pfrInfo = (Read(projectPath, null) as ProjectFileResult);
                if (pfrInfo.ResultType != ResultType.Success)
                {
                    callBack(pfrInfo.Message);
                    return false;
                }

                ProjectFileInfo info = (pfrInfo.FileInfo as ProjectFileInfo);
                if (info == null)
                {
                    // Returns false without calling callBack.
                    return false;
                }

                // Copies go one level below the temporary project folder. Every copied source ends
                // up under the temp folder, then udrResource, then its section subfolder, and the
                // written project refers to it there.
                string resourceFolderName = "udrResource";
                // All work happens in a TempDir. Nothing is written to the destination before the
                // final CopyDirectory, so a failure in an earlier step leaves the destination
                // folder as it was.
                using (TempDir t = new TempDir("udrExport"))
                {
                    //建構暫存工程檔資料夾
                    string tempFolder = t.WorkDir;
                    string resourceTempFolder = Path.Combine(tempFolder, resourceFolderName);
                    // The resource folder must exist before ExportProjectResource runs, because
                    // that method creates only the per-section subfolders beneath it.
                    Directory.CreateDirectory(resourceTempFolder);

                    //導出工程檔與默認分區數據源到暫時目錄
                    string exportMessage = String.Empty;
                    // With isCheckSourceExist true, the first kind with a missing or uncopyable
                    // file aborts the export. With it false, the export carries on past missing
                    // files.
                    if (!ExportProjectResource((m) => { exportMessage = m; },
                         info, resourceTempFolder, isCheckSourceExist))
                    {
                        // The lambda keeps only the most recent message it was given, so
                        // exportMessage holds the last text ExportProjectResource reported.
                        callBack(exportMessage);

                        return false;
                    }


                    //改變當前工程檔相關數據來源檔目錄
                    string writeMessage = string.Empty;
                    // Must follow the copy step. It replaces each copied entry's FilePath with its
                    // location under the resource folder, and the project's FilePath with one in
                    // the temp folder, so the original paths are gone afterwards.
                    ChangeProjectToExportPath(info, tempFolder, resourceTempFolder);

                    //輸出工程檔到暫時目錄
                    bool isWriteSuccess = this.Write((m) => { writeMessage = m; }, info);
                    if (!isWriteSuccess)
                    {
                        callBack(writeMessage);
                        return false;
                    }

                    //將導出暫存檔複製到指定位置
                    IOUtils.CopyDirectory(tempFolder, targetFolder, true);


                    // Reached only after CopyDirectory returned. The TempDir is disposed when the
                    // using block ends.
                    callBack($"Export succeeded!");
                    return true;
                }


            }
            catch (Exception ex)
            {
                // Exceptions from the temp folder, the copy or any other step end here and keep
                // their own message, unlike Read, which replaces most messages with a fixed text.
                callBack(ex.Message);
                return false;
            }

        }

        /// <summary>
        /// 改變工程檔裡的所有數據檔來源路徑
        /// </summary>
        /// <param name="exportFolder"></param>
        /// <param name="resourceFolder"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private void ChangeProjectToExportPath(ProjectFileInfo info, string exportFolder, string resourceFolder)
        {
            // Keeps the project's file name and moves it into exportFolder: a project at
            // C:\work\demo.xml with export folder T becomes T\demo.xml. Write then uses this path
            // both as its save target and as the base for relative paths.
            info.FilePath = Path.Combine(exportFolder, Path.GetFileName(info.FilePath));

            //改變音源檔目錄
            ChangeFilePath(info.AudioSource, resourceFolder);

            // QmdSource is a single QmdData, so this call binds to the single-item overload with T
            // = QmdData and maps to the midi folder. Only audio, QMD, action, LED strip, CVR and
            // user-defined entries are re-pointed. MIDI, voice tag and record entries keep their
            // original paths, matching the six kinds ExportProjectResource copies.
            ChangeFilePath(info.QmdSource, resourceFolder);
            ChangeFilePath(info.ActionSource, resourceFolder);

            ChangeFilePath(info.LedStripSource, resourceFolder);
            ChangeFilePath(info.CvrSource, resourceFolder);
            ChangeFilePath(info.UserDefinedSource, resourceFolder);
        }

        /// <summary>
        /// Copies the six kinds of section sources into per-kind subfolders of folder. It returns
        /// false only on a null info, an empty folder or, when isCheckExist is true, the first kind
        /// whose copy fails. Messages collected otherwise are joined with " \r\n" and sent once at
        /// the end, and the method still returns true.
        /// </summary>
        private bool ExportProjectResource(Action<string> callBack, ProjectFileInfo info, string folder, bool isCheckExist)
        {
            if (info == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(folder))
            {
                return false;
            }
            List<string> messageList = new List<string>();
            #region //檔名或路徑有問題都不給過
            string message = String.Empty;
            // The list overload returns true whenever isCheckExist is false. For list kinds this
            // branch therefore runs only in strict mode, and in non-strict mode the else branches
            // are reached only by the QMD call below.
            if (!ExportFile<AudioData>((m) => { message = m; }, info.AudioSource, folder, isCheckExist))
            {
                if (isCheckExist)
                {
                    callBack(message);
                    return false;
                }
                else
                {
                    messageList.Add(message);
                }
            }

            message = String.Empty;
            if (!ExportFile<ActionData>((m) => { message = m; }, info.ActionSource, folder, isCheckExist))
            {
                if (isCheckExist)
                {
                    callBack(message);
                    return false;
                }
                else
                {
                    messageList.Add(message);
                }
            }


            message = String.Empty;
            // QMD goes through the single-item overload, which takes no isCheckExist and returns
            // false on a missing file. That false result is handled by the same strict and
            // non-strict branches as the lists.
            if (!ExportFile<QmdData>((m) => { message = m; }, info.QmdSource, folder))
            {
                if (isCheckExist)
                {
                    callBack(message);
                    return false;
                }
                else
                {
                    messageList.Add(message);
                }
            }

            message = String.Empty;
            if (!ExportFile<UserDefinedData>((m) => { message = m; }, info.UserDefinedSource, folder, isCheckExist))
            {
                if (isCheckExist)
                {
                    callBack(message);
                    return false;
                }
                else
                {
                    messageList.Add(message);
                }
            }

            message = String.Empty;
            if (!ExportFile<CvrData>((m) => { message = m; }, info.CvrSource, folder, isCheckExist))
            {
                if (isCheckExist)
                {
                    callBack(message);
                    return false;
                }
                else
                {
                    messageList.Add(message);
                }
            }
            message = String.Empty;
            if (!ExportFile<LedStripData>((m) => { message = m; }, info.LedStripSource, folder, isCheckExist))
            {
                if (isCheckExist)
                {
                    callBack(message);
                    return false;
                }
                else
                {
                    messageList.Add(message);
                }
            }

            #endregion

            // Non-strict mode ends here: the gathered messages are reported together, and true is
            // returned so Export goes on to write the project.
            if (messageList.Count > 0)
            {
                callBack(string.Join(" \r\n", messageList));
            }

            return true;
        }

        /// <summary>
        /// Copies each item through the single-item overload with the same T, so all items land in
        /// the folder for the list's element type, and a null list counts as success. In strict
        /// mode the first failure stops the loop and returns false after reporting the messages
        /// gathered so far. Otherwise every item is tried, any messages are sent once at the end,
        /// and the result is true.
        /// </summary>
        private bool ExportFile<T>(Action<string> callBack, List<T> itemList, string folder, bool isCheckExist)
        {
            if (itemList == null)
            {
                return true;
            }
            List<string> messageList = new List<string>();
            foreach (var item in itemList)
            {
                string message = string.Empty;
                // The message is captured per item. A successful copy or a skipped item leaves it
                // empty and adds nothing to the list.
                bool isSuccess = ExportFile((m) => { message = m; }, item, folder);
                if (!string.IsNullOrEmpty(message))
                {
                    messageList.Add(message);
                }

                if (!isSuccess && isCheckExist)
                {
                    if (messageList.Count > 0)
                    {
                        callBack(string.Join(" \r\n", messageList));
                    }
                    return false;
                }
            }

            if (messageList.Count > 0)
            {
                callBack(string.Join(" \r\n", messageList));
            }
            return true;
        }

        /// <summary>
        /// Returns true for anything that is not IFileData, for reserved entries, and when a file
        /// of the same name already sits in the target subfolder. It returns false with a message
        /// when the source is missing or when creating the folder or copying throws.
        /// </summary>
        private bool ExportFile<T>(Action<string> callBack, T item, string folder)
        {
            try
            {
                IFileData fileData = item as IFileData;
                if (fileData == null)
                {
                    return true;
                }
                // Reserved entries are not copied. ChangeFilePath skips them too, so their paths
                // pass through the export unchanged.
                if (fileData.IsReserve)
                {
                    return true;
                }


                // Two entries of one kind with the same file name in different folders, such as
                // A\x.wav and B\x.wav, share one target. Only A's file is copied, and
                // ChangeFilePath later points both entries at that copy.
                string filePath = fileData.FilePath;

                //取得要複製的目檔
                string subfolderName = SectionFolderName(typeof(T));
                string subfolderPath = Path.Combine(folder, subfolderName);
                // The subfolder is created before the source check, so a missing source still
                // leaves an empty section folder in the temp tree.
                if (!Directory.Exists(subfolderPath))
                {
                    Directory.CreateDirectory(subfolderPath);
                }

                //當檔不存在錯誤
                if (!System.IO.File.Exists(filePath))
                {
                    callBack($"{filePath} is not exist!");
                    return false;
                }

                //要複製的目標檔路徑
                string targetFilePath = Path.Combine(subfolderPath, Path.GetFileName(filePath));

                //目標目錄有同名檔()無論他是否與原始檔一樣都跳過 不給複製
                if (System.IO.File.Exists(targetFilePath))
                {
                    //不做任何事
                    return true;
                }
                //複製數據檔到目標目錄
                System.IO.File.Copy(filePath, targetFilePath, true);
                return true;
            }
            catch (Exception ex)
            {
                // Errors such as denied access are returned as a message rather than thrown, so
                // the list overload can decide whether to stop.
                callBack(ex.Message);
                return false;
            }

        }

        /// <summary>
        /// ChangeFilePath
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileList"></param>
        /// <param name="folder"></param>
        private void ChangeFilePath<T>(List<T> fileList, string folder)
        {
            // A null list is left alone, matching how ExportFile treats a null list.
            if (fileList == null)
            {
                return;
            }

            foreach (T item in fileList)
            {
                // Each item is passed with T as the list's element type, so all entries of one
                // list map to the same section folder. The single-item overload's bool result is
                // not used here.
                ChangeFilePath(item, folder);
            }
        }

        /// <summary>
        /// 改變數據檔路徑到指定目錄
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        private bool ChangeFilePath<T>(T data, string folder)
        {
            // Returns false for items that are not IFileData and true otherwise. The new path is
            // folder, then the section folder, then the old file name: an AudioData at
            // C:\src\a.wav with folder R becomes R\voice\a.wav, which is where ExportFile copied
            // it.
            IFileData fileData = data as IFileData;
            if (fileData == null)
            {
                return false;
            }
            if (fileData.IsReserve)
            {
                return true;
            }

            string subfolderName = SectionFolderName(typeof(T));
            string targetFilePath = Path.Combine(folder, subfolderName, Path.GetFileName(fileData.FilePath));
            fileData.SetFilePath(targetFilePath);
            return true;
        }

        /// <summary>
        /// Maps a section data type to its subfolder name under the export resource folder. Only
        /// the six exported kinds have names. QmdData goes to midi, which no other kind uses, and
        /// MidiData, VoiceTagData, RecordData, null or any other type get an empty string.
        /// </summary>
        public string SectionFolderName(Type sectionType)
        {
            if (sectionType != null)
            {
                if (sectionType == typeof(AudioData))
                {
                    return "voice";
                }
                else if (sectionType == typeof(QmdData))
                {
                    return "midi";
                }
                else if (sectionType == typeof(ActionData))
                {
                    return "action";
                }
                else if (sectionType == typeof(LedStripData))
                {
                    return "ledstrip";
                }
                else if (sectionType == typeof(CvrData))
                {
                    return "cvr";
                }
                else if (sectionType == typeof(UserDefinedData))
                {
                    return "userdefined";
                }
            }

            return string.Empty;
        }
        #endregion

        #region 讀檔

        #region 公有
        /// <summary>
        /// 讀取本工具的版本號資訊
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private VersionData? ReadFormatVersion(XElement projectElement)
        {
            // This is the element Read checks against this class's own major version.
            return ReadVersionData(projectElement, "FormatVersion");
        }

        /// <summary>
        /// 讀取匯出專案用的工具版本號資訊
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private VersionData? ReadToolInformation(XElement projectElement)
        {
            // ToolInformation uses the same attribute layout as FormatVersion, so both are parsed
            // by ReadVersionData.
            return ReadVersionData(projectElement, "ToolInformation");
        }

        /// <summary>
        /// Returns null when the element is missing, its Name is empty, or any of Major, Minor,
        /// Build and Revision is absent or not an integer. Build and Revision below zero are raised
        /// to 0, because System.Version rejects negative parts. A negative Major or Minor is not
        /// clamped; it makes the Version constructor throw, and Read's catch turns that into a
        /// failed read.
        /// </summary>
        private VersionData? ReadVersionData(XElement projectElement, string elementName)
        {
            XElement fileVersionElement = projectElement.Element(elementName);
            if (fileVersionElement == null)
            {
                return null;
            }
            string projectName = fileVersionElement.Attribute("Name")?.Value;
            if (string.IsNullOrEmpty(projectName))
            {
                return null;
            }
            string projectMajor = fileVersionElement.Attribute("Major")?.Value;
            string projectMinor = fileVersionElement.Attribute("Minor")?.Value;
            string projectBuild = fileVersionElement.Attribute("Build")?.Value;
            string projectRevsion = fileVersionElement.Attribute("Revision")?.Value;
            // Example: Major "2", Minor "05", Build "-1" and Revision "0" parse to 2, 5, -1 and 0,
            // and the clamp below yields Version 2.5.0.0. An empty Minor fails TryParse, and the
            // whole result is null.
            if (!int.TryParse(projectMajor, out int major) || !int.TryParse(projectMinor, out int minor) || !int.TryParse(projectBuild, out int build) || !int.TryParse(projectRevsion, out int revision))
            {
                return null;
            }
            build = build < 0 ? 0 : build;
            revision = revision < 0 ? 0 : revision;
            System.Version projectVersion = new System.Version(major, minor, build, revision);

            return new VersionData()
            {
                Name = projectName,
                Version = projectVersion,
            };
        }

        /// <summary>
        /// 讀取系列欄位的選項
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private ChipFamily ReadSeries(XElement projectElement)
        {
            // Converts the Series text with EnumHelp.GetValueFromDescription, the counterpart of
            // the EnumHelp.GetString used by OptionGroupElement. An empty value or any conversion
            // error gives ChipFamily.Non.
            try
            {
                string series = ReadOptionValue(projectElement, "Series");
                if (string.IsNullOrEmpty(series))
                {
                    return ChipFamily.Non;
                }

                return EnumHelp.GetValueFromDescription<ChipFamily>(series);
            }
            catch (Exception)
            {
                return ChipFamily.Non;
            }
        }

        /// <summary>
        /// Follows the same pattern as ReadSeries for a MemorySize option. It falls back to
        /// MemorySize.Unlimited when the value is missing or cannot be converted.
        /// </summary>
        private MemorySize ReadMemorySize(XElement projectElement)
        {

            try
            {
                string memorySize = ReadOptionValue(projectElement, "MemorySize");
                if (string.IsNullOrEmpty(memorySize))
                {
                    return MemorySize.Unlimited;
                }

                return EnumHelp.GetValueFromDescription<MemorySize>(memorySize);
            }
            catch (Exception)
            {

                return MemorySize.Unlimited;
            }
        }

        /// <summary>
        /// 讀取機體編號欄位的選項
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private MaskRomId ReadIcBody(XElement projectElement)
        {

            // ICBody is stored as the enum member name, written by maskEnum.ToString() in
            // OptionGroupElement, so plain Enum.TryParse is used instead of the description
            // lookup. A name that matches no member, like a missing one, gives MaskRomId.Non.
            // Enum.TryParse also accepts a numeric string.
            try
            {
                string mask = ReadOptionValue(projectElement, "ICBody");
                if (string.IsNullOrEmpty(mask))
                {
                    return MaskRomId.Non;
                }

                bool isSucess = System.Enum.TryParse<MaskRomId>(mask, out var result);
                return isSucess ? result : MaskRomId.Non;
            }
            catch (Exception)
            {

                return MaskRomId.Non;
            }

        }

        /// <summary>
        /// 讀取OptionGroup裡的選項值
        /// </summary>
        /// <param name="element"></param>
        /// <param name="optionName"></param>
        /// <returns></returns>
        private string ReadOptionValue(XElement element, string optionName)
        {
            // Finds OptionGroup, then the Option with a matching Name, and returns its Value
            // attribute. The result is null when the group, the option or the attribute is
            // missing. With duplicate names, the first Option wins.
            try
            {
                XElement optionGroupElement = element?.Element("OptionGroup");
                return GetReadElementValue(optionGroupElement, optionName, "Option");
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region 讀ReserveOptionGroup => ReserveOption

        /// <summary>
        /// 讀原始的保留通道 ReserveOption_IapReserveOption
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private IapReserveOption ReadIapReserveOption(XElement projectElement)
        {
            // When ReserveOptionGroup is missing, serveOptionElements is null and the Where call
            // throws. The catch below turns that into null, the same result as a group without an
            // IAP entry.
            try
            {
                var serveOptionElements = projectElement?.Element("ReserveOptionGroup")?.Elements("ReserveOption");
                XElement? optionElement = serveOptionElements.Where(i => i.Attribute("Name")?.Value == "IAP").FirstOrDefault();
                if (optionElement == null)
                {
                    return null;
                }


                // IsVoiceOutput comes from the IsEnable attribute and is true only when it parses
                // as true; an absent or unparsable value counts as false. VoiceOutput is read from
                // the Value attribute of the same Option.
                bool isSuccess = bool.TryParse(GetReadElementValue(optionElement, "VoiceOutput", "Option", "IsEnable"), out var isVoiceOutput);
                bool isVoiceOutput2 = isSuccess && isVoiceOutput;
                // If this conversion throws, the catch returns null for the whole IAP option
                // rather than keeping IsVoiceOutput.
                VoiceOutputType VoiceOutput = EnumHelp.GetValueFromDescription<VoiceOutputType>(GetReadElementValue(optionElement, "VoiceOutput", "Option", "Value"));


                return new IapReserveOption()
                {
                    IsVoiceOutput = isVoiceOutput2,
                    VoiceOutput = VoiceOutput,
                };
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region 讀BuildOptionGroup 

        /// <summary>
        /// 原始通道檔設定
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private SingleStringOption ReadSingleStringOption(XElement projectElement)
        {
            // BuildOptionGroup holds one BuildOption per LED mode, each picked by its Name
            // attribute. A missing group is caught as in ReadIapReserveOption and yields null.
            try
            {
                var serveOptionElements = projectElement?.Element("BuildOptionGroup")?.Elements("BuildOption");

                XElement? optionElement = serveOptionElements.Where(i => i.Attribute("Name")?.Value == "SingleString").FirstOrDefault();
                if (optionElement == null)
                {
                    return null;
                }

                // Build option colour orders use the EnumHelp description form, matching
                // EnumHelp.GetString in the writers. LED strip entries instead store ColorOrder by
                // member name.
                ActionEncodingColorOrder colorOrder = EnumHelp.GetValueFromDescription<ActionEncodingColorOrder>(GetReadElementValue(optionElement, "ColorOrder", "Option"));


                return new SingleStringOption()
                {
                    ColorOrder = colorOrder,
                };
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 原始通道檔設定
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private SyncPlayOption ReadSyncPlayOption(XElement projectElement)
        {
            try
            {
                var serveOptionElements = projectElement?.Element("BuildOptionGroup")?.Elements("BuildOption");

                XElement? optionElement = serveOptionElements.Where(i => i.Attribute("Name")?.Value == "SyncPlay").FirstOrDefault();
                if (optionElement == null)
                {
                    return null;
                }

                ActionEncodingColorOrder colorOrder = EnumHelp.GetValueFromDescription<ActionEncodingColorOrder>(GetReadElementValue(optionElement, "ColorOrder", "Option"));

                // LED counts come from the LEDArray option of this SyncPlay BuildOption. A missing
                // array gives an empty list, not null.
                List<int> ledData = ReadLedDataList(optionElement);
                return new SyncPlayOption()
                {
                    ColorOrder = colorOrder,
                    LedDataList = ledData,
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 原始通道檔設定
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private ScrollingTextOption ReadScrollingTextOption(XElement projectElement)
        {
            try
            {
                var serveOptionElements = projectElement?.Element("BuildOptionGroup")?.Elements("BuildOption");

                XElement? optionElement = serveOptionElements.Where(i => i.Attribute("Name")?.Value == "ScrollingText").FirstOrDefault();
                if (optionElement == null)
                {
                    return null;
                }

                ActionEncodingColorOrder colorOrder = EnumHelp.GetValueFromDescription<ActionEncodingColorOrder>(GetReadElementValue(optionElement, "ColorOrder", "Option"));

                // Each matrix size that is missing or not an integer is stored as 0 rather than
                // failing the option. Reader and writer use the same option names, so their order
                // in the file does not matter.
                bool isWidthSuccess = int.TryParse(GetReadElementValue(optionElement, "MatrixWidth", "Option"), out var matrixWidth);
                bool isLengthSuccess = int.TryParse(GetReadElementValue(optionElement, "MatrixLength", "Option"), out var matrixLength);
                bool isUnitSuccess = int.TryParse(GetReadElementValue(optionElement, "MatrixUnit", "Option"), out var matrixUnit);
                bool isFormatSuccess = int.TryParse(GetReadElementValue(optionElement, "MatrixFormat", "Option"), out var matrixFormat);

                bool isSuccess = int.TryParse(GetReadElementValue(optionElement, "MatrixRotate", "Option"), out var matrixRotate);
                // Only 90, 180 and 270 map to a rotation. Any other number, or an unparsable
                // value, becomes Zero.
                MatrixRotate matrixRotateValue = MatrixRotateConvert(isSuccess ? matrixRotate : 0);


                return new ScrollingTextOption()
                {
                    ColorOrder = colorOrder,
                    MatrixWidth = isWidthSuccess ? matrixWidth : 0,
                    MatrixLength = isLengthSuccess ? matrixLength : 0,
                    MatrixUnit = isUnitSuccess ? matrixUnit : 0,
                    MatrixFormat = isFormatSuccess ? matrixFormat : 0,
                    MatrixRotate = matrixRotateValue,
                };

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes a rotation as degrees. Zero and any member not listed become 0, which reads back
        /// as Zero.
        /// </summary>
        private int MatrixRotateConvert(MatrixRotate type) => (type) switch
        {
            MatrixRotate.Ninety => 90,
            MatrixRotate.One_Hundred_Eighty => 180,
            MatrixRotate.Two_Hundred_Seventy => 270,
            _ => 0,
        };
        /// <summary>
        /// This is the inverse of the int overload above. Values outside 90/180/270 fold to
        /// Zero, so a rotation such as 45 degrees does not survive a round trip.
        /// </summary>
        private MatrixRotate MatrixRotateConvert(int value) => (value) switch
        {
            90 => MatrixRotate.Ninety,
            180 => MatrixRotate.One_Hundred_Eighty,
            270 => MatrixRotate.Two_Hundred_Seventy,
            _ => MatrixRotate.Zero,
        };

        /// <summary>
        /// Adds one entry per LED element, in document order, so positions stay aligned with what
        /// SyncPlayOptionElemenet wrote. A missing or non-numeric Count still adds an entry,
        /// because TryParse sets value to 0: Count "12", Count "x" and no Count give [12, 0, 0].
        /// </summary>
        private List<int> ReadLedDataList(XElement optionElement)
        {
            List<int> result = new List<int>();
            // Only the first Option named LEDArray is used. Other Option children of the
            // BuildOption, such as ColorOrder, are passed over.
            var ledData = optionElement?.Elements("Option")?.FirstOrDefault(i => i.Attribute("Name")?.Value == "LEDArray");
            var ledList = ledData?.Elements("LED");
            if (ledList == null)
            {
                return result;
            }
            foreach (XElement item in ledList)
            {
                try
                {
                    string count = item.Attribute("Count")?.Value;
                    int.TryParse(count, out var value);


                    result.Add(value);
                }
                catch (Exception)
                {
                    continue;
                }
            }


            return result;
        }





        /// <summary>
        /// Collects default-section data for SectionGroup indexes 5 through 14, ten in all. An
        /// index whose group is missing or has no Section entries with a Path is left out of the
        /// dictionary instead of mapping to an empty list.
        /// </summary>
        private Dictionary<int, List<SectionDefaultData>> ReadQCodeResevedSource(XElement projectElement, string projectPath)
        {
            List<int> qcodeReservedSections = new List<int>();
            for (int number = 5; number < 15; number++)
            {
                qcodeReservedSections.Add(number);
            }
            Dictionary<int, List<SectionDefaultData>> result = new Dictionary<int, List<SectionDefaultData>>();
            foreach (int index in qcodeReservedSections)
            {
                List<SectionDefaultData> dataList = ReadSectionDefaultSource(projectElement, projectPath, index);
                if (dataList != null && dataList.Count > 0)
                {
                    result.Add(index, dataList);
                }
            }

            return result;
        }
        /// <summary>
        /// 讀分區預設上下左右置中
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private List<SectionDefaultData> ReadSectionDefaultSource(XElement projectElement, string projectPath, int index)
        {
            //讀到的檔案清單
            List<SectionDefaultData> dataList = new List<SectionDefaultData>();

            //取得過濾的區段
            XElement sectionElement = projectElement?.Elements("SectionGroup")?.Where((element) =>
             {
                 // A missing or non-numeric Index counts as a non-match. Only the first
                 // SectionGroup whose Index equals index is used, and later duplicates are
                 // ignored.
                 try
                 {
                     string indexString = element.Attribute("Index")?.Value;
                     if (string.IsNullOrEmpty(indexString))
                     {
                         return false;
                     }
                     if (!int.TryParse(indexString, out int qcIndex))
                     {
                         return false;
                     }
                     return qcIndex == index;
                 }
                 catch (Exception)
                 {
                     return false;
                 }
             })?.FirstOrDefault();
            if (sectionElement == null)
            {
                return dataList;
            }

            // Each Section needs a non-empty Path, which is resolved against projectPath, the
            // project file's own path. Alignment and Padding default to 0 when absent or not
            // integers.
            foreach (XElement item in sectionElement.Elements("Section"))
            {
                //判斷是否為資源檔
                string relativePath = item.Attribute("Path")?.Value;
                if (string.IsNullOrEmpty(relativePath))
                {
                    continue;
                }



                //取絕對路徑
                string absolutePath = FileUtility.AbsoluteFilePath(projectPath, relativePath);


                XElement? groupElement = item?.Element("SetterGroup");
                bool isSuccess = int.TryParse(ReadSetterValue(groupElement, "Alignment"), out var alignment);
                alignment = isSuccess ? alignment : 0;

                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Padding"), out var padding);
                padding = isSuccess ? padding : 0;

                SectionDefaultData data = new SectionDefaultData()
                {
                    FilePath = absolutePath,
                    Alignment = alignment,
                    Padding = padding
                };

                dataList.Add(data);
            }
            return dataList;
        }

        /// <summary>
        /// 讀音樂
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private List<AudioData> ReadAudioSource(XElement projectElement, string projectPath)
        {
            //讀到的檔案清單
            List<AudioData> dataList = new List<AudioData>();

            //取得過濾的區段
            XElement sectionElement = projectElement?.Element("AudioGroup");


            if (sectionElement == null)
            {
                return dataList;
            }

            // Audio entries without a Path are dropped. Algorithm, Factor, Bandwidth, Optimizer
            // and QioNumber go through Enum.Parse, which throws on a missing (null) or unknown
            // name. That exception is not caught here and fails the whole Read, while the bool and
            // int setters default to false and 0.
            foreach (XElement item in sectionElement.Elements("Audio"))
            {
                //判斷是否為資源檔
                string relativePath = item.Attribute("Path")?.Value;
                if (string.IsNullOrEmpty(relativePath))
                {
                    continue;
                }

                //取絕對路徑
                string absolutePath = FileUtility.AbsoluteFilePath(projectPath, relativePath);
                XElement? groupElement = item?.Element("SetterGroup");

                string algorithmString = ReadSetterValue(groupElement, "Algorithm");
                // Enum.Parse matches member names case-sensitively here and also accepts numeric
                // strings, so the member names AudioGroupElement writes with ToString parse back.
                AlgorithmType algorithmValue = (AlgorithmType)System.Enum.Parse(typeof(AlgorithmType), algorithmString);

                string factorString = ReadSetterValue(groupElement, "Factor");
                FactorType factorValue = (FactorType)System.Enum.Parse(typeof(FactorType), factorString);

                string bandwidthString = ReadSetterValue(groupElement, "Bandwidth");
                BandwidthType bandwidthValue = (BandwidthType)System.Enum.Parse(typeof(BandwidthType), bandwidthString);

                bool isSuccess = bool.TryParse(ReadSetterValue(groupElement, "NoiseFilter"), out var isNoiseFilter);
                isNoiseFilter = isSuccess ? isNoiseFilter : false;

                string optimizerString = ReadSetterValue(groupElement, "Optimizer");
                OptimizerType optimizerValue = (OptimizerType)System.Enum.Parse(typeof(OptimizerType), optimizerString);

                isSuccess = bool.TryParse(ReadSetterValue(groupElement, "SupportQio"), out var isSupportQio);
                isSupportQio = isSuccess ? isSupportQio : false;

                string qioNumberString = ReadSetterValue(groupElement, "QioNumber");
                QioNumberType qioNumberValue = (QioNumberType)System.Enum.Parse(typeof(QioNumberType), qioNumberString);


                isSuccess = bool.TryParse(ReadSetterValue(groupElement, "Loop"), out var isLoop);
                isLoop = isSuccess ? isLoop : false;

                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Alignment"), out var alignment);
                alignment = isSuccess ? alignment : 0;

                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Padding"), out var padding);
                padding = isSuccess ? padding : 0;

                isSuccess = bool.TryParse(ReadSetterValue(groupElement, "SupportMark"), out var isSupportMark);
                isSupportMark = isSuccess ? isSupportMark : false;

                isSuccess = bool.TryParse(ReadSetterValue(groupElement, "Mark"), out var isMark);
                isMark = isSuccess ? isMark : false;

                AudioData data = new AudioData()
                {
                    FilePath = absolutePath,
                    Algorithm = algorithmValue,
                    Factor = factorValue,
                    Bandwidth = bandwidthValue,
                    IsNoiseFilter = isNoiseFilter,
                    Optimizer = optimizerValue,
                    IsSupportQio = isSupportQio,
                    QioNumber = qioNumberValue,
                    Loop = isLoop,
                    Alignment = alignment,
                    Padding = padding,
                    IsSupportMark = isSupportMark,
                    Mark = isMark,

                };
                // NoiseFilter together with Loop forces Optimizer to Negative3, whatever the file
                // says. AudioGroupElement applies the same rule on write, so such entries are
                // stored with Negative3.
                if (data.IsNoiseFilter)
                {
                    if (data.Loop)
                    {
                        data.Optimizer = OptimizerType.Negative3;
                    }
                }
                dataList.Add(data);
            }


            return dataList;
        }


        /// <summary>
        /// 讀取CVR
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private List<CvrData> ReadCvrSource(XElement projectElement, string projectPath)
        {
            //讀到的檔案清單
            List<CvrData> dataList = new List<CvrData>();

            //取得過濾的區段
            XElement sectionElement = projectElement?.Element("CVRGroup");


            if (sectionElement == null)
            {
                return dataList;
            }

            // CVR entries default Alignment to 4 when the setter is missing or not an integer,
            // while the other section readers default it to 0. Padding defaults to 0 and VRAdapt
            // to false.
            foreach (XElement item in sectionElement.Elements("CVR"))
            {
                //判斷是否為資源檔
                string relativePath = item.Attribute("Path")?.Value;
                if (string.IsNullOrEmpty(relativePath))
                {
                    continue;
                }

                //取絕對路徑
                string absolutePath = FileUtility.AbsoluteFilePath(projectPath, relativePath);
                XElement? groupElement = item?.Element("SetterGroup");

                bool isSuccess = bool.TryParse(ReadSetterValue(groupElement, "VRAdapt"), out var isVrAdapt);
                isVrAdapt = isSuccess ? isVrAdapt : false;


                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Alignment"), out var alignment);
                alignment = isSuccess ? alignment : 4;

                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Padding"), out var padding);
                padding = isSuccess ? padding : 0;

                CvrData data = new CvrData()
                {
                    FilePath = absolutePath,
                    IsVrAdapt = isVrAdapt,
                    Alignment = alignment,
                    Padding = padding
                };

                dataList.Add(data);
            }


            return dataList;
        }
        /// <summary>
        /// 讀取動作
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private List<ActionData> ReadActionSource(XElement projectElement, string projectPath)
        {
            //讀到的檔案清單
            List<ActionData> dataList = new List<ActionData>();

            //取得過濾的區段
            XElement sectionElement = projectElement?.Element("ActionGroup");


            if (sectionElement == null)
            {
                return dataList;
            }

            foreach (XElement item in sectionElement.Elements("Action"))
            {
                string relativePath = item.Attribute("Path")?.Value;
                if (string.IsNullOrEmpty(relativePath))
                {
                    continue;
                }
                //取絕對路徑
                string absolutePath = FileUtility.AbsoluteFilePath(projectPath, relativePath);
                XElement? groupElement = item?.Element("SetterGroup");

                // Label stays null when the setter is missing. ActionGroupElement calls
                // Label.ToString(), so such an entry needs a Label before Write; otherwise Write
                // returns false.
                string label = ReadSetterValue(groupElement, "Label");

                bool isSuccess = int.TryParse(ReadSetterValue(groupElement, "Alignment"), out var alignment);
                alignment = isSuccess ? alignment : 0;

                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Padding"), out var padding);
                padding = isSuccess ? padding : 0;

                ActionData data = new ActionData()
                {
                    FilePath = absolutePath,
                    Label = label,
                    Alignment = alignment,
                    Padding = padding
                };

                dataList.Add(data);
            }


            return dataList;
        }

        /// <summary>
        /// Only the first Qmd element with a non-empty Path is kept. The result is null when
        /// QmdGroup is missing or no Qmd has a Path.
        /// </summary>
        private QmdData ReadQmdSource(XElement projectElement, string projectPath)
        {
            QmdData item = null;

            //取得過濾的區段
            XElement sectionElement = projectElement?.Element("QmdGroup");


            if (sectionElement == null)
            {
                return item;
            }

            foreach (XElement element in sectionElement.Elements("Qmd"))
            {
                //判斷是否為資源檔
                string relativePath = element.Attribute("Path")?.Value;
                if (string.IsNullOrEmpty(relativePath))
                {
                    continue;
                }

                //取絕對路徑
                string absolutePath = FileUtility.AbsoluteFilePath(projectPath, relativePath);
                item = new QmdData()
                {
                    FilePath = absolutePath
                };
                // break stops at the first usable Qmd; any later Qmd elements are not read.
                break;
            }

            return item;
        }
        /// <summary>
        /// 讀音樂
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private List<MidiData> ReadMidiSource(XElement projectElement, string projectPath)
        {
            //讀到的檔案清單
            List<MidiData> dataList = new List<MidiData>();

            //取得過濾的區段
            XElement sectionElement = projectElement?.Element("MidiGroup");


            if (sectionElement == null)
            {
                return dataList;
            }

            foreach (XElement item in sectionElement.Elements("Midi"))
            {
                string relativePath = item.Attribute("Path")?.Value;
                if (string.IsNullOrEmpty(relativePath))
                {
                    continue;
                }

                // MIDI paths are resolved against the project path, like the other sections.
                string absolutePath = FileUtility.AbsoluteFilePath(projectPath, relativePath);

                // MIDI entries carry only Alignment and Padding setters, each 0 when missing or
                // not an integer. Export neither copies nor re-points them.
                XElement? groupElement = item?.Element("SetterGroup");
                bool isSuccess = int.TryParse(ReadSetterValue(groupElement, "Alignment"), out var alignment);
                alignment = isSuccess ? alignment : 0;

                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Padding"), out var padding);
                padding = isSuccess ? padding : 0;

                MidiData data = new MidiData()
                {
                    FilePath = absolutePath,
                    Alignment = alignment,
                    Padding = padding
                };

                dataList.Add(data);
            }


            return dataList;
        }
        /// <summary>
        /// 讀取自訂數據
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private List<UserDefinedData> ReadUserDefinedSource(XElement projectElement, string projectPath)
        {
            //讀到的檔案清單
            List<UserDefinedData> dataList = new List<UserDefinedData>();

            //取得過濾的區段
            XElement sectionElement = projectElement?.Element("UserDefinedGroup");


            if (sectionElement == null)
            {
                return dataList;
            }

            foreach (XElement item in sectionElement.Elements("UserDefined"))
            {
                //判斷是否為資源檔
                string relativePath = item.Attribute("Path")?.Value;
                if (string.IsNullOrEmpty(relativePath))
                {
                    continue;
                }

                //取絕對路徑
                string absolutePath = FileUtility.AbsoluteFilePath(projectPath, relativePath);
                XElement? groupElement = item?.Element("SetterGroup");
                bool isSuccess = int.TryParse(ReadSetterValue(groupElement, "Alignment"), out var alignment);
                alignment = isSuccess ? alignment : 0;

                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Padding"), out var padding);
                padding = isSuccess ? padding : 0;

                // Only the text IapDownload maps to a reserved type; any other text, including a
                // missing setter, gives Unknow. For a reserved type the Path text is kept exactly
                // as written instead of being resolved against the project path.
                string reserveString = ReadSetterValue(groupElement, "ReserveOptionType");
                ReserveOptionType reserveValue = GetReserveOptionValue(reserveString);

                ////檢查內建檔
                absolutePath = reserveValue != ReserveOptionType.Unknow ? relativePath : absolutePath;

                UserDefinedData data = new UserDefinedData()
                {
                    FilePath = absolutePath,
                    Alignment = alignment,
                    Padding = padding,
                    ReserveOptionType = reserveValue
                };

                dataList.Add(data);
            }


            return dataList;
        }
        private List<LedStripData> ReadLedStripSource(XElement projectElement, string projectPath)
        {
            //讀到的檔案清單
            List<LedStripData> dataList = new List<LedStripData>();

            //取得過濾的區段
            XElement sectionElement = projectElement?.Element("LedStripGroup");


            if (sectionElement == null)
            {
                return dataList;
            }

            foreach (XElement item in sectionElement.Elements("LedStrip"))
            {
                string relativePath = item.Attribute("Path")?.Value;
                if (string.IsNullOrEmpty(relativePath))
                {
                    continue;
                }

                //取絕對路徑
                string absolutePath = FileUtility.AbsoluteFilePath(projectPath, relativePath);
                XElement? groupElement = item?.Element("SetterGroup");

                string encodeFormat = ReadSetterValue(groupElement, "EncodeFormat");
                // A missing EncodeFormat or ColorOrder falls back to Direct or RGB. A present
                // value that is not a member name makes Enum.Parse throw and fails the whole Read.
                ActionEncodingLEDStripFormat encodeFormat2 = encodeFormat != null ? (ActionEncodingLEDStripFormat)System.Enum.Parse(typeof(ActionEncodingLEDStripFormat), encodeFormat) : ActionEncodingLEDStripFormat.Direct;

                string colorOrder = ReadSetterValue(groupElement, "ColorOrder");
                ActionEncodingColorOrder colorOrder2 = colorOrder != null ? (ActionEncodingColorOrder)System.Enum.Parse(typeof(ActionEncodingColorOrder), colorOrder) : ActionEncodingColorOrder.RGB;


                bool isSuccess = int.TryParse(ReadSetterValue(groupElement, "Alignment"), out var alignment);
                alignment = isSuccess ? alignment : 0;

                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Padding"), out var padding);
                padding = isSuccess ? padding : 0;

                LedStripData data = new LedStripData()
                {
                    FilePath = absolutePath,
                    Alignment = alignment,
                    Padding = padding,
                    EncodeFormat = encodeFormat2,
                    ColorOrder = colorOrder2
                };

                dataList.Add(data);
            }


            return dataList;
        }

        private List<VoiceTagData> ReadVoiceTagSource(XElement projectElement, string projectPath)
        {
            //讀到的檔案清單
            List<VoiceTagData> dataList = new List<VoiceTagData>();

            //取得過濾的區段
            XElement sectionElement = projectElement?.Element("VoiceTagGroup");


            if (sectionElement == null)
            {
                return dataList;
            }

            // Unlike the file-based sections, voice tag entries are kept even without a Path;
            // their FilePath is then an empty string. Size, Alignment and Padding default to 0.
            foreach (XElement item in sectionElement.Elements("VoiceTag"))
            {
                string relativePath = item.Attribute("Path")?.Value;
                string absolutePath = string.Empty;
                if (!string.IsNullOrEmpty(relativePath))
                {
                    //取絕對路徑
                    absolutePath = FileUtility.AbsoluteFilePath(projectPath, relativePath);
                }

                XElement? groupElement = item?.Element("SetterGroup");

                bool isSuccess = int.TryParse(ReadSetterValue(groupElement, "Alignment"), out var alignment);
                alignment = isSuccess ? alignment : 0;

                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Padding"), out var padding);
                padding = isSuccess ? padding : 0;

                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Size"), out var size);
                size = isSuccess ? size : 0;

                VoiceTagData data = new VoiceTagData()
                {
                    FilePath = absolutePath,
                    Alignment = alignment,
                    Padding = padding,
                    Size = size
                };

                dataList.Add(data);
            }


            return dataList;
        }
        private List<RecordData> ReadRecordSource(XElement projectElement, string projectPath)
        {
            //讀到的檔案清單
            List<RecordData> dataList = new List<RecordData>();

            //取得過濾的區段
            XElement sectionElement = projectElement?.Element("RecordGroup");


            if (sectionElement == null)
            {
                return dataList;
            }

            // Records follow the voice tag rules. An entry without a Path stays in the list with
            // an empty FilePath, and RecordGroupElement writes it back with empty Name and Path
            // attributes.
            foreach (XElement item in sectionElement.Elements("Record"))
            {
                string relativePath = item.Attribute("Path")?.Value;
                string absolutePath = string.Empty;
                if (!string.IsNullOrEmpty(relativePath))
                {
                    //取絕對路徑
                    absolutePath = FileUtility.AbsoluteFilePath(projectPath, relativePath);
                }

                XElement? groupElement = item?.Element("SetterGroup");

                bool isSuccess = int.TryParse(ReadSetterValue(groupElement, "Alignment"), out var alignment);
                alignment = isSuccess ? alignment : 0;

                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Padding"), out var padding);
                padding = isSuccess ? padding : 0;

                isSuccess = int.TryParse(ReadSetterValue(groupElement, "Size"), out var size);
                size = isSuccess ? size : 0;

                RecordData data = new RecordData()
                {
                    FilePath = absolutePath,
                    Alignment = alignment,
                    Padding = padding,
                    Size = size
                };

                dataList.Add(data);
            }


            return dataList;
        }

        #endregion
        #region 讀元件

        /// <summary>
        /// Reads the Value of the Setter with a matching Name inside SetterGroup. A null
        /// groupElement, a missing Setter or a missing Value all give null, which callers turn into
        /// their defaults or, for Enum.Parse, an exception.
        /// </summary>
        private string ReadSetterValue(XElement groupElement, string setterName)
        {
            try
            {
                XElement settersElement = groupElement;
                return GetReadElementValue(settersElement, setterName, "Setter");
            }
            catch (Exception)
            {

                return null;
            }
        }
        /// <summary>
        /// Scans the direct children named elementName in document order and returns the Value
        /// attribute of the first whose Name equals name exactly, case-sensitively. It returns null
        /// for a null parent, no match, or a match without Value; a later element with the same
        /// Name is never read.
        /// </summary>
        private string GetReadElementValue(XElement groupeElement, string name, string elementName)
        {
            var elements = groupeElement?.Elements(elementName);
            if (elements == null)
            {
                return null;
            }
            foreach (XElement element in elements)
            {
                string elementName2 = element.Attribute("Name")?.Value;
                if (string.IsNullOrEmpty(elementName2) || (elementName2 != name))
                {
                    continue;
                }
                return element.Attribute("Value")?.Value;
            }
            return null;
        }
        /// <summary>
        /// Does the same lookup as the overload above but returns the attribute named valueName.
        /// One Option can therefore carry several values, as VoiceOutput does with IsEnable and
        /// Value.
        /// </summary>
        private string GetReadElementValue(XElement groupeElement, string name, string elementName, string valueName)
        {
            var elements = groupeElement?.Elements(elementName);
            if (elements == null)
            {
                return null;
            }
            foreach (XElement element in elements)
            {
                string elementName2 = element.Attribute("Name")?.Value;
                if (string.IsNullOrEmpty(elementName2) || (elementName2 != name))
                {
                    continue;
                }
                return element.Attribute(valueName)?.Value;
            }
            return null;
        }
        #endregion


        #endregion

        #region 寫檔

        #region 私有
        /// <summary>
        /// 取得工具版本號元素
        /// </summary>
        /// <param name="versionData"></param>
        /// <returns></returns>
        private XElement FileVersionElement(VersionData versionData)
        {
            // Minor is zero-padded to two digits, so 2.5 is written as Major "2" and Minor "05",
            // and int.TryParse in ReadVersionData reads "05" back as 5. Build and Revision are
            // written as they are, which suits this class's four-part Version.
            string projectName = versionData.Name;
            System.Version projectVersion = versionData.Version;
            return new XElement("FormatVersion",
               new XAttribute("Name", projectName ?? ""),
                new XAttribute("Major", projectVersion.Major),
                new XAttribute("Minor", string.Format("{0:00}", projectVersion.Minor)),
                new XAttribute("Build", projectVersion.Build),
                new XAttribute("Revision", projectVersion.Revision));
        }

        /// <summary>
        /// 取得匯出工具版本號元素
        /// </summary>
        /// <param name="versionData"></param>
        /// <returns></returns>
        private XElement ToolVersionElement(VersionData versionData)
        {
            // Returns null so Write can omit ToolInformation when the project has none. Build and
            // Revision are clamped because a Version built from two parts reports -1 for the
            // missing ones; a tool version 1.2 is written as 1, 02, 0, 0.
            if (versionData == null)
            {
                return null;
            }
            string projectName = versionData.Name;
            System.Version projectVersion = versionData.Version;
            return new XElement("ToolInformation",
               new XAttribute("Name", projectName ?? ""),
                new XAttribute("Major", projectVersion.Major),
                new XAttribute("Minor", string.Format("{0:00}", projectVersion.Minor)),
                new XAttribute("Build", projectVersion.Build < 0 ? 0 : projectVersion.Build),
                new XAttribute("Revision", projectVersion.Revision < 0 ? 0 : projectVersion.Revision));
        }

        /// <summary>
        /// 工程檔說明元素
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        private XElement OptionGroupElement(ProjectFileInfo fileInfo)
        {
            // Series is written with EnumHelp.GetString and ICBody with the enum member name,
            // matching the conversions in ReadSeries and ReadIcBody. Both options are written even
            // when they hold Non.
            ProjectFileInfo info = fileInfo;
            ChipFamily chipFamilyEnum = info.ChipFamily;
            string chipFamilyString = EnumHelp.GetString(chipFamilyEnum);
            XElement chipFamilyElement = GetWriteElementValue("Series", chipFamilyString, "Option");

            MaskRomId maskEnum = info.IcBody;
            string maskString = maskEnum.ToString();
            XElement icBodyElement = GetWriteElementValue("ICBody", maskString, "Option");
            return new XElement("OptionGroup", chipFamilyElement,
              icBodyElement
            );
        }

        /// <summary>
        /// 建置選項群
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <returns></returns>
        private XElement BuildOptionGroupElemenet(ProjectFileInfo projectInfo)
        {
            // The whole build option group is omitted only when none of the three LED options is
            // set.
            if ((projectInfo.LedScrollingTextOption is null) && (projectInfo.LedSingleStringOption is null) && (projectInfo.LedSyncPlayOption is null))
            {
                return null;
            }
            // Each builder returns null for a missing option, and Add skips nulls. The group
            // therefore holds only the options that are set, in the order SingleString, SyncPlay,
            // ScrollingText.
            XElement singleString = SingleStringOptionElemenet(projectInfo);
            XElement syncPlay = SyncPlayOptionElemenet(projectInfo);
            XElement scrollingText = ScrollingTextOptionElemenet(projectInfo);
            if ((singleString == null) && (syncPlay == null) && (scrollingText == null))
            {
                return null;
            }

            XElement result = new XElement("BuildOptionGroup");
            result.Add(singleString);
            result.Add(syncPlay);
            result.Add(scrollingText);
            return result;
        }

        private XElement SingleStringOptionElemenet(ProjectFileInfo projectInfo)
        {

            SingleStringOption data = projectInfo.LedSingleStringOption;

            if (data == null)
            {
                return null;
            }

            // SingleString carries only a ColorOrder option.
            XElement result = new XElement("BuildOption", new XAttribute("Name", "SingleString"));

            XElement colorOrderElement = GetWriteElementValue("ColorOrder", EnumHelp.GetString(data.ColorOrder), "Option");

            result.Add(colorOrderElement);
            return result;
        }

        private XElement ScrollingTextOptionElemenet(ProjectFileInfo projectInfo)
        {

            ScrollingTextOption data = projectInfo.LedScrollingTextOption;

            if (data == null)
            {
                return null;
            }

            XElement result = new XElement("BuildOption", new XAttribute("Name", "ScrollingText"));

            XElement colorOrderElement = GetWriteElementValue("ColorOrder", EnumHelp.GetString(data.ColorOrder), "Option");
            XElement matrixWidth = GetWriteElementValue("MatrixWidth", $"{data.MatrixWidth}", "Option");
            XElement matrixLength = GetWriteElementValue("MatrixLength", $"{data.MatrixLength}", "Option");
            XElement matrixFormat = GetWriteElementValue("MatrixFormat", $"{data.MatrixFormat}", "Option");
            XElement matrixUnit = GetWriteElementValue("MatrixUnit", $"{data.MatrixUnit}", "Option");

            // Rotation is stored as 0, 90, 180 or 270 degrees through MatrixRotateConvert, and
            // ReadScrollingTextOption maps the number back to the enum.
            XElement matrixRotate = GetWriteElementValue("MatrixRotate", this.MatrixRotateConvert(data.MatrixRotate).ToString(), "Option");


            result.Add(colorOrderElement);
            result.Add(matrixWidth);
            result.Add(matrixLength);
            result.Add(matrixFormat);
            result.Add(matrixUnit);
            result.Add(matrixRotate);
            return result;
        }

        private XElement SyncPlayOptionElemenet(ProjectFileInfo projectInfo)
        {

            SyncPlayOption data = projectInfo.LedSyncPlayOption;

            if (data == null)
            {
                return null;
            }

            XElement result = new XElement("BuildOption", new XAttribute("Name", "SyncPlay"));

            XElement colorOrderElement = GetWriteElementValue("ColorOrder", EnumHelp.GetString(data.ColorOrder), "Option");

            var ledArrayDatas = data.LedDataList;


            // The LEDArray Option gets no Value attribute; its LED children carry the counts in
            // list order. LedDataList must not be null here, because enumerating null throws and
            // Write then returns false.
            XElement ledArrayElement = GetWriteElementValue("LEDArray", "Option");
            foreach (var item in ledArrayDatas)
            {
                ledArrayElement.Add(new XElement("LED", new XAttribute("Count", $"{item}")));
            }
            result.Add(colorOrderElement);
            result.Add(ledArrayElement);
            return result;
        }
        /// <summary>
        /// 保留選項群
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <returns></returns>
        private XElement ReserveOptionGroupElemenet(ProjectFileInfo projectInfo)
        {
            // ReserveOptionGroup exists only when an IAP option is set, and then holds that single
            // ReserveOption.
            if (projectInfo.IapReserveOption == null)
            {
                return null;
            }

            XElement iapElements = IapReserveOptionElemenet(projectInfo);
            XElement result = new XElement("ReserveOptionGroup");
            result.Add(iapElements);
            return result;
        }
        private XElement IapReserveOptionElemenet(ProjectFileInfo projectInfo)
        {
            IapReserveOption data = projectInfo.IapReserveOption;

            if (data == null)
            {
                return null;
            }

            XElement result = new XElement("ReserveOption", new XAttribute("Name", "IAP"));

            // XAttribute stores the bool as lowercase true or false, which bool.TryParse in
            // ReadIapReserveOption accepts.
            XElement voiceOutputElement = GetWriteElementValue("VoiceOutput", EnumHelp.GetString(data.VoiceOutput), "Option", data.IsVoiceOutput);

            result.Add(voiceOutputElement);
            return result;
        }


        /// <summary>
        /// Builds one SectionGroup per entry of QCodeReservedSource, in the dictionary's
        /// enumeration order, with paths relative to info.FilePath.
        /// </summary>
        private List<XElement> QCdoeReservedElements(ProjectFileInfo projectInfo)
        {
            ProjectFileInfo info = projectInfo;

            string projectFolder = info.FilePath;


            Dictionary<int, List<SectionDefaultData>> sectionSource = info.QCodeReservedSource;
            List<XElement> result = new List<XElement>();
            foreach (var item in sectionSource)
            {
                XElement element = SectionDefaultDataElement(item.Key, item.Value.Cast<IFileData>().ToList(), projectFolder);
                result.Add(element);
            }
            return result;
        }
        /// <summary>
        /// 區段設定值群組元素
        /// </summary>
        /// <param name="index">區段位置</param>
        /// <param name="dataList"></param>
        /// <param name="projectPath">專案路徑</param>
        /// <returns></returns>
        private XElement SectionDefaultDataElement(int index, List<IFileData> dataList, string projectPath)
        {
            // Unlike the other group writers, an entry whose FilePath has no file name part, such
            // as an empty string, is still written. Its Path is then the raw FilePath or an empty
            // string.
            XElement result = SectionGroupElement(index);
            foreach (IFileData data in dataList)
            {
                string filePath = data.FilePath;
                string name = Path.GetFileName(filePath);
                string path;
                if (!string.IsNullOrEmpty(name))
                {
                    path = FileUtility.RelativeFilePath(projectPath, filePath);
                }
                else
                {
                    path = filePath ?? string.Empty;
                }

                XElement fileElement = new XElement("Section", new XAttribute("Name", name),
                   new XAttribute("Path", path)
                 );

                XElement setterGroupElement = new XElement("SetterGroup",
                  GetWriteElementValue("Alignment", data.Alignment.ToString(), "Setter"),
                  GetWriteElementValue("Padding", data.Padding.ToString(), "Setter")
                );


                fileElement.Add(setterGroupElement);
                result.Add(fileElement);

            }
            return result;
        }


        /// <summary>
        /// Index is written as a decimal attribute, which ReadSectionDefaultSource parses back with
        /// int.TryParse.
        /// </summary>
        private XElement SectionGroupElement(int index)
        {
            return new XElement("SectionGroup",
               new XAttribute("Index", index)
             );
        }
        /// <summary>
        /// 音樂群組元素
        /// </summary>
        /// <param name="projectInfo"></param>
        private XElement AudioGroupElement(ProjectFileInfo projectInfo)
        {
            ProjectFileInfo info = projectInfo;

            string projectPath = info.FilePath;

            List<AudioData> sectionSource = info.AudioSource;

            XElement result = new XElement("AudioGroup");

            if (sectionSource == null)
            {
                return result;
            }
            // Entries with no file name part in FilePath are dropped from the saved file. Paths
            // are written relative to the project file, falling back to the absolute FilePath when
            // RelativeFilePath returns an empty string.
            foreach (AudioData data in sectionSource)
            {
                string filePath = data.FilePath;
                string name = Path.GetFileName(filePath);
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                string path = FileUtility.RelativeFilePath(projectPath, filePath);

                if (string.IsNullOrEmpty(path))
                {
                    path = filePath;
                }

                OptimizerType optimizerValue = data.Optimizer;

                // Mirrors the rule in ReadAudioSource: with NoiseFilter and Loop both on,
                // Negative3 is written in place of the stored Optimizer, and data itself is left
                // unchanged.
                if (data.IsNoiseFilter)
                {
                    if (data.Loop)
                    {
                        optimizerValue = OptimizerType.Negative3;
                    }
                }


                XElement fileElement = new XElement("Audio", new XAttribute("Name", name),
                   new XAttribute("Path", path)
                 );

                // Enums are written by member name and bools as True or False from ToString, which
                // ReadAudioSource parses back with Enum.Parse and case-insensitive bool.TryParse.
                // Every setter is written, so the Enum.Parse calls on read always find a value.
                XElement setterGroupElement = new XElement("SetterGroup",GetWriteElementValue("Algorithm", data.Algorithm.ToString(), "Setter"),
                  GetWriteElementValue("Factor", data.Factor.ToString(), "Setter"),
                  GetWriteElementValue("Bandwidth", data.Bandwidth.ToString(), "Setter"),
                  GetWriteElementValue("NoiseFilter", data.IsNoiseFilter.ToString(), "Setter"),
                  GetWriteElementValue("Optimizer", optimizerValue.ToString(), "Setter"),
                  GetWriteElementValue("SupportQio", data.IsSupportQio.ToString(), "Setter"),
                  GetWriteElementValue("QioNumber", data.QioNumber.ToString(), "Setter"),
                  GetWriteElementValue("Loop", data.Loop.ToString(), "Setter"),
                  GetWriteElementValue("Alignment", data.Alignment.ToString(), "Setter"),
                  GetWriteElementValue("Padding", data.Padding.ToString(), "Setter"),
                  GetWriteElementValue("SupportMark", data.IsSupportMark.ToString(), "Setter"),
                  GetWriteElementValue("Mark", data.Mark.ToString(), "Setter")
                );

                fileElement.Add(setterGroupElement);
                result.Add(fileElement);
            }
            return result;
        }

        private XElement QmdGroupElement(ProjectFileInfo projectInfo)
        {
            ProjectFileInfo info = projectInfo;

            // Only the single QMD entry is written. A null source, or one whose FilePath has no
            // file name, leaves an empty QmdGroup that ReadQmdSource reads back as null.
            string filePath2 = info.FilePath;

            QmdData data = info.QmdSource;

            XElement result = new XElement("QmdGroup");
            if (data == null)
            {
                return result;
            }

            string filePath = data.FilePath;
            string name = Path.GetFileName(filePath);
            if (string.IsNullOrEmpty(name))
            {
                return result;
            }

            string path = FileUtility.RelativeFilePath(filePath2, filePath);

            if (string.IsNullOrEmpty(path))
            {
                path = filePath;
            }


            XElement fileElement = new XElement("Qmd", new XAttribute("Name", name),
               new XAttribute("Path", path)
             );


            result.Add(fileElement);
            return result;
        }
        /// <summary>
        /// 音樂群組元素
        /// </summary>
        /// <param name="projectInfo"></param>
        private XElement MidiGroupElement(ProjectFileInfo projectInfo)
        {
            ProjectFileInfo info = projectInfo;

            string projectPath = info.FilePath;

            List<MidiData> sectionSource = info.MidiSource;

            XElement result = new XElement("MidiGroup");

            if (sectionSource == null)
            {
                return result;
            }
            foreach (MidiData data in sectionSource)
            {
                string filePath = data.FilePath;
                string name = Path.GetFileName(filePath);
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                // The path is stored relative to the project, falling back to the full path.
                string path = FileUtility.RelativeFilePath(projectPath, filePath);

                if (string.IsNullOrEmpty(path))
                {
                    path = filePath;
                }


                XElement fileElement = new XElement("Midi", new XAttribute("Name", name),
                   new XAttribute("Path", path)
                 );

                XElement setterGroupElement = new XElement("SetterGroup",
                  GetWriteElementValue("Alignment", data.Alignment.ToString(), "Setter"),
                  GetWriteElementValue("Padding", data.Padding.ToString(), "Setter")
                );

                fileElement.Add(setterGroupElement);
                result.Add(fileElement);
            }
            return result;
        }

        /// <summary>
        /// CVR群組元素
        /// </summary>
        /// <param name="projectInfo"></param>
        private XElement CvrGroupElement(ProjectFileInfo projectInfo)
        {
            ProjectFileInfo info = projectInfo;

            string projectPath = info.FilePath;

            List<CvrData> sectionSource = info.CvrSource;

            XElement result = new XElement("CVRGroup");

            if (sectionSource == null)
            {
                return result;
            }
            foreach (CvrData data in sectionSource)
            {
                string filePath = data.FilePath;
                string name = Path.GetFileName(filePath);
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                string path = FileUtility.RelativeFilePath(projectPath, filePath);

                if (string.IsNullOrEmpty(path))
                {
                    path = filePath;
                }


                XElement fileElement = new XElement("CVR", new XAttribute("Name", name),
                   new XAttribute("Path", path)
                 );

                // Every CVR saved here has an Alignment setter, so the reader's default of 4
                // applies only to files that lack it.
                XElement setterGroupElement = new XElement("SetterGroup",
                  GetWriteElementValue("VRAdapt", data.IsVrAdapt.ToString(), "Setter"),
                  GetWriteElementValue("Alignment", data.Alignment.ToString(), "Setter"),
                  GetWriteElementValue("Padding", data.Padding.ToString(), "Setter")
                );

                fileElement.Add(setterGroupElement);
                result.Add(fileElement);
            }
            return result;

        }

        /// <summary>
        /// 動作群組元素
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <returns></returns>
        private XElement ActionGroupElement(ProjectFileInfo projectInfo)
        {
            ProjectFileInfo info = projectInfo;

            string projectPath = info.FilePath;

            List<ActionData> sectionSource = info.ActionSource;

            XElement result = new XElement("ActionGroup");

            if (sectionSource == null)
            {
                return result;
            }
            foreach (ActionData data in sectionSource)
            {
                string filePath = data.FilePath;
                string name = Path.GetFileName(filePath);
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                string path = FileUtility.RelativeFilePath(projectPath, filePath);

                if (string.IsNullOrEmpty(path))
                {
                    path = filePath;
                }


                XElement fileElement = new XElement("Action", new XAttribute("Name", name),
                   new XAttribute("Path", path)
                 );

                // Label.ToString() throws on a null Label, and Write then returns false without
                // saving.
                XElement setterGroupElement = new XElement("SetterGroup",
                  GetWriteElementValue("Label", data.Label.ToString(), "Setter"),
                  GetWriteElementValue("Alignment", data.Alignment.ToString(), "Setter"),
                  GetWriteElementValue("Padding", data.Padding.ToString(), "Setter")
                );


                fileElement.Add(setterGroupElement);
                result.Add(fileElement);
            }
            return result;
        }

        /// <summary>
        /// 自訂數據群組元素
        /// </summary>
        /// <param name="projectInfo"></param>
        private XElement UserDefinedGroupElement(ProjectFileInfo projectInfo)
        {
            ProjectFileInfo info = projectInfo;

            string projectPath = info.FilePath;

            List<UserDefinedData> sectionSource = info.UserDefinedSource;

            XElement result = new XElement("UserDefinedGroup");

            if (sectionSource == null)
            {
                return result;
            }
            foreach (UserDefinedData data in sectionSource)
            {
                string filePath = data.FilePath;
                string name = Path.GetFileName(filePath);
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                string path = FileUtility.RelativeFilePath(projectPath, filePath);

                if (string.IsNullOrEmpty(path))
                {
                    path = filePath;
                }


                XElement fileElement = new XElement("UserDefined", new XAttribute("Name", name),
                   new XAttribute("Path", path)
                 );

                // ReserveOptionType is saved as IapDownload or Unknow, and
                // GetReserveOptionValue(string) on read maps it back.
                XElement setterGroupElement = new XElement("SetterGroup",
                  GetWriteElementValue("Alignment", data.Alignment.ToString(), "Setter"),
                  GetWriteElementValue("Padding", data.Padding.ToString(), "Setter"),
                  GetWriteElementValue("ReserveOptionType", GetReserveOptionValue(data.ReserveOptionType), "Setter")
                );

                fileElement.Add(setterGroupElement);
                result.Add(fileElement);
            }
            return result;
        }


        /// <summary>
        /// ReserveOptionType轉ReserveOptionTypeString
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetReserveOptionValue(ReserveOptionType type)
        {
            // Unknow and every value without its own case return "Unknow". The string overload
            // below maps IapDownload back and everything else to Unknow, so the pair round-trips
            // only these two values.
            switch (type)
            {
                case ReserveOptionType.Unknow:
                default:
                    return "Unknow";
                case ReserveOptionType.IapDownload:
                    return "IapDownload";
            }

        }

        /// <summary>
        /// ReserveOptionTypeString轉ReserveOptionType
        /// </summary>
        /// <param name="typeString"></param>
        /// <returns></returns>
        private ReserveOptionType GetReserveOptionValue(string typeString)
        {
            return typeString switch
            {
                "IapDownload" => ReserveOptionType.IapDownload,
                _ => ReserveOptionType.Unknow,
            };
        }
        private XElement LedStripGroupElement(ProjectFileInfo projectInfo)
        {
            ProjectFileInfo info = projectInfo;

            string projectPath = info.FilePath;

            List<LedStripData> sectionSource = info.LedStripSource;

            XElement result = new XElement("LedStripGroup");

            if (sectionSource == null)
            {
                return result;
            }
            foreach (LedStripData data in sectionSource)
            {
                string filePath = data.FilePath;
                string name = Path.GetFileName(filePath);
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                string path = FileUtility.RelativeFilePath(projectPath, filePath);

                if (string.IsNullOrEmpty(path))
                {
                    path = filePath;
                }


                XElement fileElement = new XElement("LedStrip", new XAttribute("Name", name),
                   new XAttribute("Path", path)
                 );

                // EncodeFormat and ColorOrder are written by member name to match Enum.Parse in
                // ReadLedStripSource.
                XElement setterGroupElement = new XElement("SetterGroup",
                   GetWriteElementValue("EncodeFormat", data.EncodeFormat.ToString(), "Setter"),
                   GetWriteElementValue("ColorOrder", data.ColorOrder.ToString(), "Setter"),
                  GetWriteElementValue("Alignment", data.Alignment.ToString(), "Setter"),
                  GetWriteElementValue("Padding", data.Padding.ToString(), "Setter")
                );

                fileElement.Add(setterGroupElement);
                result.Add(fileElement);
            }
            return result;
        }
        private XElement VoiceTagGroupElement(ProjectFileInfo projectInfo)
        {
            ProjectFileInfo info = projectInfo;

            string projectPath = info.FilePath;

            List<VoiceTagData> sectionSource = info.VoiceTagSource;

            XElement result = new XElement("VoiceTagGroup");

            if (sectionSource == null)
            {
                return result;
            }
            foreach (VoiceTagData data in sectionSource)
            {
                string filePath = data.FilePath;
                string path = string.Empty;
                string name = string.Empty;

                // Voice tag entries without a FilePath are still written with empty Name and Path,
                // so they survive a save and reload. Only a non-empty FilePath with no file name
                // part is dropped.
                if (!string.IsNullOrEmpty(filePath))
                {
                    name = Path.GetFileName(filePath);
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }

                    path = FileUtility.RelativeFilePath(projectPath, filePath);

                    if (string.IsNullOrEmpty(path))
                    {
                        path = filePath;
                    }

                }


                XElement fileElement = new XElement("VoiceTag",
                    new XAttribute("Name", name ?? ""),
                    new XAttribute("Path", path ?? "")
                 );

                XElement setterGroupElement = new XElement("SetterGroup",
                  GetWriteElementValue("Alignment", data.Alignment.ToString(), "Setter"),
                  GetWriteElementValue("Padding", data.Padding.ToString(), "Setter"),
                  GetWriteElementValue("Size", data.Size.ToString(), "Setter")
                );

                fileElement.Add(setterGroupElement);
                result.Add(fileElement);
            }
            return result;
        }
        private XElement RecordGroupElement(ProjectFileInfo projectInfo)
        {
            ProjectFileInfo info = projectInfo;

            string projectPath = info.FilePath;

            List<RecordData> sectionSource = info.RecordSource;

            XElement result = new XElement("RecordGroup");

            if (sectionSource == null)
            {
                return result;
            }
            foreach (RecordData data in sectionSource)
            {
                string filePath = data.FilePath;
                string path = string.Empty;
                string name = string.Empty;

                // Uses the same rule as voice tags: an empty FilePath writes empty Name and Path,
                // and a non-empty one with no file name part skips the entry.
                if (!string.IsNullOrEmpty(filePath))
                {
                    name = Path.GetFileName(filePath);
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }

                    path = FileUtility.RelativeFilePath(projectPath, filePath);

                    if (string.IsNullOrEmpty(path))
                    {
                        path = filePath;
                    }

                }

                XElement fileElement = new XElement("Record",
                    new XAttribute("Name", name ?? ""),
                    new XAttribute("Path", path ?? "")
                 );

                XElement setterGroupElement = new XElement("SetterGroup",
                  GetWriteElementValue("Alignment", data.Alignment.ToString(), "Setter"),
                  GetWriteElementValue("Padding", data.Padding.ToString(), "Setter"),
                   GetWriteElementValue("Size", data.Size.ToString(), "Setter")
                );

                fileElement.Add(setterGroupElement);
                result.Add(fileElement);
            }
            return result;
        }

        /// <summary>
        /// 建立只有名稱屬性的元素
        /// </summary>
        /// <param name="name"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        private XElement GetWriteElementValue(string name, string elementName)
        {
            // Produces an element with only a Name attribute and no Value. It serves as a
            // container, such as the LEDArray Option that holds LED children.
            return new XElement(elementName, new XAttribute("Name", name));
        }

        /// <summary>
        /// Produces an element with Name and Value attributes, the shape GetReadElementValue looks
        /// for. A null value makes the XAttribute constructor throw, which fails Write.
        /// </summary>
        private XElement GetWriteElementValue(string name, string value, string elementName)
        {
            return new XElement(elementName, new XAttribute("Name", name),
              new XAttribute("Value", value)
            );

        }
        /// <summary>
        /// Adds an IsEnable attribute between Name and Value for options that can be switched off.
        /// It is read back through the four-argument GetReadElementValue.
        /// </summary>
        private XElement GetWriteElementValue(string name, string value, string elementName, bool isEnable)
        {
            return new XElement(elementName, new XAttribute("Name", name),
               new XAttribute("IsEnable", isEnable),
              new XAttribute("Value", value)
            );

        }
        #endregion



        #endregion
        #endregion
    }
}
