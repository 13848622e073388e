/*
 * Holds the open project's data for the resource tool's GUI and keeps it in step with the views
 * through events. The audio, MIDI, action, CVR, user-defined and LED strip sections each live in
 * an ObservableCollection. Add, change, remove and move calls edit a collection, mark the project
 * dirty and raise ChangedSectionSource with the items touched. Opening a project reads a
 * ProjectFile, rebuilds every section model from its saved entries, then swaps the state in
 * through ClearAllData. Saving runs the reverse path through GetProjectFileInfo, and
 * GetDefualtConfig builds the NX1 build configuration from the LED strip options. Message texts
 * come from MessageResourceDictionary, so ChangeLanguage must run before any call that can report
 * a message.
 */
using Quaneno.Action;
using Quaneno.Action.Factory;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.Util;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.UpdateableResource.Build;
using Quaneno.Bin.UpdateableResource.Build.Config;
using Quaneno.Bin.UpdateableResource.Data.Export;
using Quaneno.Bin.UpdateableResource.Data.Option.LedStrip;
using Quaneno.Bin.UpdateableResource.Data.Option.Reserve;
using Quaneno.Bin.UpdateableResource.Data.Section;
using Quaneno.Bin.UpdateableResource.Data.Version;
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Bin.UpdateableResource.File;
using Quaneno.Bin.UpdateableResource.File.Project;
using Quaneno.Bin.UpdateableResource.Utils;
using Quaneno.Core;
using Quaneno.Gui.UpdateableResource.Data.DialogInfo;
using Quaneno.Gui.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Model;
using Quaneno.Gui.UpdateableResource.Model.AudioOption;
using Quaneno.Gui.UpdateableResource.Model.ReserveOptionModel;
using Quaneno.Gui.Wpf.Styles;
using Quaneno.Gui.Wpf.Styles.BaseWindowStyle;
using IFileInfo = Quaneno.Bin.UpdateableResource.File.IFileInfo;
using LanguageType = Quaneno.Gui.UpdateableResource.Enum.LanguageType;
using Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;
using Quaneno.QFile;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Speech.AudioFormat;
using System.Windows;

namespace Quaneno.Gui.UpdateableResource.Service
{
    public class ProjectDataService
    {
        /// <summary>
        /// Pack URI of the folder that holds the language resource dictionaries; ChangeLanguage
        /// passes it to WpfLanguageService.
        /// </summary>
        public const string UDRLanguageFileDir = @"/Quaneno.Gui.UpdateableResource;component/Language";
        public const string UDRUILanguageHead = "NYUDRUI";
        /// <summary>
        /// Name prefix that ChangeLanguage uses to pick the message dictionary whose "UDRUiM00xx"
        /// keys fill the callback messages.
        /// </summary>
        public const string UDRUIMessageLanguageHead = "NYUDRUIMessage";

        /// <summary>
        /// Set as ProjectPath by CreativeNewProject, so a new project offers this name to
        /// GetSaveProjectFileInfo before it is first saved.
        /// </summary>
        public const string DefaultProjectName = "Untitled";
        public const string DefaultProjectExtension = ".udrprj";

        /// <summary>
        /// Raised by ChangeAccount after Account has been updated, so handlers can read the new
        /// value from either the argument or the property.
        /// </summary>
        public delegate void ChangeAccountTypesEventHandler(object sender, AccountType accountType);

        public event ChangeAccountTypesEventHandler ChangeAccountType;

        public AccountType Account { get; set; }

        /// <summary>
        /// Raised after a project is created, opened, saved or closed, once the collections and
        /// ProjectPath already hold their new state.
        /// </summary>
        public event ChangeProjectEventHandler ChangeProjectSource;

        public delegate void ChangeProjectEventHandler(object sender);

        /// <summary>
        /// Chip body chosen for the project; SetIcBody marks the project dirty, while ClearAllData
        /// and ConvertToModel set it without raising an event.
        /// </summary>
        public MaskRomId IcBody { get; set; } = MaskRomId.None;

        /// <summary>
        /// Carries the section, the kind of change and the items involved. The sender is always
        /// this service, whatever sender the caller of ChangeSectionSource passed.
        /// </summary>
        public event SectionSourceChangedEventHandler ChangedSectionSource;

        public delegate void SectionSourceChangedEventHandler(object sender, SectionType section, NotifyCollectionChangedAction changedAction, System.Collections.IList fileList);

        /// <summary>
        /// Raised by the private ProjectIsDirty overload each time the flag is set, even when the
        /// value does not change.
        /// </summary>
        public event IsProjectDirtyEventHandler IsProjectDirtyEvent;

        public delegate void IsProjectDirtyEventHandler(object sender, bool isDirty);

        /// <summary>
        /// Raised before any new, open, close, save or export, with the calling operation's name,
        /// so listeners can stop playback before the collections are cleared or read.
        /// </summary>
        public event StopPlayAudioEventHandler StopPlayAudioEvent;

        public delegate void StopPlayAudioEventHandler(object sender, string functionName);

        public event SentenceSelectionChangedEventHandler SentenceSelectionChanged;

        public delegate void SentenceSelectionChangedEventHandler(object sender, System.Collections.IList items);

        /// <summary>
        /// Raised only through SentenceChange; the service does not touch SentenceCollection when
        /// it forwards this.
        /// </summary>
        public event NotifyChangeSentenceEventHandler NotifyChangeSentence;

        public delegate void NotifyChangeSentenceEventHandler(object sender, SentenceChangeType changeAction, SectionType type, System.Collections.IList list);

        public event SectionSelectionChangedEventHandler SectionSelectionChanged;

        public delegate void SectionSelectionChangedEventHandler(object sender, SectionType changeSection);

        public event LanguageChangedEventHandler LanguageChanged;

        public delegate void LanguageChangedEventHandler(object sender, LanguageType accountType);


        /// <summary>
        /// Starts as true, so ExportProject does nothing until a project has been created, opened
        /// or saved; ClearAllData sets it to false without raising IsProjectDirtyEvent.
        /// </summary>
        public bool IsProjectDirty { get; private set; } = true;

        /// <summary>
        /// Upper bound on the number of entries in each file section; the Add methods stop adding
        /// once a collection reaches it. The bound is not applied to MIDI, which GetQmdModelInfo
        /// caps at 999 instead.
        /// </summary>
        public int SectionMaxCount = 3000;

        /// <summary>
        /// Filter string for the file dialogs in the standard "label|pattern" form;
        /// GetSaveProjectFileInfo hands it on.
        /// </summary>
        public string DefaultProjectFilter { get { return "UDR Project File (*.udrprj)|*.udrprj"; } }

        public ObservableCollection<AudioModel> AudioCollection { get; private set; }
        /// <summary>
        /// The QMD file that the MIDI models come from. ClearQmdFile replaces it with an empty
        /// model, but ClearAllData sets it to null, so readers must allow for both.
        /// </summary>
        public QmdModel QmdFile { get; private set; }
        public ObservableCollection<MidiModel> MidiCollection { get; private set; }
        public ObservableCollection<ActionModel> ActionCollection { get; private set; }
        public ObservableCollection<CvrModel> CvrCollection { get; private set; }
        /// <summary>
        /// Besides files read from disk, this section can hold reserve placeholders that
        /// SetReserveData inserts at index 0; removal and moving skip them.
        /// </summary>
        public ObservableCollection<UserDefinedModel> UserDefindCollection { get; private set; }
        public ObservableCollection<LedStripModel> LedStripCollection { get; private set; }
        public ObservableCollection<StepModel> SentenceCollection { get; private set; }

        /// <summary>
        /// Path of the project file on disk. It changes only on a successful open or save, on a new
        /// project (where it becomes DefaultProjectName) and on clear (empty).
        /// </summary>
        public string ProjectPath { get; private set; } = string.Empty;

        /// <summary>
        /// Loads the ResourceDictionary for a language; ChangeLanguage is the only caller shown.
        /// </summary>
        private WpfLanguageService LanguageService { get; } = new WpfLanguageService();
        private AudioService AudioService { get; set; }
        private MidiService MidiService { get; set; }
        private ActionService ActionService { get; set; }

        private CvrService CvrService { get; set; }

        private LedStripService LedStripService { get; set; }

        /// <summary>
        /// Written into the saved project as it stands; nothing here reads it back when a project
        /// is opened.
        /// </summary>
        public VersionData ToolVersion { get; set; }

        /// <summary>
        /// The option objects below are replaced with fresh defaults by ClearAllData and with the
        /// file's values (or defaults when absent) by ConvertToModel.
        /// </summary>
        public IapReserveOption IapReserveOption { get; set; }

        public SingleStringOption SingleStringOption { get; set; }

        public SyncPlayOption SyncPlayOption { get; set; }

        public ScrollingTextOption ScrollingTextOption { get; set; }


        /// <summary>
        /// Creates every collection and the QMD model up front, so views can bind to them before
        /// any project exists; ClearAllData later empties these same collection instances instead
        /// of replacing them.
        /// </summary>
        public ProjectDataService()
        {
            AudioCollection = new ObservableCollection<AudioModel>();
            QmdFile = new QmdModel();
            MidiCollection = new ObservableCollection<MidiModel>();
            ActionCollection = new ObservableCollection<ActionModel>();
            CvrCollection = new ObservableCollection<CvrModel>();
            UserDefindCollection = new ObservableCollection<UserDefinedModel>();
            LedStripCollection = new ObservableCollection<LedStripModel>();
            SentenceCollection = new ObservableCollection<StepModel>();
            AudioService = new AudioService();
            MidiService = new MidiService();
            ActionService = new ActionService();
            CvrService = new CvrService();
            LedStripService = new LedStripService();
            IapReserveOption = new IapReserveOption();
            SingleStringOption = new SingleStringOption();
            SyncPlayOption = new SyncPlayOption();
            ScrollingTextOption = new ScrollingTextOption();
        }

