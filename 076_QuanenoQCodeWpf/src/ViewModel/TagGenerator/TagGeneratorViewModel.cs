/*
 * Backs a dialog where the user picks an output directory for tags, and shows VID/PID values.
 * Choosing a folder, through BrowserCommand or by setting Location directly, re-checks that the
 * directory exists. It stores the result in ValidLoction and raises notifications so that
 * OKButtonEnabled and the IDataErrorInfo message for Location update together.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.TagGenerator
{
    public class TagGeneratorViewModel : ViewModelBase,System.ComponentModel.IDataErrorInfo
    {
        #region Fields

        public bool _enabled_VIDPID = default;

        string _PID;

        string _VID;

        /// <summary>
        /// Starts empty, so ValidLoction starts false and the OK button stays disabled until an
        /// existing directory is set.
        /// </summary>
        string _loction = string.Empty;

        bool _validLoction = false;

        ICommand _browserCommand;

        #endregion

        #region Properties

        /// <summary>
        /// タグ作成OKボタンが押せるか確認
        /// </summary>
        public bool OKButtonEnabled => ValidLoction;

        /// <summary>
        /// タグ出力でVID/PIDの入力ボックスが出力可能か確認
        /// </summary>
        public bool Enabled_VIDPID 
        { 
            get => _enabled_VIDPID;
            set
            {
                if (this._enabled_VIDPID != value)
                {
                    _enabled_VIDPID = value;
                    this.RaisePropertyChanged(nameof(this.Enabled_VIDPID));
                }
            }
        
        } 
        
        public string PID 
        { 
            // The getter adds a label to the stored hex text, so setting "1A2B" reads back as
            // "PID: 0x1A2B"; the setter compares against the raw stored text, not the labelled
            // one.
            get => "PID: 0x" + _PID;
            set
            {
                if (this._PID != value)
                {
                    _PID = value;
                    this.RaisePropertyChanged(nameof(this.PID));
                }
            }
        }
        
        public string VID
        {
            // Same labelling as PID: setting "04D8" reads back as "VID: 0x04D8".
            get => "VID: 0x" + _VID;
            set
            {
                if (this._VID != value)
                {
                    _VID = value;
                    this.RaisePropertyChanged(nameof(this.VID));
                }
            }
        }

        /// <summary>
        /// 選択したディレクトリが存在するかの確認
        /// </summary>
        public bool ValidLoction
        {
            get => _validLoction;
            set
            {
                if (this._validLoction != value)
                {
                    _validLoction = value;
                    this.RaisePropertyChanged(nameof(this.ValidLoction));
                }
            }
        }

        /// <summary>
        /// 選択したディレクトリのパス
        /// </summary>
        public string Location
        {
            get =>_loction;
            set
            {
                if (this._loction != value)
                {
                    _loction = value;
                    // The existence check runs before the notifications, so bindings that re-read
                    // OKButtonEnabled or the Location error see the new result; a null or empty
                    // path gives false.
                    ValidLoction = System.IO.Directory.Exists(value);
                    this.RaisePropertyChanged(nameof(this.Location));
                    // OKButtonEnabled is computed from ValidLoction and has no setter, so it needs
                    // its own notification here.
                    this.RaisePropertyChanged(nameof(this.OKButtonEnabled));
                }
            }
        }
        public string Error { get; set; } = string.Empty;

        /// <summary>
        /// WPF validation indexer: only Location is validated, and any other column name throws
        /// ArgumentOutOfRangeException, so bindings must enable validation only on Location.
        /// </summary>
        public string this[string columnName] 
        { 
            get
            {
                string ret;
                if (columnName == nameof( Location))
                {
                    // An empty string tells WPF there is no error; the message is shown while the
                    // directory does not exist.
                    ret = ValidLoction ? string.Empty : "Error: Invalid directory path.";
                }
                else
                {
                    throw new ArgumentOutOfRangeException();
                }
                return ret;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Browserボタンを押して、ディレクトリの選択
        /// </summary>
        public ICommand BrowserCommand
        {
            // Created on first access and cached, so every binding shares one command instance.
            get => _browserCommand 
                ?? (_browserCommand = new RelayCommand(Browser));
        }

        private void Browser()
        {
            // The dialog opens at the current Location, and the using block disposes it after it
            // closes.
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { ShowNewFolderButton = true, SelectedPath = Location })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Assigning through the property re-runs the existence check; if the user
                    // cancels, Location is left as it was.
                    Location = dialog.SelectedPath;
                }
            }
        }


        #endregion


    }



}
