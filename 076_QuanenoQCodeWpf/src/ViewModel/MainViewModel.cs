/*
 * Drives the main window: it wires the shared services together, relays build progress and results
 * to the taskbar and message panes, and computes the title text from the active editor. Build
 * events are marshalled onto the UI dispatcher with Invoke before any bound property changes.
 * FileName, FilePath and Description are computed from LayoutManager.Content on each read rather
 * than stored, so they are refreshed by raising change notifications when the file name or dirty
 * state changes. Window commands for load, activation, close and drop route into file opening, the
 * close command and the layout manager.
 */
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Wpf.Command;
using Quaneno.QCode.Wpf.Command.Menu;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.ViewModel.Menu;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;

namespace Quaneno.QCode.Wpf.ViewModel
{
    public class MainViewModel : GalaSoft.MvvmLight.ViewModelBase
    {

        /// <summary>
        /// SimpleIoc builds this with the registered service instances, and the menu and list bar
        /// view models created below receive those same instances.
        /// </summary>
        public MainViewModel(DataService dataService,
                             FileService fileService,
                             CommandService command,
                             DebugService debug,
                             BuildService builder,
                             ChipService chips)
        {
            this.DataService = dataService;
            this.FileService = fileService;
            this.Debug = debug;
            this.Builder = builder;
            // The section command is created through CommandService with the data and chip
            // services; SelectecItem executes it whenever a new section is selected.
            this.SectionCommamd = command.Create<ListBarTabCommand>(dataService, chips);
            this.Menu = new MenuViewModel(this.DataService, this.FileService, this.Debug, this.Builder, chips);
            this.ListBarModel = new ListBarViewModel(dataService, command, chips);

            // After a new file is created, selecting the first section runs the section command
            // for it through the SelectecItem setter; with no sections, or a null list, the
            // selection is left unchanged.
            dataService.OnNewFile += project =>
                                     {
                                         if (this.ListBarModel.Sections?.Count > 0)
                                         {
                                             this.SelectecItem = ListBarModel.Sections[0];
                                         }
                                     };

            // Keeps the debug service pointed at the debugger of the currently targeted device
            // each time the target changes.
            DeviceService.OnTargetChange += e =>
                                            {
                                                debug.Device = DeviceService.CurrentDebugger;
                                            };

            this.FileService.OnFileNameChanged += FileService_OnFileNameChanged;

            builder.BeforeBuild += Builder_BeforeBuild;
            builder.BuildCompleted += Builder_BuildCompleted;
            // Progress comes from the inner builder object, not from the BuildService wrapper
            // itself.
            builder.Builder.ProgressChanged += Builder_ProgressChanged;
            LayoutManager.OnCreateEditor += LayoutManager_OnCreateEditor;
        }

        public event Action<bool> ActiveErrorMessage;

        public event Action<bool> ActiveBuildMessage;

        private DataService DataService { get; }

        private FileService FileService { get; }

        private DebugService Debug { get; }

        private BuildService Builder { get; }

