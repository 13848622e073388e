/*
 * Holds the settings of a test-code option dialog: whether test code is enabled, its size and
 * start address, and whether numbers are shown in hex. The properties notify on change for
 * binding. OkCommand only sets DialogResult to true, and the values stay on the view model as
 * bound.
 */
namespace Q_Writer.ViewModel
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;

    public class TestCodeOptionViewModel : ViewModelBase
    {
        private bool? _dialogResult;
        private bool _enableTestCode;
        private int _codeSize;
        private int _startAddress;
        /// <summary>
        /// Starts true, and the constructor leaves it alone, so a new instance starts with the hex
        /// radix.
        /// </summary>
        private bool _isHexRadix = true;
        private RelayCommand _oKFileCommand;

        public TestCodeOptionViewModel()
        {
            // default values
            this.EnableTestCode = false;
            // Like EnableTestCode above, these equal the fields' defaults, so the setters return
            // early and raise no PropertyChanged here.
            this.CodeSize = 0;
            this.StartAddress = 0;
        }

        /// <summary>
        /// There is no equality check, so setting the same value twice still notifies.
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return this._dialogResult;
            }

            set
            {
                this._dialogResult = value;
                this.RaisePropertyChanged("DialogResult");
            }
        }

        public bool EnableTestCode
        {
            get
            {
                return this._enableTestCode;
            }

            set
            {
                if (this._enableTestCode == value)
                {
                    return;
                }

                this._enableTestCode = value;
                this.RaisePropertyChanged("EnableTestCode");
            }
        }

        /// <summary>
        /// A plain int with no range check; zero is both its default and the constructor's value.
        /// </summary>
        public int CodeSize
        {
            get
            {
                return this._codeSize;
            }

            set
            {
                if (this._codeSize == value)
                {
                    return;
                }

                this._codeSize = value;
                this.RaisePropertyChanged("CodeSize");
            }
        }

        public int StartAddress
        {
            get
            {
                return this._startAddress;
            }

            set
            {
                if (this._startAddress == value)
                {
                    return;
                }

                this._startAddress = value;
                this.RaisePropertyChanged("StartAddress");
            }
        }

        public bool IsHexRadix 
        {
            get
            {
                return this._isHexRadix;
            }

            set
            {
                if (this._isHexRadix == value)
                {
                    return;
                }

                this._isHexRadix = value;
                this.RaisePropertyChanged("IsHexRadix");
            }
        }

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return this._oKFileCommand ?? (this._oKFileCommand = new RelayCommand(this.ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Sets only DialogResult; CodeSize and StartAddress are taken as bound, with no checks
        /// against each other.
        /// </summary>
        private void ExecuteOkCommand()
        {
            this.DialogResult = true;
        }
    }
}
