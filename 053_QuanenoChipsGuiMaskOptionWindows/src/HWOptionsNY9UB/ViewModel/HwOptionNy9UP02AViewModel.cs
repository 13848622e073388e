/*
 * Edits the mask-option settings of an NY9UB-family chip through a set of small option view models
 * and a per-pin grid of IoModel rows. Load fills the view models and rows from one of two sources:
 * the mask ROM given at construction, or, when a path is given, a configure file parsed into a
 * fresh mask-ROM body with the same id. Save copies the edited values back onto the constructor's
 * mask ROM, pins first, and writes a configure file only when a path is given. Grid clicks reach
 * OnCellChanged, which toggles row fields by column header text, and IoTypeChanged keeps each
 * row's T-Scan cell in step with its I/O type.
 */
using Quaneno.Core;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Service;
using Quaneno.Configure.Core;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using System.Windows;
using Quaneno.Configure;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel
{
    public class HwOptionNy9UP02AViewModel : AbstractHwOptionViewModel
    {
        #region private fields

        private readonly KeyScanFreqViewModel _keyScanFreqVm = new KeyScanFreqViewModel();
        private readonly EnableDisableViewModel _lvrEnableVm = new EnableDisableViewModel();
        private readonly CustomTwoOptionViewModel _lvrVoltageVm = new CustomTwoOptionViewModel();
        private readonly CustomTwoOptionViewModel _systemClockVm = new CustomTwoOptionViewModel();
        private readonly CustomFourOptionViewModel _txsOptionVm = new CustomFourOptionViewModel();
        private readonly WdtViewModel _wdtVm = new WdtViewModel();

        private readonly EnableDisableViewModel _txDrivingLvrVm = new EnableDisableViewModel();
        private readonly CustomFourOptionViewModel _lvrDebounceTimeVm = new CustomFourOptionViewModel();
        private readonly EnableDisableViewModel _dumpCommandVm = new EnableDisableViewModel();
        /// <summary>
        /// Holds null when the mask ROM passed to the constructor is not an NY9UBMaskRom; Save
        /// always writes into this instance, even after Load read a file into a separate body.
        /// </summary>
        private readonly NY9UBMaskRom _maskRom;
        #endregion
        #region UI文字列
        private const string SystemClockHeaderText = "System Clock";
        private const string SystemClock1M = "1 MHz";
        private const string SystemClock2M = "2 MHz";
        private const string LvrEnableHeaderText = "LVR";
        private const string Tx2PD0HeaderText = "IR TX to PD.0";
        private const string TxDrivingLvrHeaderText = "TX Driving LVR";
        private const string DumpCommandHeaderText = "Dump Command";
        private const string LvrVoltageHeaderText = "LVR Voltage";
        private const string LvrVoltageOptionOneText = "1.5 V";
        private const string LvrVoltageOptionTwoText = "1.65 V";
        private const string TxsHeaderText = "IR Drive Method";
        private const string TxsOptionOneText = "Active Low";
        private const string TxsOptionTwoText = "Active High";
        private const string TxsOptionThreeText = "Large Sink";
        private const string LvrDebounceTimeHeaderText = "LVR Debounce Time";
        private const string LvrDBTOptionOneText = "1 us";
        private const string LvrDBTOptionTwoText = "2 us";
        private const string LvrDBTOptionThreeText = "4 us";
        private const string LvrDBTOptionFourText = "8 us";

        #endregion

        /// <summary>
        /// One row per NY9UBMicronPin, in the order of the mask ROM's Pins. SaveIoModelGroup
        /// depends on that order to pair rows back with pins.
        /// </summary>
        private readonly ObservableCollection<IoModel> _ioModelGroup;
        
        #region DataBind Property

        public KeyScanFreqViewModel KeyScanFreqVm => _keyScanFreqVm;

        public EnableDisableViewModel LvrEnableVm => _lvrEnableVm;

        public CustomTwoOptionViewModel LvrVoltageVm => _lvrVoltageVm;

        public CustomTwoOptionViewModel SystemClockVm => _systemClockVm;

        public CustomFourOptionViewModel TxsOptionVm => _txsOptionVm;

        public WdtViewModel WdtVm => _wdtVm;

        public EnableDisableViewModel TxDrivingLvrVm => _txDrivingLvrVm;

        public CustomFourOptionViewModel LvrDebounceTimeVm => _lvrDebounceTimeVm;

        public EnableDisableViewModel DumpCommandVm => _dumpCommandVm; 

        public ObservableCollection<IoModel> IoModelGroup => _ioModelGroup;

        #endregion

        public HwOptionNy9UP02AViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config)
            : base(maskRom, config)
        {
            this._maskRom = maskRom as NY9UBMaskRom;
            // The row collection is created before Initialize(config) runs, so it already exists
            // for anything the base setup calls.
            _ioModelGroup = new ObservableCollection<IoModel>();
            Initialize(config);
        }

        protected override void Load(string filePath)
        {
            var maskRom = this._maskRom;
            // An empty path means the view models show the mask ROM held since construction; any
            // other path means a file is read first.
            if (!string.IsNullOrEmpty(filePath))
            {
                var configureFile = ConfigureFileManager.Read(filePath).ConfigureFile as NY9UBConfigureFile;
                if (configureFile == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }
                // The file is loaded into a separate body fetched by the current mask ROM's Id, so
                // a failed or partial load never touches _maskRom.
                IMicronMaskRom temp = (IMicronMaskRom)MaskRomManager.GetBody(this._maskRom.Id);
                // A file saved for another chip family is rejected with E0001 before its data is
                // parsed.
                if (temp.Family
                    != configureFile.ChipFamily)
                {
                    throw new ArgumentException(string.Format(MessageService.GetMessageString("E0001"),
                        MessageService.Replace("NY9UB")));
                }

                if (!ConfigBlockConverter.LoadFrom(configureFile.Data, ref temp, 0, null))
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }
                // From here on, the local maskRom refers to the loaded body, so every view model
                // below is filled from the file and not from _maskRom.
                maskRom = temp as NY9UBMaskRom;
                if (maskRom == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }
                // Only the file branch clears the rows; on the empty-path route the collection is
                // still the one the constructor created.
                _ioModelGroup.Clear();
            }

            CreateIoModelGroup(maskRom);
            KeyScanFreqVm.KeyScanFreq = maskRom.KeyScanFreq;

            LvrEnableVm.HeaderText = LvrEnableHeaderText;
            LvrEnableVm.DefaultOption = OptionSwitch.Enable;
            LvrEnableVm.Option = maskRom.LvrEnable;
            // The callback is attached and then run once, so the voltage control's enabled state
            // matches the loaded LVR switch before the user changes anything.
            LvrEnableVm.EnableStatusChanged = LvrEnableChanged;
            LvrEnableChanged();

            LvrVoltageVm.HeaderText = LvrVoltageHeaderText;
            LvrVoltageVm.OptionOneText = LvrVoltageOptionOneText;
            LvrVoltageVm.OptionTwoText = LvrVoltageOptionTwoText;
            LvrVoltageVm.DefaultOption = OptionSelect.OptionTwo;
            // Only LvrVoltage15V selects 1.5 V; any other stored value shows as 1.65 V.
            LvrVoltageVm.Option = (maskRom.LvrVoltage == LvrVoltage.LvrVoltage15V) ? OptionSelect.OptionOne : OptionSelect.OptionTwo;

            SystemClockVm.HeaderText = SystemClockHeaderText;
            SystemClockVm.DefaultOption = OptionSelect.OptionTwo;
            SystemClockVm.OptionOneText = SystemClock1M;
            SystemClockVm.OptionTwoText = SystemClock2M;
            // The clock enum is compared as an integer: a value of 1000000 selects 1 MHz, and any
            // other value shows as 2 MHz.
            SystemClockVm.Option = ((int)maskRom.SystemClock == 1000000) ? OptionSelect.OptionOne : OptionSelect.OptionTwo;

            TxsOptionVm.HeaderText = TxsHeaderText;
            TxsOptionVm.OptionOneText = TxsOptionOneText;
            TxsOptionVm.OptionTwoText = TxsOptionTwoText;
            TxsOptionVm.OptionThreeText = TxsOptionThreeText;
            TxsOptionVm.DefaultOption = OptionSelect.OptionThree;
            TxsOptionVm.ControlVisibility = Visibility.Visible;
            TxsOptionVm.Option = GetTxsOptionSelect(maskRom.TxsOption);

            WdtVm.TimeVisibility = Visibility.Visible;
            WdtVm.WdtEnable = maskRom.WdtEnable;
            WdtVm.WdtOverflowTime = maskRom.WdtOverflowTime;
            // The WDT time selector is enabled only while the watchdog switch is Enable.
            WdtVm.IsWDTSEnable = WdtVm.WdtEnable == OptionSwitch.Enable;

            TxDrivingLvrVm.ControlVisibility = Visibility.Visible;
            TxDrivingLvrVm.HeaderText = TxDrivingLvrHeaderText;
            TxDrivingLvrVm.DefaultOption = OptionSwitch.Enable;
            TxDrivingLvrVm.IsEnable = true;
            TxDrivingLvrVm.Option = maskRom.TxDrivingLvr;

            LvrDebounceTimeVm.ControlVisibility = Visibility.Visible;
            LvrDebounceTimeVm.HeaderText = LvrDebounceTimeHeaderText;
            LvrDebounceTimeVm.DefaultOption = OptionSelect.OptionOne;
            LvrDebounceTimeVm.OptionOneText = LvrDBTOptionOneText;
            LvrDebounceTimeVm.OptionTwoText = LvrDBTOptionTwoText;
            LvrDebounceTimeVm.OptionThreeText = LvrDBTOptionThreeText;
            LvrDebounceTimeVm.OptionFourText = LvrDBTOptionFourText;
            LvrDebounceTimeVm.Option = GetLvrDBTSelect(maskRom.LvrDebounceTime);

            DumpCommandVm.ControlVisibility = Visibility.Visible;
            DumpCommandVm.HeaderText = DumpCommandHeaderText;
            DumpCommandVm.DefaultOption = OptionSwitch.Disable;
            DumpCommandVm.IsEnable = true;
            DumpCommandVm.Option = maskRom.DumpCommand;
        }

        protected override void Save(string filePath)
        {
            // Pins are written before the scalar options. SaveIoModelGroup may also set TxToPD0 on
            // _maskRom.
            SaveIoModelGroup();

            _maskRom.KeyScanFreq = KeyScanFreqVm.KeyScanFreq;
            _maskRom.LvrEnable = LvrEnableVm.Option;
            // Maps the two-choice selections back to enums: option one gives the 1.5 V or 1 MHz
            // value, and anything else gives 1.65 V or 2 MHz.
            _maskRom.LvrVoltage = (LvrVoltageVm.Option == OptionSelect.OptionOne)
                ? LvrVoltage.LvrVoltage15V
                : LvrVoltage.LvrVoltage165V;
            _maskRom.SystemClock = (SystemClockVm.Option == OptionSelect.OptionOne)
                ? SystemClock.SystemClock1M
                : SystemClock.SystemClock2M;

            _maskRom.TxsOption = GetTxsOptionValue(TxsOptionVm.Option);

            _maskRom.WdtEnable = WdtVm.WdtEnable;
            _maskRom.WdtOverflowTime = WdtVm.WdtOverflowTime;

            _maskRom.TxDrivingLvr = TxDrivingLvrVm.Option;
            _maskRom.LvrDebounceTime = GetLvrDBTValue(LvrDebounceTimeVm.Option);
            _maskRom.DumpCommand = DumpCommandVm.Option;

            // With an empty path the edits stay only in the in-memory _maskRom, and no file is
            // written.
            if (!string.IsNullOrEmpty(filePath))
            {
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
            }
        }

        #region Init ViewModel Method

        /// <summary>
        /// Pins that are not NY9UBMicronPin are skipped and get no row. The background index counts
        /// only added rows, so the brushes alternate across visible rows.
        /// </summary>
        private void CreateIoModelGroup(NY9UBMaskRom maskRom)
        {
            int index = 0;
            foreach (var pin in maskRom.Pins)
            {
                var pinNy9Ub = pin as NY9UBMicronPin;
                if (pinNy9Ub == null)
                {
                    continue;
                }

                // Every row starts as pull-high with the output and IR TX columns collapsed. The
                // steps below then widen this according to the pin's name, type and functions.
                var goupModel = new IoModel
                {
                    PinName = $"{ConvertUtility.GetPortString(pinNy9Ub.Port)}.{pinNy9Ub.Feet}",
                    IoType = IoType.IoPullHigh,
                    OutputHighVisibility = Visibility.Collapsed,
                    OutputLowVisibility = Visibility.Collapsed,
                    TScanEnable = pinNy9Ub.TScanEnable,
                    IrTxIndicated = false,
                    IrTxIndicatedVisibility = Visibility.Collapsed,
                    BackgroundBrush = BackgroundBrushList[index % 2]
                };

                // For PA.3, PC.2 and PC.3 the initial-output columns stay collapsed; every other
                // pin shows both the low and the high column.
                if (goupModel.PinName != "PA.3" && goupModel.PinName != "PC.2" && goupModel.PinName != "PC.3")
                {
                    goupModel.OutputLowVisibility = Visibility.Visible;
                    goupModel.OutputHighVisibility = Visibility.Visible;
                }

                goupModel.WakeupOptionChangeAction = WakeupOptionChanged;
                // The wakeup column is shown only for names containing PA or PD.0; other rows keep
                // its space but hide it. SaveIoModelGroup uses the matching port A or port D feet
                // 0 test.
                goupModel.WakeupOptionVisibility = goupModel.PinName.Contains("PA") || goupModel.PinName.Contains("PD.0")
                    ? Visibility.Visible
                    : Visibility.Hidden;
                goupModel.WakeupEnable = pinNy9Ub.WakeupEnable;
                goupModel.IsWakeupEnableSelect = pinNy9Ub.Supports(MicronPinFunction.WakeupTriggerSource);
                // For an output pin, OutputInitial Low shows as initial-low and any other value as
                // initial-high. The T-Scan cell is locked, but the pin's stored TScanEnable is
                // kept as it is.
                if (pinNy9Ub.PinType == MicronPinType.OutPut)
                {
                    goupModel.IoType = (pinNy9Ub.OutputInitial == OutputInitial.Low)
                        ? IoType.InitialOutputLow
                        : IoType.InitialOutputHigh;
                    goupModel.IsTScanEnable = false;
                }
                else
                {
                    goupModel.IoType = IoType.IoPullHigh;
                    goupModel.IsTScanEnable = true;
                }

                // Every pin that supports Tx2PD0 shows the same chip-wide TxToPD0 flag, so the
                // grid can hold it on several rows.
                if (pin.Supports(MicronPinFunction.Tx2PD0))
                {
                    goupModel.IrTxIndicated = maskRom.TxToPD0 == OptionSwitch.Enable;
                    goupModel.IrTxIndicatedVisibility = Visibility.Visible;
                }

                goupModel.IoTypeChangeAction = IoTypeChanged;
                _ioModelGroup.Add(goupModel);
                index++;
            }
        }

        /// <summary>
        /// Pairs each NY9UB pin with the row at the running index. A pin whose name differs from
        /// that row is skipped without advancing the index, so the next pin is compared with the
        /// same row.
        /// </summary>
        private void SaveIoModelGroup()
        {
            int index = 0;
            foreach (var pin in _maskRom.Pins)
            {
                var pinNy9Ub = pin as NY9UBMicronPin;
                if (pinNy9Ub == null)
                {
                    continue;
                }

                IoModel goupModel = IoModelGroup[index];
                string pinName = $"{ConvertUtility.GetPortString(pinNy9Ub.Port)}.{pinNy9Ub.Feet}";
                if (goupModel.PinName != pinName)
                {
                    continue;
                }

                switch (goupModel.IoType)
                {
                    case IoType.IoPullHigh:
                        // Switching back to pull-high sets PinType and the pull-high input type
                        // in place of the one an earlier output setting left. OutputInitial keeps
                        // whatever that setting left in it.
                        pinNy9Ub.PinType = MicronPinType.IoPullHigh;
                        pinNy9Ub.InputType = MicronPinInputType.PullHigh;
                        break;
                    case IoType.InitialOutputLow:
                        pinNy9Ub.OutputInitial = OutputInitial.Low;
                        pinNy9Ub.PinType = MicronPinType.OutPut;
                        // Output pins store an input type of -1 in place of a named
                        // MicronPinInputType value.
                        pinNy9Ub.InputType = (MicronPinInputType) (-1);
                        break;
                    case IoType.InitialOutputHigh:
                        // An initial-high output is stored as OutputInitial.High, the
                        // counterpart of Low used for initial-low. CreateIoModelGroup reads it
                        // back the same way: anything other than Low shows as high.
                        pinNy9Ub.OutputInitial = OutputInitial.High;
                        pinNy9Ub.PinType = MicronPinType.OutPut;
                        pinNy9Ub.InputType = (MicronPinInputType)(-1);
                        break;
                }

                pinNy9Ub.TScanEnable = goupModel.TScanEnable;
                // Only port A pins and PD.0 keep the wakeup choice from the grid; every other pin
                // is written back as wakeup Enable whatever its row holds.
                if (pin.Port == MicronPort.PortA || (pin.Port == MicronPort.PortD && pin.Feet == 0))
                {
                    pinNy9Ub.WakeupEnable = goupModel.WakeupEnable;
                }
                else
                {
                    pinNy9Ub.WakeupEnable = OptionSwitch.Enable;
                }
                // When several pins support Tx2PD0, each one writes the chip-wide flag in turn,
                // and the last such row decides TxToPD0.
                if (pin.Supports(MicronPinFunction.Tx2PD0))
                {
                    _maskRom.TxToPD0 = goupModel.IrTxIndicated ? OptionSwitch.Enable : OptionSwitch.Disable;
                }

                index++;
                // Stops as soon as every row has been consumed, so any remaining pins keep their
                // current settings.
                if (index == IoModelGroup.Count)
                {
                    return;
                }
            }
        }

        #endregion

        #region Event On Edit IoModelGroup Method

        /// <summary>
        /// Decides the edit from the clicked column's header text. T-Scan, Wakeup and IR TX are
        /// tested in that order before the I/O and Initial columns, so a header containing two of
        /// those words takes the first branch that matches.
        /// </summary>
        public override void OnCellChanged(DataGridCellInfo cellInfo)
        {
            var item = cellInfo.Item as IoModel;
            if(item==null)
                return;
            if(cellInfo.Column==null)
                return;
            
            string header=cellInfo.Column.Header.ToString();
            if (header.Contains("T-Scan"))
            {
                // A locked T-Scan cell, as on output pins, ignores clicks; otherwise each click
                // flips Enable and Disable.
                if(!item.IsTScanEnable)
                    return;
                item.TScanEnable = item.TScanEnable == OptionSwitch.Enable
                    ? OptionSwitch.Disable
                    : OptionSwitch.Enable;
            }
            else if (header.Contains("Wakeup"))
            {
                // A click changes nothing unless the wakeup cell is both visible and selectable
                // for this pin.
                if(item.WakeupOptionVisibility != Visibility.Visible || !item.IsWakeupEnableSelect)
                    return;
                item.WakeupEnable = item.WakeupEnable == OptionSwitch.Enable
                    ? OptionSwitch.Disable
                    : OptionSwitch.Enable;
            }
            else if (header.Contains("IR TX"))
            {
                if(item.IrTxIndicatedVisibility != Visibility.Visible)
                    return;
                item.IrTxIndicated = !item.IrTxIndicated;
            }
            else
            {
                // A row whose open-drain column is hidden is reset to pull-high on any click that
                // reaches this branch, whichever I/O column was clicked.
                if(item.OpenDrainVisibility == Visibility.Hidden)
                {
                    item.IoType = IoType.IoPullHigh;
                    return;
                }
                if (header.Contains("I/O"))
                {
                    if (header.Contains("Pull-High") && item.IsIoPHEnable)
                    {
                        item.IoType = IoType.IoPullHigh;
                    }
                }
                else if (header.Contains("Initial"))
                {
                    if (header.Contains("Low"))
                    {
                        if(item.OutputLowVisibility != Visibility.Visible || !item.IsOutputEnabled)
                            return;
                        // Clicking initial-low on a row that is already initial-low returns it to
                        // pull-high; on any other row it sets initial-low. Initial-high below
                        // works the same way.
                        item.IoType = item.IoType == IoType.InitialOutputLow
                            ? IoType.IoPullHigh
                            : IoType.InitialOutputLow;
                    }
                    else if (header.Contains("High"))
                    {
                        if (item.OutputHighVisibility != Visibility.Visible || !item.IsOutputEnabled)
                            return;
                        item.IoType = item.IoType == IoType.InitialOutputHigh
                            ? IoType.IoPullHigh
                            : IoType.InitialOutputHigh;
                    }
                }
            }
        }

        /// <summary>
        /// Called back by a row when its I/O type changes. Output types lock T-Scan and set it to
        /// Disable, and a return to pull-high unlocks the cell but leaves it Disabled until clicked
        /// again.
        /// </summary>
        private void IoTypeChanged(string pinName)
        {
            foreach (IoModel ioModel in _ioModelGroup)
            {
                if (ioModel.PinName == pinName)
                {
                    if (ioModel.IoType != IoType.IoPullHigh)
                    {
                        ioModel.IsTScanEnable = false;
                        ioModel.TScanEnable = OptionSwitch.Disable;
                    }
                    else
                    {
                        ioModel.IsTScanEnable = true;
                    }
                }
            }
        }

        private void WakeupOptionChanged(string pinName, OptionSwitch isEnable)
        {
        }

        #endregion

        #region OnOptionChanged Event Method

        /// <summary>
        /// The LVR voltage choice can be edited only while LVR itself is Enable.
        /// </summary>
        private void LvrEnableChanged()
        {
            LvrVoltageVm.ControlEnabled = LvrEnableVm.Option == OptionSwitch.Enable;
        }

        #endregion

        #region private func
        
        /// <summary>
        /// Stored 0 maps to Active Low and 1 to Active High; 2, 3 and any other value all show as
        /// Large Sink.
        /// </summary>
        private OptionSelect GetTxsOptionSelect(int txsOption)
        {
            switch (txsOption)
            {
                case 0: return OptionSelect.OptionOne;
                case 1: return OptionSelect.OptionTwo;
                case 2:
                case 3:
                default: return OptionSelect.OptionThree;
            }
        }

        /// <summary>
        /// Active Low writes 0 and Active High writes 1; Large Sink and any other selection write
        /// 3. A stored 2 therefore becomes 3 after a load and save.
        /// </summary>
        private int GetTxsOptionValue(OptionSelect selection)
        {
            switch (selection)
            {
                case OptionSelect.OptionOne: return 0;
                case OptionSelect.OptionTwo: return 1;
                case OptionSelect.OptionThree:
                default: return 3;
            }
        }

        /// <summary>
        /// Maps time bases 1, 2, 4 and 8 to the 1, 2, 4 and 8 us choices; any other value shows as
        /// 1 us.
        /// </summary>
        private OptionSelect GetLvrDBTSelect(TimeBase debounceTime)
        {
            switch (debounceTime)
            {
                case TimeBase.TimeBase1:
                    return OptionSelect.OptionOne;
                case TimeBase.TimeBase2:
                    return OptionSelect.OptionTwo;
                case TimeBase.TimeBase4:
                    return OptionSelect.OptionThree;
                case TimeBase.TimeBase8:
                    return OptionSelect.OptionFour;
                default:
                    return OptionSelect.OptionOne;
            }
        }

        /// <summary>
        /// The reverse of GetLvrDBTSelect: choices one to four give time bases 1, 2, 4 and 8, and
        /// an unknown selection gives TimeBase1.
        /// </summary>
        private TimeBase GetLvrDBTValue(OptionSelect selection)
        {
            switch (selection)
            {
                case OptionSelect.OptionOne:
                    return TimeBase.TimeBase1;
                case OptionSelect.OptionTwo:
                    return TimeBase.TimeBase2;
                case OptionSelect.OptionThree:
                    return TimeBase.TimeBase4;
                case OptionSelect.OptionFour:
                    return TimeBase.TimeBase8;
                default:
                    return TimeBase.TimeBase1;
            }
        }

        #endregion
    }
}
