using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWarp
{
  /// <summary>
  /// IxbeZo wrapper that only changes AcousticMode to an on/off switch.
  /// </summary>
  class IxbeZoBinfile : BinFileWrap
  {
    public IxbeZoBinfile(IBinFile binfile, ConfigData config, OtpId? otp)
      : base(binfile, config, otp)
    {
    }
    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        case OptionItem.AcousticMode:
          return GetFileOption<SwitchType>(option);
      }
      return base.GetOption(option);
    }
  }

}