        public LanguageType Language { get; set; }
        /// <summary>
        /// Message texts keyed "UDRUiM00xx"; it stays null until ChangeLanguage runs, and each
        /// lookup here indexes it without a null check.
        /// </summary>
        public ResourceDictionary MessageResourceDictionary { get; set; }

        public List<int> GetPaddingSupportList()
        {
            List<int> result = new List<int>();
            // Builds 21 multiples of 512 from 0 to 10240, for example i = 3 gives 1536.
            for (int i = 0; i <= 20; i++)
            {
                result.Add(i * 512);
            }
            return result;
        }

        //State
        #region ChangeState
        public void ChangeLanguage(object sender, LanguageType language)
        {
            // Stores the language and loads its message dictionary before raising LanguageChanged,
            // so handlers that format messages already see the new texts.
            Language = language;
            MessageResourceDictionary = LanguageService.GetResourceDictionary(language, UDRLanguageFileDir, UDRUIMessageLanguageHead);
            LanguageChanged?.Invoke(sender, language);
        }

        public void ChangeAccount(object sender, AccountType accountTypes)
        {
            // Sets Account first and then raises ChangeAccountType with the same value.
            Account = accountTypes;
            ChangeAccountType?.Invoke(sender, accountTypes);
        }

        public void ChangeSectionSource(object sender, SectionType section, NotifyCollectionChangedAction changedAction, System.Collections.IList model)
        {
            // Only forwards the change to listeners; the collections must already have been edited
            // by the caller.
            ChangedSectionSource?.Invoke(this, section, changedAction, model);
        }

        private void SentenceSelectedChanged(object sender, System.Collections.IList items)
        {
            SentenceSelectionChanged?.Invoke(sender, items);
        }

        public void SentenceSelectedItemsChanged(object sender, System.Collections.IList items)
        {
            // Forwards the selection to SentenceSelectionChanged through the private helper,
            // keeping the caller's sender.
            SentenceSelectedChanged(sender, items);
        }

        private void ChangeProjectSourceData(object sender)
        {
            ChangeProjectSource?.Invoke(sender);
        }

        private void ProjectIsDirty(object sender, bool isDirty)
        {
            // Stores the flag before raising the event, so handlers that read IsProjectDirty see
            // the new value.
            IsProjectDirty = isDirty;
            IsProjectDirtyEvent?.Invoke(sender, isDirty);
        }

        public void ProjectIsDirty(object sender)
        {
            // Public entry for views that edit model properties directly; it can only mark the
            // project dirty, never clean.
            ProjectIsDirty(sender, true);
        }

        private void StopPlayAudio(object sender, string functionName)
        {
            StopPlayAudioEvent?.Invoke(sender, functionName);
        }

        private void ChangeSentence(object sender, SentenceChangeType changeAction, SectionType sectionType, System.Collections.IList list)
        {
            NotifyChangeSentence?.Invoke(sender, changeAction, sectionType, list);
        }

        public void SentenceChange(object sender, SentenceChangeType changeAction, SectionType sectionType, System.Collections.IList list)
        {
            // Passes the sentence change straight to NotifyChangeSentence without changing any
            // collection.
            ChangeSentence(sender, changeAction, sectionType, list);
        }

        public void ChangedSectionSelected(object sender, SectionType section)
        {
            // Only raises SectionSelectionChanged; the service keeps no record of the selected
            // section.
            SectionSelectionChanged?.Invoke(sender, section);
        }
        #endregion

        //create new, open, save, export project
        #region ProjectInfo
        public void CreativeNewProject(System.Action<bool, string> action, object sender)
        {
            // Stops playback, clears every section, names the project DefaultProjectName and marks
            // it clean, then tells listeners the source changed.
            StopPlayAudio(this, "CreativeNewProject");
            ClearAllData();
            ProjectPath = DefaultProjectName;
            ProjectIsDirty(this, false);
            ChangeProjectSourceData(sender);
        }

        public void CloseProject(object sender)
        {
            // Clears all data, leaving ProjectPath empty and the project clean, but raises no
            // dirty event; only ChangeProjectSource tells views to refresh.
            StopPlayAudio(this, "CloseProject");
            ClearAllData();
            ChangeProjectSourceData(sender);
        }

        public bool OpenProject(System.Action<bool, List<string>> action, object sender, string projectPath)
        {
            try
            {
                // Stops playback before reading, so audio is stopped even when the open later
                // fails.
                StopPlayAudio(this, "OpenProject");
                string projectMessage = string.Empty;
                ProjectFileInfo fileInfo = ReadProjectFileInfo((m) => projectMessage = m, projectPath);
                // A null result with an empty message returns false without calling the callback,
                // so the caller gets no text for that failure.
                if (fileInfo == null)
                {
                    if (!string.IsNullOrEmpty(projectMessage))
                    {
                        action(false, new List<string> { projectMessage });
                    }
                    return false;
                }
                // Runs before ConvertToModel because it corrects the scrolling text option inside
                // fileInfo, and those corrected values are what get loaded.
                bool IsScrollingTextOptionChange = this.IsScrollingTextOptionChange(fileInfo);
                // On failure ConvertToModel has already reported through the callback and has not
                // touched the current data, so the project that was open stays as it was.
                if (!ConvertToModel(action, fileInfo))
                {
                    return false;
                }
                ProjectPath = projectPath;
                // A project whose matrix settings had to be corrected opens as dirty, so the
                // corrected values get saved; otherwise it opens clean.
                if (IsScrollingTextOptionChange)
                {
                    ProjectIsDirty(this, true);
                }
                else
                {
                    ProjectIsDirty(this, false);
                }
                ChangeProjectSourceData(sender);
                return true;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                action(false, new List<string> { message });
                return false;
            }
        }

        /// <summary>
        /// Forces the scrolling text matrix into a valid shape and reports whether anything
        /// changed. The unit must be 8 or 16, and width and length must be positive multiples of
        /// it; each value that breaks the rule is reset. For example unit 12, width 20, length 32
        /// becomes unit 8, then width 20 % 8 = 4 resets to 8, and length 32 stays; the result is
        /// true. A file with no scrolling text option returns false with nothing changed.
        /// </summary>
        private bool IsScrollingTextOptionChange(ProjectFileInfo projectFileInfo)
        {
            ProjectFileInfo projectInfo = projectFileInfo;
            bool result = false;
            if (projectInfo.LedScrollingTextOption == null)
            {
                return result;
            }
            // The unit is fixed first, because the width and length checks below take their
            // modulus against it.
            if (projectInfo.LedScrollingTextOption.MatrixUnit != 8 && projectInfo.LedScrollingTextOption.MatrixUnit != 16)
            {
                projectInfo.LedScrollingTextOption.MatrixUnit = 8;
                result = true;
            }
            if (projectInfo.LedScrollingTextOption.MatrixWidth <= 0 || projectInfo.LedScrollingTextOption.MatrixWidth % projectInfo.LedScrollingTextOption.MatrixUnit != 0)
            {
                projectInfo.LedScrollingTextOption.MatrixWidth = projectInfo.LedScrollingTextOption.MatrixUnit;
                result = true;
            }
            if (projectInfo.LedScrollingTextOption.MatrixLength <= 0 || projectInfo.LedScrollingTextOption.MatrixLength % projectInfo.LedScrollingTextOption.MatrixUnit != 0)
            {
                projectInfo.LedScrollingTextOption.MatrixLength = projectInfo.LedScrollingTextOption.MatrixUnit;
                result = true;
            }
            return result;
        }

        public ProjectFileInfo ReadProjectFileInfo(System.Action<string> action, string projectPath)
        {
            try
            {
                // Any exception from reading is turned into a message through the callback and a
                // null return, so callers only need to check for null.
                string projectFilePath = projectPath;
                string extensino = Path.GetExtension(projectFilePath);
                ProjectFile file = new ProjectFile();
                IFileResult reult = file.Read(projectFilePath, null);
                IFileInfo fileInfo = reult?.FileInfo;
                string message = reult?.Message;
                // A message is reported only when no file info came back; a file info that is not
                // a ProjectFileInfo ends up as null from the cast below, without a message.
                if (fileInfo == null && !string.IsNullOrEmpty(message))
                {
                    action(message);
                    return null;
                }
                return fileInfo as ProjectFileInfo;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                action(message);
                return null;
            }

        }

        public void ExportProject(System.Action<bool, string> action, object sender, string exportFolder)
        {
            try
            {
                // Export runs only on a clean project: a dirty one returns at once without calling
                // the callback, so the caller gets no result.
                StopPlayAudio(this, "SaveProject");

                if (IsProjectDirty == true)
                {
                    return;
                }

                string? message = string.Empty;
                ProjectFile projectFile = new ProjectFile();
                // The export reads the project file saved at ProjectPath, not the collections in
                // memory, which is why the clean check above comes first; IsCheckSourceExist asks
                // the export to check that the source files exist.
                ExportProjectInfo exportProjectInfo = new ExportProjectInfo()
                {
                    ProjectPath = ProjectPath,
                    DestinationFolder = exportFolder,
                    IsCheckSourceExist = true
                };
                bool isSuccess = projectFile.Export(m => message = m, exportProjectInfo);

                action(isSuccess, message);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                action(false, message);
            }
        }

