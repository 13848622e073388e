/*
 * Pin wrapper that reads PinOut as PinOutputType and Connect as ConnectType, and hands every other
 * option to AbstractPin unchanged.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWarp
{
  class Ny2Pin : AbstractPin
  {
    private IOption _p;

    public Ny2Pin(PinType pinType, IOption pin)
      : base(pinType, pin)
    {
      _p = pin;
    }

    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        case OptionItem.PinOut:
          return GetFileOption<PinOutputType>(option);
        case OptionItem.Connect:
          return GetFileOption<ConnectType>(option);
      }
      return base.GetOption(option);
    }
  }
}
