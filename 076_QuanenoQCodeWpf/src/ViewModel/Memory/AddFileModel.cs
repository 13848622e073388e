/*
 * Backs a file-picker row. The browse command opens a single-file dialog through
 * ShowDialogService, stores the chosen path and remembers its folder for the next dialog. An
 * optional tool callback is exposed as a second command, enabled only while a callback is set.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Service;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Quaneno.QCode.Wpf.ViewModel.Memory
{
    class AddFileModel : ViewModelBase
    {
        private string _filePath = string.Empty;

        /// <summary>
        /// Raised instead of PropertyChanged whenever InitDirectory gets a new value, including
        /// after a browse.
        /// </summary>
        public event System.Action<string> OnInitDirectoryChanged;

        public string FilePath
        {
            get => _filePath;
            set
            {
                if(_filePath != value)
                {
                    _filePath = value;
                    RaisePropertyChanged(nameof(FilePath));
                    // EnabledInvokeTool is announced again here, though its value depends only on
                    // InvokeTool.
                    RaisePropertyChanged(nameof(EnabledInvokeTool));
                }
            }
        }

        /// <summary>
        /// A plain auto-property, so setting it raises no change notification. The same holds for
        /// Filter, ToolTip, ToolIcon and InvokeTool.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Filter
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// 文件打开的位置
        /// </summary>
        private string _InitDirectory;

        /// <summary>
        /// 文件打开的位置
        /// </summary>
        public string InitDirectory
        {
            get => _InitDirectory;
            set
            {
                if(value!= _InitDirectory)
                {
                    _InitDirectory = value;
                    OnInitDirectoryChanged?.Invoke(value);
                }
            }
        }

        /// <summary>
        /// 当前项目
        /// </summary>
        public IProject CurrentProject { get; set; }

        private ICommand _browserCommand;

        /// <summary>
        /// Created on first access and reused afterward.
        /// </summary>
        public ICommand BrowserCommand
            => _browserCommand ?? (_browserCommand = new RelayCommand(OnFileChange));

        /// <summary>
        /// 打开文件对话框
        /// </summary>
        private void OnFileChange()
        {
            if (ShowDialogService.OpenFileDialog(new OpenFileInfo()
            {
                InitialDirectory = InitDirectory,
                Multiselect = false,
                Filter = Filter
            }, out string[] paths))
            {
                // Only the first path is used. The folder is stored before the path, so listeners
                // see the new folder first and the next dialog opens there.
                InitDirectory = Path.GetDirectoryName(paths[0]);
                FilePath = paths[0];
            }
        }

        public string ToolTip { get; set; }

        public string ToolIcon { get; set; }

        /// <summary>
        /// True once a callback is assigned. FilePath changes re-announce it.
        /// </summary>
        public bool EnabledInvokeTool => InvokeTool != null;

        public System.Action<AddFileModel> InvokeTool { get; set; }

        private ICommand _invokeToolCommand;

        public ICommand InvokeToolCommand
            => _invokeToolCommand 
            ?? (_invokeToolCommand = new RelayCommand(()=> InvokeTool(this), () => EnabledInvokeTool));

        }
}
