/*
 * Backs the main menu of the WPF editor by holding the services passed to its constructor and
 * handing them to command objects, most of which are created on the first read of their property
 * and then reused. Checkbox-like menu state is not stored here but read from and written to shared
 * settings (ApplicationSetting, DeviceService, CultureService). Each such setter raises
 * notifications for its whole group, so only one item in a group appears checked. Events from
 * FileService and DeviceService make the view re-read the recent-file list and device
 * availability. The Visible flags of the two eagerly built download commands decide whether a
 * separator is shown.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using Quaneno.QCode.Compiler;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Wpf.Command.Menu;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.View;
using Quaneno.Tools;
using Quaneno.USBClassLibrary;
using Quaneno.Util;

using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Menu
{
    /// <summary>
    /// Derives from MvvmLight's ViewModelBase for RaisePropertyChanged; every bindable flag here
    /// either reads an outside setting or a private field, and notifies only through the helpers
    /// and setters below.
    /// </summary>
    public class MenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing fields for the lazily created commands; each stays null until its property is
        /// first read and then keeps that one instance.
        /// </summary>
        private ICommand _ReplaceCommand;
        private ICommand _buildCommand;
        private ICommand _rebuildCommand;
        private ICommand _newCommand;
        private ICommand _openCommand;
        private ICommand _saveCommand;
        private ICommand _saveAsCommand;
        private ICommand _exportCommand;
        private ICommand _exitCommand;
        private ICommand _IxbeZoConverterCommand;
        private ICommand _NY5ConverterCommand;
        private ICommand _UndoCommand;
        public ICommand _RedoCommand;
        private ICommand _CutCommand;
        private ICommand _CopyCommand;
        private ICommand _PasteCommand;
        private ICommand _SelectAllCommand;
        private ICommand _DeleteCommand;
        private ICommand _CommentCommand;
        private ICommand _UnCommentCommand;
        private ICommand _ResumeLayout;
        /// <summary>
        /// Download, free-run, run and step are stored with their concrete types because their
        /// properties expose those types rather than ICommand.
        /// </summary>
        private DebugCommand_Download _downloadCommand;
        private DebugCommand_FreeRun _freeRunCommand;
        private DebugCommand_Run _runCommand;
        private ICommand _pauseCommand;
        private ICommand _resetCommand;
        private ICommand _stopCommand;
        private DebugCommand_Step _stepCommand;
        private ICommand _ToggleBreakpointCommand;
        private ICommand _ClearBreakpointCommand;
        private ICommand _AddWatchCommand;
        private ICommand _QMidiCommand;
        private ICommand _QWriterCommand;
        private ICommand _QIOCommand;
        private ICommand _QVisioCommand;
        private ICommand _QTouchCommand;
        private ICommand _VixenConverterCommand;
        private ICommand _TagGeneratorCommand;
        private ICommand _IOExpanderBinGeneratorCommand;
        private ICommand _HistoryCommand;
        private ICommand _AboutCommand;
        private ICommand _AboutModulesCommand;
        private ICommand _CheckUpdateCommand;
        private ICommand _CheckUpdateCommand_NYASM;
        private ICommand _CheckUpdateCommand_DALSAFEN_NX1;
        private ICommand _ShowHelpDocumentCommand;

        /// <summary>
        /// One instance per menu view model, shared by every tool and converter command that takes
        /// it, including the QIOCommand relay.
        /// </summary>
        private ExternalToolService ToolService { get; } = new ExternalToolService();

        /// <summary>
        /// One instance shared by all Help commands built below.
        /// </summary>
        private HelpService HelpService { get; } = new HelpService();

        /// <summary>
        /// Built eagerly at construction and, unlike most commands here, given no service.
        /// </summary>
        public ICommand FindCommand { get; } = new Command.Menu.SearchCommand_Find();

        private bool _VisibleSeparator = true;

        /// <summary>
        /// Evaluated once when the view model is created: the integer is cast to the enum and its
        /// description text is used, so the label follows whichever member holds that value.
        /// </summary>
        public string EmulatorA { get; } = ((DeviceType)8).GetDescription();

        public string EmulatorB { get; } = ((DeviceType)9).GetDescription();

        /// <summary>
        /// If shown in a WPF header that uses access keys, the doubled underscore displays as one
        /// literal underscore instead of marking a key.
        /// </summary>
        public string NYRomter { get; } = "NY__Romter";

        public string NXProgrammer { get; } = "NX__Programmer";

        /// <summary>
        /// Tool labels follow the same pattern as the emulator labels: a cast ToolId value turned
        /// into its description once at construction.
        /// </summary>
        public string QMidi { get; } = ((ToolId)13).GetDescription();

        public string QWriter { get; } = ((ToolId)3).GetDescription();

        public string QuickIO { get; } = ((ToolId)12).GetDescription();

        public string QVisio { get; } = ((ToolId)11).GetDescription();

        public string QTouch { get; } = ((ToolId)20).GetDescription();

        public string VixenConverter { get; } = ((ToolId)46).GetDescription();

        public string PackageName { get; } = "Q-Code";

        public string NYASM { get; } = ((ToolId)8).GetDescription();

        public string DALSAFEN_NX1 { get; } = "DALSAFEN__NX1";

        public ICommand CreateICEManCommand { get; } = new HelpCommand_CreateICEMan();

        /// <summary>
        /// Services are stored first because the subscriptions and the two eagerly built download
        /// commands below use them, and the lazily built commands read the same properties later.
        /// </summary>
        public MenuViewModel(DataService dataService, FileService fileService, DebugService debug, BuildService build, ChipService chips)
        {
            Chips = chips;
            DataService = dataService;
            FileService = fileService;
            Debug = debug;
            Builder = build;

            // One subscription is to a FileService instance event, the other to an event reached
            // through the DeviceService type, so a device change raised anywhere reaches this view
            // model.
            FileService.RecentFileChange += FileService_RecentFileChange;
            DeviceService.DeviceConnectChanged += DeviceService_DeviceConnectChanged;

            // Built here rather than lazily because the separator depends on this command's
            // Visible flag from the start and must follow every change of it.
            FullDownloadCommand = new DebugCommand_FullDownload(DataService, debug, FileService, Builder, chips);
            FullDownloadCommand.PropertyChanged += (sender, e) =>
            {
                // Only a change of Visible matters; other notifications from the command are
                // ignored.
                if (e.PropertyName == nameof(FullDownloadCommand.Visible))
                {
                    SetSeparatorVisible();
                }
            };

            DownloadSpiFlashCommand = new DebugCommand_DownloadSpiFlash(DataService, debug, FileService, Builder, chips);
            DownloadSpiFlashCommand.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(DownloadSpiFlashCommand.Visible))
                {
                    SetSeparatorVisible();
                }
            };
            // Run once after both commands exist, since SetSeparatorVisible reads both; it sets
            // the initial state before any Visible change arrives.
            SetSeparatorVisible();

            // Engineer Command
            EngineerModeCommand = new EngineerCommand();
        }

        private void SetSeparatorVisible()
        {
            // The separator shows when at least one of the two download items shows: false and
            // false hides it, false and true shows it. The setter notifies only when the result
            // actually changes.
            VisibleSeparator = DownloadSpiFlashCommand.Visible || FullDownloadCommand.Visible;
        }

        private void FileService_RecentFileChange(object obj)
        {
            // The event argument is ignored; raising RecentFiles makes the binding call its getter
            // again, which builds a fresh list from the settings.
            RaisePropertyChanged(nameof(RecentFiles));
        }

        private void DeviceService_DeviceConnectChanged(object obj)
        {
            // A device being connected or removed can change every Enabled value, so all four are
            // raised; the Checked marks are raised too and read again from DeviceService.Target.
            RaisePropertyChanged(nameof(ICEEnabled));
            RaisePropertyChanged(nameof(ICE2Enabled));
            RaisePropertyChanged(nameof(RomterEnabled));
            RaisePropertyChanged(nameof(NXProgrammerEnabled));
            RaiseDeviceChecked();
        }

        /// <summary>
        /// Service references are fixed at construction and passed unchanged to every command
        /// created here.
        /// </summary>
        private ChipService Chips { get; }

        private DataService DataService { get; }

        private FileService FileService { get; }

        private DebugService Debug { get; }

        private BuildService Builder { get; }

        public bool AutoComplete
        {
            // Stored in ApplicationSetting instead of a field, so the getter always shows the
            // setting's current value; the setter writes and notifies only when the value differs.
            get => ApplicationSetting.AutoComplete;
            set
            {
                if (ApplicationSetting.AutoComplete != value)
                {
                    ApplicationSetting.AutoComplete = value;
                    RaisePropertyChanged(nameof(AutoComplete));
                }
            }
        }

        public EngineerCommand EngineerModeCommand { get; }

        #region File

        public ICommand ReplaceCommand
        {
            get
            {
                // Every command property uses this lazy pattern: ?? creates the command on the
                // first read and stores it in its field, and later reads return the same instance,
                // so any state kept in a command lasts as long as this view model.
                return _ReplaceCommand ?? (_ReplaceCommand = new SearchCommand_Replace(Debug));
            }
        }

        public ICommand BuildCommand
        {
            get
            {
                // Build and Rebuild receive the same five services; how they differ lies in the
                // command classes.
                return _buildCommand ?? (_buildCommand = new CompilerCommand_Build(DataService, Debug, FileService, Builder, Chips));
            }
        }

        public ICommand RebuildCommand
        {
            get
            {
                return _rebuildCommand ?? (_rebuildCommand = new CompilerCommand_Rebuild(DataService, Debug, FileService, Builder, Chips));
            }
        }

        public ICommand NewCommand
        {
            get
            {
                return _newCommand ?? (_newCommand = new FileCommand_New(DataService, Debug, FileService, Builder, Chips));
            }
        }

        public ICommand OpenCommand
        {
            get
            {
                // Open gets no ChipService, unlike New; RecentFileViewModel also creates this
                // command class for each recent entry it opens.
                return _openCommand ?? (_openCommand = new FileCommand_Open(DataService, Debug, FileService, Builder));
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new FileCommand_Save(DataService, Debug, FileService));
            }
        }

        public ICommand SaveAsCommand
        {
            get
            {
                return _saveAsCommand ?? (_saveAsCommand = new FileCommand_SaveAs(DataService, Debug, FileService));
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                // Export receives only DataService and FileService.
                return _exportCommand ?? (_exportCommand = new FileCommand_Export(DataService, FileService));
            }
        }

        public ICommand ExitCommand
        {
            get
            {
                return _exitCommand ?? (_exitCommand = new FileCommand_Exit(DataService, Debug, FileService, Builder));
            }
        }

        public ICommand IxbeZoConverterCommand
        {
            get
            {
                // The two converter commands also get the shared ToolService, and the second of
                // them also gets ChipService.
                return _IxbeZoConverterCommand ?? (_IxbeZoConverterCommand = new FileCommand_IxbeZoConverter(DataService, Debug, FileService, ToolService, Builder));
            }
        }

        public ICommand NY5ConverterCommand
        {
            get
            {
                return _NY5ConverterCommand ?? (_NY5ConverterCommand = new FileCommand_NX1Converter(DataService, Debug, FileService, ToolService, Builder, Chips));
            }
        }

        /// <summary>
        /// 取得最近開啟過的檔案紀錄
        /// </summary>
        /// <remarks>
        /// 當呼叫FileService.RecentFileChange這個事件時執行
        /// </remarks>
        public ObservableCollection<RecentFileViewModel> RecentFiles
        {
            get
            {
                // A new collection is created on every read, so the view receives a fresh list
                // each time RecentFileChange is raised; an empty settings list gives an empty
                // collection.
                ObservableCollection<RecentFileViewModel> renFilesViewModelCollection = new ObservableCollection<RecentFileViewModel>();

                foreach (string fileName in ApplicationSetting.RecentFiles)
                {
                    // Paths whose file is missing are skipped only in this list and are not
                    // removed from ApplicationSetting.RecentFiles, so one that appears on disk
                    // again shows up again.
                    if (File.Exists(fileName))
                    {
                        // Each entry receives the same services, so its own OpenFileCommand can
                        // open the file the way the Open command does.
                        renFilesViewModelCollection.Add(new RecentFileViewModel(FileService, DataService, Debug, Builder) { FileName = fileName });
                    }
                }

                return renFilesViewModelCollection;
            }
        }

        #endregion

        #region Edit

        public ICommand UndoCommand
        {
            get
            {
                // Edit commands get BuildService and, apart from Copy and SelectAll, DebugService.
                return _UndoCommand ?? (_UndoCommand = new EditCommand_Undo(Builder, Debug));
            }
        }

        public ICommand RedoCommand
        {
            get
            {
                return _RedoCommand ?? (_RedoCommand = new EditCommand_Redo(Builder, Debug));
            }
        }

        public ICommand CutCommand
        {
            get
            {
                return _CutCommand ?? (_CutCommand = new EditCommand_Cut(Builder, Debug));
            }
        }

        public ICommand CopyCommand
        {
            get
            {
                return _CopyCommand ?? (_CopyCommand = new EditCommand_Copy(Builder));
            }
        }

        public ICommand PasteCommand
        {
            get
            {
                return _PasteCommand ?? (_PasteCommand = new EditCommand_Paste(Builder, Debug));
            }
        }

        public ICommand SelectAllCommand
        {
            get
            {
                return _SelectAllCommand ?? (_SelectAllCommand = new EditCommand_SelectAll(Builder));
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return _DeleteCommand ?? (_DeleteCommand = new EditCommand_Delete(Builder, Debug));
            }
        }

        public ICommand CommentCommand
        {
            get
            {
                return _CommentCommand ?? (_CommentCommand = new EditCommand_Comment(Builder, Debug));
            }
        }

        public ICommand UnCommentCommand
        {
            get
            {
                return _UnCommentCommand ?? (_UnCommentCommand = new EditCommand_UnComment(Builder, Debug));
            }
        }

        #endregion

        #region View

        public ICommand ResumeLayout
        {
            get
            {
                // The command is given this view model itself, so it can reach the menu's state as
                // well as the services.
                return _ResumeLayout ?? (_ResumeLayout = new ViewCommand_ResumeLayout(DataService, Debug, this));
            }
        }

        /// <summary>
        /// 取得與設定LOG窗格是否顯示
        /// </summary>
        public bool LogWindow
        {
            // Backed by ApplicationSetting like AutoComplete; the setting is written before the
            // window is updated from it.
            get => ApplicationSetting.LogWindow;
            set
            {
                if (ApplicationSetting.LogWindow != value)
                {
                    ApplicationSetting.LogWindow = value;

                    // 直接顯示或隱藏Log窗格（因為它原本就保持存在）
                    if (Application.Current.MainWindow is MainWindow win)
                    {
                        // Applied only when the main window exists and is a MainWindow; otherwise
                        // only the setting and the notification change.
                        win.LogWindow_IsVisible = ApplicationSetting.LogWindow;
                    }

                    RaisePropertyChanged(nameof(LogWindow));
                }
            }
        }

        #endregion

        #region Debug

        /// <summary>
        /// 取得一個指令-下載執行於ICE
        /// </summary>
        public DebugCommand_Download DownloadCommand
        {
            get
            {
                // The download and run commands all receive the full set of five services.
                return _downloadCommand ?? (_downloadCommand = new DebugCommand_Download(DataService, Debug, FileService, Builder, Chips));
            }
        }

        /// <summary>
        /// 取得一個指令-下載所有事於emulator
        /// </summary>
        public DebugCommand_FullDownload FullDownloadCommand { get; }

        /// <summary>
        /// 取得一個指令-下載到NX1的Flash
        /// </summary>
        public DebugCommand_DownloadSpiFlash DownloadSpiFlashCommand { get; }

        /// <summary>
        /// 取得與設定是否顯示分隔線
        /// </summary>
        public bool VisibleSeparator
        {
            get => _VisibleSeparator;
            set
            {
                if (_VisibleSeparator != value)
                {
                    _VisibleSeparator = value;
                    RaisePropertyChanged(nameof(VisibleSeparator));
                }
            }
        }

        /// <summary>
        /// 取得一個指令-直接執行ICE
        /// </summary>
        public DebugCommand_FreeRun FreeRunCommand
        {
            get
            {
                // Free-run gets the same services as Download and Run.
                return _freeRunCommand ?? (_freeRunCommand = new DebugCommand_FreeRun(DataService, Debug, FileService, Builder, Chips));
            }
        }

        /// <summary>
        /// 取得一個指令-執行ICE
        /// </summary>
        public DebugCommand_Run RunCommand
        {
            get
            {
                return _runCommand ?? (_runCommand = new DebugCommand_Run(DataService, Debug, FileService, Builder, Chips));
            }
        }

        /// <summary>
        /// 取得一個指令-暫停ICE
        /// </summary>
        public ICommand PauseCommand
        {
            get
            {
                // Pause, Reset, Stop, Step and the breakpoint and watch commands get only
                // DataService, DebugService and BuildService.
                return _pauseCommand ?? (_pauseCommand = new DebugCommand_Pause(DataService, Debug, Builder));
            }
        }

        /// <summary>
        /// 取得一個指令-重置ICE
        /// </summary>
        public ICommand ResetCommand
        {
            get
            {
                return _resetCommand ?? (_resetCommand = new DebugCommand_Reset(DataService, Debug, Builder));
            }
        }

        /// <summary>
        /// 取得一個指令-停止ICE
        /// </summary>
        public ICommand StopCommand
        {
            get
            {
                return _stopCommand ?? (_stopCommand = new DebugCommand_Stop(DataService, Debug, Builder));
            }
        }

        /// <summary>
        /// 取得一個指令-單步ICE
        /// </summary>
        public DebugCommand_Step StepCommand
        {
            get
            {
                return _stepCommand ?? (_stepCommand = new DebugCommand_Step(DataService, Debug, Builder));
            }
        }

        /// <summary>
        /// 取得一個指令-切換中斷點
        /// </summary>
        public ICommand ToggleBreakpointCommand
        {
            get
            {
                return _ToggleBreakpointCommand ?? (_ToggleBreakpointCommand = new DebugCommand_ToggleBreakpoint(DataService, Debug, Builder));
            }
        }

        /// <summary>
        /// 取得一個指令-清除所有中斷點
        /// </summary>
        public ICommand ClearBreakpointCommand
        {
            get
            {
                return _ClearBreakpointCommand ?? (_ClearBreakpointCommand = new DebugCommand_ClearBreakpoint(DataService, Debug, Builder));
            }
        }

        /// <summary>
        /// 取得一個指令-加入到監視視窗
        /// </summary>
        public ICommand AddWatchCommand
        {
            get
            {
                return _AddWatchCommand ?? (_AddWatchCommand = new DebugCommand_AddToWatch(DataService, Debug, Builder));
            }
        }

        /// <summary>
        /// 取得與設定是否使用ICE(NYASM VPD)
        /// </summary>
        public bool ICEChecked
        {
            // The chosen device lives only in DeviceService.Target; this getter compares against
            // it and holds no state of its own.
            get => DeviceService.Target == DeviceTypes.Ice;
            set
            {
                // Assigning false is ignored, so a menu item cannot uncheck itself and one target
                // stays selected; assigning true to the current target also does nothing.
                if (value && DeviceService.Target != DeviceTypes.Ice)
                {
                    DeviceService.Target = DeviceTypes.Ice;
                    // All four Checked values are raised so the previously checked item clears:
                    // with Target at Romter, setting ICEChecked true makes ICEChecked true and
                    // RomterChecked false.
                    RaiseDeviceChecked();
                }
            }
        }

        /// <summary>
        /// 取得一個值，表示 ICE(NYASM VPD) 是否已啟用
        /// </summary>
        public bool ICEEnabled => DeviceService.Connected(DeviceTypes.Ice);

        /// <summary>
        /// 取得與設定是否使用ICE 2.0(DALSAFEN VPD)
        /// </summary>
        public bool ICE2Checked
        {
            get => DeviceService.Target == DeviceTypes.Ice2;
            set
            {
                // Same rule as ICEChecked: only true is acted on, and only when it changes the
                // target.
                if (value && DeviceService.Target != DeviceTypes.Ice2)
                {
                    DeviceService.Target = DeviceTypes.Ice2;
                    RaiseDeviceChecked();
                }
            }
        }

        /// <summary>
        /// 取得一個值，表示 ICE 2.0(DALSAFEN VPD) 是否已啟用
        /// </summary>
        public bool ICE2Enabled => DeviceService.Connected(DeviceTypes.Ice2);

        /// <summary>
        /// 取得與設定是否使用ROM Writer
        /// </summary>
        public bool RomterChecked
        {
            get => DeviceService.Target == DeviceTypes.Romter;
            set
            {
                if (value && DeviceService.Target != DeviceTypes.Romter)
                {
                    DeviceService.Target = DeviceTypes.Romter;
                    RaiseDeviceChecked();
                }
            }
        }

        /// <summary>
        /// 取得一個值，表示 ROM Writer 是否已啟用
        /// </summary>
        public bool RomterEnabled => DeviceService.Connected(DeviceTypes.Romter);

        /// <summary>
        /// 取得與設定是否使用NX Programmer
        /// </summary>
        public bool NXProgrammerChecked
        {
            get => DeviceService.Target == DeviceTypes.NXProgrammer;
            set
            {
                if (value && DeviceService.Target != DeviceTypes.NXProgrammer)
                {
                    DeviceService.Target = DeviceTypes.NXProgrammer;
                    RaiseDeviceChecked();
                }
            }
        }

        /// <summary>
        /// 取得一個值，表示NX Programmer是否已啟用
        /// </summary>
        public bool NXProgrammerEnabled => DeviceService.Connected(DeviceTypes.NXProgrammer);

        /// <summary>
        /// Raises all four Checked values together because changing Target changes the result of
        /// every getter in the group; called from each setter and from the connection handler.
        /// </summary>
        private void RaiseDeviceChecked()
        {
            RaisePropertyChanged(nameof(ICEChecked));
            RaisePropertyChanged(nameof(ICE2Checked));
            RaisePropertyChanged(nameof(RomterChecked));
            RaisePropertyChanged(nameof(NXProgrammerChecked));
        }

        #endregion

        #region Tool

        public ICommand QMidiCommand
        {
            get
            {
                // Tool commands get DataService and the shared ToolService; the two generator
                // commands further down get only DataService.
                return _QMidiCommand ?? (_QMidiCommand = new ToolCommand_QMidi(DataService, ToolService));
            }
        }

        public ICommand QWriterCommand
        {
            get
            {
                return _QWriterCommand ?? (_QWriterCommand = new ToolCommand_QWriter(DataService, ToolService));
            }
        }

        public ICommand QIOCommand
        {
            get
            {
                // Unlike the other tools, this is a plain RelayCommand bound to
                // ToolService.InvokeQuickIO with no CanExecute delegate, so it is always
                // executable.
                return _QIOCommand ?? (_QIOCommand = new RelayCommand(ToolService.InvokeQuickIO));
            }
        }

        public ICommand QVisioCommand
        {
            get
            {
                return _QVisioCommand ?? (_QVisioCommand = new ToolCommand_Visio(DataService, ToolService));
            }
        }

        public ICommand QTouchCommand
        {
            get
            {
                return _QTouchCommand ?? (_QTouchCommand = new ToolCommand_QTouch(DataService, ToolService));
            }
        }

        public ICommand VixenConverterCommand
        {
            get
            {
                return _VixenConverterCommand ?? (_VixenConverterCommand = new ToolCommand_VixenConverter(DataService, ToolService));
            }
        }

        public ICommand TagGeneratorCommand
        {
            get
            {
                return _TagGeneratorCommand ?? (_TagGeneratorCommand = new ToolCommand_TagGenerator(DataService));
            }
        }

        public ICommand IOExpanderBinGeneratorCommand
        {
            get
            {
                return _IOExpanderBinGeneratorCommand ?? (_IOExpanderBinGeneratorCommand = new ToolCommand_IOExpanderBinGenerator(DataService));
            }
        }

        #endregion

        #region Help

        public ICommand HistoryCommand
        {
            get
            {
                // All Help commands share the one HelpService; only the help document command also
                // needs DataService.
                return _HistoryCommand ?? (_HistoryCommand = new HelpCommand_History(HelpService));
            }
        }

        public ICommand AboutCommand
        {
            get
            {
                return _AboutCommand ?? (_AboutCommand = new HelpCommand_About(HelpService));
            }
        }

        public ICommand AboutModulesCommand
        {
            get
            {
                return _AboutModulesCommand ?? (_AboutModulesCommand = new HelpCommand_Modules(HelpService));
            }
        }

        public ICommand CheckUpdateCommand
        {
            get
            {
                return _CheckUpdateCommand ?? (_CheckUpdateCommand = new HelpCommand_CheckUpdate(HelpService));
            }
        }

        public ICommand CheckUpdateCommand_NYASM
        {
            get
            {
                return _CheckUpdateCommand_NYASM ?? (_CheckUpdateCommand_NYASM = new CheckUpdateCommand_NYASM(HelpService));
            }
        }

        public ICommand CheckUpdateCommand_DALSAFEN_NX1
        {
            get
            {
                return _CheckUpdateCommand_DALSAFEN_NX1 ?? (_CheckUpdateCommand_DALSAFEN_NX1 = new CheckUpdateCommand_DALSAFEN_NX1(HelpService));
            }
        }

        public ICommand ShowHelpDocumentCommand
        {
            get
            {
                return _ShowHelpDocumentCommand ?? (_ShowHelpDocumentCommand = new HelpCommand_HelpDocument(DataService, HelpService));
            }
        }

        #endregion

        #region Language

        public bool enUS_Checked
        {
            // A null culture counts as English, so with no culture set this item shows checked and
            // both Chinese items show unchecked.
            get => CultureService.CurrentCulture == null || CultureService.CurrentCulture == "en-US";
            set
            {
                // Only true is acted on; unchecking an item does nothing, which keeps one language
                // marked.
                if (value)
                {
                    CultureService.CurrentCulture = "en-US";
                    RaiseLangusgeChecked();
                }
            }
        }

        public bool zhTW_Checked
        {
            get => CultureService.CurrentCulture == "zh-TW";
            set
            {
                if (value)
                {
                    CultureService.CurrentCulture = "zh-TW";
                    RaiseLangusgeChecked();
                }
            }
        }

        public bool zhCN_Checked
        {
            get => CultureService.CurrentCulture == "zh-CN";
            set
            {
                if (value)
                {
                    CultureService.CurrentCulture = "zh-CN";
                    RaiseLangusgeChecked();
                }
            }
        }

        /// <summary>
        /// Raises all three language flags together because a new CurrentCulture changes every
        /// getter: switching from zh-TW to zh-CN turns zhTW_Checked false and zhCN_Checked true.
        /// </summary>
        private void RaiseLangusgeChecked()
        {
            RaisePropertyChanged(nameof(enUS_Checked));
            RaisePropertyChanged(nameof(zhTW_Checked));
            RaisePropertyChanged(nameof(zhCN_Checked));
        }

        #endregion
    }
}
