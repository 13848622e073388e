/*
 * Shows the rolling-code settings of an NY8 configuration as read-only strings and numbers. The
 * constructor sets the radix first and then copies the config into properties. It fills the mode
 * and, for custom mode only, the instruction type and address list, then the start, end, current
 * and step values, and the repeat flag as "Enable" or "Disable". Every property notifies on change
 * for binding, and OkCommand just sets DialogResult to true.
 */
namespace Q_Writer.ViewModel
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using Quaneno.Bin.Core;
    using Quaneno.Util;

    public class UploadNY8RollingCodeViewModel : ViewModelBase
    {
        private bool? _dialogResult;
        /// <summary>
        /// Taken from the constructor's isHex argument, which is true when omitted.
        /// </summary>
        private bool _isHexRadix;
        private string _mode;
        private string _instructionType;
        /// <summary>
        /// Starts null; custom mode appends to it, and other modes leave it null.
        /// </summary>
        private string _address;
        private ulong _startValue;
        private ulong _endValue;
        private ulong _currentValue;
        private ulong _stepValue;
        private string _repeatRollingCode;
        private RelayCommand _oKFileCommand;

        /// <summary>
        /// ny8RollingCode must be non-null, and in custom mode so must its
        /// CustomRollingCodeSetting, since both are dereferenced during initialization.
        /// </summary>
        public UploadNY8RollingCodeViewModel(ConfigRollingCode ny8RollingCode, bool isHex = true)
        {
            // Must come before InitialProperties, which formats Address according to IsHexRadix.
            this.IsHexRadix = isHex;
            this.InitialProperties(ny8RollingCode);
        }

        private void InitialProperties(ConfigRollingCode ny8RollingCode)
        {
            // Only custom mode fills InstructionType and Address; other modes get an empty
            // InstructionType.
            var isCustom = ny8RollingCode.RollingCodeMode == RollingCodeMode.Custom;
            this.Mode = ny8RollingCode.RollingCodeMode.GetDescription();
            this.InstructionType = isCustom
                ? ny8RollingCode.CustomRollingCodeSetting.InstructionType.GetDescription()
                : string.Empty;

            if (isCustom)
            {
                // Each append goes through the Address setter, so PropertyChanged fires once per
                // address.
                foreach (var address in ny8RollingCode.CustomRollingCodeSetting.AddressData)
                {
                    if (this.IsHexRadix)
                    {
                        // Each address is appended with a trailing ", ", including the last:
                        // addresses 16 and 255 give "10, FF, " in hex and "16, 255, " in decimal.
                        // Appending to the initial null works because string concatenation treats
                        // null as empty.
                        this.Address += string.Format("{0:X}, ", address);
                    }
                    else
                    {
                        this.Address += string.Format("{0}, ", address);
                    }
                }
            }

            // The values are copied unchanged from InsertValue; the relation between start, end,
            // current and step is not checked here.
            this.StartValue = ny8RollingCode.InsertValue.StartValue;
            this.EndValue = ny8RollingCode.InsertValue.EndValue;
            this.CurrentValue = ny8RollingCode.InsertValue.CurrentValue;
            this.StepValue = ny8RollingCode.InsertValue.StepValue;
            // The flag becomes fixed English text rather than a description lookup.
            this.RepeatRollingCode = ny8RollingCode.RepeatRollingCode ? "Enable" : "Disable";
        }

        /// <summary>
        /// There is no equality check, so each assignment raises PropertyChanged.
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
        /// Mode, InstructionType and Address compare by string value and return early when
        /// unchanged.
        /// </summary>
        public string Mode
        {
            get
            {
                return this._mode;
            }

            set
            {
                if (this._mode == value)
                {
                    return;
                }

                this._mode = value;
                this.RaisePropertyChanged("Mode");
            }
        }

        public string InstructionType
        {
            get
            {
                return this._instructionType;
            }

            set
            {
                if (this._instructionType == value)
                {
                    return;
                }

                this._instructionType = value;
                this.RaisePropertyChanged("InstructionType");
            }
        }

        public string Address
        {
            get
            {
                return this._address;
            }

            set
            {
                if (this._address == value)
                {
                    return;
                }

                this._address = value;
                this.RaisePropertyChanged("Address");
            }
        }

        /// <summary>
        /// The numeric setters return early on an unchanged value, so reassigning the same number
        /// raises nothing.
        /// </summary>
        public ulong StartValue
        {
            get
            {
                return this._startValue;
            }

            set
            {
                if (this._startValue == value)
                {
                    return;
                }

                if (value < 0)
                {
                    return;
                }

                this._startValue = value;
                this.RaisePropertyChanged("StartValue");
            }
        }

        public ulong EndValue
        {
            get
            {
                return this._endValue;
            }

            set
            {
                if (this._endValue == value)
                {
                    return;
                }

                if (value < 0)
                {
                    return;
                }

                this._endValue = value;
                this.RaisePropertyChanged("EndValue");
            }
        }

        public ulong CurrentValue
        {
            get
            {
                return this._currentValue;
            }

            set
            {
                if (this._currentValue == value)
                {
                    return;
                }

                if (value < 0)
                {
                    return;
                }

                this._currentValue = value;
                this.RaisePropertyChanged("CurrentValue");
            }
        }

        public ulong StepValue
        {
            get
            {
                return this._stepValue;
            }

            set
            {
                if (this._stepValue == value)
                {
                    return;
                }

                if (value < 0)
                {
                    return;
                }

                this._stepValue = value;
                this.RaisePropertyChanged("StepValue");
            }
        }

        /// <summary>
        /// Holds "Enable" or "Disable" as set by InitialProperties.
        /// </summary>
        public string RepeatRollingCode
        {
            get
            {
                return this._repeatRollingCode;
            }

            set
            {
                if (this._repeatRollingCode == value)
                {
                    return;
                }

                this._repeatRollingCode = value;
                this.RaisePropertyChanged("RepeatRollingCode");
            }
        }

        /// <summary>
        /// Created on first read and reused for every later binding.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return this._oKFileCommand ?? (this._oKFileCommand = new RelayCommand(this.ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Only sets DialogResult; no value shown here is written back to the configuration.
        /// </summary>
        private void ExecuteOkCommand()
        {
            this.DialogResult = true;
        }
    }
}
