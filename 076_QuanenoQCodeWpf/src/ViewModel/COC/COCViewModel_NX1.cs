/*
 * A dialog view model that holds a chosen .bin file path and an enabled flag. The browse command
 * opens a single-select file dialog rooted at the application's configured directory and stores
 * the picked path in FileName, which notifies bindings. The OK command then closes the dialog with
 * a true result.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Wpf.Service;
using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.COC
{
    public class COCViewModel_NX1 : ViewModelBase
    {
        string _FileName = string.Empty;

        bool _Enabled = false;
        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (_Enabled != value)
                {
                    _Enabled = value;
                    RaisePropertyChanged(nameof(Enabled));
                }
            }
        }

        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    RaisePropertyChanged(nameof(FileName));
                }
            }
        }


        ICommand _BrowserCommand;
        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// </summary>
        public ICommand BrowserCommand => _BrowserCommand ?? (_BrowserCommand = new RelayCommand<System.Windows.Window>(Browser));

        private void Browser(System.Windows.Window w)
        {
            var info = new OpenFileInfo()
            {
                InitialDirectory = ApplicationSetting.QcFileDirectory,
                Filter = "(*.bin)|*.bin",
                Multiselect = false,
            };
            // FileName changes only when the dialog reports success; with Multiselect off,
            // files[0] is taken as the chosen path.
            if (ShowDialogService.OpenFileDialog(info, out string[] files))
            {
                FileName = files[0];
            }
        }

        ICommand _OKCommand;
        /// <summary>
        /// Setting DialogResult on a window opened with ShowDialog closes it and returns true to
        /// the caller.
        /// </summary>
        public ICommand OKCommand => _OKCommand ?? (_OKCommand = new RelayCommand<System.Windows.Window>(w => w.DialogResult = true));


    }
}
