/*
 * Ny8Binfile answers option queries for its chip family by choosing, for each option item, the
 * value type the stored option is read as and passing the lookup to the inherited
 * GetFileOption<T>. Items it does not list go to BinFileWrap.GetOption, so the base class decides
 * what happens to them. The EEPROMWriteMode and InputVoltageLevel aliases bind those names to the
 * Quaneno.Bin.Core.Options types.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using EEPROMWriteMode = Quaneno.Bin.Core.Options.EEPROMWriteMode;
using InputVoltageLevel = Quaneno.Bin.Core.Options.InputVoltageLevel;
using Quaneno.Core;

namespace Quaneno.Bin.Html.BinWrap
{
    class Ny8Binfile : BinFileWrap
    {
        public Ny8Binfile(IBinFile binfile, ConfigData config, OtpId? otp) : base(binfile, config, otp)
        {
        }
        /// <summary>
        /// The type argument must match how the option was stored. Items of one kind share a type:
        /// every pin item is read as PinType and every port input level as InputVoltageLevel.
        /// </summary>
        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.AidSpiClkPin: return GetFileOption<PinType>(option);
                case OptionItem.AidSpiSwitch: return GetFileOption<SwitchType>(option);
                case OptionItem.BodVoltageSwitch: return GetFileOption<SwitchType>(option);
                // BOD voltage values come back as an int array, not as a single value.
                case OptionItem.BodVoltageValues: return GetFileOption<int[]>(option);
                // The OTP write item is read as an EEPROMWriteMode, while the RAM write item on
                // the next line is a plain SwitchType.
                case OptionItem.BodWriteOTP: return GetFileOption<EEPROMWriteMode>(option);
                case OptionItem.BodWriteRAM: return GetFileOption<SwitchType>(option);
                case OptionItem.Capacitance: return GetFileOption<Capacitance>(option);
                case OptionItem.Coder1ClkPin: return GetFileOption<PinType>(option);
                case OptionItem.Coder1DataPin: return GetFileOption<PinType>(option);
                case OptionItem.DACREFCapacitancePFC3Byte: return GetFileOption<Capacitance>(option);
                case OptionItem.FrequencyDivider: return GetFileOption<DivideType>(option);
                case OptionItem.KeyscanAll: return GetFileOption<SwitchType>(option);
                case OptionItem.KeyscanAutoArray: return GetFileOption<SwitchType>(option);
                case OptionItem.PwmPin: return GetFileOption<PinType>(option);
                case OptionItem.IrPin: return GetFileOption<PinType>(option);
                case OptionItem.BuzzerPin: return GetFileOption<PinType>(option);
                // vdd is read as the options VoltageType here. Ny9TBinfile reads the same item as
                // SwitchType, so the type for vdd depends on the wrapper.
                case OptionItem.vdd: return GetFileOption<Core.Options.VoltageType>(option);
                case OptionItem.WDTSwitch: return GetFileOption<SwitchType>(option);
                case OptionItem.PortCInputLevel: return GetFileOption<InputVoltageLevel>(option);
                case OptionItem.PortDInputLevel: return GetFileOption<InputVoltageLevel>(option);
                case OptionItem.PortB: return GetFileOption<PinType>(option);
                case OptionItem.TimerSelect: return GetFileOption<TimerType>(option);
                case OptionItem.PortC: return GetFileOption<PinType>(option);
                case OptionItem.PortD: return GetFileOption<PinType>(option);
                case OptionItem.PortE: return GetFileOption<PinType>(option);
                case OptionItem.PortA: return GetFileOption<PinType>(option);
                case OptionItem.InstructionBit: return GetFileOption<BitType>(option);
                case OptionItem.StackProtectSwitch: return GetFileOption<SwitchType>(option);
                case OptionItem.OscillatorClock: return GetFileOption<OscillatorClockType>(option);
                case OptionItem.PortAInputLevel: return GetFileOption<InputVoltageLevel>(option);
                case OptionItem.PortBInputLevel: return GetFileOption<InputVoltageLevel>(option);
                // Unlisted items, including any this family lacks, are resolved by BinFileWrap.
                default: return base.GetOption(option);
            }
        }
    }

    /// <summary>
    /// This class declares only a constructor, so every query on an NY8F9 file uses BinFileWrap's
    /// own handling.
    /// </summary>
    class NY8F9_BinfileWrap : BinFileWrap
    {
        public NY8F9_BinfileWrap(IBinFile binfile, ConfigData config, OtpId? otpid) : base(binfile, config, otpid)
        {

        }
    }
}
