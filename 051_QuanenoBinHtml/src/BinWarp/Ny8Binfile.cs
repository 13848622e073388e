/*
 * Bin file wrapper that gives a fixed value type to each of its VCAP, filter, oscillator and
 * voltage calibration options. Anything unlisted falls through to BinFileWrap.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;


namespace Quaneno.Bin.Html.BinWarp
{
  class Ny8Binfile : BinFileWrap
  {

    public Ny8Binfile(IBinFile binfile, ConfigData config, OtpId? otp)
      : base(binfile, config, otp)
    {
    }


    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        // Items that name a pin are read as PinType: the VCAP filter type, the filter input,
        // output and three detect pins, and the five CV detect pins.
        case OptionItem.VcapFilterType:
          return GetFileOption<PinType>(option);
        case OptionItem.VcapCValue:
          return GetFileOption<Capacitance>(option);
        case OptionItem.VcapFilterEnable:
          return GetFileOption<SwitchType>(option);
        // The multiple write mode uses EEPROMWriteMode, and the C value is read as a Capacitance.
        case OptionItem.VcapMultipleWriteMode:
          return GetFileOption<EEPROMWriteMode>(option);
        case OptionItem.FilterEnable:
          return GetFileOption<SwitchType>(option);
        case OptionItem.FilterInputPin:
          return GetFileOption<PinType>(option);
        case OptionItem.FilterOutputPin:
          return GetFileOption<PinType>(option);
        // FilterDividedEnable is read as DivideType, while FilterDividedMode is the on/off switch.
        case OptionItem.FilterDividedEnable:
          return GetFileOption<DivideType>(option);
        case OptionItem.FilterDividedMode:
          return GetFileOption<SwitchType>(option);
        case OptionItem.FilterDetectPin1:
            return GetFileOption<PinType>(option);
        case OptionItem.FilterDetectPin2:
          return GetFileOption<PinType>(option);
        case OptionItem.FilterDetectPin3:
          return GetFileOption<PinType>(option);
        // The two error items are typed differently: OscillatorClockError as OscillatorClockType,
        // and VoltageRangeError as a switch.
        case OptionItem.OscillatorClockError:
          return GetFileOption<OscillatorClockType>(option);
        case OptionItem.Voltage:
          return GetFileOption<VoltageType>(option);
        case OptionItem.VoltageRangeError:
          return GetFileOption<SwitchType>(option);
        // The calibration pins, both plain and CV, are read as input voltage levels, and the CV
        // calibration status as a BitType.
        case OptionItem.VoltageCalibrationPin:
          return GetFileOption<InputVoltageLevel>(option);
        case OptionItem.VoltageCalibrationPin2:
          return GetFileOption<InputVoltageLevel>(option);
        case OptionItem.VoltageCVDetectPin1:
          return GetFileOption<PinType>(option);
        case OptionItem.VoltageCVDetectPin2:
          return GetFileOption<PinType>(option);
        case OptionItem.VoltageCVDetectPin3:
          return GetFileOption<PinType>(option);
        case OptionItem.VoltageCVDetectPin4:
          return GetFileOption<PinType>(option);
        case OptionItem.VoltageCVDetectPin5:
          return GetFileOption<PinType>(option);
        case OptionItem.VoltageCVCalibrationStatus:
          return GetFileOption<BitType>(option);
        case OptionItem.VoltageCVCalibrationPin1:
          return GetFileOption<InputVoltageLevel>(option);
        case OptionItem.VoltageCVCalibrationPin2:
          return GetFileOption<InputVoltageLevel>(option);
      }

      return base.GetOption(option);
    }

  }
}
