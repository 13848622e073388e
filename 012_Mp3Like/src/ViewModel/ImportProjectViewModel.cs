using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Mp3Like.Data.DialogInfo;
using Mp3Like.Model;
using Mp3Like.Service;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Utils;

namespace Mp3Like.ViewModel
{
    /// <summary>
    /// Lists the project file set for each chip family and lets the user pick another project
    /// file or go back to the default project. ChangedProjectList holds the families whose path
    /// differs from the tool config once the dialog is confirmed.
    /// </summary>
    public class ImportProjectViewModel : ViewModelBase
    {
        private RelayCommand<ChipSettingModel> _browseCommand;
        private RelayCommand<ChipSettingModel> _defaultCommand;
        private RelayCommand<Window> _okBtnCommand;
        private bool _isEnable = true;

        public ImportProjectViewModel(ToolConfigFile toolConfig)
        {
            ToolConfig = toolConfig;
            // ChipName is the family's description, the text MainViewModel turns back into a family.
            foreach (var pair in toolConfig.ProjectFilePath)
            {
                ProjectList.Add(new ChipSettingModel { ChipName = EnumUtils.GetString(pair.Key), ProjectPath = pair.Value });
            }
        }

        protected ToolConfigFile ToolConfig { get; }

        private DialogService DialogService { get; } = new DialogService();

        public ObservableCollection<ChipSettingModel> ProjectList { get; } = new ObservableCollection<ChipSettingModel>();

        public List<ChipSettingModel> ChangedProjectList { get; private set; } = new List<ChipSettingModel>();

        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                _isEnable = value;
                RaisePropertyChanged("IsEnable");
            }
        }

        public ICommand BrowseCommand => _browseCommand ?? (_browseCommand = new RelayCommand<ChipSettingModel>(BrowseClick));

        public ICommand DefaultCommand => _defaultCommand ?? (_defaultCommand = new RelayCommand<ChipSettingModel>(DefaultClick));

        public ICommand OkButtonCommand => _okBtnCommand ?? (_okBtnCommand = new RelayCommand<Window>(OkClick));

        /// <summary>
        /// The chosen file is kept only when the family's project handler accepts it.
        /// </summary>
        private void BrowseClick(ChipSettingModel chip)
        {
            if (chip == null) return;

            var info = new OpenFileInfo
            {
                Title = "Import",
                Filter = "Project Files (*.qc;*.prj)|*.qc;*.prj|All Files (*.*)|*.*"
            };
            if (!DialogService.OpenFileDialog(this, info, out List<string> filePaths) || filePaths.Count == 0) return;

            var family = EnumUtils.GetValueFromDescription<NyChipFamily>(chip.ChipName);
            if (!new ProjectService().ParserProjectFile(family, filePaths[0], out string errorMessage))
            {
                DialogService.ShowMessageBox(this, errorMessage, ToolConfig.ToolName, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            chip.ProjectPath = filePaths[0];
        }

        private void DefaultClick(ChipSettingModel chip)
        {
            if (chip == null) return;
            chip.ProjectPath = ChipSettingModel.DefaultPath;
        }

        protected virtual bool CanConfirm()
        {
            return true;
        }

        private void OkClick(Window e)
        {
            if (e == null || !CanConfirm()) return;

            ChangedProjectList = ProjectList
                .Where(chip => chip.ProjectPath != ToolConfig.ProjectFilePath[EnumUtils.GetValueFromDescription<NyChipFamily>(chip.ChipName)])
                .ToList();
            e.DialogResult = true;
        }
    }
}
