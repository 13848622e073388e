/*
 * View model for one updateable-resource project. It shares one ProjectDataService and one
 * DialogService with the four control view models, so they all edit the same data. The constructor
 * opens projectPath when that file exists, otherwise it starts a new project, and then it creates
 * the commands. Save keeps the current path unless that file does not exist yet, in which case it
 * asks for one like Save As. Results from open and save come back through callbacks that show a
 * message box.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Bin.UpdateableResource.Data.Version;
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Data.DialogInfo;
using Quaneno.Gui.UpdateableResource.Service;

namespace Quaneno.Gui.UpdateableResource.ViewModel
{
    /// <summary>
    /// The updateable-resource (UDR) tool window: one project (ProjectDataService) shown through the
    /// section and sentence view models, with New, Open, Save and Save As. A tool that starts it
    /// passes the project to open and its own version, and reads back the saved project path.
    /// </summary>
    public class UpdateableResourceViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts empty. SectionUIEnable replaces the whole list and raises PropertyChanged, but
        /// changes made inside the list raise no notification.
        /// </summary>
        private List<SectionType> _enabledSections = new List<SectionType>();

        public UpdateableResourceViewModel(string projectPath, VersionData toolVersion)
        {
            DataService = new ProjectDataService { ToolVersion = toolVersion };
            DialogService = new DialogService();
            Sentence = new SentenceControlViewModel(DataService, DialogService);
            Action = new ActionControlViewModel(DataService, DialogService);
            Cvr = new CvrControlViewModel(DataService, DialogService);
            LedStrip = new LedStripControlViewModel(DataService, DialogService);

            // An empty path, or a path to a missing file, quietly starts a new project.
            if (!string.IsNullOrEmpty(projectPath) && File.Exists(projectPath))
            {
                DataService.OpenProject(ShowMessages, this, projectPath);
            }
            else
            {
                // The result of creating the project is ignored here and in NewCommand.
                DataService.CreativeNewProject((isSuccess, message) => { }, this);
            }

            NewCommand = new RelayCommand(() => DataService.CreativeNewProject((isSuccess, message) => { }, this));
            OpenCommand = new RelayCommand(Open);
            // A project whose path does not exist on disk, because it was never saved, makes Save
            // behave like Save As.
            SaveCommand = new RelayCommand(() => Save(!File.Exists(DataService.ProjectPath)));
            SaveAsCommand = new RelayCommand(() => Save(true));
        }

        public ProjectDataService DataService { get; }

        public DialogService DialogService { get; }

        public SentenceControlViewModel Sentence { get; }

        public ActionControlViewModel Action { get; }

        public CvrControlViewModel Cvr { get; }

        public LedStripControlViewModel LedStrip { get; }

        public RelayCommand NewCommand { get; }

        public RelayCommand OpenCommand { get; }

        public RelayCommand SaveCommand { get; }

        public RelayCommand SaveAsCommand { get; }

        /// <summary>
        /// The sections the starting tool lets the user edit.
        /// </summary>
        public List<SectionType> EnabledSections
        {
            get => _enabledSections;
            private set
            {
                _enabledSections = value;
                RaisePropertyChanged();
            }
        }

        public void SectionUIEnable(List<SectionType> sections)
        {
            // A null list is stored as an empty list, so bindings never see null.
            EnabledSections = sections ?? new List<SectionType>();
        }

        /// <summary>
        /// The path of the saved project, or empty when the project was never saved.
        /// </summary>
        public string GetProjectPath()
        {
            // The file is checked on disk, so a project path that has no file yet still returns
            // empty.
            return File.Exists(DataService.ProjectPath) ? DataService.ProjectPath : string.Empty;
        }

        private void Open()
        {
            var info = new OpenFileInfo { Filter = DataService.DefaultProjectFilter };
            // Only the first selected file is opened. A cancelled dialog or an empty selection
            // does nothing.
            if (DialogService.OpenFileDialog(this, info, out var paths) && paths.Count > 0)
            {
                DataService.OpenProject(ShowMessages, this, paths[0]);
            }
        }

        private void Save(bool askPath)
        {
            var path = DataService.ProjectPath;
            if (askPath)
            {
                // A cancelled dialog, or one that returns no path, leaves without saving.
                if (!DialogService.SaveFileDialog(this, DataService.GetSaveProjectFileInfo(), out var paths) || paths.Count == 0)
                {
                    return;
                }
                path = paths[0];
            }
            // Only a failure that carries a message is shown. Success and failures without a
            // message show nothing.
            DataService.SaveProject((isSuccess, message) =>
            {
                if (!isSuccess && !string.IsNullOrEmpty(message))
                {
                    DialogService.ShowMessageBox(this, message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }, this, path);
        }

        /// <summary>
        /// Messages are joined one per line. They are also shown on success, with a warning icon,
        /// while a failure uses the error icon.
        /// </summary>
        private void ShowMessages(bool isSuccess, List<string> messages)
        {
            if (messages != null && messages.Count > 0)
            {
                DialogService.ShowMessageBox(this, string.Join("\n", messages), string.Empty, MessageBoxButton.OK,
                    isSuccess ? MessageBoxImage.Warning : MessageBoxImage.Error);
            }
        }
    }
}
