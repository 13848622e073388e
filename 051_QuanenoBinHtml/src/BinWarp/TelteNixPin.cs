using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWarp
{
  /// <summary>
  /// TELTENIX pin where both pull-up options decode as pin input types.
  /// </summary>
  class TelteNixPin : AbstractPin
  {
    public TelteNixPin(PinType pinType, IOption pin)
      : base(pinType, pin)
    {
    }

    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        case OptionItem.Up125K:
          return GetFileOption<PinInputType>(option);
        case OptionItem.Up125Sink50ms:
          return GetFileOption<PinInputType>(option);
      }
      return base.GetOption(option);
    }
  }
}
