/*
 * Edits the hardware mask options of an NY6 chip in a WPF window. Per-pin settings live in a data
 * grid of IoModel rows, and option panels cover IR, pull-high resistor, VDD, PWM current, SPI,
 * PowerOk, memory lock and LVD. Load copies values into the rows and panel view models, either
 * from the current mask ROM or from a configure file read into a fresh mask ROM body. Save copies
 * them back into the NY6MaskRom and may write a configure file. The chip series chosen at
 * construction decides which panels show, the grid row height, and which pin options can be
 * toggled. Grid clicks arrive through OnCellChanged, and IoModel callbacks route pull-high, IR and
 * comparator changes to handlers that enable or lock related options.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Bin;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.Gui.Properties;
using Quaneno.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.ViewModel.UserControls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.ViewModel
{
    /// <summary>
    /// Holds one NY6MaskRom and the panel view models bound by the view; the panels are created
    /// with the instance and exposed read-only, so bindings keep the same objects across Load
    /// calls.
    /// </summary>
    public class HwOptionNy6ViewModel : AbstractHwOptionViewModel
    {
        /// <summary>
        /// The caller's mask ROM cast to NY6MaskRom; Save writes into it, and the constructor needs
        /// it non-null for its series checks.
        /// </summary>
        private readonly NY6MaskRom _maskRom;

        /// <summary>
        /// Label for the PWM panel's large choice; Load and Save map that choice to
        /// PwmCurrent.Ultra in the core enum.
        /// </summary>
        private const string PwmLargeText = "Ultra";
        private const string PullHighResistorStrongText = "Strong (100K)";
        private const string PullHighResistorWeakText = "Weak (1.2M)";

        private const string LvdLevelSelectionTitle = "LVD Selection";
        /// <summary>
        /// Option one maps to LvdSelectSet1 enabled and option two to disabled; see Load and Save.
        /// </summary>
        private const string LvdLevelSelectionOnptionOne = "2.4V / 2.8V / 3.6V / 4.1V";
        private const string LvdLevelSelectionOnptionTwo = "2.0V / 2.2V / 3.0V / 3.3V";

        /// <summary>
        /// Package test mode settings from the window config; pins named there as test input or
        /// output lose their IR and reset choices.
        /// </summary>
        private PackageTestModeOption _packageTestModeOption;
        /// <summary>
        /// One IoModel per NY6 pin in Pins order; SaveIoModelGroup relies on that order to match
        /// rows to pins by index.
        /// </summary>
        private readonly ObservableCollection<IoModel> _ioModelGroup;

        /// <summary>
        /// Registry value name, under RegKeyName, that records whether the SVDD warning is
        /// suppressed; W0003 is the message id shown in that warning.
        /// </summary>
        private const string VDDWarningName = "VDDWarning";
        private const string VDDWarningLabel = "W0003";

        /// <summary>
        /// Each panel view model is created once with the instance; Load sets its values and Save
        /// reads them back.
        /// </summary>
        private readonly IrFrequencyOptionViewModel _irFrequencyVm = new IrFrequencyOptionViewModel();
        private readonly IrCarrierOptionViewModel _irCarrierVm = new IrCarrierOptionViewModel();
        private readonly PullHighResistorOptionViewModel _pullHighResistorVm = new PullHighResistorOptionViewModel();
        private readonly VddOptionViewModel _vddVm = new VddOptionViewModel();
        private readonly PwmCurrentOptionViewModel _pwmCurrentVm = new PwmCurrentOptionViewModel();
        private readonly PhCounterFunctionOptionViewModel _phCounterFunctionVm = new PhCounterFunctionOptionViewModel();
        private readonly SpiOptionViewModel _spiOptionVm = new SpiOptionViewModel();
        private readonly PowerOkOptionViewModel _powerOkVm = new PowerOkOptionViewModel();
        private readonly MemLockFunctionOptionViewModel _memLockFunctionVm = new MemLockFunctionOptionViewModel();
        private readonly CustomTwoOptionViewModel _lvdLevelSelectionVm = new CustomTwoOptionViewModel();

        public IrFrequencyOptionViewModel IrFrequencyVm => _irFrequencyVm;
        public IrCarrierOptionViewModel IrCarrierVm => _irCarrierVm;
        public PullHighResistorOptionViewModel PullHighResistorVm => _pullHighResistorVm;
        public VddOptionViewModel VddVm => _vddVm;
        public PwmCurrentOptionViewModel PwmCurrentVm => _pwmCurrentVm;
        public PhCounterFunctionOptionViewModel PhCounterFunctionVm => _phCounterFunctionVm;
        public SpiOptionViewModel SpiOptionVm => _spiOptionVm;
        public PowerOkOptionViewModel PowerOkVm => _powerOkVm;
        public MemLockFunctionOptionViewModel MemLockFunctionVm => _memLockFunctionVm;
        public CustomTwoOptionViewModel LvdLevelSelectionVm => _lvdLevelSelectionVm;
        public ObservableCollection<IoModel> IoModelGroup => _ioModelGroup;

        /// <summary>
        /// Registry key path for the warning flag; if left empty, ShowSVDDWarningMessage fills in a
        /// default on first use.
        /// </summary>
        public string RegKeyName = "";

        /// <summary>
        /// maskRom must be an NY6MaskRom, otherwise _maskRom is null and the series checks below
        /// throw NullReferenceException.
        /// </summary>
        public HwOptionNy6ViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config)
        {
            _maskRom = maskRom as NY6MaskRom;
            _ioModelGroup = new ObservableCollection<IoModel>();
            _packageTestModeOption = config.PackageTestModeOption;

            IsEngineerMode = isEngineerMode;
            IsQuanenoEngineerMode = isQuanenoEngineerMode;

            Initialize(config);

            // The SPI panel defaults to visible, with its engineer options shown only in Quaneno
            // engineer mode; the LVD panel defaults to hidden, and the series branches below may
            // override both.
            SpiOptionVm.ControlVisibility = Visibility.Visible;
            SpiOptionVm.EngineerOptionVisibility = IsQuanenoEngineerMode ? Visibility.Visible : Visibility.Collapsed;

            LvdLevelSelectionVm.ControlVisibility = Visibility.Collapsed;

            // Layout per series: Ny6V018A hides memory lock with a 219 row; Ny6V018AH shows memory
            // lock and LVD but hides SPI with 241; Ny6V024A uses 395; any other series keeps the
            // expand button and uses 393.
            if (new ChipSeries[] { ChipSeries.Ny6V018A }.Any(series => series == _maskRom.Series))
            {
                ExpandBtnVisibility = Visibility.Collapsed;
                MemLockFunctionVm.ControlVisibility = Visibility.Collapsed;
                DataGridRowHeight = new GridLength(219);
            }
            else if (new ChipSeries[] { ChipSeries.Ny6V018AH }.Any(series => series == _maskRom.Series))
            {
                ExpandBtnVisibility = Visibility.Collapsed;
                MemLockFunctionVm.ControlVisibility = Visibility.Visible;
                DataGridRowHeight = new GridLength(241);
                SpiOptionVm.ControlVisibility = Visibility.Collapsed;
                LvdLevelSelectionVm.ControlVisibility = Visibility.Visible;
            }
            else if (new ChipSeries[] { ChipSeries.Ny6V024A }.Any(series => series == _maskRom.Series))
            {
                ExpandBtnVisibility = Visibility.Collapsed;
                MemLockFunctionVm.ControlVisibility = Visibility.Visible;
                DataGridRowHeight = new GridLength(395);
            }
            else
            {
                ExpandBtnVisibility = Visibility.Visible;
                MemLockFunctionVm.ControlVisibility = Visibility.Visible;
                DataGridRowHeight = new GridLength(393);
            }

        }

        /// <summary>
        /// With a non-empty path the values come from a configure file read into a new mask ROM
        /// body; with an empty path they come from _maskRom itself. Either way only the view models
        /// are filled, and _maskRom changes only when Save runs.
        /// </summary>
        protected override void Load(string filePath)
        {
            var maskRom = _maskRom;
            if (!string.IsNullOrEmpty(filePath))
            {
                // The file must be an NY6 configure file; any other kind fails with E0000.
                var configureFile = ConfigureFileManager.Read(filePath).ConfigureFile as NY6ConfigureFile;
                if (configureFile == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                // A fresh body for the same mask ROM id receives the file data, so the file's chip
                // family must equal that body's family or E0001 is raised.
                IMicronMaskRom body = (IMicronMaskRom)MaskRomManager.GetBody(_maskRom.Id);

                if (body.Family != configureFile.ChipFamily)
                {
                    throw new ArgumentException(string.Format(MessageService.GetMessageString("E0001"), MessageService.Replace("NY6")));
                }

                // LoadFrom fills body from the file data starting at offset 0 and reports failure
                // by returning false.
                if (!ConfigBlockConverter.LoadFrom(configureFile.Data, ref body, 0))
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                maskRom = body as NY6MaskRom;
                if (maskRom == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                // Old rows are dropped so the rows built from the file replace them instead of
                // being appended; with an empty path the collection is not cleared here.
                _ioModelGroup.Clear();
            }

            // Rows are built first, because IR-capable pins call IrChangedHandler, which sets the
            // enable state of the IR panels filled just below.
            CreateIoModelGroup(maskRom);
            IrFrequencyVm.Freq500Visibility = Visibility.Visible;
            IrFrequencyVm.IrFrequency = maskRom.IrFrequency;
            IrCarrierVm.IrCarrier = maskRom.IrCarry;
            IrCarrierVm.DefaultIrCarrier = IrCarry.QMHz;

            PullHighResistorVm.StrongText = PullHighResistorStrongText;
            PullHighResistorVm.WeakText = PullHighResistorWeakText;
            PullHighResistorVm.PullHighResistor = maskRom.PullHightResistor;
            PullHighResistorVm.DefaultPullHighR = PullHighR.Strong;

            VddVm.Vdd = maskRom.VddVoltage;
            PwmCurrentVm.LargeText = PwmLargeText;
            // Core Ultra shows as the panel's Large and every other core value as Normal; Save
            // maps back the same way, so any value other than Ultra becomes Normal after a round
            // trip.
            PwmCurrentVm.PwmCurrent = maskRom.PwmCurrent == Quaneno.Core.PwmCurrent.Ultra ? Common.ViewModel.PwmCurrent.Large : Common.ViewModel.PwmCurrent.Normal;
            PwmCurrentVm.PwmCurrentVisibility = Visibility.Visible;

            SpiOptionVm.SystemClock = maskRom.SpiClockSource;
            PhCounterFunctionVm.PhCounterFunction = maskRom.PhCounterFunction;
            SpiOptionVm.SpiEnable = maskRom.SpiEnable;
            // SPI can be switched on only for series other than Ny6V018A and Ny6V018AH.
            SpiOptionVm.IsSpiEnable = new ChipSeries[] { ChipSeries.Ny6V018A, ChipSeries.Ny6V018AH }.All(series => series != maskRom.Series);
            SpiOptionVm.SpiSupplyVdd = maskRom.SpiSupplyVdd;
            SpiOptionVm.SpiPlayMode = maskRom.SpiPlayMode;
            SpiOptionVm.SystemClock = maskRom.SpiClockSource;
            PowerOkVm.PowerOk = maskRom.PowerOk;
            // Memory lock is shown as disabled whatever the mask ROM holds; Save then writes the
            // panel value back.
            MemLockFunctionVm.MemLockFunction = OptionSwitch.Disable;

            LvdLevelSelectionVm.HeaderText = LvdLevelSelectionTitle;
            LvdLevelSelectionVm.OptionOneText = LvdLevelSelectionOnptionOne;
            LvdLevelSelectionVm.OptionTwoText = LvdLevelSelectionOnptionTwo;
            LvdLevelSelectionVm.DefaultOption = OptionSelect.OptionOne;
            // LvdSelectSet1 Disable shows as option two and any other value as option one; Save
            // writes option two as Disable and option one as Enable.
            LvdLevelSelectionVm.Option = maskRom.LvdSelectSet1 == OptionSwitch.Disable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
        }

        /// <summary>
        /// Pin rows are written first and then each panel value goes into _maskRom, so the
        /// configure file created afterwards contains both.
        /// </summary>
        protected override void Save(string filePath)
        {
            SaveIoModelGroup();

            _maskRom.IrFrequency = IrFrequencyVm.IrFrequency;
            _maskRom.IrCarry = IrCarrierVm.IrCarrier;
            _maskRom.PullHightResistor = PullHighResistorVm.PullHighResistor;
            _maskRom.VddVoltage = VddVm.Vdd;
            _maskRom.PwmCurrent = PwmCurrentVm.PwmCurrent == Common.ViewModel.PwmCurrent.Large ? Quaneno.Core.PwmCurrent.Ultra : Quaneno.Core.PwmCurrent.Normal;
            _maskRom.SpiClockSource = SpiOptionVm.SystemClock;
            // These switches are written from what the panels show, so the PhCounter, SPI
            // enable, play mode and PowerOk values are saved back.
            _maskRom.PhCounterFunction = PhCounterFunctionVm.PhCounterFunction;
            _maskRom.SpiEnable = SpiOptionVm.SpiEnable;
            _maskRom.SpiSupplyVdd = SpiOptionVm.SpiSupplyVdd;
            _maskRom.SpiPlayMode = SpiOptionVm.SpiPlayMode;
            _maskRom.SpiClockSource = SpiOptionVm.SystemClock;
            _maskRom.PowerOk = PowerOkVm.PowerOk;
            _maskRom.MemLockFunction = MemLockFunctionVm.MemLockFunction;
            _maskRom.LvdSelectSet1 = LvdLevelSelectionVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Disable : OptionSwitch.Enable;

            // An empty path updates only the in-memory mask ROM.
            if (!string.IsNullOrEmpty(filePath))
            {
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
            }

            // The SVDD warning is considered only for series that have SPI, and not when
            // SaveDirectly is set; it runs after the file is written, so the dialog does not
            // affect what was saved.
            if (new ChipSeries[] { ChipSeries.Ny6V018A, ChipSeries.Ny6V018AH }.All(series => series != _maskRom.Series) && !SaveDirectly)
            {
                ShowSVDDWarningMessage(SpiOptionVm.SpiSupplyVdd);
            }
        }

        /// <summary>
        /// Warns when SPI supply VDD is not enabled, unless the registry flag says not to. The
        /// user's don't-show-again choice is stored only when the dialog closes with a true result.
        /// </summary>
        private void ShowSVDDWarningMessage(OptionSwitch SVDDSource)
        {
            if (SVDDSource == OptionSwitch.Enable)
            {
                return;
            }

            if (string.IsNullOrEmpty(RegKeyName))
            {
                RegKeyName = "Software\\Quaneno\\VALNEBEX";
            }
            object value = Registry.GetValue(RegistryLocation.LocalMachine, RegKeyName, VDDWarningName);
            // The comparison ignores case, so a stored "don't show" also suppresses the warning.
            if (value != null && string.Compare(value.ToString(), "Don't Show", true) == 0)
            {
                return;
            }

            var window = new MessageWindow(new MessageViewModel()
            {
                WindowTitle = "Warning",
                Message = MessageService.GetMessageString(VDDWarningLabel),
                DontShowText = MessageService.GetMessageString("M0003")
            });
            // With a parent window the dialog borrows its icon and centers over it; otherwise it
            // centers on the screen.
            if (ParentWindow != null)
            {
                window.Icon = ParentWindow.Icon;
                window.Owner = ParentWindow;
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
            else
            {
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }

            window.ShowDialog();
            // Closing the dialog any way other than a true result leaves the registry untouched,
            // so the warning appears again next time.
            if (true != window.DialogResult)
            {
                return;
            }

            var vm = window.DataContext as MessageViewModel;
            if (vm == null)
            {
                return;
            }

            // The value is rewritten on every confirmed dialog, with "Show" when the box is
            // cleared.
            Registry.SetValue(RegistryLocation.LocalMachine, RegKeyName, VDDWarningName, vm.DontShowAgain ? "Don't Show" : "Show");
        }

        /// <summary>
        /// Builds one row per NY6MicronPin and skips other pin types. Row colors alternate by the
        /// count of rows added, so skipped pins do not break the stripes. Functions a pin does not
        /// support are hidden, keeping their grid space.
        /// </summary>
        private void CreateIoModelGroup(NY6MaskRom maskRom)
        {
            var index = 0;

            foreach (var pin in maskRom.Pins)
            {
                var nyPin = pin as NY6MicronPin;
                if (nyPin == null)
                {
                    continue;
                }

                var viewModel = new IoModel
                {
                    PinName = string.Format("{0}.{1}", ConvertUtility.GetPortString(nyPin.Port), nyPin.Feet),
                    IoType = IoType.Normal,
                    IsPullHighEnable = true,
                    IsRegPhEnable = true,
                    IsSinkTypeEnable = true,
                    PullHighChangedAction = PullHighChangedHandler,
                    RegPullHighEnable = nyPin.RegisterPH == OptionSwitch.Enable,
                    PullHighEnable = nyPin.PullHigh == OptionSwitch.Enable,
                    IrVisibility = nyPin.Supports(MicronPinFunction.Ir) ? Visibility.Visible : Visibility.Hidden,
                    ResetVisibility = nyPin.Supports(MicronPinFunction.Reset) ? Visibility.Visible : Visibility.Hidden,
                    CompVisibility = nyPin.Supports(MicronPinFunction.CompInput) || nyPin.Supports(MicronPinFunction.CompInput2) ? Visibility.Visible : Visibility.Hidden,
                    ConstantSinkVisibility = nyPin.Supports(MicronPinFunction.ConstantSink) ? Visibility.Visible : Visibility.Hidden,
                    BackgroundBrush = BackgroundBrushList[index % 2],
                    IrChangedAction = IrChangedHandler,
                    CompChangedAction = CompChangedHandler,
                };
                // Pin types without a case here, such as IoPORT, keep IoType.Normal from the
                // initializer.
                switch (nyPin.Type)
                {
                    case MicronPinType.Ir:
                        viewModel.IoType = IoType.Ir;
                        break;
                    case MicronPinType.Reset:
                        viewModel.IoType = IoType.Reset;
                        break;
                    case MicronPinType.Comparator:
                        viewModel.IoType = IoType.Comparator;
                        break;
                }

                // Large sink takes precedence: a pin with both LargeSink and ConstantSink enabled
                // shows as Large, and Save then writes ConstantSink as Disable.
                if (nyPin.LargeSink == OptionSwitch.Enable)
                {
                    viewModel.SinkType = SinkType.Large;
                }
                else if (nyPin.ConstantSink == OptionSwitch.Enable)
                {
                    viewModel.SinkType = SinkType.Constant;
                }
                else
                {
                    viewModel.SinkType = SinkType.Normal;
                }

                // Each IR-capable pin overwrites the IR panels' enable state, so the last
                // IR-capable pin in Pins decides it; with two such pins where only the first is
                // set to Ir, the panels end disabled.
                if (nyPin.Supports(MicronPinFunction.Ir))
                {
                    IrChangedHandler(nyPin.Type == MicronPinType.Ir);
                }

                // A pin used for package test input or output cannot be switched to IR or reset.
                if (_packageTestModeOption != null && _packageTestModeOption.IsPackageTestModeEnable)
                {
                    if (_packageTestModeOption.PackageTestModeInputPin == viewModel.PinName
                        || _packageTestModeOption.PackageTestModeOutputPin == viewModel.PinName)
                    {
                        viewModel.IrEnable = false;
                        viewModel.ResetEnable = false;
                    }
                }

                _ioModelGroup.Add(viewModel);
                // Applies the register pull-high lock to the new row; passing "Normal" makes the
                // handler do nothing, so rows without register pull-high keep their defaults.
                PullHighChangedHandler(viewModel.PinName, viewModel.RegPullHighEnable ? "Register" : "Normal");
                index++;
            }

            // Needs at least one NY6 pin, since an empty collection makes [0] throw. The PA.0/PA.1
            // pairing is applied only when the first row is a comparator, and CompChangedHandler
            // returns at once if that row's name is not in CompRelationMapping.
            var firstIoModel = _ioModelGroup[0];
            if (firstIoModel.IoType == IoType.Comparator)
            {
                CompChangedHandler(firstIoModel.PinName, true, IoType.Comparator);
            }
        }

        /// <summary>
        /// Writes rows back by position, so row i goes to Pins[i]; this matches only while the row
        /// order equals the Pins order built by CreateIoModelGroup. IoType.Normal and any other
        /// unlisted type become IoPORT.
        /// </summary>
        private void SaveIoModelGroup()
        {
            for (var i = 0; i < _maskRom.Pins.Count; i++)
            {
                var nyPin = _maskRom.Pins[i] as NY6MicronPin;
                if (nyPin != null)
                {
                    var ioModel = IoModelGroup[i];
                    switch (ioModel.IoType)
                    {
                        case IoType.Ir:
                            nyPin.Type = MicronPinType.Ir;
                            break;
                        case IoType.Reset:
                            nyPin.Type = MicronPinType.Reset;
                            break;
                        case IoType.Comparator:
                            nyPin.Type = MicronPinType.Comparator;
                            break;
                        default:
                            nyPin.Type = MicronPinType.IoPORT;
                            break;
                    }

                    // Both sink flags come from the single SinkType, so at most one of LargeSink
                    // and ConstantSink is written as Enable.
                    nyPin.PullHigh = ioModel.PullHighEnable ? OptionSwitch.Enable : OptionSwitch.Disable;
                    nyPin.RegisterPH = ioModel.RegPullHighEnable ? OptionSwitch.Enable : OptionSwitch.Disable;
                    nyPin.LargeSink = ioModel.SinkType == SinkType.Large ? OptionSwitch.Enable : OptionSwitch.Disable;
                    nyPin.ConstantSink = ioModel.SinkType == SinkType.Constant ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
            }
        }

        /// <summary>
        /// Toggles one pin option when a grid cell is clicked, picking the option by a substring of
        /// the column header. Branches are tested in order, so a header containing both "Register"
        /// and "Pull-High" toggles only register pull-high. Each toggle switches between that
        /// option and Normal.
        /// </summary>
        public override void OnCellChanged(DataGridCellInfo cellInfo)
        {
            var selectedIoModel = cellInfo.Item as IoModel;
            if (selectedIoModel == null)
            {
                return;
            }

            // A cell without a column has no header to match, so it is ignored.
            if (cellInfo.Column == null)
            {
                return;
            }

            var headerName = cellInfo.Column.Header.ToString();
            if (headerName.Contains("IR")
                && selectedIoModel.IrVisibility == Visibility.Visible
                && selectedIoModel.IrEnable)
            {
                selectedIoModel.IoType = selectedIoModel.IoType == IoType.Ir
                    ? IoType.Normal
                    : IoType.Ir;
            }
            else if (headerName.Contains("Reset")
                && selectedIoModel.ResetVisibility == Visibility.Visible
                && selectedIoModel.ResetEnable)
            {
                selectedIoModel.IoType = selectedIoModel.IoType == IoType.Reset
                    ? IoType.Normal
                    : IoType.Reset;
            }
            else if (headerName.Contains("Comparator")
                && selectedIoModel.ComparatorEnable)
            {
                // Pins of Ny6V018A and Ny6V018AH cannot be switched to or from comparator here.
                if (new ChipSeries[] { ChipSeries.Ny6V018A, ChipSeries.Ny6V018AH }.Any(series => series == _maskRom.Series) == true)
                {
                    return;
                }

                selectedIoModel.IoType = selectedIoModel.IoType == IoType.Comparator
                    ? IoType.Normal
                    : IoType.Comparator;
            }
            else if (headerName.Contains("Register"))
            {
                // IsRegPhEnable is false for pins locked by CompChangedHandler, which blocks this
                // toggle.
                if (!selectedIoModel.IsRegPhEnable)
                {
                    return;
                }

                selectedIoModel.RegPullHighEnable = !selectedIoModel.RegPullHighEnable;
            }
            else if (headerName.Contains("Pull-High"))
            {
                // IsPullHighEnable is false while register pull-high is on, and for comparator
                // pins outside Quaneno engineer mode, so pull-high cannot be toggled then.
                if(!selectedIoModel.IsPullHighEnable)
                {
                    return;
                }

                selectedIoModel.PullHighEnable = !selectedIoModel.PullHighEnable;
            }
            else if (headerName.Contains("Large Sink"))
            {
                if (!selectedIoModel.IsSinkTypeEnable)
                {
                    return;
                }

                selectedIoModel.SinkType = selectedIoModel.SinkType == SinkType.Large
                    ? SinkType.Normal
                    : SinkType.Large;
            }
            else if (headerName.Contains("Constant Sink"))
            {
                // Constant sink also needs the pin to support it, unlike large sink, which checks
                // only IsSinkTypeEnable.
                if (!selectedIoModel.IsSinkTypeEnable
                    || selectedIoModel.ConstantSinkVisibility != Visibility.Visible)
                {
                    return;
                }

                selectedIoModel.SinkType = selectedIoModel.SinkType == SinkType.Constant
                    ? SinkType.Normal
                    : SinkType.Constant;
            }
        }

        /// <summary>
        /// Enables or disables the IR frequency and carrier panels together, following whether an
        /// IR pin is selected.
        /// </summary>
        private void IrChangedHandler(bool isIrSelected)
        {
            IrFrequencyVm.IsEnable = isIrSelected;
            IrCarrierVm.IsEnable = isIrSelected;
        }

        /// <summary>
        /// Acts only on the row named pinName and only for type "Register". With register pull-high
        /// on, pull-high is forced on and locked; with it off, pull-high is unlocked but
        /// PullHighEnable keeps its value.
        /// </summary>
        private void PullHighChangedHandler(string pinName, string type)
        {
            foreach (var ioModel in _ioModelGroup)
            {
                if (ioModel.PinName != pinName)
                {
                    continue;
                }

                if (type != "Register")
                {
                    continue;
                }

                if (ioModel.RegPullHighEnable)
                {
                    ioModel.IsPullHighEnable = false;
                    ioModel.PullHighEnable = true;
                }
                else
                {
                    ioModel.IsPullHighEnable = true;
                }
            }
        }

        /// <summary>
        /// Applies comparator pairing. Selecting a pin in CompRelationMapping makes its partner a
        /// comparator too and locks register pull-high and sink type, plus pull-high outside
        /// Quaneno engineer mode. Deselecting unlocks them and returns the partner to Normal unless
        /// it is Reset. Pins outside the map are ignored.
        /// </summary>
        private void CompChangedHandler(string pinName, bool isCompSelected, IoType compType)
        {
            string relationPinName;
            if (!CompRelationMapping.TryGetValue(pinName, out relationPinName))
            {
                return;
            }

            if (isCompSelected)
            {
                /* update other comp */
                foreach (var ioModel in _ioModelGroup)
                {
                    // The loop returns as soon as it reaches the partner, so the named pin is
                    // updated only if it comes before the partner in the collection; if PA.0
                    // precedes PA.1, selecting PA.1 updates only PA.0.
                    if (ioModel.PinName != relationPinName)
                    {
                        if (ioModel.PinName == pinName)
                        {
                            /* update comp pin */
                            if (!IsQuanenoEngineerMode)
                            {
                                ioModel.IsPullHighEnable = false;
                                ioModel.PullHighEnable = false;
                            }
                            ioModel.IsRegPhEnable = false;
                            ioModel.RegPullHighEnable = false;
                            ioModel.IsSinkTypeEnable = false;
                            // Sink type drops back to Normal because sink options stay locked
                            // while the pin is a comparator.
                            ioModel.SinkType = SinkType.Normal;
                        }

                        continue;
                    }

                    ioModel.IoType = IoType.Comparator;
                    if (!IsQuanenoEngineerMode)
                    {
                        ioModel.IsPullHighEnable = false;
                        ioModel.PullHighEnable = false;
                    }
                    ioModel.IsRegPhEnable = false;
                    ioModel.RegPullHighEnable = false;
                    ioModel.IsSinkTypeEnable = false;
                    ioModel.SinkType = SinkType.Normal;
                    return;
                }
            }
            else
            {
                foreach (var ioModel in _ioModelGroup)
                {
                    if (ioModel.PinName != relationPinName)
                    {
                        if (ioModel.PinName == pinName)
                        {
                            ioModel.IsPullHighEnable = true;
                            ioModel.IsRegPhEnable = true;
                            ioModel.IsSinkTypeEnable = true;
                        }

                        continue;
                    }

                    // A partner set to Reset keeps that type; any other type, including
                    // Comparator, becomes Normal.
                    ioModel.IoType = ioModel.IoType == IoType.Reset
                        ? IoType.Reset
                        : IoType.Normal;
                    // This only unlocks; values such as PullHighEnable stay as they were.
                    ioModel.IsPullHighEnable = true;
                    ioModel.IsRegPhEnable = true;
                    ioModel.IsSinkTypeEnable = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Comparator pins form the pair PA.0 and PA.1, listed in both directions so either name
        /// finds its partner.
        /// </summary>
        private static readonly Dictionary<string, string> CompRelationMapping = new Dictionary<string, string>()
        {
            {"PA.0", "PA.1"},
            {"PA.1", "PA.0"}
        };

        /// <summary>
        /// Pairs more pins in both directions: twelve entries forming six pairs across ports A, B,
        /// D and F.
        /// </summary>
        private static readonly Dictionary<string, string> CompIrrelationMapping = new Dictionary<string, string>()
        {
            {"PA.2", "PB.0"},
            {"PB.0", "PA.2"},
            {"PA.3", "PB.1"},
            {"PB.1", "PA.3"},
            {"PD.0", "PD.2"},
            {"PD.2", "PD.0"},
            {"PD.1", "PD.3"},
            {"PD.3", "PD.1"},
            {"PF.0", "PF.2"},
            {"PF.2", "PF.0"},
            {"PF.1", "PF.3"},
            {"PF.3", "PF.1"}
        };
    }
}