        /// <summary>
        /// After the write, listeners are notified even when the write failed. The project is
        /// marked clean and ProjectPath changes only on success.
        /// </summary>
        public void SaveProject(System.Action<bool, string> action, object sender, string projectPath)
        {
            try
            {
                StopPlayAudio(this, "SaveProject");
                // The file info is built from the current collections with the target path, so
                // Save As and plain Save take the same route.
                ProjectFileInfo fileInfo = GetProjectFileInfo(projectPath);
                ProjectFile projectFile = new ProjectFile();
                string? message = string.Empty;
                bool isSuccess = projectFile.Write(m => message = m, fileInfo);
                if (isSuccess)
                {
                    ProjectPath = projectPath;
                }
                // The callback runs before the dirty flag is cleared, so a handler that reads
                // IsProjectDirty there still sees true.
                action(isSuccess, message);
                if (isSuccess)
                {
                    ProjectIsDirty(this, false);
                }
                ChangeProjectSourceData(sender);
            }
            catch (Exception ex)
            {
                string? message = ex.Message;
                action(false, message);
            }
        }
        #endregion

        //section
        #region Section

        #region Audio
        public bool ChangeAudioFile(System.Action<Dictionary<string, string>> callBack, string filePath, AudioModel model)
        {
            // Builds the list of other models without the one being replaced, so choosing the same
            // file again for that entry does not count as a clash.
            ObservableCollection<AudioModel> audioModels = AudioCollection;
            List<IFileModel> otherModels = audioModels.Cast<IFileModel>().ToList();
            otherModels.Remove(model);

            var messageDictionary = new Dictionary<string, string>();
            // For audio the clash test in ParseSourceFileName compares file names only, so a file
            // of the same name from another folder is also rejected.
            var sourceFilePaths = ParseSourceFileName(ref messageDictionary, new List<string> { filePath }, otherModels);
            if (messageDictionary.Count > 0)
            {
                callBack(messageDictionary);
                return false;
            }

            // An empty result means the file could not be read; messageDictionary then holds the
            // reasons ReadAudioList gave.
            var audioSources = AudioService.ReadAudioList(ref messageDictionary, sourceFilePaths);
            if (audioSources.Count == 0)
            {
                callBack(messageDictionary);
                return false;
            }

            AudioSourceResult audioSource = audioSources.FirstOrDefault();
            if (audioSource == null)
                return false;

            // The new model takes the old entry's encoding settings and Loop, so only the source
            // file changes.
            AudioModel newModel = AudioService.NewNx1AudioModel(audioSource, model.Algorithm, model.IsNoiseFilter, model.Optimizer, model.IsAlignment, model.Padding);

            newModel.Loop = model.Loop;
            // Removing and inserting at the old index keeps the entry's place in the list; views
            // are told with a Replace that carries only the new model.
            int index = audioModels.IndexOf(model);
            audioModels.Remove(model);
            audioModels.Insert(index, newModel);

            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.Audio, NotifyCollectionChangedAction.Replace, new List<AudioModel>() { newModel });
            return true;
        }

