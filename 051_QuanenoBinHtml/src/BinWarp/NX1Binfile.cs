/*
 * Wraps a bin file so that a fixed set of option items is fetched through GetFileOption with a
 * specific value type, while every other option falls through to BinFileWrap. No state is kept
 * beyond what the base constructor stores.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;


namespace Quaneno.Bin.Html.BinWarp
{
  class NX1Binfile : BinFileWrap
  {

    public NX1Binfile(IBinFile binfile, ConfigData config, OtpId? otp)
      : base(binfile, config, otp)
    {
    }


    public override IResult GetOption(OptionItem option)
    {
      // The three voltage items share VoltageType, the two pin IO modes share PinIoModeType, and
      // the two SPI flash modes share SPIFlashModeType. Adding an item here changes only how this
      // wrapper reads it.
      switch (option)
      {
        case OptionItem.VoltageError:
          return GetFileOption<VoltageType>(option);
        case OptionItem.OscillatorClock:
          return GetFileOption<OscillatorClockType>(option);
        case OptionItem.RunModeError:
          return GetFileOption<SwitchType>(option);
        case OptionItem.Voltage:
          return GetFileOption<VoltageType>(option);
        case OptionItem.VoiceSenseFrequencyEnable:
          return GetFileOption<SwitchType>(option);
        case OptionItem.SpeakerImpedance:
          return GetFileOption<SpeakerImpedance>(option);
        case OptionItem.PinIoMode:
          return GetFileOption<PinIoModeType>(option);
        case OptionItem.SpiFlashMode:
          return GetFileOption<SPIFlashModeType>(option);
        case OptionItem.Voltage3:
          return GetFileOption<VoltageType>(option);
        case OptionItem.PinIoMode2:
          return GetFileOption<PinIoModeType>(option);
        case OptionItem.SpiFlashMode2:
          return GetFileOption<SPIFlashModeType>(option);
        case OptionItem.PinIoDefaultOutputState:
          return GetFileOption<InputVoltageLevel>(option);
      }

      return base.GetOption(option);
    }

  }
}
