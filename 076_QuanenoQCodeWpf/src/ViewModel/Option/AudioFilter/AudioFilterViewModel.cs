/*
 * Backs a dialog that picks an audio filter file path. BrowserCommand opens a file dialog seeded
 * with InitDirectory and Filter and stores the chosen path. InvokeToolCommand opens a modal
 * FilterSettingWindow on the current path and copies its path back only when the tool reports a
 * result. Both routes write through FilePath, which raises change notification, and OKCommand
 * closes the dialog with a true DialogResult.
 */
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Audio.Gui;
using Quaneno.Audio.Gui.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Service;

namespace Quaneno.QCode.Wpf.ViewModel.Option.AudioFilter
{
    class AudioFilterViewModel : ViewModelBase
    {
        #region Property

        private string _filePath = string.Empty;
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                // Notification is raised only when the path actually changes, so assigning the
                // same path again does not refresh bindings.
                if (_filePath != value)
                {
                    _filePath = value;
                    RaisePropertyChanged("FilePath");
                }
            }
        }

        public string Filter
        {
            get;
            set;
        }

        public string InitDirectory
        {
            get;
            set;
        }

        public IProject CurrentProject
        {
            get;
            set;
        }

        #endregion

        #region Command

        public ICommand OKCommand
        {
            get;
        } = new RelayCommand<Window>((Window w) => { w.DialogResult = true; });

        private ICommand _browserCommand;
        public ICommand BrowserCommand
        {
            get
            {
                // Created on first access and then reused; the can-execute lambda always returns
                // true, so the button is never disabled.
                return _browserCommand ??
                        (_browserCommand = new RelayCommand(OnFileChange, () => true));
            }
        }

        private void OnFileChange()
        {
            string[] files;
            var info = new OpenFileInfo
            {
                InitialDirectory = InitDirectory,
                Multiselect = false,
                Filter = Filter
            };
            // Only the first returned path is used, and InitDirectory moves to its folder so the
            // next browse starts where this one ended.
            if (ShowDialogService.OpenFileDialog(info, out files))
            {
                this.InitDirectory = System.IO.Path.GetDirectoryName(files[0]);
                this.FilePath = files[0];
            }
        }

        private ICommand _invokeToolCommand;
        public ICommand InvokeToolCommand
        {
            get
            {
                return _invokeToolCommand ??
                        (_invokeToolCommand = new RelayCommand(OnInvokeTool, () => true));
            }
        }

        private void OnInvokeTool()
        {
            var setting = new FilterSettingConfig
            {
                FilePath = this.FilePath,
                CultureInfo = CultureService.CultureInfo
            };

            var window = new FilterSettingWindow(setting);
            window.Owner = Application.Current.MainWindow;
            window.ShowInTaskbar = false;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.Height = 700;
            // ShowDialog blocks until the window closes, so Result and FilePath are read from the
            // setting object only after the tool has finished with it.
            window.ShowDialog();
            if (setting.Result)
            {
                this.FilePath = setting.FilePath;
            }
        }

        #endregion
    }
}
