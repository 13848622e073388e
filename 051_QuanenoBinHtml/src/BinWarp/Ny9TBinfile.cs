/*
 * Bin file wrapper for debounce, low-battery scan, touch timing and voltage options; unlisted
 * options fall through to BinFileWrap.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWarp
{
  class Ny9TBinfile : BinFileWrap
  {
    public Ny9TBinfile(IBinFile binfile, ConfigData config, OtpId? otpid)
      : base(binfile, config, otpid)
    {
    }
    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        case OptionItem.DebounceTime:
          return GetFileOption<DebounceTimeType>(option);
        case OptionItem.LowBatteryScanTime:
          return GetFileOption<int>(option);
        case OptionItem.Obroria:
          return GetFileOption<ObroriaType>(option);
        // The four touch timing items share TimesType, and LowBatteryScanTime is a plain integer.
        // Voltage here is read as a switch rather than a voltage type.
        case OptionItem.TouchSendTime:
        case OptionItem.TouchDebounceOpenTime:
        case OptionItem.TouchDebounceReleaseTime:
        case OptionItem.TouchReleaseDelayTime:
          return GetFileOption<TimesType>(option);
        case OptionItem.Voltage:
          return GetFileOption<SwitchType>(option);
      }
      return base.GetOption(option);
    }
  }
}
