/*
 * Bin file wrapper that reads AcousticMode as a switch, FilterFrequency as an array of VoltageType
 * values and FilterRule as LDOType. Other options fall through to BinFileWrap.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWarp
{
  class Ny6Binfile : BinFileWrap
  {
    public Ny6Binfile(IBinFile binfile, ConfigData config, OtpId? otp)
      : base(binfile, config, otp)
    {
    }

    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        case OptionItem.AcousticMode:
          return GetFileOption<SwitchType>(option);
        case OptionItem.FilterFrequency:
          return GetFileOption<VoltageType[]>(option);
        case OptionItem.FilterRule:
          return GetFileOption<LDOType>(option);
      }
      return base.GetOption(option);
    }
  }

}
