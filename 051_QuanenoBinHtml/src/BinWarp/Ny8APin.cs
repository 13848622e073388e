/*
 * Pin wrapper that reads its current, pull-up and enable options with fixed types. It exposes the
 * Up0p3Enable1 switch under one of two extended items, chosen by whether the MicronPin given at
 * construction supports SmallDriveSink.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWarp
{
  class Ny8APin:AbstractPin
  {
    private MicronPin micronPin;

    public Ny8APin(PinType pinType, IOption pin, MicronPin micronPin)
      : base(pinType, pin)
    {
      this.micronPin = micronPin;
    }

    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        // SinkCurrent, Switch and Sink1p5 are all read as CurrentType, the five enable items as
        // switches, and Up50 as a pull-high resistor type.
        case OptionItem.SinkCurrent:
          return GetFileOption<CurrentType>(option);
        case OptionItem.Up1Enable1:
          return GetFileOption<SwitchType>(option);
        case OptionItem.Up1Enable2:
          return GetFileOption<SwitchType>(option);
        case OptionItem.Up1Enable3:
          return GetFileOption<SwitchType>(option);
        case OptionItem.Switch:
          return GetFileOption<CurrentType>(option);
        case OptionItem.Up50:
          return GetFileOption<PullHighResistorType>(option);
        case OptionItem.Sink1p5:
          return GetFileOption<CurrentType>(option);
        case OptionItem.Up0p3Enable1:
          return GetFileOption<SwitchType>(option);
        case OptionItem.Up0p3Enable2:
          return GetFileOption<SwitchType>(option);
      }

      return base.GetOption(option);
    }
    public override IResult GetExtOption(ExtOptionItem option)
    {
      // The two items are exclusive. With SmallDriveSink supported, NY8_PinSmallSink returns the
      // Up0p3Enable1 switch and NY8_PinSmallDriveSink returns null; without it the results swap,
      // so each pin shows the switch under exactly one item.
      switch (option)
      {
        case ExtOptionItem.NY8_PinSmallSink:
          if(micronPin.Supports(MicronPinFunction.SmallDriveSink))
            return GetFileOption<SwitchType>(OptionItem.Up0p3Enable1);
          return null;
          
        case ExtOptionItem.NY8_PinSmallDriveSink:
          if (micronPin.Supports(MicronPinFunction.SmallDriveSink))
          {
            return null;
          }
          return GetFileOption<SwitchType>(OptionItem.Up0p3Enable1);
      }
      return base.GetExtOption(option);
    }

    private IResult DisableColumn<T>(OptionItem option)
    {
      var result = GetFileOption<T>(option);
      if (result == null)
        return null;

      return new ChangeTextResult("-", result);
    }
  }
}
