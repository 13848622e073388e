/*
 * Backs a dialog for rolling code settings. The user either keeps the preset size or places eight
 * operand slots on instructions in the loaded bin file: Movia-type operands carry 8 bits each, and
 * Nop operands carry 14 bits, or 16 on 16-bit series chips. TextBox handlers parse addresses and
 * values in the chosen radix, and AddressValidation checks each address against the parsed
 * instructions and the OCD area. The code then recomputes RollingCodeSize, splits the start or
 * current value across the slots, and updates the count of available codes. OperandData is the
 * shared state: ParseOk marks the slots that count, and the size and split code assume these are
 * the first slots in order. Settings are written to or read from rcs files, exported as htm, or
 * loaded from the OTP config read off the device; every write is gated by RuleValidation.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;
using Q_Writer.View;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BinFileInfo = Quaneno.QWriter.Core.BinFileInfo;
using System.IO;
using OptionItems = Quaneno.Bin.Core.OptionItem;

namespace Q_Writer.ViewModel {
    /// <summary>NY8 Rolling Code view model.</summary>
    public class NY8RollingCodeViewModel : ViewModelBase {
        #region Const
        /// <summary>
        /// Number of operand slots that Initialize creates. In Movia mode eight slots of 8 bits
        /// fill 64 bits, so UpdateRollingCodeSize treats eight parsed slots as the full ulong
        /// range.
        /// </summary>
        private const int AddressCount = 8;
        /// <summary>
        /// Marks a slot with no address. ResetOperandData also writes it into Value.
        /// AddressValidation rejects any negative address, so this value never passes as a real
        /// address.
        /// </summary>
        private const int DefaultAddressValue = -1;
        /// <summary>
        /// Built from the same bin file in the constructor. AddressValidation asks it which
        /// instruction sits at a given address.
        /// </summary>
        private readonly NY8OperandParser _operandParser;
        /// <summary>
        /// Size used outside custom mode: 2^20 - 1 = 1,048,575.
        /// </summary>
        private const int PresetRollingCodeSize = (1 << 20) - 1;
        private const string FormTitle = "Rolling Code Setting";
        /// <summary>
        /// Size reported once the parsed slots cover 64 bits or more.
        /// </summary>
        private const ulong MaxValue = ulong.MaxValue;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the NY8RollingCodeViewModel class.
        /// </summary>
        public NY8RollingCodeViewModel(
            IDevice device,
            absBinFile binFile,
            WriterConfigData configData) {
            _device = device;
            _binFile = binFile;
            _configData = configData;
            // The parser must exist before any address check runs, and the first checks happen
            // when the user types an address or an rcs file is loaded.
            _operandParser = new NY8OperandParser(binFile);
            // Creates the eight slots and sets the base title. This runs before the 16-bit
            // adjustments below, which touch only flags.
            Initialize();

            // 16-bit series chips turn off the preset option and use 16 bits per Nop slot instead
            // of the default 14. _chip16bits also changes the operand types AddressValidation
            // accepts, the mask in UpdateOperandValue, the htm export and which rcs files load.
            if (binFile.IsNy8_16bitSeries) {
                SupportPreset = false;
                _chip16bits = true;
                _bitLength = 16;
            }
        }
        #endregion

        #region Private Field
        private readonly IDevice _device;
        private readonly absBinFile _binFile;
        private readonly WriterConfigData _configData;
        private string _title;
        private bool _rcsFileOpen; //程式初始關閉RCS檔案狀態
        private string _rcsFilePath; //程式是否有載入舊的rcs檔案
        /// <summary>
        /// Set to true only by CloseWindow, after validation passes or when rolling code is
        /// disabled.
        /// </summary>
        private bool? _dialogResult;
        private bool _rollingCodeEnable;
        private bool _supportPreset = true;
        private bool _isCustomMode;
        private bool _isHexRadix = true;
        private bool _isMovia = true;
        /// <summary>
        /// Set only in the constructor. It stays fixed for the life of the dialog.
        /// </summary>
        private bool _chip16bits = false;
        /// <summary>
        /// Starts at the preset size, matching the initial non-custom mode.
        /// </summary>
        private ulong _rollingCodeSize = PresetRollingCodeSize;
        /// <summary>
        /// Holds exactly AddressCount entries after Initialize. Slots are matched to TextBoxes by
        /// Name and indexed by position in the split and copy loops.
        /// </summary>
        private ObservableCollection<OperandDataViewModel> _operandData = new ObservableCollection<OperandDataViewModel>();
        private ulong _availablerollingCode;
        private ulong _startValue;
        private ulong _endValue;
        private ulong _currentValue;
        private ulong _stepValue;
        private bool _supportRepeatRollingCode = true;
        private bool _repeatRollingCode = true;
        private bool _skipRollingCodeVerify=false;
        private RelayCommand<TextCompositionEventArgs> _textParsingCommand;
        private RelayCommand<RoutedEventArgs> _addressTextLostFocusCommand;
        private RelayCommand<KeyEventArgs> _addressKeyDownCommand;
        private RelayCommand<TextChangedEventArgs> _startValueCommand;
        private RelayCommand<RoutedEventArgs> _startValueLostFocusCommand;
        private RelayCommand<TextChangedEventArgs> _endValueCommand;
        private RelayCommand<RoutedEventArgs> _endValueLostFocusCommand;
        private RelayCommand<TextChangedEventArgs> _currentValueCommand;
        private RelayCommand<RoutedEventArgs> _currentValueLostFocusCommand;
        private RelayCommand<TextChangedEventArgs> _stepValueCommand;
        private RelayCommand<RoutedEventArgs> _stepValueLostFocusCommand;
        private RelayCommand _exportHtmFileCommand;
        private RelayCommand _newRcsFileCommand;
        private RelayCommand _openRcsFileCommand;
        private RelayCommand _saveRcsFileCommand;
        private RelayCommand _uploadCommand;
        private RelayCommand _oKCommand;
        /// <summary>
        /// Bits per slot in Nop mode. It is 14 unless the constructor switches to 16; Movia mode
        /// always uses 8 regardless.
        /// </summary>
        private int _bitLength = 14;
        #endregion

        #region Property
        /// <summary>
        /// Gets or sets the Title property.
        /// 設定視窗名稱
        /// </summary>
        public string Title {
            get { return _title; }
            set {
                if (_title == value) {
                    return;
                }
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Gets or sets the RcsFileOpen property.
        /// 是否開啟過rcs檔
        /// </summary>
        public bool RcsFileOpen {
            get { return _rcsFileOpen; }
            set {
                if (_rcsFileOpen == value) {
                    return;
                }
                _rcsFileOpen = value;
                RaisePropertyChanged("RcsFileOpen");
            }
        }

        /// <summary>
        /// Gets or sets the RcsFilePath property.
        /// rcs檔名路徑
        /// </summary>
        public string RcsFilePath {
            get { return _rcsFilePath; }
            set {
                if (_rcsFilePath == value) {
                    return;
                }
                _rcsFilePath = value;
                // The title follows the file name. Setting "C:\work\a.rcs" gives "Rolling Code
                // Setting - a.rcs".
                UpdateTitle(_rcsFilePath);
                RaisePropertyChanged("RcsFilePath");
            }
        }

        /// <summary>
        /// Gets or sets the DialogResult property.
        /// </summary>
        public bool? DialogResult {
            get { return _dialogResult; }
            set {
                // No equality check here, so assigning true again still raises the notification.
                _dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        /// <summary>
        /// Gets or sets the RollingCodeEnable property.
        /// 是否啟用rolling code
        /// </summary>
        public bool RollingCodeEnable {
            get { return _rollingCodeEnable; }
            set {
                if (_rollingCodeEnable == value) {
                    return;
                }
                _rollingCodeEnable = value;
                RaisePropertyChanged("RollingCodeEnable");
            }
        }

        /// <summary>
        /// Gets or sets the SupportPreset property.
        /// 是否有內碼設計
        /// </summary>
        public bool SupportPreset {
            get { return _supportPreset; }
            set {
                if (_supportPreset == value) {
                    return;
                }
                _supportPreset = value;
                RaisePropertyChanged("SupportPreset");
            }
        }

        /// <summary>
        /// Gets or sets the IsCustomMode property.
        /// 是否為客製化模式
        /// </summary>
        public bool IsCustomMode {
            get { return _isCustomMode; }
            set {
                if (_isCustomMode == value) {
                    return;
                }
                // The size is recomputed before the flag flips. Entering custom mode derives the
                // size from the parsed slots; UpdateRollingCodeSize reads IsMovia, not
                // IsCustomMode, so the order works. Leaving custom mode restores the preset size.
                if (value) {
                    UpdateRollingCodeSize();
                } else {
                    RollingCodeSize = PresetRollingCodeSize;
                }
                _isCustomMode = value;
                RaisePropertyChanged("IsCustomMode");
            }
        }

        /// <summary>
        /// Gets or sets the IsHexRadix property.
        /// 是否為16進制
        /// </summary>
        public bool IsHexRadix {
            get { return _isHexRadix; }
            set {
                if (_isHexRadix == value) {
                    return;
                }
                _isHexRadix = value;
                RaisePropertyChanged("IsHexRadix");
            }
        }

        /// <summary>
        /// Gets or sets the IsMovia property.
        /// 是否為Movia指令
        /// </summary>
        public bool IsMovia {
            get { return _isMovia; }
            set {
                if (_isMovia == value) {
                    return;
                }
                // Addresses already placed were checked for the current operand kind, so switching
                // asks first. On Yes all slots are cleared and the size is recomputed from zero
                // parsed slots, which gives 0. On No the field and notification stay unchanged.
                // _isMovia must be set before UpdateRollingCodeSize because that method reads
                // IsMovia.
                if (OperandData.Any(data => data.Address != DefaultAddressValue)) {
                    if (MessageBoxService.ShowYesNo(LanguageMessage.GetMessageString("R0001")) == MessageBoxResult.Yes) {
                        ResetOperandData();
                        _isMovia = value;
                        UpdateRollingCodeSize();
                        RaisePropertyChanged("IsMovia");
                    }
                } else {
                    _isMovia = value;
                    RaisePropertyChanged("IsMovia");
                }
            }
        }

        /// <summary>
        /// Gets or sets the RollingCodeSize property.
        /// rolling code總數
        /// </summary>
        public ulong RollingCodeSize {
            get { return _rollingCodeSize; }
            set {
                if (_rollingCodeSize == value) {
                    return;
                }
                _rollingCodeSize = value;
                RaisePropertyChanged("RollingCodeSize");
            }
        }

        /// <summary>
        /// Gets or sets the AvailablerollingCode property.
        /// 可用的rolling code數
        /// </summary>
        public ulong AvailablerollingCode {
            get { return _availablerollingCode; }
            set {
                if (_availablerollingCode == value) {
                    return;
                }
                _availablerollingCode = value;
                RaisePropertyChanged("AvailablerollingCode");
            }
        }

        /// <summary>
        /// Gets or sets the OperandDatas property.
        /// 客製化的指令組
        /// </summary>
        public ObservableCollection<OperandDataViewModel> OperandData {
            get { return _operandData; }
            set {
                _operandData = value;
                RaisePropertyChanged("OperandData");
            }
        }

        /// <summary>
        /// Gets or sets the StartValue property.
        /// rolling code 起始值
        /// </summary>
        public ulong StartValue {
            get { return _startValue; }
            set {
                if (_startValue == value) {
                    return;
                }
                // In custom mode the new start value is split into the slots before it is stored.
                // The split uses the passed value, not _startValue.
                if (IsCustomMode) {
                    UpdateOperandValue(value);
                }
                _startValue = value;
                RaisePropertyChanged("StartValue");
            }
        }

        /// <summary>
        /// Gets or sets the EndValue property.
        /// rolling code 結束值
        /// </summary>
        public ulong EndValue {
            get { return _endValue; }
            set {
                if (_endValue == value) {
                    return;
                }
                _endValue = value;
                RaisePropertyChanged("EndValue");
            }
        }

        /// <summary>
        /// Gets or sets the CurrentValue property.
        /// rolling code 目前值
        /// </summary>
        public ulong CurrentValue {
            get { return _currentValue; }
            set {
                if (_currentValue == value) {
                    return;
                }
                _currentValue = value;
                RaisePropertyChanged("CurrentValue");
            }
        }

        /// <summary>
        /// Gets or sets the StepValue property.
        /// rolling code每次增減多少
        /// </summary>
        public ulong StepValue {
            get { return _stepValue; }
            set {
                if (_stepValue == value) {
                    return;
                }
                _stepValue = value;
                RaisePropertyChanged("StepValue");
            }
        }

        /// <summary>
        /// Gets or sets the SupportRepeatRollingCode property.
        /// 是否支援RollingCode不斷重複
        /// </summary>
        public bool SupportRepeatRollingCode {
            get { return _supportRepeatRollingCode; }
            set {
                if (_supportRepeatRollingCode == value) {
                    return;
                }
                _supportRepeatRollingCode = value;
                RaisePropertyChanged("SupportRepeatRollingCode");
            }
        }

        /// <summary>
        /// Gets or sets the RepeatRollingCode property.
        /// RollingCode不斷重複
        /// </summary>
        public bool RepeatRollingCode {
            get { return _repeatRollingCode; }
            set {
                if (_repeatRollingCode == value) {
                    return;
                }
                _repeatRollingCode = value;
                RaisePropertyChanged("RepeatRollingCode");
            }
        }

        public bool SkipRollingCodeVerify {
            get {
                return _skipRollingCodeVerify;
            }
            set {
                if(_skipRollingCodeVerify == value) {
                    return;
                }
                _skipRollingCodeVerify = value;
                RaisePropertyChanged("SkipRollingCodeVerify");
            }
        }

        #endregion

        #region Command
        /// <summary>
        /// Gets the ParsingTextBoxInput.
        /// 輸入控制
        /// </summary>
        public RelayCommand<TextCompositionEventArgs> PreviewTextInputCommand {
            get {
                return _textParsingCommand ?? (_textParsingCommand =
                    new RelayCommand<TextCompositionEventArgs>(ExecuteTextParsing));
            }
        }
        /// <summary>
        /// Execute Text Parsing
        /// </summary>
        private void ExecuteTextParsing(TextCompositionEventArgs e) {
            // Hex mode accepts only hex digits. Decimal mode accepts digits and underscores.
            // Setting Handled to true drops the typed text, so typing "G" in hex mode does
            // nothing.
            Regex regex = IsHexRadix ?
                new Regex("^[A-Fa-f0-9]+$") :
                new Regex("^[0-9_]*$");
            e.Handled = !regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Gets the AddressTextBoxLostFocus Command.
        /// </summary>
        public RelayCommand<RoutedEventArgs> AddressTextLostFocusCommand {
            get {
                return _addressTextLostFocusCommand ?? (_addressTextLostFocusCommand =
                    new RelayCommand<RoutedEventArgs>(ExecuteAddressTextLostFocus));
            }
        }
        /// <summary>
        /// Runs when an address box loses focus. The slot is found by comparing the TextBox Name
        /// with the slot Name ("Op0" to "Op7"). Empty text clears that slot. A value already used
        /// by another slot shows R0002, blanks the box and returns without changing the slot. Text
        /// that does not parse falls through as -1, so AddressValidation warns R0006 and the slot
        /// is reset.
        /// </summary>
        private void ExecuteAddressTextLostFocus(RoutedEventArgs e) {
            TextBox textbox = e.Source as TextBox;
            int address = DefaultAddressValue;
            if(textbox != null) {
                if(string.IsNullOrEmpty(textbox.Text)) {
                    textbox.Text = string.Empty;
                    foreach(var data in OperandData.Where(data => textbox.Name == data.Name)) {
                        data.Address = DefaultAddressValue;
                        data.OperandType = string.Empty;
                        data.ParseOk = false;
                    }
                    UpdateRollingCodeSize();
                    return;
                }
                try {
                    address = IsHexRadix ?
                        Convert.ToInt32(textbox.Text, 16) :
                        Convert.ToInt32(textbox.Text);
                    if(OperandData.Any(data => textbox.Name != data.Name && address == data.Address)) {
                        MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0002"));
                        textbox.Text = string.Empty;
                        return;
                    }
                } catch(Exception) {
                    address = DefaultAddressValue; // Error format.
                }
            }
            // Validation uses the current IsMovia. Any result other than Other is stored as the
            // slot's operand type description and marks the slot parsed.
            var state = AddressValidation(address, IsMovia);
            foreach(var data in OperandData) {
                if(textbox.Name == data.Name) {
                    if(state != OperandType.Other) {
                        data.Address = address;
                        data.OperandType = state.GetDescription();
                        data.ParseOk = true;
                    } else {
                        data.Address = DefaultAddressValue;
                        data.OperandType = string.Empty;
                        data.ParseOk = false;
                    }
                }
            }
            // The size always follows the number of parsed slots, so it is refreshed after any
            // slot change.
            UpdateRollingCodeSize();
        }

        /// <summary>
        /// Gets the AddressTextBoxKeyDown Command.
        /// </summary>
        public RelayCommand<KeyEventArgs> AddressKeyDownCommand {
            get {
                return _addressKeyDownCommand ?? (_addressKeyDownCommand =
                    new RelayCommand<KeyEventArgs>(ExecuteAddressKeyDownCommand));
            }
        }
        /// <summary>
        /// Same parsing and validation as the lost-focus handler, but it runs only when Return is
        /// pressed in an address box.
        /// </summary>
        private void ExecuteAddressKeyDownCommand(KeyEventArgs e) {
            if(e.Key == Key.Return) {
                TextBox textbox = e.Source as TextBox;
                int address = DefaultAddressValue;
                if(textbox != null) {
                    if(string.IsNullOrEmpty(textbox.Text)) {
                        textbox.Text = string.Empty;
                        foreach(var data in OperandData.Where(data => textbox.Name == data.Name)) {
                            data.Address = DefaultAddressValue;
                            data.OperandType = string.Empty;
                            data.ParseOk = false;
                        }
                        UpdateRollingCodeSize();
                        return;
                    }
                    try {
                        address = IsHexRadix ?
                            Convert.ToInt32(textbox.Text, 16) :
                            Convert.ToInt32(textbox.Text);
                        if(OperandData.Any(data => textbox.Name != data.Name && address == data.Address)) {
                            MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0002"));
                            textbox.Text = string.Empty;
                            return;
                        }
                    } catch(Exception) {
                        address = DefaultAddressValue; // Error format.
                    }
                }
                var state = AddressValidation(address, IsMovia);
                foreach(var data in OperandData) {
                    if(textbox.Name == data.Name) {
                        if(state != OperandType.Other) {
                            data.Address = address;
                            data.OperandType = state.GetDescription();
                            data.ParseOk = true;
                        } else {
                            data.Address = DefaultAddressValue;
                            data.OperandType = string.Empty;
                            data.ParseOk = false;
                        }
                    }
                }
                UpdateRollingCodeSize();
            }
        }

        /// <summary>
        /// Gets the StartValue TextBox TextChanged Command.
        /// </summary>
        public RelayCommand<TextChangedEventArgs> StartValueCommand {
            get {
                return _startValueCommand ?? (_startValueCommand =
                    new RelayCommand<TextChangedEventArgs>(ExecuteStartValueCommand));
            }
        }
        /// <summary>
        /// Runs on every keystroke. Only the split and the available count are refreshed, using the
        /// typed value with the stored EndValue and StepValue; StartValue itself is committed on
        /// lost focus. Text that does not parse is replaced with "0", which raises TextChanged
        /// again and parses as 0.
        /// </summary>
        private void ExecuteStartValueCommand(TextChangedEventArgs e) {
            var textbox = e.Source as TextBox;
            if(!string.IsNullOrEmpty(textbox?.Text)) {
                ulong numberValue = 0;
                if(StringConvertInt(textbox.Text, ref numberValue)) {
                    UpdateOperandValue(numberValue);
                    UpdateAvailableiRollingCode(numberValue, EndValue, StepValue);
                } else {
                    textbox.Text = Convert.ToString(0);
                }
            }
        }

        /// <summary>
        /// Gets the StartValue TextBox LostFocus Command.
        /// </summary>
        public RelayCommand<RoutedEventArgs> StartValueLostFocusCommand {
            get {
                return _startValueLostFocusCommand ?? (_startValueLostFocusCommand =
                    new RelayCommand<RoutedEventArgs>(ExecuteStartValueLostFocusCommand));
            }
        }
        private void ExecuteStartValueLostFocusCommand(RoutedEventArgs e) {
            var textbox = e.Source as TextBox;
            if(!string.IsNullOrEmpty(textbox?.Text)) {
                // The one-argument overload warns and gives 0 on bad text. CurrentValue is reset
                // to the start value, which satisfies the StartValue == CurrentValue rule in
                // InsertValueValidation.
                StartValue = StringConvertInt(textbox.Text);
                CurrentValue = StartValue;
            }
        }

        /// <summary>
        /// Gets the EndValue TextBox TextChanged Command.
        /// </summary>
        public RelayCommand<TextChangedEventArgs> EndValueCommand {
            get {
                return _endValueCommand ?? (_endValueCommand =
                    new RelayCommand<TextChangedEventArgs>(ExecuteEndValueCommand));
            }
        }
        /// <summary>
        /// Only the available count depends on the end value, so no split happens here.
        /// </summary>
        private void ExecuteEndValueCommand(TextChangedEventArgs e) {
            var textbox = e.Source as TextBox;
            if(!string.IsNullOrEmpty(textbox?.Text)) {
                ulong numberValue = 0;
                if(StringConvertInt(textbox.Text, ref numberValue)) {
                    UpdateAvailableiRollingCode(StartValue, numberValue, StepValue);
                } else {
                    textbox.Text = Convert.ToString(0);
                }
            }
        }

        /// <summary>
        /// Gets the EndValue TextBox LostFocus Command.
        /// </summary>
        public RelayCommand<RoutedEventArgs> EndValueLostFocusCommand {
            get {
                return _endValueLostFocusCommand ?? (_endValueLostFocusCommand =
                    new RelayCommand<RoutedEventArgs>(ExecuteEndValueLostFocusCommand));
            }
        }
        private void ExecuteEndValueLostFocusCommand(RoutedEventArgs e) {
            var textbox = e.Source as TextBox;
            if(!string.IsNullOrEmpty(textbox?.Text)) {
                EndValue = StringConvertInt(textbox.Text);
            }
        }

        /// <summary>
        /// Gets the CurrentValue TextBox TextChanged Command.
        /// </summary>
        public RelayCommand<TextChangedEventArgs> CurrentValueCommand {
            get {
                return _currentValueCommand ?? (_currentValueCommand =
                    new RelayCommand<TextChangedEventArgs>(ExecuteCurrentValueCommand));
            }
        }
        /// <summary>
        /// The split follows the typed current value, which overrides any split made from the start
        /// value.
        /// </summary>
        private void ExecuteCurrentValueCommand(TextChangedEventArgs e) {
            var textbox = e.Source as TextBox;
            if(!string.IsNullOrEmpty(textbox?.Text)) {
                ulong numberValue = 0;
                if (StringConvertInt(textbox.Text, ref numberValue)) { 
                    UpdateOperandValue(numberValue);
                } else {
                    textbox.Text = Convert.ToString(0);
                }
            }
        }

        /// <summary>
        /// Gets the CurrentValue TextBox LostFocus Command.
        /// </summary>
        public RelayCommand<RoutedEventArgs> CurrentValueLostFocusCommand {
            get {
                return _currentValueLostFocusCommand ?? (_currentValueLostFocusCommand =
                    new RelayCommand<RoutedEventArgs>(ExecuteCurrentValueLostFocusCommand));
            }
        }
        private void ExecuteCurrentValueLostFocusCommand(RoutedEventArgs e) {
            var textbox = e.Source as TextBox;
            if(!string.IsNullOrEmpty(textbox?.Text)) {
                CurrentValue = StringConvertInt(textbox.Text);
            }
        }

        /// <summary>
        /// Gets the StepValue TextBox TextChanged Command.
        /// </summary>
        public RelayCommand<TextChangedEventArgs> StepValueCommand {
            get {
                return _stepValueCommand ?? (_stepValueCommand =
                    new RelayCommand<TextChangedEventArgs>(ExecuteStepValueCommand));
            }
        }
        /// <summary>
        /// The one-argument overload shows a warning and gives 0 when the text does not parse. A
        /// step of 0 makes the available count 0.
        /// </summary>
        private void ExecuteStepValueCommand(TextChangedEventArgs e) {
            var textbox = e.Source as TextBox;
            if(!string.IsNullOrEmpty(textbox?.Text)) {
                ulong numberValue = StringConvertInt(textbox.Text);
                UpdateAvailableiRollingCode(StartValue, EndValue, numberValue);
            }
        }

        /// <summary>
        /// Gets the StepValue TextBox LostFocus Command.
        /// </summary>
        public RelayCommand<RoutedEventArgs> StepValueLostFocusCommand {
            get {
                return _stepValueLostFocusCommand ?? (_stepValueLostFocusCommand =
                    new RelayCommand<RoutedEventArgs>(ExecuteStepValueLostFocusCommand));
            }
        }
        private void ExecuteStepValueLostFocusCommand(RoutedEventArgs e) {
            var textbox = e.Source as TextBox;
            if(!string.IsNullOrEmpty(textbox?.Text)) {
                StepValue = StringConvertInt(textbox.Text);
            }
        }

        /// <summary>
        /// Gets the ExportHtm Command.
        /// </summary>
        public RelayCommand ExportHtmFileCommand {
            get {
                return _exportHtmFileCommand ?? (_exportHtmFileCommand =
                    new RelayCommand(ExecuteExportHtmFile));
            }
        }
        /// <summary>
        /// The html is generated from an rcs file. The current settings are therefore written to a
        /// temporary rcs first, then converted into the chosen htm path; _chip16bits selects the
        /// layout. An htm is produced only for settings that pass RuleValidation.
        /// </summary>
        private void ExecuteExportHtmFile() {
            if(!RuleValidation()) {
                return;
            }
            string tempPath = Path.Combine(
                TempFileManager.CreateTempDirectory(), "RcsTempFile.rcs");
            RcsFileManager.Write(tempPath, SetRcsFileInfo());
            SaveFileDialog saveDailog = new SaveFileDialog {
                Filter = "HTM files (*.htm)|*.htm|All files (*.*)|*.*"
            };
            if(saveDailog.ShowDialog() == true) {
                if(!HtmlManager.GenerateRollingCodeHtml(tempPath, saveDailog.FileName, _chip16bits)) {
                    MessageBoxService.ShowError("Export htm file fail.");
                }
            }
            // Cleanup runs whether or not the save dialog was accepted.
            IOUtils.SafeDeleteDirectory(tempPath);
        }

        /// <summary>
        /// Gets the NewRcsFile Command.
        /// </summary>
        public RelayCommand NewRcsFileCommand {
            get {
                return _newRcsFileCommand ?? (_newRcsFileCommand =
                    new RelayCommand(ExecuteNewRcsFile));
            }
        }
        /// <summary>
        /// Validation comes first, so an invalid setup is never written. After a save, RcsFilePath
        /// updates the title, and RcsFileOpen marks a file as loaded.
        /// </summary>
        private void ExecuteNewRcsFile() {
            if(!RuleValidation()) {
                return;
            }

            SaveFileDialog saveDailog = new SaveFileDialog {
                Filter = "RCS files (*.rcs)|*.rcs|All files (*.*)|*.*"
            };
            if(saveDailog.ShowDialog() == true) {
                RcsFileManager.Write(saveDailog.FileName, SetRcsFileInfo());
                RcsFilePath = saveDailog.FileName;
                RcsFileOpen = true;
            }
        }

        /// <summary>
        /// Gets the OpenRcsFile Command.
        /// </summary>
        public RelayCommand OpenRcsFileCommand {
            get {
                return _openRcsFileCommand ?? (_openRcsFileCommand =
                    new RelayCommand(ExecuteOpenRcsFile));
            }
        }
        private void ExecuteOpenRcsFile() {
            OpenFileDialog openDialog = new OpenFileDialog {
                Filter = "RCS files (*.rcs)|*.rcs|All files (*.*)|*.*"
            };
            // A cancelled dialog leaves the current settings untouched.
            if(openDialog.ShowDialog() == true) {
                GetRcsFileInfo(openDialog.FileName);
            }
        }

        /// <summary>
        /// Gets the SaveRcsFile Command.
        /// </summary>
        public RelayCommand SaveRcsFileCommand {
            get {
                return _saveRcsFileCommand ?? (_saveRcsFileCommand =
                    new RelayCommand(ExecuteSaveRcsFile));
            }
        }
        /// <summary>
        /// Overwrites the file last opened or saved when it still exists. Otherwise RcsFilePath is
        /// null or the file is gone, File.Exists returns false, and the rcs goes next to the bin
        /// file with the same base name: "D:\fw\app.bin" becomes "D:\fw\app.rcs".
        /// </summary>
        private void ExecuteSaveRcsFile() {
            if (!RuleValidation()) {
                return;
            }
            RcsFileInfo setRcsFileInfo = SetRcsFileInfo(); //取得設定的RCS內容

            //是否有開載舊的RCS檔案路徑
            if (File.Exists(RcsFilePath)) {
                RcsFileManager.Write(RcsFilePath, setRcsFileInfo);
                return;
            }
            //如果是沒有開載舊的RCS檔案則自動生成以bin檔名為rcs檔案名
            var filePath = Path.ChangeExtension(_binFile.FilePath, ".rcs");
            RcsFileManager.Write(filePath, setRcsFileInfo);
            RcsFilePath = filePath;
            RcsFileOpen = true;
        }

        /// <summary>
        /// 讀取rcs檔案中的訊息
        /// </summary>
        private void GetRcsFileInfo(string rcsFilePath) {
            var rcsInfo = RcsFileManager.Read(rcsFilePath);
            if(rcsInfo == null) {
                MessageBoxService.ShowError(LanguageMessage.GetMessageString("R0025"));
                return;
            }
            if(!rcsInfo.Valid) {
                return;
            }

            if (_chip16bits) { //16bits的lib目前只有支援custom movia
                if (rcsInfo.NY8RollingCodeConfig.RollingCodeMode == RollingCodeMode.Preset ||
                    rcsInfo.NY8RollingCodeConfig.CustomRollingCodeSetting.InstructionType == InstructionType.Retia) {
                    MessageBoxService.ShowError(LanguageMessage.GetMessageString("R0026"));
                    return;
                }
            }

            // 檢查CheckSum是否一致
            if(string.Compare(
                _binFile.Checksum,
                rcsInfo.BinFileInfo.CodeChecksum,
                StringComparison.OrdinalIgnoreCase) != 0) {
                if(MessageBoxService.ShowYesNo(LanguageMessage.GetMessageString("R0003")) != MessageBoxResult.Yes) {
                    return;
                }
            }
            // Custom Address檢查是否有其他指令
            bool resetAddress = true;
            // Checks use the instruction type stored in the file, not the current IsMovia, so each
            // stored address is judged as the kind it was saved for.
            bool isMovia = (rcsInfo.NY8RollingCodeConfig.CustomRollingCodeSetting.InstructionType == InstructionType.Movia);
            // isRetia is true when at least one stored address fails silent validation. That
            // includes any address below zero, because AddressValidation returns Other for it.
            var isRetia = rcsInfo.NY8RollingCodeConfig.CustomRollingCodeSetting.AddressData.Select(
                address => AddressValidation(address, isMovia, false))
                .Any(operandType => operandType == OperandType.Other);
            if(isRetia) {
                if(MessageBoxService.ShowYesNo(LanguageMessage.GetMessageString("R0004")) != MessageBoxResult.Yes) {
                    return;
                }
                resetAddress = false;
            }

            // 相關設定
            IsCustomMode = rcsInfo.NY8RollingCodeConfig.RollingCodeMode == RollingCodeMode.Custom;
            IsMovia = rcsInfo.NY8RollingCodeConfig.CustomRollingCodeSetting.InstructionType ==
                InstructionType.Movia;
            if(resetAddress) {
                // Addresses are copied by position, so AddressData must hold no more than the
                // eight slots. Parse state is not set here; UpdateViewModleAddress does that
                // below.
                for(int i = 0; i < rcsInfo.NY8RollingCodeConfig.CustomRollingCodeSetting.AddressData.Count; i++) {
                    OperandData[i].Address = rcsInfo.NY8RollingCodeConfig.CustomRollingCodeSetting.AddressData[i];
                }
            } else {
                ResetOperandData();
            }
            var insertValue = rcsInfo.NY8RollingCodeConfig.InsertValue;
            // These setters only store values; the StartValue setter may split into slots that are
            // not yet marked parsed. UpdateViewModleAddress runs last because it re-validates
            // addresses, then splits StartValue and computes the available count from all three
            // values.
            EndValue = insertValue.EndValue;
            StartValue = insertValue.StartValue;
            CurrentValue = insertValue.StartValue;
            StepValue = insertValue.StepValue;
            RepeatRollingCode = rcsInfo.NY8RollingCodeConfig.RepeatRollingCode;
            UpdateViewModleAddress();
            RcsFileOpen = true;
            // Set last, so the title names the file only after a successful load.
            RcsFilePath = rcsFilePath;
        }

        /// <summary>
        /// 依使用者設定組合rcs檔資訊
        /// </summary>
        private RcsFileInfo SetRcsFileInfo() {
            // The rcs header records the bin file's name, chip, checksum, region and client.
            // GetRcsFileInfo later compares the checksum against the loaded bin.
            var regionName = _binFile.GetOption<string>(OptionItems.RegionName).Value;
            var checksum = _binFile.Checksum;
            BinFileInfo bfInfo = new BinFileInfo(
                _binFile.FileName,
                _binFile.Chip.ChipName,
                checksum,
                regionName,
                _binFile.Client);
            return new RcsFileInfo(
                bfInfo,
                NY8RollingCodeConfigConverter.ViewModelToConfig(this, _configData.RollingCode),
                true);
        }

        /// <summary>
        /// Gets the Upload Command.
        /// </summary>
        public RelayCommand UploadCommand {
            get {
                return _uploadCommand ?? (_uploadCommand =
                    new RelayCommand(ExecuteUploadCommand));
            }
        }
        private void ExecuteUploadCommand() {            
            // Only devices that implement IReadOtpDevice can supply a stored config; any other
            // device gets DEVICE_NOT_SUPPORT.
            IReadOtpDevice readOtpDevice = (_device as IReadOtpDevice);
            if (readOtpDevice == null) {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT);
                return;
            }
            OtpWriterConfigData sourceConfig;
            var result = readOtpDevice.ReadOtpWriterConfig(out sourceConfig);
            // A null result returns silently. A failed result shows the device's messages.
            if(result == null || !result.Success) {
                if(result != null) {
                    MessageBoxService.ShowMessage(result.Messages);
                }
                return;
            }

            // Only NY8A and NY8B configs are considered. Any other family, or a null config, shows
            // R0018.
            if (sourceConfig != null
                && (sourceConfig.Chip.Family == ChipFamily.NY8A
                || sourceConfig.Chip.Family == ChipFamily.NY8B)) {

                if (sourceConfig.RollingCodeConfig.Enable) { //不是檢查內碼有支援Rolling Code，而是檢查Otp Rolling Code是否啟用
                    var upload = new UploadNY8RollingCode(
                    new UploadNY8RollingCodeViewModel(
                        sourceConfig.RollingCodeConfig, IsHexRadix)) {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                    // The settings are replaced only when the upload dialog returns true.
                    var upldResult = upload.ShowDialog();
                    if(upldResult == true) {
                        ResetRollingCodeSetting(sourceConfig.RollingCodeConfig);
                    }                    
                } else {
                    MessageBoxService.ShowMessage(LanguageMessage.GetMessageString("R0018"));
                }
            } else {
                MessageBoxService.ShowMessage(LanguageMessage.GetMessageString("R0018"));
            }
        }

        /// <summary>
        /// Gets the ParsingTextBoxInput.
        /// </summary>
        public RelayCommand OkCommand {
            get {
                return _oKCommand ?? (_oKCommand =
                    new RelayCommand(CloseWindow));
            }
        }
        /// <summary>
        /// With rolling code disabled the dialog closes without any checks. Otherwise invalid
        /// settings keep it open.
        /// </summary>
        private void CloseWindow() {
            if(RollingCodeEnable) {
                if(!RuleValidation()) {
                    return;
                }
            }
            DialogResult = true;
        }
        #endregion

        #region Private Function
        /// <summary>
        /// Initialize.
        /// </summary>
        private void Initialize() {
            // Slot names "Op0" to "Op7" are what the address handlers compare against the TextBox
            // Name.
            for(int i = 0; i < AddressCount; i++) {
                OperandData.Add(new OperandDataViewModel("Op" + i));
            }
            Title = FormTitle;
        }

        /// <summary>
        /// 修改題目
        /// </summary>
        private void UpdateTitle(string path) {
            Title = FormTitle + " - " + Path.GetFileName(path);
        }

        /// <summary>
        /// Address Validation
        /// </summary>
        /// <returns>True-> address check ok.</returns>
        private OperandType AddressValidation(int address, bool isMovia, bool showMessage = true) {
            if(address < 0) {
                if(showMessage) {
                    MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0006"));
                }
                return OperandType.Other;
            }

            #region 檢查address是否有可能去蓋到ocd區域
            // The OCD limit applies only when the chip's OTP reserves an OCD area.
            Otp otpInfo = OtpManager.GetBody(_binFile.Chip.OtpPN);
            if(otpInfo.OcdSizeInByte != 0) {
                Option<long> optionSize;
                Option<bool> optionAddrCount;
                long size = 0;
                // The main code size comes from the byte option, or else from the word option plus
                // 2 when the Plus2Index flag is set. If neither option exists the size stays 0.
                if(_binFile.TryGetOption<long>(OptionItem._FIX_MAIN_CODE_Size_Byte, out optionSize)) {
                    size = optionSize.Value;
                } else if(_binFile.TryGetOption<long>(OptionItem._FIX_MAIN_CODE_Size_MApWord, out optionSize)
                      && _binFile.TryGetOption<bool>(OptionItem._FIX_MAIN_CODE_Size_MApWord_Plus2Index, out optionAddrCount)) {
                    size = optionSize.Value + (optionAddrCount.Value ? 2 : 0);
                }
                // Applies when the doubled code size is below the OCD start; addresses at or above
                // the OCD start divided by two are then rejected. Example: OCD start 0x1000 and
                // size 0x400 give 0x800 < 0x1000, so 0x800 is rejected and 0x7FF passes.
                if(((size * 2) < otpInfo.OcdStartAddressInByte) && address >= (otpInfo.OcdStartAddressInByte / 2)) {
                    if(showMessage) {
                        MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0023"));
                    }
                    return OperandType.Other;
                }
            }
            #endregion

            var result = _operandParser.GetOperandTypeByAddress(address);
            // Movia mode accepts Movia or Retia, using the 16-bit variants on 16-bit chips. Nop
            // mode accepts only Nop.
            if(isMovia) {
                bool isMatch = true;
                if (_chip16bits) {
                    if (result.OperandType != OperandType.Movia_16bit && result.OperandType != OperandType.Retia_16bit) {
                        isMatch = false;
                    }
                } else {
                    if (result.OperandType != OperandType.Movia && result.OperandType != OperandType.Retia) {
                        isMatch = false;
                    }
                }

                if (!isMatch) {
                    if (showMessage) {
                        MessageBoxService.ShowWarning(string.Format(
                          LanguageMessage.GetMessageString("R0007"),
                          OperandType.Movia.GetDescription(), OperandType.Retia.GetDescription()));
                    }
                    return OperandType.Other;
                }
            } else {
                if(result.OperandType != OperandType.Nop) {
                    if(showMessage) {
                        MessageBoxService.ShowWarning(string.Format(
                            LanguageMessage.GetMessageString("R0008"), OperandType.Nop.GetDescription()));
                    }
                    return OperandType.Other;
                }
            }
            // The parser must report the operand value as empty, or the address is rejected with
            // R0009.
            if(!result.EmptyValue) {
                if(showMessage) {
                    MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0009"));
                }
                return OperandType.Other;
            }
            // The parsed type is returned, so a slot in Movia mode can be recorded as Retia.
            return result.OperandType;
        }

        /// <summary>
        /// Update RollingCodeSize
        /// </summary>
        private void UpdateRollingCodeSize() {
            int addressCount = OperandData.Count(data => data.ParseOk);// Count Address Amount.
            long temp = 1;
            if(IsMovia) {
                // C# masks a long shift count to six bits, so 1 << 64 would equal 1. That is why
                // reaching 64 bits is mapped to MaxValue instead of shifted.
                if(addressCount >= AddressCount) {
                    RollingCodeSize = MaxValue;
                } else {                    
                    RollingCodeSize = unchecked((ulong)((temp << addressCount * 8) - 1));
                    //2016/10/26,發現ulong溢位造成rolling code 顯示錯誤 改unchecked(overflow 預設)  https://msdn.microsoft.com/zh-tw/library/74b4xzyw.aspx
                }
            } else {
                if((_chip16bits && addressCount >= 4) || addressCount * _bitLength >= 64) {
                    RollingCodeSize = MaxValue;
                } else {
                    ulong size = unchecked((ulong)((temp << addressCount * _bitLength) - 1));
                    //2016/10/26,發現ulong溢位造成rolling code 顯示錯誤 改unchecked  https://msdn.microsoft.com/zh-tw/library/74b4xzyw.aspx
                    RollingCodeSize = size;
                }
            }
        }

        /// <summary>
        /// Update Available RollingCode
        /// </summary>
        private void UpdateAvailableiRollingCode(
            ulong startValue,
            ulong endValue,
            ulong stepValue) {
            if(stepValue != 0) {
                try {
                    ulong avaible = ((checked(endValue - startValue)) / stepValue) + 1;
                    AvailablerollingCode = avaible;
                } catch(Exception) {
                    AvailablerollingCode = 0;
                }
            } else {
                AvailablerollingCode = 0;
            }
        }

        /// <summary>
        /// Update OperandData Value.
        /// </summary>
        private void UpdateOperandValue(ulong value) {
            int addressCount = OperandData.Count(data => data.ParseOk);// Count Address Amount.

            if(IsMovia) {
                for(int i = 0; i < addressCount; i++) {
                    OperandData[i].Value = (int)((value >> (8 * i)) & 0xFF);
                }
            } else {
                for(int i = 0; i < addressCount; i++) {
                    OperandData[i].Value = _chip16bits ? (int)((value >> (i * _bitLength)) & 0xFFFF) : (int)((value >> (i * _bitLength)) & 0x3FFF);
                }
            }
        }

        /// <summary>
        /// Rule Validation for user setting.
        /// </summary>
        /// <returns>True-> Validation success.</returns>
        private bool RuleValidation() {
            if(IsCustomMode) {
                if(AddressValidation() && InsertValueValidation()) {
                    return true;
                }
            } else {                
                if(_binFile.IsSupportRollingCode) {
                    if(AddressValidation() && InsertValueValidation()) {
                        return true;
                    }
                } else {
                    MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0019"));//20180329最新的Movia Bin檔中沒有定義Rolling Code內碼
                }
            }     
            return false;
        }

        /// <summary>
        /// operand data Validation
        /// </summary>
        /// <returns>True-> address check ok.</returns>
        private bool AddressValidation() {
            bool continuousFindFarRevise = false;
            foreach(var data in OperandData) {
                if(data.ParseOk) {
                    if(continuousFindFarRevise) {
                        MessageBoxService.ShowWarning(
                            LanguageMessage.GetMessageString("R0010"));
                        return false;
                    }
                } else {
                    continuousFindFarRevise = true;
                }
            }
            // 判斷是否有逆向的address
            long address = -1;
            // Positive addresses must strictly increase in slot order. 0x20 followed by 0x10
            // fails, and so does a repeat of the same address.
            foreach(var data in OperandData) {
                if(data.Address > 0) {
                    if(data.Address > address) {
                        address = data.Address;
                    } else {
                        MessageBoxService.ShowWarning(
                            LanguageMessage.GetMessageString("R0011"));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Insert Value Validation
        /// </summary>
        /// <returns>True-> Validation success.</returns>
        private bool InsertValueValidation() {
            if(StartValue > RollingCodeSize) {
                MessageBoxService.ShowWarning(
                    LanguageMessage.GetMessageString("R0012"));
                return false;
            }
            if(EndValue > RollingCodeSize) {
                MessageBoxService.ShowWarning(
                    LanguageMessage.GetMessageString("R0013"));
                return false;
            }
            if(StartValue >= EndValue) {
                MessageBoxService.ShowWarning(
                    LanguageMessage.GetMessageString("R0014"));
                return false;
            }
            if(StepValue <= 0 || StepValue > 0XFF) {
                MessageBoxService.ShowWarning(
                    LanguageMessage.GetMessageString("R0016"));
                return false;
            }
            if(StepValue > EndValue) {
                MessageBoxService.ShowWarning(
                    LanguageMessage.GetMessageString("R0017"));
                return false;
            }
            if(StartValue != CurrentValue) {
                MessageBoxService.ShowWarning(LanguageMessage.GetMessageString("R0022"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reset Operand Data.
        /// </summary>
        private void ResetOperandData() {
            // Clears every slot, including its Value. This also covers slots that were never
            // parsed.
            foreach(var data in OperandData) {
                data.Address = DefaultAddressValue;
                data.OperandType = string.Empty;
                data.Value = DefaultAddressValue;
                data.ParseOk = false;
            }
        }

        /// <summary>
        /// String to UInt64.
        /// </summary>
        private ulong StringConvertInt(string text) {
            // Used where a bad entry should warn: the exception message is shown and 0 is
            // returned, for example when a hex entry is too long for a ulong.
            ulong numberValue;
            try {
                numberValue = IsHexRadix ?
                    Convert.ToUInt64(text, 16) :
                    Convert.ToUInt64(text);
            } catch(Exception e) {
                MessageBoxService.ShowWarning(e.Message);
                numberValue = 0;
            }
            return numberValue;
        }
        /// <summary>
        /// Silent variant. It returns false and leaves number unchanged on failure, and the
        /// TextChanged handlers then reset the box to "0".
        /// </summary>
        private bool StringConvertInt(string text, ref ulong number) {            
            try {
                number = IsHexRadix ?
                    Convert.ToUInt64(text, 16) :
                    Convert.ToUInt64(text);
                return true;
            } catch
            {}
            return false;
        }

        /// <summary>
        /// Reset RollingCode setting.
        /// </summary>
        private void ResetRollingCodeSetting(ConfigRollingCode config) {
            IsCustomMode = config.RollingCodeMode == RollingCodeMode.Custom;
            IsHexRadix = true;
            StartValue = config.InsertValue.StartValue;
            EndValue = config.InsertValue.EndValue;
            CurrentValue = config.InsertValue.StartValue;
            StepValue = config.InsertValue.StepValue;
            RepeatRollingCode = config.RepeatRollingCode;

            if(IsCustomMode) {
                IsMovia = config.CustomRollingCodeSetting.InstructionType == InstructionType.Movia;
                for(int i = 0; i < config.CustomRollingCodeSetting.AddressData.Count; i++) {
                    OperandData[i].Address = config.CustomRollingCodeSetting.AddressData[i];
                }
                UpdateViewModleAddress();
            } else {
                ResetOperandData();
            }
        }

        /// <summary>
        /// Update view model's address
        /// </summary>
        public void UpdateViewModleAddress() {
            foreach(var data in OperandData) {
                if(data.Address != DefaultAddressValue) {
                    var state = AddressValidation(data.Address, IsMovia, false);
                    if(state == OperandType.Other) {
                        ResetOperandData();
                        break;
                    }
                    data.OperandType = state.GetDescription();
                    data.ParseOk = true;
                }
            }

            if(IsCustomMode) {
                UpdateRollingCodeSize();
            } else {
                RollingCodeSize = PresetRollingCodeSize;
            }
            UpdateOperandValue(StartValue);
            UpdateAvailableiRollingCode(StartValue, EndValue, StepValue);
        }
        #endregion
    }
}
