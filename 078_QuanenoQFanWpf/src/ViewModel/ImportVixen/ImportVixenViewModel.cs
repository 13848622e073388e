/*
 * Holds dialog state for importing a CSV file: the chosen path and an RGB channel order, which
 * defaults to GRB. Browse opens a file picker in the last import directory and saves the chosen
 * file's directory back to the settings. OK closes the dialog with a true result, and it is
 * allowed only while the path names an existing file.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.NYEnum;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QFan.Wpf.ViewModel.ImportVixen
{
    class ImportVixenViewModel:ViewModelBase
    {
        #region binding.变量
        public ObservableCollection<RGBType> RGBItems { get; } = 
            new ObservableCollection<RGBType>() {
                RGBType.RGB, RGBType.RBG, RGBType.BRG, RGBType.BGR, RGBType.GBR, RGBType.GRB };
        RGBType _RGB  = RGBType.GRB;
        string _FileName = string.Empty;
        #endregion
        #region binding.方法
        public ImportVixenViewModel()
        {
        }
        #region binding.Biding
        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    RaisePropertyChanged("FileName");
                }
            }
        }
        public RGBType RGB
        {
            get
            {
                // If the stored order is not in the list, the getter falls back to the first
                // entry. The default GRB is in the list.
                if (!RGBItems.Contains(_RGB))
                {
                    _RGB = RGBItems.FirstOrDefault();
                }
                return _RGB;
            }
            set
            {
                if (_RGB != value)
                {
                    _RGB = value;
                    RaisePropertyChanged("RGB");
                }
            }
        }
        #endregion
        #region binding.命令
        ICommand _BrowserCommand;
        public ICommand BrowserCommand { get { return _BrowserCommand ?? (_BrowserCommand = new RelayCommand(Browser)); } }
        private void Browser()
        {
            OpenFileDialog fd = new OpenFileDialog()
            {
                Filter = "CSV File | *.csv",
                Multiselect = false,
                InitialDirectory = ApplicationSetting.ImportDirectory
            };
            var dr = fd.ShowDialog();
            // ShowDialog returns a nullable bool, so comparing with true excludes both a cancel
            // and a null result.
            if (dr == true)
            {
                FileName = fd.FileName;
                ApplicationSetting.ImportDirectory = Path.GetDirectoryName(fd.FileName);
            }

        }
        ICommand _OKCommand;
        public ICommand OKCommand { get { return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK, CanOK)); } }
        private bool CanOK(Window w)
        {
            // The file's existence is checked again each time WPF asks whether OK can run, so a
            // file deleted after browsing disables OK.
            return !string.IsNullOrEmpty(FileName) && File.Exists(FileName);
        }
        private void OK(Window w)
        {
            w.DialogResult = true;
        }
        #endregion
        #endregion
    }
}