        public bool AddAudioFile(System.Action<Dictionary<string, string>> callBack, List<string> filePaths, IAlgorithmDefaultOption option)
        {
            Dictionary<string, string> messageDictionary = new Dictionary<string, string>();
            // A full section returns false at once without calling the callback, so no message is
            // shown.
            if (AudioCollection.Count >= SectionMaxCount)
            {
                return false;
            }
            var existingModels = AudioCollection.Cast<IFileModel>().ToList();
            List<string> sourceFilePaths = ParseSourceFileName(ref messageDictionary, filePaths, existingModels);
            var audioSources = AudioService.ReadAudioList(ref messageDictionary, sourceFilePaths);
            List<AudioModel> newModels = AudioService.AudioSourceConvertToModel(audioSources, option);
            List<AudioModel> list = new List<AudioModel>();
            // Files beyond the limit are dropped without a message. With 2999 entries and three
            // valid files, one is added and the call still returns true if nothing else was
            // reported.
            foreach (AudioModel item in newModels)
            {
                if (AudioCollection.Count >= SectionMaxCount)
                {
                    break;
                }
                AudioCollection.Add(item);
                list.Add(item);
            }
            // The callback always runs once here, even with an empty dictionary, before the result
            // is known.
            callBack(messageDictionary);
            if (list.Count <= 0)
            {
                return false;
            }
            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.Audio, NotifyCollectionChangedAction.Add, list);
            // True only when at least one file was added and no file was rejected; a partial add
            // returns false even though the added files stay.
            return !(messageDictionary.Count > 0);
        }

        public bool RemoveAudioFile(System.Action<Dictionary<string, string>> callBack, List<AudioModel> audioList)
        {
            ObservableCollection<AudioModel> audioModels = AudioCollection;
            // Items not in the collection are skipped, but the event still carries the whole
            // requested list and the method always returns true.
            foreach (var item in audioList)
            {
                if (audioModels.Contains(item))
                {
                    audioModels.Remove(item);
                }
            }
            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.Audio, NotifyCollectionChangedAction.Remove, audioList);
            return true;
        }
        #endregion

        #region Midi
        public bool AddQmdFile(System.Action<string> callBack, string filePath, bool isAlignment, int padding)
        {
            // An empty path returns false with no message.
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }
            // Picking the same QMD file again is refused with the duplicate message; the path is
            // compared as an exact string.
            if (QmdFile != null && !string.IsNullOrEmpty(QmdFile.FilePath) && QmdFile.FilePath == filePath)
            {
                string sameFileName = string.Format(MessageResourceDictionary["UDRUiM0012"].ToString(), filePath);
                callBack(sameFileName);
                return false;
            }
            var result = GetQmdModelInfo(callBack, filePath);
            if (result == null)
            {
                return false;
            }
            QmdFile = result.Item1;
            // A null list from the service counts as an empty MIDI section, so the QMD file is
            // still set.
            List<MidiModel> midiModels = result.Item2 ?? new List<MidiModel>();
            var oldMidiModels = MidiCollection.ToList();
            MidiCollection.Clear();
            // Every MIDI model takes the alignment choice, and padding is kept only when alignment
            // is on; for example isAlignment false with padding 512 stores 0.
            foreach (var model in midiModels)
            {
                model.IsAlignment = isAlignment;
                model.Padding = isAlignment ? padding : 0;
                MidiCollection.Add(model);
            }
            ProjectIsDirty(this, true);
            // Views get two events, first Remove with the old models and then Add with the new
            // ones, since the whole section is replaced.
            ChangeSectionSource(this, SectionType.Midi, NotifyCollectionChangedAction.Remove, oldMidiModels);
            ChangeSectionSource(this, SectionType.Midi, NotifyCollectionChangedAction.Add, midiModels);
            return true;
        }

        /// <summary>
        /// Checks that the file exists, that the MIDI service supports it and that it holds at most
        /// 999 MIDI entries, and reports each failure through the callback with a null return. The
        /// returned QmdModel carries only the path. Both AddQmdFile and project loading use it, so
        /// on load its messages are collected and then discarded.
        /// </summary>
        private Tuple<QmdModel, List<MidiModel>> GetQmdModelInfo(System.Action<string> callBack, string filePath)
        {
            MidiService midiSevie = MidiService;
            if (!File.Exists(filePath))
            {
                string message = string.Format(MessageResourceDictionary["UDRUiM0009"].ToString(), filePath);
                callBack(message);
                return null;
            }
            if (!midiSevie.IsSupportQmdFile(filePath))
            {
                string message = string.Format(MessageResourceDictionary["UDRUiM0010"].ToString(), filePath);
                callBack(message);
                return null;
            }
            List<MidiModel> midiModels = midiSevie.GetMidiModelList(filePath);
            // More than 999 entries is reported with the same "not supported" message as an
            // unreadable file.
            if (midiModels != null && midiModels.Count > 999)
            {
                string message = string.Format(MessageResourceDictionary["UDRUiM0010"].ToString(), filePath);
                callBack(message);
                return null;
            }
            QmdModel qmdModel = new QmdModel()
            {
                FilePath = filePath
            };
            return new Tuple<QmdModel, List<MidiModel>>(qmdModel, midiModels);
        }

        public bool ClearQmdFile()
        {
            // Replaces the QMD model with an empty one rather than null, unlike ClearAllData, and
            // reports every MIDI model as removed.
            QmdFile = new QmdModel();
            List<MidiModel> removeList = MidiCollection.ToList();
            MidiCollection.Clear();
            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.Midi, NotifyCollectionChangedAction.Remove, removeList);
            return true;
        }
        #endregion

        #region Action / Vio
        public bool ChangeActionFile(System.Action<Dictionary<string, string>> callBack, string filePath, ActionModel model)
        {
            ObservableCollection<ActionModel> actionModels = ActionCollection;
            List<IFileModel> otherModels = actionModels.Cast<IFileModel>().ToList();
            otherModels.Remove(model);

            var messageDictionary = new Dictionary<string, string>();
            // For actions the clash test compares full paths as exact strings, unlike audio, which
            // compares file names only.
            if (otherModels.Any(a => a.FilePath == filePath))
            {
                string message = string.Format(MessageResourceDictionary["UDRUiM0012"].ToString(), filePath);
                messageDictionary.Add(filePath, message);
            }

            if (messageDictionary.Count > 0)
            {
                callBack(messageDictionary);
                return false;
            }

            // An empty list means the file could not be read as VIO; the dictionary carries the
            // reader's messages.
            var actionList = ActionService.ReadVioList(ref messageDictionary, new List<string> { filePath });
            if (actionList.Count == 0)
            {
                callBack(messageDictionary);
                return false;
            }

            var newModel = ActionService.ConvertActionModel(actionList).FirstOrDefault();

            if (newModel == null)
            {
                return false;
            }

            // The new model keeps the old entry's alignment and padding, and then takes its place
            // at the same index.
            newModel.IsAlignment = model.IsAlignment;
            newModel.Padding = model.Padding;

            int index = actionModels.IndexOf(model);
            actionModels.Remove(model);
            actionModels.Insert(index, newModel);

            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.Action, NotifyCollectionChangedAction.Replace, new List<ActionModel> { newModel });
            return true;
        }

        public bool AddActionFile(System.Action<Dictionary<string, string>> callBack, List<string> filePaths, bool isAlignment, int padding)
        {
            ActionService actionService = ActionService;
            ObservableCollection<ActionModel> actionModels = ActionCollection;

            var messageDictionary = new Dictionary<string, string>();

            List<string> paths = new List<string>();
            // Paths already in the section are reported and skipped; the rest are read together by
            // ReadVioList.
            foreach (var path in filePaths)
            {

                if (actionModels.Any(a => a.FilePath == path))
                {
                    string message = string.Format(MessageResourceDictionary["UDRUiM0012"].ToString(), path);
                    messageDictionary.Add(path, message);
                    continue;
                }
                paths.Add(path);
            }

            var actionList = actionService.ReadVioList(ref messageDictionary, paths);
            var newModels = actionService.ConvertActionModel(actionList);

            List<ActionModel> result = new List<ActionModel>();
            foreach (var model in newModels)
            {
                // The limit is checked before each add, so a call never pushes the section past
                // SectionMaxCount; the models left over are dropped without a message.
                if (actionModels.Count >= SectionMaxCount)
                {
                    break;
                }
                // Padding is stored only when alignment is on; otherwise it is reset to 0 whatever
                // the caller passed.
                model.IsAlignment = isAlignment;
                model.Padding = isAlignment ? padding : 0;
                actionModels.Add(model);
                result.Add(model);
            }

            callBack(messageDictionary);

            if (result.Count <= 0)
            {
                return false;
            }

            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.Action, NotifyCollectionChangedAction.Add, result);
            // True only when at least one model was added and no path was rejected or unreadable.
            return !(messageDictionary.Count > 0);
        }

        public bool RemoveActionFile(System.Action<Dictionary<string, string>> callBack, List<ActionModel> actionList)
        {
            ObservableCollection<ActionModel> actionModels = ActionCollection;
            // Missing items are skipped, but the event carries the full list given and the call
            // always returns true.
            foreach (var item in actionList)
            {
                if (actionModels.Contains(item))
                {
                    actionModels.Remove(item);
                }
            }

            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.Action, NotifyCollectionChangedAction.Remove, actionList);
            return true;
        }



        #endregion

        #region Cvr
        public bool ChangeCvrFile(System.Action<Dictionary<string, string>> callBack, string filePath, CvrModel model)
        {
            ObservableCollection<CvrModel> cvrModels = CvrCollection;
            List<IFileModel> otherModels = cvrModels.Cast<IFileModel>().ToList();
            otherModels.Remove(model);
            var messageDictionary = new Dictionary<string, string>();
            // The entry being replaced is left out of otherModels, so only other CVR entries with
            // the same full path block the change.
            if (otherModels.Any(a => a.FilePath == filePath))
            {
                string message = string.Format(MessageResourceDictionary["UDRUiM0012"].ToString(), filePath);
                messageDictionary.Add(filePath, message);
            }

            if (messageDictionary.Count > 0)
            {
                callBack(messageDictionary);
                return false;
            }


            // The list returned by ReadDefaultCvr is checked for emptiness before conversion; when
            // it is empty, the read messages go back through the callback.
            var actionList = CvrService.ReadDefaultCvr(ref messageDictionary, new List<string> { filePath });
            if (actionList.Count == 0)
            {
                callBack(messageDictionary);
                return false;
            }

            var newModel = CvrService.ConvertCvrModel(actionList).FirstOrDefault();
            if (newModel == null)
            {
                return false;
            }
            // Alignment and padding are carried over from the replaced entry before it is swapped
            // in at the same index.
            newModel.IsAlignment = model.IsAlignment;
            newModel.Padding = model.Padding;

            int index = cvrModels.IndexOf(model);
            cvrModels.Remove(model);
            cvrModels.Insert(index, newModel);
            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.Cvr, NotifyCollectionChangedAction.Replace, new List<CvrModel> { newModel });

            return true;
        }
        public bool AddCvrFile(System.Action<Dictionary<string, string>> callBack, List<string> filePaths, bool isAlignment, int padding)
        {
            CvrService cvrService = CvrService;
            ObservableCollection<CvrModel> cvrModels = CvrCollection;

            var messageDictionary = new Dictionary<string, string>();

            List<string> paths = new List<string>();
            // Same pattern as AddActionFile: paths already present are reported with the duplicate
            // message, and the rest are read and converted together.
            foreach (var path in filePaths)
            {

                if (cvrModels.Any(a => a.FilePath == path))
                {
                    string message = string.Format(MessageResourceDictionary["UDRUiM0012"].ToString(), path);
                    messageDictionary.Add(path, message);
                    continue;
                }
                paths.Add(path);
            }

            var cvrList = cvrService.ReadDefaultCvr(ref messageDictionary, paths);
            var newModels = cvrService.ConvertCvrModel(cvrList);

            List<CvrModel> result = new List<CvrModel>();
            foreach (var model in newModels)
            {
                // The section limit is checked before each add, so any extra files are left out
                // without being reported.
                if (cvrModels.Count >= SectionMaxCount)
                {
                    break;
                }
                model.IsAlignment = isAlignment;
                model.Padding = isAlignment ? padding : 0;
                cvrModels.Add(model);
                result.Add(model);
            }

            callBack(messageDictionary);

            if (result.Count <= 0)
            {
                return false;
            }

            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.Cvr, NotifyCollectionChangedAction.Add, result);
            return !(messageDictionary.Count > 0);
        }

        public bool RemoveCvrFile(System.Action<Dictionary<string, string>> callBack, List<CvrModel> actionList)
        {
            ObservableCollection<CvrModel> cvrModels = CvrCollection;
            // Items not found are skipped; the event still lists every requested item and the
            // result is always true.
            foreach (var item in actionList)
            {
                if (cvrModels.Contains(item))
                {
                    cvrModels.Remove(item);
                }
            }

            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.Cvr, NotifyCollectionChangedAction.Remove, actionList);
            return true;
        }
        #endregion

        #region UserDefined
        public bool ChangeUserDefinedFile(System.Action<Dictionary<string, string>> callBack, string filePath, UserDefinedModel model)
        {
            ObservableCollection<UserDefinedModel> userDefinedModels = UserDefindCollection;
            List<IFileModel> otherModels = userDefinedModels.Cast<IFileModel>().ToList();
            otherModels.Remove(model);
            var messageDictionary = new Dictionary<string, string>();
            // Only other user-defined entries are compared, by exact full path.
            if (otherModels.Any(a => a.FilePath == filePath))
            {
                string message = string.Format(MessageResourceDictionary["UDRUiM0012"].ToString(), filePath);
                messageDictionary.Add(filePath, message);
            }

            if (messageDictionary.Count > 0)
            {
                callBack(messageDictionary);
                return false;
            }

            // The old entry's Alignment and Padding are passed through, so the new file keeps the
            // same layout settings.
            UserDefinedModel newModel = ReadUserDefinedFile(filePath, model.Alignment, model.Padding);
            // A file whose data cannot be read is reported with the UDRUiM0013 message and the old
            // entry stays in place.
            if (newModel == null)
            {
                string message = string.Format(MessageResourceDictionary["UDRUiM0013"].ToString(), filePath);
                messageDictionary.Add(filePath, message);
                callBack(messageDictionary);
                return false;
            }


            int index = userDefinedModels.IndexOf(model);
            userDefinedModels.Remove(model);
            userDefinedModels.Insert(index, newModel);
            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.UserDefined, NotifyCollectionChangedAction.Replace, new List<UserDefinedModel> { newModel });

            return true;
        }

        public bool AddUserDefinedFile(System.Action<Dictionary<string, string>> callBack, List<string> filePaths, int alignment, int padding)
        {
            ObservableCollection<UserDefinedModel> userDefinedModels = UserDefindCollection;

            var messageDictionary = new Dictionary<string, string>();

            List<string> paths = new List<string>();
            // Duplicates are filtered first; each remaining path is then read by itself, and
            // unreadable files are reported one by one.
            foreach (var path in filePaths)
            {

                if (userDefinedModels.Any(a => a.FilePath == path))
                {
                    string message = string.Format(MessageResourceDictionary["UDRUiM0012"].ToString(), path);
                    messageDictionary.Add(path, message);
                    continue;
                }
                paths.Add(path);
            }

            List<UserDefinedModel> list = new List<UserDefinedModel>();
            foreach (var path in paths)
            {
                UserDefinedModel model = ReadUserDefinedFile(path, alignment, padding);
                if (model == null)
                {
                    string message = string.Format(MessageResourceDictionary["UDRUiM0013"].ToString(), path);
                    messageDictionary.Add(path, message);
                    continue;
                }
                list.Add(model);
            }

            List<UserDefinedModel> result = new List<UserDefinedModel>();
            // Readable files are added in order until the section reaches SectionMaxCount.
            foreach (var model in list)
            {
                if (userDefinedModels.Count >= SectionMaxCount)
                {
                    break;
                }
                userDefinedModels.Add(model);
                result.Add(model);
            }

            callBack(messageDictionary);

            if (result.Count <= 0)
            {
                return false;
            }

            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.UserDefined, NotifyCollectionChangedAction.Add, result);
            // True only when something was added and no path produced a message.
            return !(messageDictionary.Count > 0);
        }

        /// <summary>
        /// Reads the whole file only to check that it can be read; the bytes are not kept in the
        /// model, which stores only the path and layout settings.
        /// </summary>
        private UserDefinedModel ReadUserDefinedFile(string path, int alignment, int padding)
        {
            byte[]? data = FileUtility.GetFileData(path)?.ToArray();
            if (data == null)
            {
                return null;
            }
            UserDefinedModel model = new UserDefinedModel()
            {
                FilePath = path,
                Alignment = alignment,
                Exists = true
            };
            // Runs after the initializer, so IsAlignment is read with Alignment already set, and
            // padding is kept only when the model reports alignment.
            model.Padding = model.IsAlignment ? padding : 0;
            return model;
        }

        public bool RemoveUserDefinedFile(System.Action<Dictionary<string, string>> callBack, List<UserDefinedModel> list)
        {
            ObservableCollection<UserDefinedModel> models = UserDefindCollection;
            List<UserDefinedModel> removeModels = new List<UserDefinedModel>();
            foreach (var item in list)
            {
                // Reserve placeholders are never removed here; SetReserveData is the only place
                // that takes them out.
                if (models.Contains(item) && !item.IsReserveOption)
                {
                    models.Remove(item);
                    removeModels.Add(item);
                }
            }
            // Unlike the other remove methods, this one returns false and raises no event when
            // nothing was removed, and the event lists only what was actually removed.
            if (removeModels.Count <= 0)
            {
                return false;
            }
            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.UserDefined, NotifyCollectionChangedAction.Remove, removeModels);
            return true;
        }

        #endregion

        #region LedStrip
        public bool ChangeLedStripFile(System.Action<Dictionary<string, string>> callBack, string filePath, LedStripModel model)
        {
            ObservableCollection<LedStripModel> ledstripModels = LedStripCollection;
            List<IFileModel> otherModels = ledstripModels.Cast<IFileModel>().ToList();
            otherModels.Remove(model);
            var messageDictionary = new Dictionary<string, string>();
            // Only other LED strip entries are compared, by exact full path.
            if (otherModels.Any(a => a.FilePath == filePath))
            {
                string message = string.Format(MessageResourceDictionary["UDRUiM0012"].ToString(), filePath);
                messageDictionary.Add(filePath, message);
            }
            if (messageDictionary.Count > 0)
            {
                callBack(messageDictionary);
                return false;
            }
            // The read callback replaces messageDictionary with the reader's own dictionary, so
            // the callback below gets whatever the reader reported.
            var ledstripList = LedStripService.Read(m => messageDictionary = m, new List<string> { filePath });
            if (ledstripList.Count == 0)
            {
                callBack(messageDictionary);
                return false;
            }
            var newModel = ledstripList.FirstOrDefault();
            if (newModel == null)
            {
                return false;
            }
            // The new model takes the old entry's alignment, padding, encode format and colour
            // order, so only the source file changes.
            newModel.IsAlignment = model.IsAlignment;
            newModel.Padding = model.Padding;
            newModel.EncodeFormat = model.EncodeFormat;
            newModel.ColorOrder = model.ColorOrder;
            int index = ledstripModels.IndexOf(model);
            ledstripModels.Remove(model);
            ledstripModels.Insert(index, newModel);

            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.LedStrip, NotifyCollectionChangedAction.Replace, new List<LedStripModel> { newModel });

            return true;
        }

        public bool AddLedStripFile(System.Action<Dictionary<string, string>> callBack, List<string> filePaths, ActionEncodingLEDStripFormat encodeFormat, ActionEncodingColorOrder colorOrder, bool isAlignment, int padding)
        {
            LedStripService ledstripService = LedStripService;
            ObservableCollection<LedStripModel> ledstripModels = LedStripCollection;
            var messageDictionary = new Dictionary<string, string>();
            List<string> paths = new List<string>();
            // Paths already in the section get the duplicate message and are not passed to the
            // reader.
            foreach (var path in filePaths)
            {
                if (ledstripModels.Any(a => a.FilePath == path))
                {
                    string message = string.Format(MessageResourceDictionary["UDRUiM0012"].ToString(), path);
                    messageDictionary.Add(path, message);
                    continue;
                }
                paths.Add(path);
            }
            Dictionary<string, string> readMessageDictionary = new Dictionary<string, string>();
            var ledstripdList = ledstripService.Read(m => readMessageDictionary = m, paths);
            // Read messages are merged into the duplicate messages; a key already present keeps
            // its first message, and a failure while adding is ignored.
            if (readMessageDictionary != null && readMessageDictionary.Count > 0)
            {
                foreach (var item in readMessageDictionary)
                {
                    try
                    {
                        if (messageDictionary.ContainsKey(item.Key))
                        {
                            continue;
                        }
                        messageDictionary.Add(item.Key, item.Value);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            List<LedStripModel> result = new List<LedStripModel>();
            foreach (var model in ledstripdList)
            {
                // Each model takes the caller's alignment, padding, encode format and colour
                // order; models past SectionMaxCount are left out without a message.
                if (ledstripModels.Count >= SectionMaxCount)
                {
                    break;
                }
                model.IsAlignment = isAlignment;
                model.Padding = isAlignment ? padding : 0;
                model.EncodeFormat = encodeFormat;
                model.ColorOrder = colorOrder;

                ledstripModels.Add(model);
                result.Add(model);
            }
            callBack(messageDictionary);
            if (result.Count <= 0)
            {
                return false;
            }
            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.LedStrip, NotifyCollectionChangedAction.Add, result);
            return !(messageDictionary.Count > 0);
        }

        public bool RemoveLedStripFile(System.Action<Dictionary<string, string>> callBack, List<LedStripModel> itemList)
        {
            ObservableCollection<LedStripModel> ledstripModels = LedStripCollection;
            // Works on a copy of the caller's list, and that copy is what the Remove event
            // carries, including items that were not found.
            List<LedStripModel> list = itemList.ToList();
            foreach (var item in list)
            {
                if (ledstripModels.Contains(item))
                {
                    ledstripModels.Remove(item);
                }
            }
            ProjectIsDirty(this, true);
            ChangeSectionSource(this, SectionType.LedStrip, NotifyCollectionChangedAction.Remove, list);
            return true;
        }
        #endregion

        #region Common Section
        public void MoveSectionFile(SectionType type, List<int> index, bool isUp)
        {
            System.Collections.IList moveResult = null;
            // Only the file sections can be moved; VoiceTag, Record and any other section return
            // without marking the project dirty.
            switch (type)
            {
                case SectionType.Audio:
                    moveResult = MoveFile<AudioModel>(index, isUp, AudioCollection);
                    break;
                case SectionType.Midi:
                    moveResult = MoveFile<MidiModel>(index, isUp, MidiCollection);
                    break;
                case SectionType.Action:
                    moveResult = MoveFile<ActionModel>(index, isUp, ActionCollection);
                    break;
                case SectionType.Cvr:
                    moveResult = MoveFile<CvrModel>(index, isUp, CvrCollection);
                    break;
                case SectionType.UserDefined:
                    moveResult = MoveFile<UserDefinedModel>(index, isUp, UserDefindCollection);
                    break;
                case SectionType.LedStrip:
                    moveResult = MoveFile<LedStripModel>(index, isUp, LedStripCollection);
                    break;
                case SectionType.VoiceTag:
                case SectionType.Record:
                default:
                    return;
            }
            // Nothing is marked dirty or reported when no item could be moved, for example when
            // moving the first entry up.
            if (moveResult == null || moveResult.Count <= 0)
            {
                return;
            }
            ProjectIsDirty(this, true);
            ChangeSectionSource(this, type, NotifyCollectionChangedAction.Move, moveResult);
        }


        /// <summary>
        /// Moves each listed index one step up or down, using the indexes in the order given
        /// against the collection as it stands after the moves before it. For a block moved down,
        /// the highest index should come first. For example [2, 3] moved down moves the item from 2
        /// to 3 and then that same item from 3 to 4. Returns the items that moved, in the order
        /// they moved.
        /// </summary>
        private System.Collections.IList MoveFile<T>(List<int> index, bool isUp, System.Collections.IList source)
        {
            ObservableCollection<T> models = source as ObservableCollection<T>;
            List<T> movedItems = new List<T>();
            int addIndex = isUp ? -1 : 1;
            foreach (int i in index)
            {
                try
                {
                    // An index whose neighbour lies outside the list (index 0 up, or the last
                    // index down) throws from the indexer, and the catch below skips it, so the
                    // other indexes still move.
                    var indexModel = models[i];
                    // A reserve placeholder never moves, and nothing is swapped with one, so
                    // placeholders inserted at index 0 stay at the top.
                    if (indexModel is UserDefinedModel selectedUserDefined && selectedUserDefined.IsReserveOption)
                    {
                        continue;
                    }
                    if (models[i + addIndex] is UserDefinedModel neighbourUserDefined && neighbourUserDefined.IsReserveOption)
                    {
                        continue;
                    }
                    models.Move(i, i + addIndex);
                    movedItems.Add(indexModel);
                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                }
            }
            return movedItems;
        }

        /// <summary>
        /// Splits the paths into those whose file name is not already used by a model, which are
        /// returned, and those that clash, which get the duplicate message keyed by full path. The
        /// test looks at file names alone, so a file of the same name in another folder also
        /// clashes. Paths in one call are not checked against each other.
        /// </summary>
        private List<string> ParseSourceFileName(ref Dictionary<string, string> messageDictionary, List<string> filePaths, List<IFileModel> fileModels)
        {
            List<string> returnValue = new List<string>();
            var list = fileModels;
            foreach (var filepath in filePaths)
            {
                var fileName = Path.GetFileName(filepath);
                if (list.Any(f => Path.GetFileName(f.FilePath) == fileName))
                {
                    string message = string.Format(MessageResourceDictionary["UDRUiM0012"].ToString(), fileName);
                    messageDictionary.Add(filepath, message);
                    continue;
                }
                returnValue.Add(filepath);
            }
            return returnValue;
        }

        #endregion

        #endregion

        //UI
        #region UI
        public void SetIcBody(MaskRomId id)
        {
            // Changing the chip body always marks the project dirty, even when the same value is
            // set again; no section event is raised.
            IcBody = id;
            ProjectIsDirty(this, true);
        }

        /// <summary>
        /// Only the user-defined section holds reserve entries; for any other section nothing
        /// changes and the method returns early.
        /// </summary>
        public void SetReserveData(SectionType type, bool isRevserve, ReserveOptionType optionType)
        {
            SectionType section = type;
            System.Collections.IList oldItems = null;
            System.Collections.IList newItems = null;
            if (section == SectionType.UserDefined)
            {
                var udModels = UserDefindCollection;
                // Every entry of the given reserve type is removed first, so there is at most one
                // placeholder per type after the call.
                var oldUdModes = udModels.Where(i => i.ReserveOptionType == optionType).ToList();
                if (oldUdModes.Count > 0)
                {
                    foreach (var udModel in oldUdModes)
                    {
                        udModels.Remove(udModel);
                    }
                    oldItems = oldUdModes;
                }
                // When reserve is on, a placeholder with the path "Reserved" and an alignment of
                // 512 is inserted at the top, where MoveFile keeps it.
                if (isRevserve)
                {
                    UserDefinedModel newModel = new UserDefinedModel()
                    {
                        FilePath = "Reserved",
                        ReserveOptionType = optionType,
                        Alignment = 512,
                    };
                    udModels.Insert(0, newModel);
                    newItems = new List<UserDefinedModel> { newModel };
                }
            }
            if (newItems == null && oldItems == null)
            {
                return;
            }
            if (newItems != null && newItems.Count <= 0 && oldItems != null && oldItems.Count <= 0)
            {
                return;
            }
            // Listeners get Remove for the old placeholders before Add for the new one, so they
            // see the replacement in order.
            ProjectIsDirty(this, true);
            if (oldItems != null && oldItems.Count > 0)
            {
                ChangeSectionSource(this, section, NotifyCollectionChangedAction.Remove, oldItems);
            }
            if (newItems != null && newItems.Count > 0)
            {
                ChangeSectionSource(this, section, NotifyCollectionChangedAction.Add, newItems);
            }
        }
        #endregion

        //Project File
        #region Project File
        public Quaneno.Bin.UpdateableResource.File.Project.ProjectFileInfo GetProjectFileInfo(string projectPath)
        {
            // Snapshots each collection into its data list at call time; later edits to the
            // collections do not change the returned file info.
            var audioSourceList = ConvertAuidoData(AudioCollection.ToList());
            var qmdSource = ConvertQmdData(QmdFile);
            var midiSource = ConvertMidiData(MidiCollection.ToList());
            var actionSource = ConvertActionData(ActionCollection.ToList());
            var cvrSource = ConvertCvrData(CvrCollection.ToList());
            var userDefinedSourcet = ConvertUserDefinedData(UserDefindCollection.ToList());
            var ledstripSource = ConvertLedStripData(LedStripCollection.ToList());

            //default value
            ChipFamily chipFamily = Quaneno.Core.ChipFamily.Nx1Or2;
            // The chip family written above is always Nx1Or2, which is the only family
            // ConvertToModel accepts when the file is opened again.
            Quaneno.Core.MaskRomId icBody = IcBody;
            VersionData toolVersion = ToolVersion;
            IapReserveOption iapOption = IapReserveOption;
            SingleStringOption singleStringOption = SingleStringOption;
            SyncPlayOption syncPlayOption = SyncPlayOption;
            ScrollingTextOption scrollingTextOption = ScrollingTextOption;

            // The option objects are placed into the file info as they are held here, and
            // ToolVersion is written as set by the caller.
            ProjectFileInfo fileInfo = new ProjectFileInfo
            {
                FilePath = projectPath,
                ToolVersion = toolVersion,
                ChipFamily = chipFamily,
                IcBody = icBody,
                IapReserveOption = iapOption,
                LedSingleStringOption = singleStringOption,
                LedSyncPlayOption = syncPlayOption,
                LedScrollingTextOption = scrollingTextOption,
                AudioSource = audioSourceList,
                QmdSource = qmdSource,
                MidiSource = midiSource,
                ActionSource = actionSource,
                CvrSource = cvrSource,
                UserDefinedSource = userDefinedSourcet,
                LedStripSource = ledstripSource
            };
            return fileInfo;
        }

        private IapReserveOption ConvertIapReserveOptionData(IapReserveOptionModel optionModel)
        {
            if (optionModel == null)
            {
                return null;
            }
            IapReserveOption option = new IapReserveOption()
            {
                IsVoiceOutput = optionModel.IsVoiceOutput,
                VoiceOutput = optionModel.VoiceOutput,
            };
            return option;
        }

        /// <summary>
        /// Copies every stored audio setting, including Loop, Mark and Padding, so
        /// ConvertAudioModel can restore the model after the file is read again.
        /// </summary>
        private List<AudioData> ConvertAuidoData(List<AudioModel> audioList)
        {
            List<AudioData> list = new List<AudioData>();
            foreach (AudioModel model in audioList)
            {
                AudioData data = new AudioData()
                {
                    Algorithm = model.Algorithm,
                    FilePath = model.FilePath,
                    Factor = model.Factor,
                    SampleRate = model.SampleRate,
                    Bandwidth = model.Bandwidth,
                    IsNoiseFilter = model.IsNoiseFilter,
                    Loop = model.Loop,
                    Optimizer = model.Optimizer,
                    QioNumber = model.QioNumber,
                    Alignment = model.Alignment,
                    IsSupportQio = model.IsSupportQioNumber,
                    IsSupportMark = model.IsSupportMark,
                    Mark = model.Mark,
                    Padding = model.Padding
                };
                list.Add(data);
            }
            return list;
        }
        /// <summary>
        /// Stores the label with the path, since ConvertActionModel matches saved entries back to
        /// VIO models by both.
        /// </summary>
        private List<ActionData> ConvertActionData(List<ActionModel> modelList)
        {
            List<ActionData> list = new List<ActionData>();
            foreach (ActionModel model in modelList)
            {
                ActionData data = new ActionData()
                {
                    FilePath = model.FilePath,
                    Label = model.Label,
                    Alignment = model.Alignment,
                    Padding = model.Padding
                };
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// Only the path, VR adapt flag, alignment and padding are saved; the rest of the CVR model
        /// is rebuilt from the file on load.
        /// </summary>
        private List<CvrData> ConvertCvrData(List<CvrModel> modelList)
        {
            List<CvrData> list = new List<CvrData>();
            foreach (CvrModel model in modelList)
            {
                CvrData data = new CvrData()
                {
                    FilePath = model.FilePath,
                    IsVrAdapt = model.IsVrAdapt,
                    Alignment = model.Alignment,
                    Padding = model.Padding
                };
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// A null QMD model (after ClearAllData) gives null, which loading treats as "no QMD file".
        /// </summary>
        private QmdData ConvertQmdData(QmdModel model)
        {
            if (model == null)
            {
                return null;
            }
            QmdData data = new QmdData()
            {
                FilePath = model.FilePath,
            };
            return data;
        }

        private List<MidiData> ConvertMidiData(List<MidiModel> modelList)
        {
            List<MidiData> list = new List<MidiData>();
            foreach (MidiModel model in modelList)
            {
                MidiData data = new MidiData()
                {
                    FilePath = model.FilePath,
                    Alignment = model.Alignment,
                    Padding = model.Padding
                };
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// ReserveOptionType is saved so reserve placeholders come back on load; their path is the
        /// "Reserved" placeholder text.
        /// </summary>
        private List<UserDefinedData> ConvertUserDefinedData(List<UserDefinedModel> modelList)
        {
            List<UserDefinedData> list = new List<UserDefinedData>();
            foreach (UserDefinedModel model in modelList)
            {
                UserDefinedData data = new UserDefinedData()
                {
                    FilePath = model.FilePath,
                    Alignment = model.Alignment,
                    Padding = model.Padding,
                    ReserveOptionType = model.ReserveOptionType,
                };
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// Encode format and colour order are saved per entry because each LED strip file can use
        /// its own.
        /// </summary>
        private List<LedStripData> ConvertLedStripData(List<LedStripModel> modelList)
        {
            List<LedStripData> list = new List<LedStripData>();
            foreach (LedStripModel model in modelList)
            {
                LedStripData data = new LedStripData()
                {
                    FilePath = model.FilePath,
                    Alignment = model.Alignment,
                    Padding = model.Padding,
                    EncodeFormat= model.EncodeFormat,
                    ColorOrder = model.ColorOrder,
                };
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// Empties the collections in place, so bound views stay attached; QmdFile becomes null,
        /// the options go back to defaults, and the dirty flag is cleared without an event.
        /// </summary>
        private void ClearAllData()
        {
            SentenceCollection.Clear();
            AudioCollection.Clear();
            CvrCollection.Clear();
            ActionCollection.Clear();
            UserDefindCollection.Clear();
            LedStripCollection.Clear();
            QmdFile = null;
            IcBody = MaskRomId.None;
            MidiCollection.Clear();
            ProjectPath = string.Empty;
            IsProjectDirty = false;
            IapReserveOption = new IapReserveOption();
            SingleStringOption = new SingleStringOption();
            SyncPlayOption = new SyncPlayOption();
            ScrollingTextOption = new ScrollingTextOption();
        }

        private bool ConvertToModel(System.Action<bool, List<string>> action, IFileInfo fileInfo)
        {
            try
            {
                // Builds every section from the file before calling ClearAllData, so any exception
                // during conversion leaves the current project as it was and is reported through
                // the catch below.
                ProjectFileInfo projectFileInfo = null;
                if (!(fileInfo is ProjectFileInfo))
                {
                    string? message = string.Format(MessageResourceDictionary["UDRUiM0010"].ToString(), fileInfo.FilePath);
                    action(false, new List<string> { message });
                    return false;
                }
                projectFileInfo = fileInfo as ProjectFileInfo;
                ChipFamily chip = projectFileInfo.ChipFamily;
                // Only the Nx1Or2 chip family is accepted; the failure message list carries the
                // file path first and then the message.
                if (chip == ChipFamily.Unknown || chip != ChipFamily.Nx1Or2)
                {
                    string message = string.Format(MessageResourceDictionary["UDRUiM0010"].ToString(), fileInfo.FilePath);
                    action(false, new List<string> { projectFileInfo.FilePath, message });
                    return false;
                }

                MaskRomId icbody = projectFileInfo.IcBody;
                // Options missing from the file fall back to fresh defaults instead of staying
                // null.
                IapReserveOption iapOption = projectFileInfo.IapReserveOption ?? new IapReserveOption();
                SingleStringOption singleStringOption = projectFileInfo.LedSingleStringOption ?? new SingleStringOption();
                ScrollingTextOption scrollingTextOption = projectFileInfo.LedScrollingTextOption ?? new ScrollingTextOption();
                SyncPlayOption syncPlayOption = projectFileInfo.LedSyncPlayOption ?? new SyncPlayOption();

                List<AudioModel> audioList = ConvertAudioModel(projectFileInfo.AudioSource);
                List<ActionModel> actionList = ConvertActionModel(projectFileInfo.ActionSource);
                List<CvrModel> cvrList = ConvertCvrModel(projectFileInfo.CvrSource);
                List<UserDefinedModel> udList = ConvertUserDefinedModel(projectFileInfo);
                List<LedStripModel> ledstripList = ConvertLedStripModel(projectFileInfo.LedStripSource);
                Tuple<QmdModel, List<MidiModel>> qmdTuple = ConvertMidiModel(projectFileInfo.QmdSource, projectFileInfo.MidiSource);

                // Clearing happens only after all conversions have succeeded, just before the new
                // models are put in.
                ClearAllData();

                foreach (var model in audioList)
                {
                    AudioCollection.Add(model);
                }
                foreach (var model in actionList)
                {
                    ActionCollection.Add(model);
                }
                foreach (var model in cvrList)
                {
                    CvrCollection.Add(model);
                }
                foreach (var model in udList)
                {
                    UserDefindCollection.Add(model);
                }
                foreach (var model in ledstripList)
                {
                    LedStripCollection.Add(model);
                }

                // A null tuple means the project had no QMD entry, and QmdFile stays null from
                // ClearAllData.
                if (qmdTuple != null)
                {
                    QmdFile = qmdTuple.Item1;
                    List<MidiModel> midList = qmdTuple.Item2;
                    if (midList != null)
                    {
                        foreach (var model in midList)
                        {
                            MidiCollection.Add(model);
                        }
                    }
                }

                IcBody = icbody;
                IapReserveOption = iapOption;
                SingleStringOption = singleStringOption;
                SyncPlayOption = syncPlayOption;
                ScrollingTextOption = scrollingTextOption;
                return true;
            }
            catch (Exception ex)
            {
                action(false, new List<string> { ex.Message });
                return false;
            }
        }

        private IapReserveOptionModel ConverIapReserveOptionModel(IapReserveOption iapOption)
        {
            IapReserveOption source = iapOption;
            IapReserveOptionModel model = new IapReserveOptionModel();
            if (iapOption == null)
            {
                return model;
            }
            model.IsVoiceOutput = source.IsVoiceOutput;
            model.VoiceOutput = source.VoiceOutput;
            return model;
        }

        /// <summary>
        /// Reads all audio files in one call, then rebuilds each saved entry and adds what the file
        /// provides. Entries whose file could not be read keep their saved settings and are marked
        /// as missing. A stored alignment above 1 counts as aligned.
        /// </summary>
        private List<AudioModel> ConvertAudioModel(List<AudioData> audioDatas)
        {
            List<string> filePathsl = audioDatas.Select(data => data.FilePath).ToList();
            List<AudioModel> audioModels = new List<AudioModel>();

            Dictionary<string, string> messageDictionary = new Dictionary<string, string>();
            var audioSources = AudioService.ReadAudioList(ref messageDictionary, filePathsl);
            foreach (AudioData audioData in audioDatas)
            {
                AudioModel audioModel = new AudioModel()
                {
                    FilePath = audioData.FilePath,
                    Algorithm = audioData.Algorithm,
                    SampleRate = audioData.SampleRate,
                    Factor = audioData.Factor,
                    IsNoiseFilter = audioData.IsNoiseFilter,
                    Optimizer = audioData.Optimizer,
                    IsSupportQioNumber = audioData.IsSupportQio,
                    QioNumber = audioData.QioNumber,
                    Bandwidth = audioData.Bandwidth,
                    Loop = audioData.Loop,
                    IsSupportMark = audioData.IsSupportMark,
                    Mark = audioData.Mark,
                    IsAlignment = audioData.Alignment > 1,
                    Padding = audioData.Padding
                };
                // Noise filtering together with looping forces the Negative3 optimizer, whatever the
                // file stored.
                if (audioModel.IsNoiseFilter && audioModel.Loop && audioModel.Optimizer != OptimizerType.Negative3)
                {
                    audioModel.Optimizer = OptimizerType.Negative3;
                }

                // The read results are matched to entries by path without regard to case, so a
                // saved path that differs only in letter case still finds its file.
                var audioSourceResult = audioSources.FirstOrDefault(i => i.AudioSource.FilePath?.ToLower() == audioData.FilePath?.ToLower());

                if (audioSourceResult != null)
                {
                    var data = (IRawAudioSource)audioSourceResult.AudioSource;
                    if (data != null)
                    {
                        audioModel.AudioType = AudioService.ConvertAudioType(data.FileType);
                        // The sample rate saved in the project is replaced by the rate of the file
                        // on disk.
                        audioModel.SampleRate = ((SpeechAudioFormatInfo)data.Format).SamplesPerSecond;
                        // Duration in milliseconds, rounded: for example 8000 samples at 16000
                        // samples per second gives 8000 / 16000 * 1000 = 500.
                        audioModel.Time = (int)Math.Round(data.Format.SampleCount / (double)(((SpeechAudioFormatInfo)data.Format).SamplesPerSecond) * 1000.0);
                        audioModel.Exists = true;
                        audioModel.SampleData = data.SampleDatas.ToList();
                        // The bit rate is worked out from the algorithm, factor and the file's
                        // sample rate, rather than taken from the project file.
                        long rate = AudioService.GetDefaultBitRateType(audioModel.Algorithm, audioModel.Factor, audioModel.SampleRate);
                        audioModel.BitRate = rate;
                        // Marks are turned off when the file type and its mark count do not
                        // support them, whatever the project stored.
                        audioModel.IsSupportMark = AudioService.IsSupportMark(data.FileType, data.Marks.Count);
                        if (!audioModel.IsSupportMark)
                        {
                            audioModel.Mark = false;
                        }
                    }
                }
                else
                {
                    audioModel.Exists = false;
                }

                audioModels.Add(audioModel);
            }

            return audioModels;
        }

        /// <summary>
        /// One VIO file can give several actions, so models are matched to saved entries by both
        /// path and label. An entry with no match becomes a placeholder marked as missing. A stored
        /// alignment above 1 counts as aligned.
        /// </summary>
        private List<ActionModel> ConvertActionModel(List<ActionData> datas)
        {
            List<string> paths = new List<string>();
            // Each path is read only once, even when several saved entries share it.
            foreach (var data in datas)
            {
                string path = data.FilePath;
                if (!paths.Contains(path))
                {
                    paths.Add(data.FilePath);
                }
            }

            Dictionary<string, string> mDic = new Dictionary<string, string>();
            ActionService actionService = ActionService;
            var vioList = actionService.ReadVioList(ref mDic, paths);
            var actionModels = actionService.ConvertActionModel(vioList);

            List<ActionModel> result = new List<ActionModel>();
            foreach (var data in datas)
            {
                try
                {
                    var model = actionModels.FirstOrDefault(i => i.FilePath == data.FilePath && i.Label == data.Label);
                    if (model == null)
                    {
                        model = new ActionModel
                        {
                            FilePath = data.FilePath,
                            Label = data.Label,
                            Exists = false
                        };
                    }
                    model.IsAlignment = data.Alignment > 1;
                    model.Padding = data.Padding;
                    result.Add(model);
                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// Each entry is converted by itself; when the service returns null, a placeholder keeps
        /// the saved VR adapt flag and is marked as missing with VR adapt unsupported.
        /// </summary>
        private List<CvrModel> ConvertCvrModel(List<CvrData> datas)
        {
            CvrService cvrService = CvrService;
            var result = new List<CvrModel>();
            foreach (var flieModel in datas)
            {
                var model = cvrService.ConvertCvrModel(flieModel.FilePath, flieModel.IsVrAdapt, null);
                if (model == null)
                {
                    model = new CvrModel();
                    model.FilePath = flieModel.FilePath;
                    model.IsSupportVrAdapt = false;
                    model.IsVrAdapt = flieModel.IsVrAdapt;
                    model.Exists = false;
                }
                // CVR uses a different threshold from the other sections: a stored alignment of 4
                // loads as not aligned here, but as aligned for actions or audio.
                model.IsAlignment = flieModel.Alignment > 4;
                model.Padding = flieModel.Padding;
                result.Add(model);
            }
            return result;
        }

        /// <summary>
        /// Checks that each file exists and can be read, and sets Exists from that; the file data
        /// is not stored. IAP download reserve entries are dropped unless the project's IAP option
        /// is enabled, so disabling that option also drops its placeholder on the next load.
        /// </summary>
        private List<UserDefinedModel> ConvertUserDefinedModel(ProjectFileInfo projectInfo)
        {
            List<UserDefinedData> list = projectInfo.UserDefinedSource;
            var udModels = new List<UserDefinedModel>();
            foreach (var data in list)
            {
                string? path = data.FilePath;
                bool? exists = File.Exists(path);
                if ((bool)exists)
                {
                    byte[]? fileData = FileUtility.GetFileData(path)?.ToArray();
                    if (fileData == null)
                    {
                        exists = false;
                    }
                }
                if (data.ReserveOptionType == ReserveOptionType.IapDownload && !(projectInfo?.IapReserveOption?.IsEnable == true))
                {
                    continue;
                }
                var udModel = new UserDefinedModel
                {
                    FilePath = path,
                    Alignment = data.Alignment,
                    Exists = (bool)exists,
                    Padding = data.Padding,
                    ReserveOptionType = data.ReserveOptionType
                };
                udModels.Add(udModel);
            }
            return udModels;
        }

        /// <summary>
        /// Each file is read by itself; an unreadable one becomes a placeholder that keeps the
        /// saved alignment. The saved encode format and colour order always replace what the reader
        /// set.
        /// </summary>
        private List<LedStripModel> ConvertLedStripModel(List<LedStripData> datas)
        {
            List<LedStripModel> models = new List<LedStripModel>();
            LedStripService ledstripService = LedStripService;
            foreach (var flieModel in datas)
            {
                string? filePath = flieModel.FilePath;
                string? message = string.Empty;
                var model = ledstripService.Read(m => message = m, filePath);
                if (model == null)
                {
                    model = new LedStripModel()
                    {
                        FilePath = filePath,
                        Alignment = flieModel.Alignment,
                        Exists = false,
                    };
                }
                model.IsAlignment = flieModel.Alignment > 1;
                model.Padding = flieModel.Padding;
                model.EncodeFormat = flieModel.EncodeFormat;
                model.ColorOrder = flieModel.ColorOrder;
                models.Add(model);
            }
            return models;
        }


        /// <summary>
        /// Returns null when the project has no QMD entry. A QMD file that cannot be loaded, with a
        /// path recorded, gives placeholder models marked as missing. Otherwise the models from the
        /// file come back with the saved alignment, padding and order applied.
        /// </summary>
        private Tuple<QmdModel, List<MidiModel>> ConvertMidiModel(QmdData data, List<MidiData> midiDatas)
        {
            string messeage = string.Empty;
            if (data == null)
            {
                return null;
            }
            var result = GetQmdModelInfo(m => messeage = m, data.FilePath);
            if (result == null && data != null && !string.IsNullOrEmpty(data.FilePath))
            {
                return ConvertIsNotExistMidiModel(data, midiDatas);
            }
            if (result == null)
            {
                return null;
            }
            QmdModel qmdModel = result.Item1;
            List<MidiModel> midiModels = result.Item2;
            if (midiModels == null)
            {
                return result;
            }
            // Puts the MIDI models read from the QMD file back into the saved order by moving each
            // found saved entry to the next placed position. Saved entries not found in the file
            // are skipped, and models the file has but the project does not list keep their position
            // after those that were placed.
            int placeIndex = 0;
            // For example, with models [A, B, C] from the file and saved entries [C, A]: C is at 2
            // and moves to 0, giving [C, A, B]; A is already at 1; the result is [C, A, B].
            for (int i = 0; i < midiDatas.Count; i++)
            {
                MidiData midiData = midiDatas[i];
                MidiModel model = midiModels?.FirstOrDefault(model => model.FilePath == midiData.FilePath);
                if (model != null)
                {
                    model.IsAlignment = midiData.Alignment > 1;
                    model.Padding = midiData.Padding;
                    int sourceIndex = midiModels.IndexOf(model);
                    if (placeIndex != sourceIndex)
                    {
                        midiModels.Remove(model);
                        midiModels.Insert(placeIndex, model);
                    }
                    placeIndex++;
                }
            }
            return new Tuple<QmdModel, List<MidiModel>>(qmdModel, midiModels);
        }

        /// <summary>
        /// Builds a QMD model and one MIDI placeholder per saved entry, all marked as missing, so
        /// the project still lists what it expects. A null entry list gives an empty MIDI list.
        /// </summary>
        private Tuple<QmdModel, List<MidiModel>> ConvertIsNotExistMidiModel(QmdData data, List<MidiData> midiDatas)
        {
            QmdModel qmdModel = new QmdModel()
            {
                FilePath = data.FilePath,
                Exists = false,
            };
            List<MidiModel> midiModels = new List<MidiModel>();
            if (midiDatas == null)
            {
                return new Tuple<QmdModel, List<MidiModel>>(qmdModel, midiModels);
            }
            foreach (MidiData midiData in midiDatas)
            {
                MidiModel midiModel = new MidiModel()
                {
                    FilePath = midiData.FilePath,
                    Alignment = midiData.Alignment,
                    Exists = false,
                };
                midiModels.Add(midiModel);
            }
            return new Tuple<QmdModel, List<MidiModel>>(qmdModel, midiModels);
        }

        /// <summary>
        /// Accepts every non-negative index and rejects negative ones.
        /// </summary>
        public bool IsSupportSentenceIndex(int index)
        {
            if (index > int.MaxValue || index < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the MIDI configuration file into the given folder, then builds the LED strip and
        /// global voice configuration bytes and returns them with the memory size. Any exception
        /// ends in a null return, so callers must check for null.
        /// </summary>
        public BuildConfigNx1EF GetDefualtConfig(string dir, MaskRomId ic, long memorySize, OscillatorClockType systemClcok, SpiAccessMode spiAccess, byte[] ledStripConfig = null)
        {
            try
            {
                string outputPath = dir;
                IMaskRom mask = MaskRomManager.GetBody(ic);
                FileOutputStreamProvider provider = new FileOutputStreamProvider(outputPath);
                // The clock enum is turned into a frequency in Hz for the MIDI config, for example
                // OSC_24000K gives 24000000.
                int hz = ConverterOscillatorClockType(systemClcok);
                MidiConfigService.GenerateMidiConfigData(provider, mask, hz, false, true, false, spiAccess, MidiFormatVersion.V2);


                var ledstrip = SingleStringOption;
                var ledstripp = SyncPlayOption;
                var ledstrippp = ScrollingTextOption;
                // A caller-supplied LED strip config is used as it is; only when it is null are
                // the three current LED options encoded. Convert.ToByte and Convert.ToUInt16 throw
                // on values that do not fit, and the catch turns that into a null return.
                byte[] ledstripConfigData = ledStripConfig ?? ActionConfigService.GenerateLEDStriConfigData(new ILEDStripEncodingConfigure[]
                {
                    new SingleStringEncodingConfigure(ledstrip.ColorOrder),
                    new SyncPlayEncodingConfigure(ledstripp.ColorOrder,ledstripp.LedDataList.ToArray(),null),
                    new ScrollingTextEncodingConfigure(ledstrippp.ColorOrder,ConvertMatrixFormat(ledstrippp.MatrixFormat),
                    Convert.ToByte(ledstrippp.MatrixUnit), Convert.ToUInt16(ledstrippp.MatrixWidth),
                    Convert.ToUInt16(ledstrippp.MatrixLength),null,ledstrippp.MatrixRotate)});

                byte[] gvoiceConfig = VoiceConfigService.GenerateGlobalVoiceEncodingConfigData(new IGlobalVoiceEncodingConfigure[]
                {
                    new NX1GlobalVoiceEncodingConfigure(),
                });

                // The MIDI config is passed by the path of the file just written, while the LED
                // strip and voice configs are passed as bytes.
                BuildConfigNx1EF configNx1EF1 = new BuildConfigNx1EF()
                {
                    MidiConfigFilePath = provider.FilePath,
                    LedStripConfig = ledstripConfigData,
                    GlobalVoiceEncodingConfigure = gvoiceConfig,
                    MemorySize = memorySize,
                };
                return configNx1EF1;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Projet File -> BuildTool Config Convert
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public MatrixFormat ConvertMatrixFormat(int value)
        {
            // Stored values 1 to 3 map to Type2 to Type4; 0 and any other value give Type1.
            switch (value)
            {
                case 1:
                    return MatrixFormat.Type2;
                case 2:
                    return MatrixFormat.Type3;
                case 3:
                    return MatrixFormat.Type4;
                case 0:
                default:
                    return MatrixFormat.Type1;
            }
        }

        private int ConverterOscillatorClockType(OscillatorClockType type)
        {
            // Any clock type not listed, like OSC_48000K, gives 48 MHz.
            switch (type)
            {
                case OscillatorClockType.OSC_12000K:
                    return 12000000;
                case OscillatorClockType.OSC_16000K:
                    return 16000000;
                case OscillatorClockType.OSC_24000K:
                    return 24000000;
                case OscillatorClockType.OSC_32000K:
                    return 32000000;
                case OscillatorClockType.OSC_40000K:
                    return 40000000;
                case OscillatorClockType.OSC_48000K:
                default:
                    return 48000000;
            }
        }
        #endregion

        public SaveFileInfo GetSaveProjectFileInfo()
        {
            // Proposes the current project name without its extension, for example "demo.udrprj"
            // gives "demo"; a new project proposes DefaultProjectName.
            string fileName = Path.GetFileNameWithoutExtension(ProjectPath);
            return new SaveFileInfo()
            {
                FileName = fileName,
                RestoreDirectory = true,
                Title = "Save UDR Project File",
                Filter = DefaultProjectFilter
            };
        }
    }
}
