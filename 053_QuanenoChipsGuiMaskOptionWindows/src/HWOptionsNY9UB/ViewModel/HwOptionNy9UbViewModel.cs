/*
 * Backs the hardware option window for the NY9UB mask ROMs. It copies option values and per-pin
 * settings from a mask ROM into child view models and a grid of IoModel rows, applies grid clicks
 * and row callbacks as edits, and writes everything back into the held mask ROM. Load shows either
 * the held ROM or one rebuilt from a configure file, fills the pin rows and child view models, and
 * sets which areas are visible by chip id. Save writes the pin rows back by position first, then
 * the scalar options, and creates a configure file only when a path is given. Pin rows call back
 * into this class so that linked pins share an I/O type and wake-up changes adjust the other rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel
{
    public class HwOptionNy9UbViewModel : AbstractHwOptionViewModel
    {
        /// <summary>
        /// Each child view model is created once and exposed read-only, so bindings keep the same
        /// instances while Load replaces only their values.
        /// </summary>
        private readonly TxOptionViewModel _txOptionVm = new TxOptionViewModel();
        public TxOptionViewModel TxOptionVm => _txOptionVm;

        private readonly RxOptionViewModel _rxOptionVm = new RxOptionViewModel();
        public RxOptionViewModel RxOptionVm => _rxOptionVm;

        private readonly KeyScanFreqViewModel _keyScanFreqVm = new KeyScanFreqViewModel();
        public KeyScanFreqViewModel KeyScanFreqVm => _keyScanFreqVm;

        private readonly LvdViewModel _lvdVm = new LvdViewModel();
        public LvdViewModel LvdVm => _lvdVm;

        private readonly LvrViewModel _lvrVm = new LvrViewModel();
        public LvrViewModel LvrVm => _lvrVm;

        private readonly SystemClockOptionViewModel _systemClockVm = new SystemClockOptionViewModel();
        public SystemClockOptionViewModel SystemClockVm => _systemClockVm;

        private readonly RxDataDumpViewModel _rxDataDumpVm = new RxDataDumpViewModel();
        public RxDataDumpViewModel RxDataDumpVm => _rxDataDumpVm;

        private readonly TxSlewRateViewModel _txSlewRateVm = new TxSlewRateViewModel();
        public TxSlewRateViewModel TxSlewRateVm => _txSlewRateVm;

        /// <summary>
        /// Shared enable/disable control that Load configures for the IR TX to PD.0 option; it is
        /// shown only for NY9UAK.
        /// </summary>
        private readonly EnableDisableViewModel _txToPD0Vm = new EnableDisableViewModel();
        public EnableDisableViewModel TxToPD0Vm => _txToPD0Vm;

        #region P Ports Properties

        /// <summary>
        /// One row per NY9UB pin, in the mask ROM's pin order; SaveIoModelGroup matches rows to
        /// pins by this position, so the order must stay the same as Pins.
        /// </summary>
        private readonly ObservableCollection<IoModel> _ioModelGroup;

        private Visibility _ioVisibility;

        /// <summary>
        /// Load sets this Collapsed for NY9UAJ and NY9UAK and Visible for every other id, the
        /// opposite of WakeupColumnVisibility; the setter notifies only on a real change.
        /// </summary>
        public Visibility IoVisibility
        {
            get => _ioVisibility;
            set
            {
                if (_ioVisibility == value)
                {
                    return;
                }

                _ioVisibility = value;
                RaisePropertyChanged();
            }
        }

        private Visibility _wakeupColumnVisibility;

        public Visibility WakeupColumnVisibility
        {
            get => _wakeupColumnVisibility;
            set
            {
                if (_wakeupColumnVisibility == value)
                {
                    return;
                }

                _wakeupColumnVisibility = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<IoModel> IoModelGroup => _ioModelGroup;

        #endregion

        /// <summary>
        /// Labels for the two system clock choices; Load assigns them to the high and low options
        /// of the clock selector.
        /// </summary>
        private const string SystemClock8M = "1 MHz";
        private const string SystemClock16M = "2 MHz";

        /// <summary>
        /// Symmetric pairs of pins whose I/O types are kept equal: each key maps to its partner and
        /// the partner maps back, so IoTypeChanged mirrors a change made on either side. Pins not
        /// listed, such as the PD pins, change alone.
        /// </summary>
        private static readonly Dictionary<string, string> PinLinkMapping = new Dictionary<string, string>
        {
            { "PA.0", "PA.1" }, { "PA.1", "PA.0" },
            { "PA.2", "PA.3" }, { "PA.3", "PA.2" },
            { "PB.0", "PB.1" }, { "PB.1", "PB.0" },
            { "PB.2", "PB.3" }, { "PB.3", "PB.2" },
            { "PC.0", "PC.1" }, { "PC.1", "PC.0" },
            { "PC.2", "PC.3" }, { "PC.3", "PC.2" }
        };

        /// <summary>
        /// Held mask ROM cast from the constructor argument; Save always writes into this instance,
        /// even after Load has shown values from a ROM rebuilt from a file.
        /// </summary>
        private readonly NY9UBMaskRom _maskRom;

        public HwOptionNy9UbViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config) : base(maskRom, config)
        {
            _maskRom = maskRom as NY9UBMaskRom;

            _ioModelGroup = new ObservableCollection<IoModel>();

            Initialize(config);
        }

        /// <summary>
        /// With a null or empty path the held ROM is shown as is; otherwise the file is read and a
        /// mask ROM body for the same id is filled from it, and each failed check raises
        /// ArgumentException with a message from MessageService.
        /// </summary>
        protected override void Load(string filePath)
        {
            NY9UBMaskRom sourceRom = _maskRom;
            if (!string.IsNullOrEmpty(filePath))
            {
                // The file must hold an NY9UB configure file; any other kind is rejected with
                // message E0000.
                IConfigureFile configureFile = ConfigureFileManager.Read(filePath).ConfigureFile;
                if (!(configureFile is NY9UBConfigureFile ny9UbFile))
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                // A mask ROM body for the held ROM's id receives the file data; its family must
                // match the file's chip family, or E0001 is raised.
                IMicronMaskRom maskRom = (IMicronMaskRom)MaskRomManager.GetBody(_maskRom.Id);
                if (maskRom.Family != ny9UbFile.ChipFamily)
                {
                    throw new ArgumentException(string.Format(MessageService.GetMessageString("E0001"), MessageService.Replace("NY9UB")));
                }

                // The ref argument lets LoadFrom hand back a different instance, so the cast below
                // is done on the result.
                if (ConfigBlockConverter.LoadFrom(ny9UbFile.Data, ref maskRom) == false)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                sourceRom = maskRom as NY9UBMaskRom;
                if (sourceRom == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                // Old rows are dropped only on file loads, so the rows built by CreateIoModelGroup
                // replace them; with an empty path nothing is cleared and new rows are appended to
                // any already present.
                _ioModelGroup.Clear();
            }

            CreateIoModelGroup(sourceRom);

            TxOptionVm.TxOption = sourceRom.TxOption;
            RxOptionVm.RxOption = sourceRom.RxOption;

            KeyScanFreqVm.KeyScanFreq = sourceRom.KeyScanFreq;
            LvdVm.LvdVoltage = sourceRom.LvdVoltage;
            LvrVm.LvrEnable = sourceRom.LvrEnable;
            LvrVm.LvrVoltage = sourceRom.LvrVoltage;
            // The Lvr voltage control is always collapsed in this window, whatever the loaded ROM
            // holds.
            LvrVm.VoltageVisibility = Visibility.Collapsed;

            SystemClockVm.HighClockText = SystemClock16M;
            SystemClockVm.LowClockText = SystemClock8M;
            // Only Hz8000k maps to the low choice; every other stored clock shows as high, and
            // Save turns high into Hz16000k.
            SystemClockVm.SystemClock = sourceRom.SystemClock == SystemClock.Hz8000k ? SysClock.Low : SysClock.High;

            RxDataDumpVm.RxDataDump = sourceRom.RxDataDump;

            TxSlewRateVm.TxSlewRate = sourceRom.TxSlewRate;

            // The IR TX to PD.0 switch is shown only for NY9UAK and defaults to Disable.
            TxToPD0Vm.ControlVisibility =
                sourceRom.Id == MaskRomId.NY9UAK ? Visibility.Visible : Visibility.Collapsed;
            TxToPD0Vm.DefaultOption = OptionSwitch.Disable;
            TxToPD0Vm.HeaderText = "IR TX to PD.0";
            TxToPD0Vm.IsEnable = true;
            TxToPD0Vm.Option = sourceRom.TxToPD0;

            // NY9UAJ and NY9UAK hide the I/O area and show the wake-up column; every other id gets
            // the reverse.
            IoVisibility = sourceRom.Id == MaskRomId.NY9UAJ
                           || sourceRom.Id == MaskRomId.NY9UAK
                               ? Visibility.Collapsed
                               : Visibility.Visible;

            WakeupColumnVisibility = sourceRom.Id == MaskRomId.NY9UAJ
                                     || sourceRom.Id == MaskRomId.NY9UAK
                                         ? Visibility.Visible
                                         : Visibility.Collapsed;
        }

        /// <summary>
        /// Writes every edited value into the held mask ROM, pin rows first, and creates a
        /// configure file only when a path is given; with an empty path the ROM is updated in
        /// memory only.
        /// </summary>
        protected override void Save(string filePath)
        {
            SaveIoModelGroup();

            _maskRom.TxOption = TxOptionVm.TxOption;
            _maskRom.RxOption = RxOptionVm.RxOption;

            _maskRom.KeyScanFreq = KeyScanFreqVm.KeyScanFreq;
            _maskRom.LvdVoltage = LvdVm.LvdVoltage;
            _maskRom.LvrEnable = LvrVm.LvrEnable;
            _maskRom.LvrVoltage = LvrVm.LvrVoltage;
            // The selection is compared with SysClock.Low by numeric value; a match gives Hz8000k
            // and anything else gives Hz16000k.
            _maskRom.SystemClock = (int)SystemClockVm.SystemClock == (int)SysClock.Low
                                   ? SystemClock.Hz8000k
                                   : SystemClock.Hz16000k;
            _maskRom.RxDataDump = RxDataDumpVm.RxDataDump;

            _maskRom.TxSlewRate = TxSlewRateVm.TxSlewRate;

            _maskRom.TxToPD0 = TxToPD0Vm.Option;

            if (!string.IsNullOrEmpty(filePath))
            {
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
            }
        }

        /// <summary>
        /// Builds one grid row per NY9UB pin, skipping pins of other types, and derives each row's
        /// I/O type from the pin's PinType, OutputInitial and InputType.
        /// </summary>
        private void CreateIoModelGroup(NY9UBMaskRom maskRom)
        {
            // cnt counts only added rows, so the background brush alternates across the grid; for
            // example the third row gets BackgroundBrushList[2 % 2], index 0.
            int cnt = 0;
            foreach (var pin in maskRom.Pins)
            {
                if (pin is NY9UBMicronPin pinOption)
                {
                    // The name is the port string plus the pin number, in the same form as the
                    // PinLinkMapping keys, which the link lookups and name checks below depend on.
                    // The I/O type starts as InputPullHigh and keeps that value for a pin whose
                    // PinType is neither Input nor OutPut.
                    var ioModel = new IoModel
                    {
                        PinName = $"{pin.Port.GetPortString()}.{pin.Feet}",
                        IoType = IoType.InputPullHigh,
                        TScanEnable = pinOption.TScanEnable,
                        BackgroundBrush = BackgroundBrushList[cnt % 2]
                    };
                    // All five choice columns get the same visibility from GetVisibility: hidden
                    // for PD pins unless the chip is NY9UAJ or NY9UAK.
                    ioModel.OpenDrainVisibility = GetVisibility(ioModel);
                    ioModel.OutputLowVisibility = GetVisibility(ioModel);
                    ioModel.OutputHighVisibility = GetVisibility(ioModel);
                    ioModel.FloatingVisibility = GetVisibility(ioModel);
                    ioModel.PullHighVisibility = GetVisibility(ioModel);

                    ioModel.WakeupOptionChangeAction = WakeupOptionChanged;
                    // Only names containing PA or PD.0 offer the wake-up choice; Hidden rather
                    // than Collapsed keeps the cell's space in the row.
                    ioModel.WakeupOptionVisibility = ioModel.PinName.Contains("PA") || ioModel.PinName.Contains("PD.0")
                                                     ? Visibility.Visible
                                                     : Visibility.Hidden;
                    ioModel.WakeupEnable = pinOption.WakeupEnable;
                    // Whether the wake-up cell can be toggled depends on the pin supporting
                    // Function59, and OnCellChanged checks this before toggling.
                    ioModel.IsWakeupEnableSelect = pin.Supports(MicronPinFunction.Function59);

                    if (ioModel.WakeupOptionVisibility == Visibility.Visible)
                    {
                        if (maskRom.Id == MaskRomId.NY9UAJ
                            || maskRom.Id == MaskRomId.NY9UAK)
                        {
                            // On NY9UAJ and NY9UAK, the T-Scan cell of a wake-up pin is editable
                            // only while its wake-up is enabled; WakeupOptionChanged keeps this in
                            // step afterwards.
                            ioModel.IsTScanEnable = ioModel.WakeupEnable == OptionSwitch.Enable;
                        }
                    }

                    // The link callback is attached before the stored type is applied below.
                    ioModel.IoTypeChangeAction = IoTypeChanged;
                    // Input with initial Low becomes an I/O type (pull-high or open drain), plain
                    // input becomes pull-high or floating, and output becomes initial low or high;
                    // for example Input, Low, OpenDrain gives IoOpenDrain.
                    if (pinOption.PinType == MicronPinType.Input
                        && pinOption.OutputInitial == OutputInitial.Low)
                    {
                        ioModel.IoType = pinOption.InputType == MicronPinInputType.PullHigh ? IoType.IoPullHigh : IoType.IoOpenDrain;
                    }
                    else if (pinOption.PinType == MicronPinType.Input)
                    {
                        ioModel.IoType = pinOption.InputType == MicronPinInputType.PullHigh ? IoType.InputPullHigh : IoType.InputFloating;
                    }
                    else if (pinOption.PinType == MicronPinType.OutPut)
                    {
                        ioModel.IoType = pinOption.OutputInitial == OutputInitial.Low ? IoType.InitialOutputLow : IoType.InitialOutputHigh;
                    }

                    _ioModelGroup.Add(ioModel);

                    cnt++;
                }
            }
        }

        /// <summary>
        /// Writes each row back into the matching NY9UB pin of the held ROM by position, the
        /// inverse of the mapping in CreateIoModelGroup. A row whose name differs from the pin's is
        /// skipped without advancing cnt, so the same row is compared with the next pin.
        /// </summary>
        private void SaveIoModelGroup()
        {
            int cnt = 0;
            foreach (var pin in _maskRom.Pins)
            {
                if (pin is NY9UBMicronPin pinOption)
                {
                    var ioModel = IoModelGroup[cnt];
                    var portString = $"{pin.Port.GetPortString()}.{pin.Feet}";
                    if (ioModel.PinName != portString)
                    {
                        continue;
                    }

                    // Each I/O type sets all three pin fields, so reloading through
                    // CreateIoModelGroup gives the same type back; for example InputFloating is
                    // stored as Input, NoOutput, OpenDrain and is read back as InputFloating
                    // because OutputInitial is not Low.
                    switch (ioModel.IoType)
                    {
                        case IoType.IoPullHigh:
                            pinOption.OutputInitial = OutputInitial.Low;
                            pinOption.PinType = MicronPinType.Input;
                            pinOption.InputType = MicronPinInputType.PullHigh;
                            break;
                        case IoType.IoOpenDrain:
                            pinOption.OutputInitial = OutputInitial.Low;
                            pinOption.PinType = MicronPinType.Input;
                            pinOption.InputType = MicronPinInputType.OpenDrain;
                            break;
                        case IoType.InitialOutputLow:
                            pinOption.OutputInitial = OutputInitial.Low;
                            pinOption.PinType = MicronPinType.OutPut;
                            pinOption.InputType = MicronPinInputType.NoPull;
                            break;
                        case IoType.InitialOutputHigh:
                            pinOption.OutputInitial = OutputInitial.High;
                            pinOption.PinType = MicronPinType.OutPut;
                            pinOption.InputType = MicronPinInputType.NoPull;
                            break;
                        case IoType.InputFloating:
                            pinOption.OutputInitial = OutputInitial.NoOutput;
                            pinOption.PinType = MicronPinType.Input;
                            pinOption.InputType = MicronPinInputType.OpenDrain;
                            break;
                        case IoType.InputPullHigh:
                            pinOption.OutputInitial = OutputInitial.NoOutput;
                            pinOption.PinType = MicronPinType.Input;
                            pinOption.InputType = MicronPinInputType.PullHigh;
                            break;
                    }

                    // T-Scan is copied for every pin, whether or not its cell was editable.
                    pinOption.TScanEnable = ioModel.TScanEnable;
                    // P0.3, PD.0은 wakeupEnable 1로 설정해도 IOB에서는 항상 비활성화입니다.
                    // Only PA pins and PD.0 offer the wake-up choice in the grid; every other pin
                    // is written as wake-up enabled.
                    pinOption.WakeupEnable = pinOption.Port == MicronPort.P0
                                             || pinOption.Port == MicronPort.PD && pinOption.Feet == 0
                                                 ? ioModel.WakeupEnable
                                                 : OptionSwitch.Enable;

                    // The loop stops once every row has been used, so pins beyond the row count
                    // keep their values and the index never runs past the end.
                    cnt++;
                    if (cnt == IoModelGroup.Count)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Treats a click on a grid cell as an edit and chooses the change by substring matches on
        /// the column header text, so renaming a header in the view changes which branch runs.
        /// </summary>
        public override void OnCellChanged(DataGridCellInfo cellInfo)
        {
            if (!(cellInfo.Item is IoModel ioModel))
            {
                return;
            }

            var dataGridCellColumn = cellInfo.Column;
            if (dataGridCellColumn == null)
            {
                return;
            }

            var columnContent = dataGridCellColumn.Header.ToString();
            // The T-Scan and Wakeup columns toggle a switch between Enable and Disable, each only
            // when the row allows it.
            if (columnContent.Contains("T-Scan"))
            {
                if (!ioModel.IsTScanEnable)
                {
                    return;
                }

                ioModel.TScanEnable = ioModel.TScanEnable == OptionSwitch.Enable ? OptionSwitch.Disable : OptionSwitch.Enable;
                return;
            }
            else if (columnContent.Contains("Wakeup"))
            {
                if (ioModel.WakeupOptionVisibility != Visibility.Visible
                    || ioModel.IsWakeupEnableSelect == false)
                {
                    return;
                }

                ioModel.WakeupEnable = ioModel.WakeupEnable == OptionSwitch.Enable ? OptionSwitch.Disable : OptionSwitch.Enable;
                return;
            }
            else if (ioModel.OpenDrainVisibility == Visibility.Hidden)
            {
                // Rows whose choice columns are hidden (PD pins outside NY9UAJ and NY9UAK) are set
                // to IoPullHigh by a click in any other column.
                ioModel.IoType = IoType.IoPullHigh;
                return;
            }

            // IoPullHigh is the fallback state. Clicking the column of the row's current type
            // returns the row to it, and the I/O Pull-High column always sets it. Example: a row
            // at InitialOutputLow clicked under an Initial Low header becomes IoPullHigh, and a
            // second click makes it InitialOutputLow again. I/O headers are checked first, so a
            // header naming both I/O and Pull-High takes this branch.
            if (columnContent.Contains("I/O"))
            {
                if (columnContent.Contains("Pull-High"))
                {
                    ioModel.IoType = IoType.IoPullHigh;
                }
                else if (columnContent.Contains("Open Drain"))
                {
                    ioModel.IoType = ioModel.IoType == IoType.IoOpenDrain ? IoType.IoPullHigh : IoType.IoOpenDrain;
                }
            }
            else if (columnContent.Contains("Initial"))
            {
                if (columnContent.Contains("Low"))
                {
                    ioModel.IoType = ioModel.IoType == IoType.InitialOutputLow ? IoType.IoPullHigh : IoType.InitialOutputLow;
                }
                else if (columnContent.Contains("High"))
                {
                    ioModel.IoType = ioModel.IoType == IoType.InitialOutputHigh ? IoType.IoPullHigh : IoType.InitialOutputHigh;
                }
            }
            else
            {
                // Any header not matched above counts as an input column: Pull-High toggles
                // InputPullHigh, and any other header toggles InputFloating.
                if (columnContent.Contains("Pull-High"))
                {
                    ioModel.IoType = ioModel.IoType == IoType.InputPullHigh ? IoType.IoPullHigh : IoType.InputPullHigh;
                }
                else
                {
                    ioModel.IoType = ioModel.IoType == IoType.InputFloating ? IoType.IoPullHigh : IoType.InputFloating;
                }
            }
        }

        /// <summary>
        /// Called by a row when its I/O type changes; copies that type to the pin paired with it in
        /// PinLinkMapping, so setting PB.2 to InitialOutputHigh also sets PB.3 to
        /// InitialOutputHigh. Unpaired pins, and pairs with a member missing from the grid, are
        /// left alone.
        /// </summary>
        private void IoTypeChanged(string pinName)
        {
            if (!PinLinkMapping.TryGetValue(pinName, out var pinLink))
            {
                return;
            }

            int sourceIndex = -1;
            int targetIndex = -1;

            // The whole list is scanned, so if a name appeared twice the last match would be used.
            for (int i = 0; i < _ioModelGroup.Count; i++)
            {
                if (_ioModelGroup[i].PinName == pinName)
                {
                    sourceIndex = i;
                }

                if (_ioModelGroup[i].PinName == pinLink)
                {
                    targetIndex = i;
                }
            }

            if (-1 == sourceIndex || -1 == targetIndex)
            {
                return;
            }

            var type = _ioModelGroup[sourceIndex].IoType;
            _ioModelGroup[targetIndex].IoType = type;
        }

        /// <summary>
        /// Called by a row when its wake-up switch changes, and acts only on NY9UAJ and NY9UAK. The
        /// changed row's T-Scan editability follows its own WakeupEnable. When the change is a
        /// disable, every other wake-up row that is also disabled is set back to Enable, which
        /// leaves the changed pin as the only disabled one among those rows.
        /// </summary>
        private void WakeupOptionChanged(string pinName, OptionSwitch isEnable)
        {
            if (_maskRom.Id != MaskRomId.NY9UAJ
                && _maskRom.Id != MaskRomId.NY9UAK)
            {
                return;
            }

            foreach (var ioModel in _ioModelGroup)
            {
                if (ioModel.PinName == pinName)
                {
                    // The row's current WakeupEnable is read here, not the isEnable argument.
                    ioModel.IsTScanEnable = ioModel.WakeupEnable == OptionSwitch.Enable;
                    continue;
                }

                if (ioModel.WakeupOptionVisibility == Visibility.Visible)
                {
                    if (isEnable == OptionSwitch.Disable
                        && ioModel.WakeupEnable == OptionSwitch.Disable)
                    {
                        ioModel.WakeupEnable = OptionSwitch.Enable;
                    }
                }
            }
        }

        /// <summary>
        /// Hides a pin's choice columns when its name contains PD and the chip is neither NY9UAJ
        /// nor NY9UAK; all other pins show them. OnCellChanged relies on the hidden OpenDrain
        /// column to keep such rows at IoPullHigh.
        /// </summary>
        private Visibility GetVisibility(IoModel ioModel)
        {
            if (ioModel.PinName.Contains("PD")
                && _maskRom.Id != MaskRomId.NY9UAJ
                && _maskRom.Id != MaskRomId.NY9UAK)
            {
                return Visibility.Hidden;
            }

            return Visibility.Visible;
        }
    }
}
