/*
 * Pin wrapper that reads Connect as ConnectType, SinkCurrent as SinkCurrentType, and
 * TouchDelayTime as TimesType, the same type Ny9TBinfile uses for its touch times. Other options
 * go to AbstractPin.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWarp
{
  class Ny9TPin : AbstractPin
  {
    public Ny9TPin(PinType pinType, IOption pin)
      : base(pinType, pin)
    {
    }

    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        case OptionItem.Connect:
          return GetFileOption<ConnectType>(option);
        case OptionItem.SinkCurrent:
          return GetFileOption<SinkCurrentType>(option);
        case OptionItem.TouchDelayTime:
          return GetFileOption<TimesType>(option);
      }
      return base.GetOption(option);
    }
  }
}
