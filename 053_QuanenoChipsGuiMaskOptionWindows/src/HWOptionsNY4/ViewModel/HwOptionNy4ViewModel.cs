/*
 * Bridges an NY4 mask ROM and its option window: Load fills one IoModel per NY4 pin plus the IR,
 * PWM-current, VDD, LVD, volume and pseudo-PWM sub-view-models, either from the ROM held or from a
 * configure file, and Save writes every choice back into the held ROM and optionally to a file. IR
 * pins hook their IrOutputStatusChange to a method that enables or locks all three IR option view
 * models together. A multi-value converter at the end decides whether a pull-high cell is checked.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Quaneno.Core;
using System.Windows.Controls;
using Quaneno.Configure.Core;
using Quaneno.Configure;
using System.Collections.ObjectModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using System.Globalization;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY4.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY4.ViewModel
{
    /// <summary>
    /// Hw Option Ny4 ViewModel
    /// </summary>
    public class HwOptionNy4ViewModel : AbstractHwOptionViewModel
    {
        /// <summary>
        /// The constructor's ROM cast with as; Load and Save read it without a null check, so
        /// callers are expected to pass an NY4MaskRom.
        /// </summary>
        NY4MaskRom _maskRom;
        const string PwmCurrentLargeText = "Large";
        /// <summary>
        /// These two texts are shown as each pin's special function and compared literally by Save
        /// and by PullHighEnableConverter, so all must stay identical.
        /// </summary>
        const string ResetPinText = "Reset Input";
        const string IrPinText = "IR Output";
        const string VolControlHeader = "Volume Control";
        const string LvdHeader = "LVD";
        const string PseudoPwmHeader = "10-bit PWM Quality";

        Visibility _newOptionVisibility;
        PackageTestModeOption _packageTestModeOption;

        /// <summary>
        /// New Option Visibility
        /// </summary>
        public Visibility NewOptionVisibility
        {
            get { return _newOptionVisibility; }
            set
            {
                if (_newOptionVisibility == value) return;
                _newOptionVisibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IoModelGroup
        /// </summary>
        public ObservableCollection<IoModel> IoModelGroup { get; private set; }

        /// <summary>
        /// Ir Frequency ViewModel
        /// </summary>
        public IrFrequencyOptionViewModel IrFrequencyVm { get; private set; } = new IrFrequencyOptionViewModel();

        /// <summary>
        /// Ir Frequency Special ViewModel
        /// </summary>
        public IrFrequencySpOptionViewModel IrFrequencySpVm { get; private set; } = new IrFrequencySpOptionViewModel();

        /// <summary>
        /// Ir Carrier ViewModel
        /// </summary>
        public IrCarrierOptionViewModel IrCarrierVm { get; private set; } = new IrCarrierOptionViewModel();

        /// <summary>
        /// Pwm Current ViewModel
        /// </summary>
        public PwmCurrentOptionViewModel PwmCurrentVm { get; private set; } = new PwmCurrentOptionViewModel();

        /// <summary>
        /// Vdd ViewModel
        /// </summary>
        public VddOptionViewModel VddVm { get; private set; } = new VddOptionViewModel();

        /// <summary>
        /// Lvd ViewModel
        /// </summary>
        public EnableDisableViewModel LvdVm { get; private set; } = new EnableDisableViewModel();

        /// <summary>
        /// Volume Control ViewModel
        /// </summary>
        public EnableDisableViewModel VolumeControlVm { get; private set; } = new EnableDisableViewModel();

        /// <summary>
        /// Pseudo Pwm ViewModel
        /// </summary>
        public EnableDisableViewModel PseudoPwmVm { get; private set; } = new EnableDisableViewModel();

        /// <summary>
        /// ViewModel Constructor.
        /// </summary>
        /// <param name="maskRom"></param>
        /// <param name="config"></param>
        public HwOptionNy4ViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config)
            : base(maskRom, config)
        {
            // The pin list, ROM and package test option are all set before Initialize(config), so
            // Load and CreateIoModelGroup find them in place if that call reaches them.
            IoModelGroup = new ObservableCollection<IoModel>();
            _maskRom = maskRom as NY4MaskRom;
            _packageTestModeOption = config.PackageTestModeOption;
            Initialize(config);

            NewOptionVisibility = maskRom.Series == ChipSeries.NY4P ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Load
        /// </summary>
        /// <param name="filePath"></param>
        protected override void Load(string filePath)
        {
            NY4MaskRom maskRom = _maskRom;
            // With no path the view is rebuilt from the ROM already held; only a file load clears
            // the pin list first.
            if (!string.IsNullOrEmpty(filePath))
            {
                // A file that is not an NY4 configure file is rejected with the E0000 message.
                NY4ConfigureFile configureFile = ConfigureFileManager.Read(filePath).ConfigureFile as NY4ConfigureFile;
                if (configureFile == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }
                // The file data is loaded into the body MaskRomManager returns for this ROM's id,
                // after checking that its family matches the file's chip family.
                IMicronMaskRom tempMaskRom = (IMicronMaskRom)MaskRomManager.GetBody(_maskRom.Id);
                if (tempMaskRom.Family != configureFile.ChipFamily)
                {
                    throw new ArgumentException(string.Format(MessageService.GetMessageString("E0001"), MessageService.Replace("NY4")));
                }
                // LoadFrom takes the ROM by ref and may replace it, so the result is cast again
                // below and rejected if it is no longer an NY4MaskRom.
                if (!ConfigBlockConverter.LoadFrom(configureFile.Data, ref tempMaskRom))
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }
                maskRom = tempMaskRom as NY4MaskRom;
                if (maskRom == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }
                IoModelGroup.Clear();
            }

            CreateIoModelGroup(maskRom);
            // NY4P copies the frequency as is; other series hide the 500 option and show
            // IrFreqDefault as 77K.
            if (maskRom.Series == ChipSeries.NY4P)
            {
                IrFrequencySpVm.SelectedFrequency = maskRom.IrFreq;
            }
            else
            {
                IrFrequencyVm.Freq500Visibility = Visibility.Collapsed;
                IrFrequencyVm.IrFrequency = maskRom.IrFreq == IrFreq.IrFreqDefault ? IrFreq.IrFreq77K : maskRom.IrFreq;
            }


            // Undefined ROM values are shown as a concrete default: IrCarryUndef as Default here
            // and VddUndef as Vdd48 below.
            IrCarrierVm.IrCarrier = maskRom.IrCarry == IrCarry.IrCarryUndef ? IrCarry.Default : maskRom.IrCarry;
            IrCarrierVm.DefaultIrCarrier = IrCarry.Default;

            // ConvertUtility maps the ROM value to the view's Normal or Large; Save maps Normal
            // back to PwmCurrent0 and anything else to PwmCurrent1.
            PwmCurrentVm.PwmCurrent = ConvertUtility.GetPwmCurrentValue(maskRom.PwmCurrent);
            PwmCurrentVm.LargeText = PwmCurrentLargeText;
            // The PWM current row is hidden when the ROM does not support that function, but Save
            // still writes PwmCurrent.
            PwmCurrentVm.PwmCurrentVisibility = maskRom.Supports(HardwareFunction.PwmCurrent)
                ? Visibility.Visible
                : Visibility.Collapsed;

            VddVm.Vdd = maskRom.Vdd == VddVoltage.VddUndef ? VddVoltage.Vdd48 : maskRom.Vdd;

            // The three on/off rows share one view model type and differ only in header text; each
            // defaults to Disable.
            VolumeControlVm.HeaderText = VolControlHeader;
            VolumeControlVm.DefaultOption = OptionSwitch.Disable;
            VolumeControlVm.Option = maskRom.VolumeControl;

            LvdVm.HeaderText = LvdHeader;
            LvdVm.DefaultOption = OptionSwitch.Disable;
            LvdVm.Option = maskRom.Lvd;

            PseudoPwmVm.HeaderText = PseudoPwmHeader;
            PseudoPwmVm.DefaultOption = OptionSwitch.Disable;
            PseudoPwmVm.Option = maskRom.Pseudo10BitPwm;
        }

        /// <summary>
        /// Save
        /// </summary>
        /// <param name="filePath"></param>
        protected override void Save(string filePath)
        {
            // Mirrors Load: the frequency comes from the view model shown for this series.
            if (_maskRom.Series == ChipSeries.NY4P)
            {
                _maskRom.IrFreq = IrFrequencySpVm.SelectedFrequency;
            }
            else
            {
                _maskRom.IrFreq = IrFrequencyVm.IrFrequency;
            }
            _maskRom.IrCarry = IrCarrierVm.IrCarrier;
            _maskRom.PwmCurrent = (PwmCurrentVm.PwmCurrent == Common.ViewModel.PwmCurrent.Normal) ? Quaneno.Core.PwmCurrent.PwmCurrent0 : Quaneno.Core.PwmCurrent.PwmCurrent1;
            _maskRom.Vdd = VddVm.Vdd;
            _maskRom.VolumeControl = VolumeControlVm.Option;
            _maskRom.Lvd = LvdVm.Option;
            _maskRom.Pseudo10BitPwm = PseudoPwmVm.Option;

            // Pins and models are paired by position, which matches the order CreateIoModelGroup
            // used when every pin is an NY4MicronPin.
            for (int i = 0; i < _maskRom.Pins.Count; i++)
            {
                NY4MicronPin pin = _maskRom.Pins[i] as NY4MicronPin;
                if (pin == null)
                {
                    continue;
                }
                IoModel ioModel = IoModelGroup[i];
                // Pull-high on maps to HighPullUp, off to CmosInput, for every pin regardless of
                // type.
                pin.InputType = ioModel.PullHighEnable ? MicronPinInputType.HighPullUp : MicronPinInputType.CmosInput;
                if (ioModel.IoType == IoType.Normal)
                {
                    pin.Type = MicronPinType.Normal;
                }
                else
                {
                    // A Special pin's type comes from its text; if it matches neither text,
                    // pin.Type is left as it was.
                    if (ioModel.SpecialIoText == ResetPinText)
                    {
                        pin.Type = MicronPinType.Reset;
                    }
                    if (ioModel.SpecialIoText == IrPinText)
                    {
                        pin.Type = MicronPinType.IrOut;
                    }
                }
                pin.PullHighR = ioModel.PullHighResistor;
            }
            // The held ROM is always updated; a configure file is written only when a path is
            // given.
            if (!string.IsNullOrEmpty(filePath))
            {
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
            }
        }

        /// <summary>
        /// Adds one IoModel per NY4MicronPin, in pin order, to IoModelGroup without clearing it;
        /// other pin types are skipped.
        /// </summary>
        private void CreateIoModelGroup(NY4MaskRom maskRom)
        {
            foreach (MicronPin pin in maskRom.Pins)
            {
                NY4MicronPin micronPin = pin as NY4MicronPin;
                if (micronPin == null)
                {
                    continue;
                }
                // The name is the port text, a dot and the pin's Feet value, and an undefined
                // resistor shows as R47K. IoType is set here while SpecialIoText is still null, so
                // IoModel's setter runs none of its IR handling; the branches below do that work.
                IoModel tempModel = new IoModel
                {
                    PinName = string.Format("{0}.{1}", ConvertUtility.GetPortString(micronPin.Port), micronPin.Feet),
                    PullHighEnable = micronPin.InputType == MicronPinInputType.HighPullUp,
                    PullHighResistor = micronPin.PullHighR == PullHighR.Undef ? PullHighR.R47K : micronPin.PullHighR,
                    IoType = micronPin.Type == MicronPinType.Normal ? IoType.Normal : IoType.Special,
                    IsPullHighOptionEnable = true
                };
                // A pin supporting Reset is treated as a reset pin even if it also supports IR
                // output.
                if (micronPin.Supports(MicronPinFunction.Reset))
                {
                    tempModel.SpecialIoText = ResetPinText;
                    tempModel.SpecialIoVisibility = Visibility.Visible;
                }
                else if (micronPin.Supports(MicronPinFunction.IrOutput))
                {
                    tempModel.SpecialIoText = IrPinText;
                    tempModel.SpecialIoVisibility = Visibility.Visible;
                    // The callback is attached, then invoked directly with the pin's current
                    // state, since the initializer above could not trigger it. With several
                    // IR-capable pins, the last one processed sets the shared IR options.
                    tempModel.IrOutputStatusChange = ChangeIrOptionEnableStatus;
                    ChangeIrOptionEnableStatus(tempModel.IoType == IoType.Special);

                    // An IR-capable pin keeps its pull-high choice editable only in Normal mode.
                    tempModel.IsPullHighOptionEnable = (tempModel.IoType == IoType.Normal);
                }
                else
                {
                    // Pins without a special function always show as Normal, whatever type the ROM
                    // held, and get no special-function text.
                    tempModel.IoType = IoType.Normal;
                    tempModel.SpecialIoVisibility = Visibility.Collapsed;
                }
                // When package test mode is on, the pins named as its input or output have their
                // special function locked; names are compared with the PinName built above.
                if (_packageTestModeOption != null && _packageTestModeOption.IsPackageTestModeEnable)
                {
                    if (_packageTestModeOption.PackageTestModeInputPin == tempModel.PinName ||
                    _packageTestModeOption.PackageTestModeOutputPin == tempModel.PinName)
                    {
                        tempModel.SpecialIoEnable = false;
                    }
                }
                IoModelGroup.Add(tempModel);
            }
        }

        /// <summary>
        /// OnCellChanged
        /// </summary>
        /// <param name="cellInfo"></param>
        public override void OnCellChanged(DataGridCellInfo cellInfo)
        {

        }

        /// <summary>
        /// Sets one flag on all three IR view models so both frequency views and the carrier choice
        /// lock or unlock together.
        /// </summary>
        private void ChangeIrOptionEnableStatus(bool isEnable)
        {
            IrCarrierVm.IsEnable = isEnable;
            IrFrequencyVm.IsEnable = isEnable;
            IrFrequencySpVm.IsEnable = isEnable;
        }
    }



    /// <summary>
    /// Decides whether a pin's pull-high cell shows as checked from three bound values: the pin's
    /// pull-high flag, a default flag and the special-function text. Example: true, false, "Reset
    /// Input" gives true; true, false, "IR Output" gives false; false with anything gives false.
    /// </summary>
    class PullHighEnableConverter : IMultiValueConverter
    {
        const string OutOfRangeString = "Only Support Two Arguments";

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly three values are required; any other count throws
            // ArgumentOutOfRangeException. The first two must be boxed bools or the casts below
            // throw.
            if (values.Length != 3)
            {
                throw new ArgumentOutOfRangeException(OutOfRangeString);
            }
            bool pinStatus = (bool)values[0];
            bool defaultStatus = (bool)values[1];
            if (!pinStatus)
            {
                return false;
            }
            if (defaultStatus)
            {
                return true;
            }
            if (values[2] == null)
            {
                return false;
            }
            // This literal must match ResetPinText in the view model.
            if (values[2].ToString() == "Reset Input")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// One-way only: converting back throws NotSupportedException.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
