/*
 * Wraps a bin file for the NX1 chip and maps twelve option items to the types they are read as
 * through GetFileOption. These types cover voltages, the oscillator clock, a speaker switch and
 * impedance, I/O and SPI flash modes for ports A and B, and the input level. Any item not listed
 * here falls through to BinFileWrap.GetOption.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using InputVoltageLevel = Quaneno.Bin.Core.Options.InputVoltageLevel;
using Quaneno.Core;

namespace Quaneno.Bin.Html.BinWrap
{
    class NX1Binfile : BinFileWrap
    {
        public NX1Binfile(IBinFile binfile, ConfigData config, OtpId? otp) : base(binfile, config, otp)
        {
        }

        public override IResult GetOption(OptionItem option)
        {
            // VDD_LEVEL, VDD and VIO_LEVEL all read as VoltageType. The A and B port items share
            // PinIoModeType and SPIFlashModeType, so a further port item would follow the same
            // pair.
            switch (option)
            {
                case OptionItem.VDD_LEVEL:
                    return GetFileOption<VoltageType>(option);
                case OptionItem.OSC_CLOCK:
                    return GetFileOption<OscillatorClockType>(option);
                case OptionItem.SPK_EN:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.VDD:
                    return GetFileOption<VoltageType>(option);
                case OptionItem.OPT_LVR:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.SPK_IMPEDANCE:
                    return GetFileOption<SpeakerImpedance>(option);
                case OptionItem.IO_MODE_A:
                    return GetFileOption<PinIoModeType>(option);
                case OptionItem.SPI_MODE_A:
                    return GetFileOption<SPIFlashModeType>(option);
                case OptionItem.VIO_LEVEL:
                    return GetFileOption<VoltageType>(option);
                case OptionItem.IO_MODE_B:
                    return GetFileOption<PinIoModeType>(option);
                case OptionItem.SPI_MODE_B:
                    return GetFileOption<SPIFlashModeType>(option);
                case OptionItem.INPUT_LEVEL:
                    // InputVoltageLevel binds to the Quaneno.Bin.Core.Options type through the
                    // using alias at the top of this file.
                    return GetFileOption<InputVoltageLevel>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