        /// <summary>
        /// Progress arrives as a percentage and is stored as a 0-to-1 fraction, the range the WPF
        /// taskbar progress value uses, so 45 becomes 0.45; setting Normal state makes the bar
        /// visible.
        /// </summary>
        private void Builder_ProgressChanged(int progress)
        {
            // Invoke blocks the calling thread until the UI thread has applied the update.
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                ProgressState = TaskbarItemProgressState.Normal;
                Progress = progress / 100.0;
            }));
        }

        /// <summary>
        /// Tells ActiveBuildMessage subscribers, on the UI thread, that a build is starting.
        /// </summary>
        private void Builder_BeforeBuild(IProject obj)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                ActiveBuildMessage?.Invoke(true);
            }));
        }

        /// <summary>
        /// Hides taskbar progress, passes the result to DataService, raises ActiveErrorMessage for
        /// any result code other than Success, and returns focus to the layout manager.
        /// </summary>
        private void Builder_BuildCompleted(IBuildingResult e)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                ProgressState = TaskbarItemProgressState.None;

                this.DataService.UpdateBuildProperty(e);

                if(e.Result !=  CompileResultCode.Success)
                {
                    this.ActiveErrorMessage?.Invoke(true);
                }

                LayoutManager.Focus();
            }));
        }

        private TaskbarItemProgressState _ProgressState = TaskbarItemProgressState.None;

        public TaskbarItemProgressState ProgressState
        {
            get => _ProgressState;
            set
            {
                if (_ProgressState != value)
                {
                    _ProgressState = value;
                    this.RaisePropertyChanged(nameof(ProgressState));
                }
            }
        }

        private double _Progress = 0;

        public double Progress
        {
            get => _Progress;
            set
            {
                if(_Progress != value)
                {
                    _Progress = value;
                    this.RaisePropertyChanged(nameof(Progress));
                }
            }
        }

        /// <summary>
        /// With FileName main.qc* the window text becomes "main.qc* - Q-Code 8.10 Beta"; with no
        /// open editor FileName is empty and only the product name remains.
        /// </summary>
        public string Description
        {
            get
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    return FileName + " - Q-Code 8.10 Beta";
                }
                else
                {
                    return "Q-Code 8.10 Beta";
                }
            }
        }

        /// <summary>
        /// Read by Window_Loaded, which opens only the first entry.
        /// </summary>
        public static string[] Parameters { get; set; }

        /// <summary>
        /// Subscribes on LayoutManager.Content rather than on the editor passed in, so the handler
        /// goes to whatever content the layout manager holds at that moment.
        /// </summary>
        private void LayoutManager_OnCreateEditor(ICSharpCode.AvalonEdit.TextEditor obj)
        {
            LayoutManager.Content.DirtyChanged += ContentView_DirtyChanged;
        }

        private void ContentView_DirtyChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(nameof(FileName));
        }

        /// <summary>
        /// A file name change affects all three computed strings, so each is announced; Description
        /// is built from FileName.
        /// </summary>
        private void FileService_OnFileNameChanged(string obj)
        {
            this.RaisePropertyChanged(nameof(this.FileName));
            this.RaisePropertyChanged(nameof(this.FilePath));
            this.RaisePropertyChanged(nameof(this.Description));

        }

        public string Title => "Q-Code 8.10 Beta";

        /// <summary>
        /// Returns empty when there is no editor content, "Untitled.qc" for content without a file
        /// name, otherwise the bare file name; a star marks unsaved edits, so src\led.qc with edits
        /// gives led.qc*.
        /// </summary>
        public string FileName
        {
            get
            {
                if(LayoutManager.Content == null)
                {
                    return string.Empty;
                }

                var result = string.IsNullOrWhiteSpace(LayoutManager.Content.FileName) ? "Untitled.qc" : System.IO.Path.GetFileName(LayoutManager.Content.FileName);

                if (LayoutManager.Content.IsDirty)
                {
                    result += "*";
                }

                return result;

            }
        }

        /// <summary>
        /// Unlike FileName this never returns empty: with no editor or no file name it falls back
        /// to "Untitled.qc", and it never carries the dirty star.
        /// </summary>
        public string FilePath
        {
            get
            {
                if (string.IsNullOrWhiteSpace(LayoutManager.Content?.FileName) == false)
                {
                    return LayoutManager.Content.FileName;
                }
                else
                {
                    return "Untitled.qc";
                }
            }
        }

        public MenuViewModel Menu { get; }

        public ListBarViewModel ListBarModel { get; }

        private ListBarItem _SelectecItem = null;

        /// <summary>
        /// Setting a non-null item executes the section command with the item's ToString text;
        /// setting null only clears the selection. The command runs only when the value actually
        /// changes, so reselecting the current item does nothing.
        /// </summary>
        public ListBarItem SelectecItem
        {
            get => _SelectecItem;
            set
            {
                if (_SelectecItem != value)
                {
                    _SelectecItem = value;
                    this.RaisePropertyChanged(nameof(SelectecItem));

                    if (value != null)
                    {
                        this.SectionCommamd.Execute(value.ToString());
                    }
                }
            }
        }

        private ICommand SectionCommamd { get; }

        private ICommand _closingCommand = null;

        public ICommand ClosingCommand
        {
            get
            {
                if (_closingCommand == null)
                {
                    // Created on first read and reused; the close handling itself lives in
                    // CloseFileCommand_Closing, which receives the same four services.
                    _closingCommand = new CloseFileCommand_Closing(this.DataService, this.Debug, this.FileService, this.Builder);
                }
                return _closingCommand;
            }
        }

        private ICommand _WindowActivatedCommand = null;

        public ICommand WindowActivatedCommand
        {
            get
            {
                if (_WindowActivatedCommand == null)
                {
                    _WindowActivatedCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<EventArgs>(this.Window_Activated, false);
                }
                return _WindowActivatedCommand;
            }
        }

        /// <summary>
        /// On each activation the layout manager is handed the current project.
        /// </summary>
        private void Window_Activated(EventArgs e)
        {
            LayoutManager.OnMainFormActivated(this.DataService.CurrentProject);
        }

        private ICommand _loadedCommand = null;

        public ICommand LoadedCommand
        {
            get
            {
                if(_loadedCommand == null)
                {
                    _loadedCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<RoutedEventArgs>(this.Window_Loaded, false);
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// Opens the first startup argument with surrounding double quotes trimmed; the file is
        /// opened before DeviceService.Initialize runs.
        /// </summary>
        private void Window_Loaded(RoutedEventArgs e)
        {
            if (Parameters != null && Parameters.Length > 0)
            {
                OpenFile(Parameters[0].Trim('"'));
            }

            DeviceService.Initialize();
        }

        private ICommand _DropCommand = null;

        public ICommand DropCommand
        {
            get
            {
                if(_DropCommand == null)
                {
                    _DropCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<DragEventArgs>(this.Window_Drop, false);
                }
                return _DropCommand;
            }
        }

        private void Window_Drop(DragEventArgs e)
        {
            // GetData returns null when the drag carries no file list, which the check below
            // handles; only the first dropped file is opened.
            string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop);
            if(fileNames != null && fileNames.Length > 0)
            {
                OpenFile(fileNames[0]);
            }
        }

        /// <summary>
        /// Ignores paths that do not exist or whose extension is not .qc in any letter case, so
        /// MAIN.QC is opened and main.txt is skipped; a new open command is built for each call.
        /// </summary>
        private void OpenFile(string path)
        {
            if(File.Exists(path))
            {
                if(Path.GetExtension(path).ToLower() == ".qc")
                {
                    new FileCommand_Open(DataService, Debug, FileService, Builder).Open(path);
                }
            }
        }
    }
}
