/*
 * Edits rolling code settings in a dialog. The constructor takes the value ceiling from the chip
 * named in the bin file, then loads the enable, start, end, step and repeat options from a
 * ConfigRollingCode. The setters clamp start and end to MaxValue and step to 255, and setting the
 * start also resets the current value to it. Typed characters are filtered to digits and
 * underscores. The OK command sets DialogResult to true only after InsertValueValidation passes,
 * showing a warning for the first check that fails.
 */
using System.Text.RegularExpressions;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;

namespace Q_Writer.ViewModel
{
    public class RollingCodeSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// This is the default ceiling, kept when no bin file or chip part number is given.
        /// Otherwise the constructor replaces it before any value is loaded.
        /// </summary>
        public uint MaxValue { get; private set; } = 0xFFFFF;
        private const int MaxStepValue = 255;

        private bool? _dialogResult;

        public bool? DialogResult
        {
            get => _dialogResult;
            set
            {
                _dialogResult = value;
                RaisePropertyChanged(nameof(DialogResult));
            }
        }

        private bool _enable;

        public bool Enable
        {
            get => _enable;
            set
            {
                if (_enable == value)
                {
                    return;
                }

                _enable = value;
                RaisePropertyChanged(nameof(Enable));
            }
        }

        private ulong _startValue;

        public ulong StartValue
        {
            get => _startValue;
            set
            {
                // The early return happens before clamping and before CurrentValue is reset.
                // Reassigning the stored start therefore leaves a separately edited CurrentValue
                // alone.
                if (_startValue == value)
                {
                    return;
                }

                // Clamps against whatever MaxValue is at the time of assignment. Example with the
                // default 0xFFFFF: assigning 0x200000 stores 0xFFFFF, and CurrentValue is reset to
                // 0xFFFFF as well.
                _startValue = (value >= MaxValue) ? MaxValue : value;
                CurrentValue = _startValue;
                RaisePropertyChanged(nameof(StartValue));
            }
        }

        private ulong _endValue;

        public ulong EndValue
        {
            get => _endValue;
            set
            {
                if (_endValue == value)
                {
                    return;
                }

                _endValue = (value >= MaxValue) ? MaxValue : value;

                RaisePropertyChanged(nameof(EndValue));
            }
        }

        private ulong _currentValue;

        public ulong CurrentValue
        {
            get => _currentValue;
            set
            {
                if (_currentValue == value)
                {
                    return;
                }

                _currentValue = value;
                RaisePropertyChanged(nameof(CurrentValue));
            }
        }

        private ulong _stepValue;

        public ulong StepValue
        {
            get => _stepValue;
            set
            {
                if (_stepValue == value)
                {
                    return;
                }

                // Example: a step of 300 is stored as 255, while 255 itself and any smaller value
                // are kept.
                _stepValue = (value >= MaxStepValue) ? MaxStepValue : value;

                RaisePropertyChanged(nameof(StepValue));
            }
        }

        /// <summary>
        /// This comes from the constructor argument rather than from the config, while
        /// RepeatRollingCode comes from the config.
        /// </summary>
        private bool _supportRepeatRollingCode = true;

        public bool SupportRepeatRollingCode
        {
            get => _supportRepeatRollingCode;
            set
            {
                if (_supportRepeatRollingCode == value)
                {
                    return;
                }

                _supportRepeatRollingCode = value;
                RaisePropertyChanged(nameof(SupportRepeatRollingCode));
            }
        }

        private bool _repeatRollingCode = true;

        public bool RepeatRollingCode
        {
            get => _repeatRollingCode;
            set
            {
                if (_repeatRollingCode == value)
                {
                    return;
                }

                _repeatRollingCode = value;
                RaisePropertyChanged(nameof(RepeatRollingCode));
            }
        }

        private RelayCommand _oKFileCommand;

        public RelayCommand OkCommand => _oKFileCommand ?? (_oKFileCommand = new RelayCommand(ExecuteOkCommand));

        private void ExecuteOkCommand()
        {
            // On failure DialogResult stays unchanged, so only a set of values that passes every
            // check produces true.
            if (!InsertValueValidation())
            {
                return;
            }

            DialogResult = true;
        }

        private RelayCommand<TextCompositionEventArgs> _textParsingCommand;

        public RelayCommand<TextCompositionEventArgs> PreviewTextInputCommand =>
            _textParsingCommand ??
            (_textParsingCommand = new RelayCommand<TextCompositionEventArgs>(ExecuteTextParsing));

        private void ExecuteTextParsing(TextCompositionEventArgs e)
        {
            // Empty text also matches because of the * quantifier. Any other character, such as a
            // letter or a minus sign, sets Handled and so keeps it out of the text box.
            Regex regex = new Regex("^[0-9_]*$");
            e.Handled = !regex.IsMatch(e.Text);
        }

        /// <summary>
        ///     Insert value 的檢核事項
        ///     1. start value 與 end value 介於 0~MaxValue
        ///     2. start value 小於等於 end value
        ///     3. step 不大於 255 且不大於 end value
        ///     4. start value 與 current value 必須相同
        /// </summary>
        /// <returns>是否通過檢核</returns>
        private bool InsertValueValidation()
        {
            if (StartValue > MaxValue)
            {
                MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0012"));
                return false;
            }

            if (EndValue > MaxValue)
            {
                MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0013"));
                return false;
            }

            if (StartValue > EndValue)
            {
                MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0014"));
                return false;
            }

            if (StepValue > MaxStepValue)
            {
                MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0016"));
                return false;
            }

            // Example: start 0, end 10 and step 20 fail here, even though 20 is within the 255
            // limit.
            if (StepValue > EndValue)
            {
                MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0017"));
                return false;
            }

            // StartValue's setter copies its value into CurrentValue, so this check fails only
            // when CurrentValue was changed separately afterwards.
            if (StartValue != CurrentValue)
            {
                MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0022"));
                return false;
            }

            return true;
        }

        public RollingCodeSettingViewModel(IBinFile binFile, ConfigRollingCode config, bool supportRepeatRollingCode)
        {
            // A null bin file, or a part number equal to (OtpId)(-1), keeps the default ceiling.
            if (binFile != null && binFile.Chip.OtpPN != (OtpId)(-1))
            {
                Otp body = OtpManager.GetBody(binFile.Chip.OtpPN);
                // MaxValue is settled before StartValue and EndValue are assigned below, so their
                // setters clamp to the chip's ceiling rather than to the default.
                MaxValue = ChipInformationService.MaxRollingCodeValue(body);
            }

            Enable = config.Enable;
            // The config's values pass through the setters, so stored values outside the range are
            // clamped on load rather than rejected.
            StartValue = config.InsertValue.StartValue;
            EndValue = config.InsertValue.EndValue;
            CurrentValue = StartValue;
            StepValue = config.InsertValue.StepValue;
            SupportRepeatRollingCode = supportRepeatRollingCode;
            RepeatRollingCode = config.RepeatRollingCode;
        }
    }
}
