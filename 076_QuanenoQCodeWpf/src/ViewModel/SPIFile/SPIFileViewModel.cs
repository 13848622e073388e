/*
 * Lets the user choose an SPI file, either by browsing or by running the SPI encoder tool, and
 * keeps the chosen path in FilePath. Browsing takes the single file picked in the dialog and
 * remembers its folder in InitDirectory for the next dialog. Invoking the tool first checks that
 * it is installed and recent enough. It then builds the tool's parameter from the current file, or
 * from the current chip family when no file is set. The tool reports a project file back through
 * the parameter's ReturnFilePath event, and that path replaces FilePath and InitDirectory. The
 * handler is detached again when the tool process exits.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Service;
using Quaneno.Tools;
using Quaneno.Tools.SPI_Encoder;
using Quaneno.Util;
using System;
using System.IO;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.SPIFile
{
    class SPIFileViewModel : ViewModelBase
    {
        private string _filePath = string.Empty;

        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    RaisePropertyChanged(() => FilePath);
                    // EnabledInvokeTool is announced with every path change so bindings re-read
                    // it, even though its getter returns true.
                    RaisePropertyChanged(() => EnabledInvokeTool);
                }
            }
        }

        public string Filter { get; set; }

        public string InitDirectory { get; set; }

        public Quaneno.QCode.Core.Project.IProject CurrentProject { get; set; }

        private ICommand _browserCommand;
        public ICommand BrowserCommand
        {
            // The command is created on first access and the same instance is returned afterwards.
            get { return _browserCommand ?? (_browserCommand = new RelayCommand(OnFileChange)); }
        }

        private void OnFileChange()
        {
            string[] files;
            // Multiselect is off, so only files[0] is used; its folder becomes the start folder of
            // the next dialog.
            if (ShowDialogService.OpenFileDialog(new OpenFileInfo() { InitialDirectory = InitDirectory, Multiselect = false, Filter = this.Filter }, out files))
            {
                InitDirectory = Path.GetDirectoryName(files[0]);
                FilePath = files[0];
            }
        }

        private SpiEncoder_QCode_InvokeParameter Arg { get; set; }
        private ToolId InvokeTool => ToolId.SPIEncoder;

        public string ToolTip => InvokeTool.GetDescription();

        public bool EnabledInvokeTool => true;

        private ICommand _invokeToolCommand = null;
        public ICommand InvokeToolCommand
        {
            get { return _invokeToolCommand ?? (_invokeToolCommand = new RelayCommand(OnInvokeTool)); }
        }

        private void OnInvokeTool()
        {
            try
            {
                // The wait cursor is reset in the finally block, so it also clears on the early
                // returns and on exceptions.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                IToolInfo info = ToolInfoManager.GetInfo(InvokeTool);
                if (info == null)
                {
                    MessageService.Show("M0050", InvokeTool.GetDescription());
                    return;
                }
                // The tool is refused when its Version compares lower than (1, 50).
                if (info.Version.CompareTo(1, 50) < 0)
                {
                    MessageService.Show("M0039", InvokeTool.GetDescription());
                    return;
                }

                // A blank or whitespace path builds the parameter from
                // CurrentProject.CurrentChip.Family, so CurrentProject must be set in that case;
                // otherwise the parameter is built from the existing file.
                Arg = string.IsNullOrWhiteSpace(FilePath)
                    ? new SpiEncoder_QCode_InvokeParameter(CurrentProject.CurrentChip.Family, CultureService.CultureInfo)
                    : new SpiEncoder_QCode_InvokeParameter(FilePath, CultureService.CultureInfo);

                // Arg_ReturnFilePath copies the reported project path into this view model; it is
                // detached in Info_ProcessExited.
                Arg.ReturnFilePath += Arg_ReturnFilePath;

                info.Invoke(Arg);

                info.ProcessExited += Info_ProcessExited;

            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Detaches from whatever parameter object Arg holds when the tool process ends.
        /// </summary>
        private void Info_ProcessExited(object sender, EventArgs e)                    
        {
            Arg.ReturnFilePath -= Arg_ReturnFilePath;
        }

        /// <summary>
        /// Setting FilePath raises change notifications, and the file's folder becomes the next
        /// browse start.
        /// </summary>
        private void Arg_ReturnFilePath(object sender, SpiEncoderConsoleReturnFile e)
        {
            this.FilePath = e.ProjectFilePath;
            this.InitDirectory = Path.GetDirectoryName(e.ProjectFilePath);
        }
    }
}
