/*
 * Pin wrapper that reads Switch as SinkCurrentType and NoiseFilter as an on/off switch; every
 * other option goes to AbstractPin unchanged.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWarp
{
  class Ny45Pin : AbstractPin
  {
    private IOption _p;

    public Ny45Pin(PinType pinType, IOption pin)
      : base(pinType, pin)
    {
      _p = pin;
    }
    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        case OptionItem.Switch:
          return GetFileOption<SinkCurrentType>(option);
        case OptionItem.NoiseFilter:
          return GetFileOption<SwitchType>(option);
      }
      return base.GetOption(option);
    }
  }
  
}
