using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.BinWarp;

namespace Quaneno.Bin.Html.BinWarp
{
  class Ny1Pin : AbstractPin
  {
    private readonly IBinFileWrap _binfile;
    private readonly IOption _p;
    private readonly PinType _pinType;

    private string _name;


    public Ny1Pin(IBinFileWrap binfile, PinType pinType, IOption pin)
      : base(pinType, pin)
    {
      _binfile = binfile;
      _pinType = pinType;
      _p = pin;
    }

    /// <summary>
    /// The name is computed once and reused; if GetPinName yields null, the computation runs again
    /// on the next call.
    /// </summary>
    public override string GetFullName()
    {
      if (_name == null)
        _name = GetPinName();
      return _name;
    }

    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        case OptionItem.Connect:
          return GetFileOption<ConnectType>(option);
      }
      return base.GetOption(option);
    }

    string GetPinName()
    {
      // Maps each pin type to the number passed to When.AsicPinIoOnly, 1 to 6 in table order. Pin
      // types outside this table keep their name unchanged.
      var portPastePin = new Dictionary<PinType, int>()
                         {
                           { PinType.BSP1, 1 },
                           { PinType.BSP2, 2 },
                           { PinType.BSP3, 3 },
                           { PinType.BSP4, 4 },
                           { PinType.IO1, 5 },
                           { PinType.IO2, 6 }
                         };

      var name = GetOption(OptionItem.PinName).GetText();

      if (!portPastePin.ContainsKey(_pinType))
        return name;

      if (When.AsicPinIoOnly(portPastePin[_pinType], AsicPortModeType.PinIO).True(this, _binfile))
      {
        //這裡為了去除右上角的"I"號
        int deleteIndex = name.IndexOf("I", StringComparison.Ordinal);
        if (deleteIndex != -1)
          name = name.Remove(deleteIndex, 1);
      }

      return name;
    }
  }
}
