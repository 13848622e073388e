/*
 * Implements the File menu: creating, opening, saving, exporting and closing projects, plus exit,
 * history, language and demo settings. Every command that would discard the open project first
 * goes through SaveQuestion.SaveIfChanged, which can itself run a SaveCommand and stops the caller
 * when the user cancels or the save fails. The commands share the view model's ProjectStatus
 * fields (ProjectPath, SaveNewProject, TempProjectStream, HaveProject), together with OnlySave and
 * the undo history. Each command that loads, saves or resets the project sets these fields, and
 * SaveCommand reads SaveNewProject and ProjectPath to decide whether to ask for a file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Tools.SPI_Encoder;
using Quaneno.Util;
using Quaneno.Windows;
using ProjectFactory = Quaneno.SpiEncoder.Factory.ProjectFactory;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// Asks to save the open project when it has changes; false when the user refuses to go on or
    /// the save did not happen.
    /// </summary>
    internal static class SaveQuestion
    {
        internal static bool SaveIfChanged(ViewModel viewModel, Window window)
        {
            // Returns true without asking when no project is open, or when ProjectFactory.IsSave
            // reports nothing to save.
            if (!viewModel.ProjectStatus.HaveProject || !ProjectFactory.IsSave(viewModel))
                return true;
            // Clears any wait cursor a caller has set, so the question box shows the normal
            // pointer.
            Mouse.OverrideCursor = null;
            // A project that has never been saved has an empty ProjectPath, so the question names
            // it by its default name instead.
            switch (MessageBoxFactory.MessageBoxShow(window, ErrorCode.DoYouWantToSaveProject, MessageBoxButton.YesNoCancel,
                        viewModel.ProjectStatus.ProjectPath == string.Empty ? viewModel.ProjectStatus.DefaultProjectName : viewModel.ProjectStatus.ProjectPath))
            {
                case MessageBoxResult.Yes:
                    // The save runs on this same window, and its Success decides the answer. If
                    // the user cancels the save dialog or the write fails, the caller stops as it
                    // would on Cancel.
                    var save = new SaveCommand(viewModel);
                    save.Execute(window);
                    return save.Success;
                case MessageBoxResult.No:
                    return true;
                // Cancel, or closing the question box, keeps the current project.
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Starts a new, empty project after offering to save the open one.
    /// </summary>
    internal class NewCommand : Abstract_Window_MenuItemCommand
    {
        /// <summary>
        /// With reloadLastSeries the new project takes the chip series used last time.
        /// </summary>
        public NewCommand(ViewModel viewModel, bool reloadLastSeries) : base(viewModel, MenuItemType.New)
        {
            ReloadLastSeries = reloadLastSeries;
        }

        protected bool ReloadLastSeries { get; }

        /// <summary>
        /// Playback stops before the save question, so nothing is still playing from the old
        /// project while it is replaced.
        /// </summary>
        protected override void Execute()
        {
            ViewModel.Player?.Stop();
            if (!SaveQuestion.SaveIfChanged(ViewModel, Window))
                return;

            // The old temporary project is removed before Initialize clears the project data.
            ViewModel.ProjectStatus.DeleTempProject();
            ViewModel.Project.Initialize();
            if (ReloadLastSeries)
                GuiFactory.ReloadLastSeries(ViewModel.Project);

            // An empty path with SaveNewProject set makes the next Save show a file dialog instead
            // of writing anywhere.
            ViewModel.ProjectStatus.ProjectPath = string.Empty;
            ViewModel.ProjectStatus.SaveNewProject = true;
            ViewModel.ProjectStatus.TempProjectStream = null;
            ViewModel.ProjectStatus.HaveProject = true;
            ViewModel.OnlySave = false;
            // The undo history is cleared so that undo cannot restore state from the project just
            // replaced.
            ViewModel.UndoManager.Clear();
            GuiFactory.ChangeTabItem(Window, MenuItemType.Sentences);
        }

        /// <summary>
        /// Only needs a window; a new project can start whether or not one is open.
        /// </summary>
        protected override bool CanExecute() => Window != null;
    }

    /// <summary>
    /// Chooses a project file and opens it.
    /// </summary>
    internal class OpenCommand : Abstract_Window_MenuItemCommand
    {
        public OpenCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Open)
        {
        }

        protected override void Execute()
        {
            // The filter has the form "EXT File(*.ext)|*.ext", with the upper-cased extension and
            // a localized word as its label.
            var dialog = new InvokerOpenFileDialog
            {
                Title = ViewModel.Commands[MenuItemType].Title,
                Filter = $"{Settings.ProjectExtension.ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}(*.{Settings.ProjectExtension})|*.{Settings.ProjectExtension}",
                DefaultExt = "*." + Settings.ProjectExtension
            };
            // The dialog starts in the open project's folder only when that folder still exists.
            if (!string.IsNullOrEmpty(ViewModel.ProjectStatus.ProjectPath) && Directory.Exists(Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath)))
                dialog.InitialDirectory = Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath);
            if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK)
                return;
            // The save question is asked by OpenProjectCommand after a file is picked, so
            // cancelling the file dialog never asks it.
            new OpenProjectCommand(dialog.InvokeDialog.FileName, ViewModel).Execute(Window);
        }

        protected override bool CanExecute() => Window != null;
    }

    /// <summary>
    /// Opens one project file into the view model's project, after offering to save the open one.
    /// In security mode the window only edits the security settings of that file, and the file is
    /// saved when the window closes with changed settings.
    /// </summary>
    internal class OpenProjectCommand : ICommands
    {
        private readonly string _path;
        /// <summary>
        /// When set, the opened file is edited only for its security settings and is kept out of
        /// the recent-file history.
        /// </summary>
        private readonly bool _isSecurity;

        public OpenProjectCommand(string path, ViewModel viewModel, bool isSecurity = false)
        {
            _path = path;
            _isSecurity = isSecurity;
            ViewModel = viewModel;
        }

        protected ViewModel ViewModel { get; }

        protected Window Window { get; private set; }

        public override bool CanExecute(object parameter)
        {
            // The window is resolved once and kept for later calls. It is taken from the parameter
            // as a Window, then from GetWindow on the parameter, then from the application's main
            // window.
            Window ??= parameter as Window ?? parameter.GetWindow() ?? Application.Current?.MainWindow;
            return Window != null && ViewModel != null;
        }

        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter))
                return;

            ViewModel.Player?.Stop();
            // The window's pending UI edits are cancelled before the save question runs.
            Window.CancelUiEdit();
            if (!SaveQuestion.SaveIfChanged(ViewModel, Window))
                return;

            // The file is checked only after the save question, so the user may save the old
            // project and then get E0002 for a missing file.
            if (!File.Exists(_path))
            {
                MessageBoxFactory.MessageBoxShow(Window, ErrorCode.E0002, _path);
                return;
            }

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // The load timer is paused during loading; the finally block restarts it even when
                // reading throws.
                Window.LoadTimerStop();
                ViewModel.ProjectStatus.DeleTempProject();
                // OnlySave takes the value that ReadProject returns for this file.
                ViewModel.OnlySave = ProjectFactory.ReadProject(ViewModel.Project, _path);

                // These status fields change only after ReadProject returns; if it throws, they
                // keep their earlier values.
                ViewModel.ProjectStatus.ProjectPath = _path;
                ViewModel.ProjectStatus.SaveNewProject = false;
                // The stream is taken from the project as just loaded.
                ViewModel.ProjectStatus.TempProjectStream = ProjectFactory.GetProjectStream(ViewModel.Project);
                ViewModel.ProjectStatus.HaveProject = true;
                ViewModel.UndoManager.Clear();
                GuiFactory.RecordLastSeries(ViewModel.Project);

                if (_isSecurity)
                {
                    // Security mode only initializes the Info options and enables the window. It
                    // neither records the file in history nor switches tabs.
                    ViewModel.Project.Info.OptionInitialization();
                    Window.IsEnabled = true;
                    Window.Closed += (sender, args) =>
                    {
                        // When the window closes, the file is saved only if the project has
                        // changes by then.
                        if (ProjectFactory.IsSave(ViewModel))
                            new SaveCommand(ViewModel).Execute(Window);
                    };
                }
                else
                {
                    // The file goes into the recent-file history and the view moves to the
                    // Sentences tab.
                    ViewModel.HistoryFile.AddHistoryFile(_path);
                    GuiFactory.ChangeTabItem(Window, MenuItemType.Sentences);
                }
            }
            catch (Exception exception)
            {
                // The wait cursor is cleared before the error box so the message does not show a
                // busy pointer.
                Mouse.OverrideCursor = null;
                MessageBoxFactory.ErrorMessageBoxShow(Window, exception.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                Window.LoadTimerStart();
            }
        }
    }

    /// <summary>
    /// Saves the project to its file, or asks for one when it has none. The saved project's
    /// path, with its voice recognition file and MIDI database, is written to standard output for a
    /// tool that started the encoder.
    /// </summary>
    internal class SaveCommand : Abstract_Window_MenuItemCommand
    {
        /// <summary>
        /// Save and SaveAs share this class; the protected constructor lets SaveAs register under
        /// its own menu item.
        /// </summary>
        public SaveCommand(ViewModel viewModel) : this(viewModel, MenuItemType.Save)
        {
        }

        protected SaveCommand(ViewModel viewModel, MenuItemType menuItemType) : base(viewModel, menuItemType)
        {
        }

        /// <summary>
        /// Whether the last Execute saved the project.
        /// </summary>
        internal bool Success { get; private set; }

        /// <summary>
        /// The file to save to; null when the user gives none.
        /// </summary>
        protected virtual string GetSavePath()
        {
            // An existing project with a path and SaveNewProject false is written back to that
            // path without any dialog.
            if (!ViewModel.ProjectStatus.SaveNewProject && !string.IsNullOrEmpty(ViewModel.ProjectStatus.ProjectPath))
                return ViewModel.ProjectStatus.ProjectPath;

            var dialog = new InvokeSaveFileDialog
            {
                Title = ViewModel.Commands[MenuItemType.SaveAs].Title,
                Filter = $"{Settings.ProjectExtension.ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}(*.{Settings.ProjectExtension})|*.{Settings.ProjectExtension}",
                DefaultExt = "*." + Settings.ProjectExtension,
                FileName = string.IsNullOrEmpty(ViewModel.ProjectStatus.ProjectPath) ? ViewModel.ProjectStatus.DefaultProjectName : Path.GetFileName(ViewModel.ProjectStatus.ProjectPath)
            };
            if (!string.IsNullOrEmpty(ViewModel.ProjectStatus.ProjectPath) && Directory.Exists(Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath)))
                dialog.InitialDirectory = Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath);
            if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK)
                return null;
            // The extension is forced to the project extension. For example, a chosen name
            // "demo.txt" becomes "demo" with the project extension.
            return Path.ChangeExtension(dialog.InvokeDialog.FileName, Settings.ProjectExtension);
        }

        protected override void Execute()
        {
            // Reset first so that a cancelled dialog, a refused path or a failed write all leave
            // Success false for SaveQuestion.
            Success = false;
            var path = GetSavePath();
            if (string.IsNullOrEmpty(path))
                return;

            // A path with protected access rules is refused for users who are not administrators,
            // and nothing is written.
            if (SystemInfo.AreAccessRulesProtected(path) && !SystemInfo.IsUserAdministrator)
            {
                MessageBoxFactory.MessageBoxShow(Window, ErrorCode.E000A, path);
                return;
            }

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                ViewModel.Project.Writer(path);
            }
            catch (Exception exception)
            {
                // The return in this catch skips the status updates below, so a failed write
                // leaves the project marked as unsaved.
                Mouse.OverrideCursor = null;
                MessageBoxFactory.ErrorMessageBoxShow(Window, exception.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // After a successful write the project is tied to this path and the stream is
            // recaptured from the saved project.
            ViewModel.ProjectStatus.ProjectPath = path;
            ViewModel.ProjectStatus.SaveNewProject = false;
            ViewModel.ProjectStatus.TempProjectStream = ProjectFactory.GetProjectStream(ViewModel.Project);
            ViewModel.OnlySave = false;
            ViewModel.HistoryFile.AddHistoryFile(path);
            Success = true;

            var project = ViewModel.Project;
            // The console line carries the saved path and the first existing voice recognition
            // file, or empty when that section is disabled or no file exists. It also carries the
            // tone file, but only when the MIDI section is enabled and the file exists.
            Console.WriteLine(new SpiEncoderConsoleReturnFile(path,
                project.CyberonVoiceRecognitionSection.Enabled ? project.CyberonVoiceRecognitionSection.Items.Select(section => section.Path.Value).FirstOrDefault(File.Exists) ?? string.Empty : string.Empty,
                project.MidiSection.Enabled && File.Exists(project.ToneFile.Value) ? project.ToneFile.Value : string.Empty).GetConsoleText());
        }

        /// <summary>
        /// Saving needs an open project as well as a window.
        /// </summary>
        protected override bool CanExecute() => Window != null && ViewModel?.ProjectStatus?.HaveProject == true;
    }

    /// <summary>
    /// Saves the project to a file the user chooses.
    /// </summary>
    internal class SaveAsCommand : SaveCommand
    {
        public SaveAsCommand(ViewModel viewModel) : base(viewModel, MenuItemType.SaveAs)
        {
        }

        protected override string GetSavePath()
        {
            // SaveNewProject is forced to true so the base method always shows the dialog. The
            // finally block restores it even when the dialog is cancelled.
            var saveNewProject = ViewModel.ProjectStatus.SaveNewProject;
            ViewModel.ProjectStatus.SaveNewProject = true;
            try
            {
                return base.GetSavePath();
            }
            finally
            {
                // Execute sets SaveNewProject to false afterward, but only when the write
                // succeeds. For example, a new project stays marked as new if Save As is
                // cancelled.
                ViewModel.ProjectStatus.SaveNewProject = saveNewProject;
            }
        }
    }

    /// <summary>
    /// Copies the saved project, with every file it uses, into a folder the user chooses.
    /// </summary>
    internal class ExportCommand : Abstract_Window_MenuItemCommand
    {
        public ExportCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Export)
        {
        }

        protected override void Execute()
        {
            // The export reads the project file, so changes are saved first.
            if (!SaveQuestion.SaveIfChanged(ViewModel, Window) || ProjectFactory.IsSave(ViewModel))
                return;

            // The using block disposes the folder dialog after the export and its result message.
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = ViewModel.Commands[MenuItemType].Title })
            {
                if (dialog.ShowDialog(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK)
                    return;
                Mouse.OverrideCursor = Cursors.Wait;
                // The export reads from the project file at ProjectPath, copying into the chosen
                // folder.
                var success = Core.Factory.ProjectFactory.ExportProject(ViewModel.ProjectStatus.ProjectPath, dialog.SelectedPath);
                Mouse.OverrideCursor = null;
                // A failed export reports E000A with the target folder.
                if (success)
                    MessageBoxFactory.MessageBoxShow(Window, ErrorCode.SaveData_SuccessfullyCompleted);
                else
                    MessageBoxFactory.MessageBoxShow(Window, ErrorCode.E000A, dialog.SelectedPath);
            }
        }

        protected override bool CanExecute() => Window != null && ViewModel?.ProjectStatus?.HaveProject == true;
    }

    /// <summary>
    /// Closes the open project after offering to save it.
    /// </summary>
    internal class CloseCommand : Abstract_Window_MenuItemCommand
    {
        public CloseCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Close)
        {
        }

        protected override void Execute()
        {
            ViewModel.Player?.Stop();
            if (!SaveQuestion.SaveIfChanged(ViewModel, Window))
                return;
            // Resets the same status fields as New, but HaveProject becomes false, so commands
            // that need a project become unavailable.
            ViewModel.ProjectStatus.DeleTempProject();
            ViewModel.Project.Initialize();
            ViewModel.ProjectStatus.TempProjectStream = null;
            ViewModel.ProjectStatus.SaveNewProject = true;
            ViewModel.ProjectStatus.HaveProject = false;
            ViewModel.OnlySave = false;
            ViewModel.UndoManager.Clear();
        }

        protected override bool CanExecute() => Window != null && ViewModel?.ProjectStatus?.HaveProject == true;
    }

    /// <summary>
    /// Closes the main window; its closing asks to save the project.
    /// </summary>
    internal class ExitCommand : Abstract_Window_MenuItemCommand
    {
        public ExitCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Exit)
        {
        }

        /// <summary>
        /// From an owned child window this closes the owner, so Exit closes the main window and
        /// goes through its closing handling.
        /// </summary>
        protected override void Execute()
        {
            (Window.Owner ?? Window).Close();
        }

        protected override bool CanExecute() => Window != null;
    }

    /// <summary>
    /// Shows the revision history of the tool.
    /// </summary>
    internal class HistoryCommand : Abstract_Window_MenuItemCommand
    {
        public HistoryCommand(ViewModel viewModel) : base(viewModel, MenuItemType.History)
        {
        }

        protected override void Execute()
        {
            // A missing history resource shows nothing.
            var data = Properties.Resources.HistoryData;
            if (data == null)
                return;
            // The history window is modal, owned by this window and centered on it.
            var window = new RevisionHistoryWpf
            {
                Owner = Window,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // The history is loaded from the embedded resource bytes through a memory stream.
            window.LoadHistory(new MemoryStream(data));
            window.ShowDialog();
        }

        protected override bool CanExecute() => Window != null;
    }

    /// <summary>
    /// Switches the interface language; the menu item of the language is the parameter.
    /// </summary>
    internal class LanguageCommand : ICommands
    {
        public LanguageCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        protected ViewModel ViewModel { get; }

        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter))
                return;
            // The unboxing cast is reached only after CanExecute has confirmed the parameter is a
            // MenuItemType.
            switch ((MenuItemType)parameter)
            {
                case MenuItemType.TraditionalChinese:
                    ViewModel.CultureInfo = new CultureInfo("zh-TW");
                    break;
                case MenuItemType.SimplifiedChinese:
                    ViewModel.CultureInfo = new CultureInfo("zh-CN");
                    break;
                // Any menu item other than the two Chinese ones selects English (United States).
                default:
                    ViewModel.CultureInfo = new CultureInfo("en-US");
                    break;
            }
        }

        public override bool CanExecute(object parameter) => parameter is MenuItemType;
    }

    /// <summary>
    /// Opens the demo settings, from which the demo is written to a device or exported.
    /// </summary>
    internal class DemoCommand : Abstract_Window_MenuItemCommand
    {
        public DemoCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Demo)
        {
        }

        protected override void Execute()
        {
            // Clears any wait cursor before the modal demo settings window opens, since ShowDialog
            // blocks until it closes.
            Mouse.OverrideCursor = null;
            new PlaySettingWindow { DataContext = ViewModel, Owner = Window, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
        }

        /// <summary>
        /// The demo settings need an open project, because the window's data context is the
        /// project's view model.
        /// </summary>
        protected override bool CanExecute() => Window != null && ViewModel?.ProjectStatus?.HaveProject == true;
    }
}
