/*
 * Pin wrapper whose only change is reading the Switch option as a PercentageType; every other
 * option goes to AbstractPin.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWarp
{
  class Ny3Pin : AbstractPin
  {
    private IOption _p;

    public Ny3Pin(PinType pinType, IOption pin)
      : base(pinType, pin)
    {
      _p = pin;
    }
    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        case OptionItem.Switch:
          return GetFileOption<PercentageType>(option);
      }
      return base.GetOption(option);
    }
  }
  
}
