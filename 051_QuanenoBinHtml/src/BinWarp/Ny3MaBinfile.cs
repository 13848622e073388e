/*
 * Reorders the pin list from BinFileWrap so that the BSP5 pin comes last, keeping every other pin
 * in its original order.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.BinWarp
{
  class Ny3MaBinfile : BinFileWrap
  {
    public Ny3MaBinfile(IBinFile binfile, ConfigData config, OtpId? otpid) : base(binfile, config, otpid)
    {
    }

    protected override List<IPinWarp> GetPinsFromFile()
    {
      var pins = base.GetPinsFromFile();
      var newpins = new List<IPinWarp>();
      IPinWarp bsp5 = null;
      foreach (var pin in pins)
      {
        if (pin.GetPinType() == PinType.BSP5)
        {
          bsp5 = pin;
        }
        else
        {
          newpins.Add(pin);
        }
      }
      // Without a BSP5 pin the result is a plain copy; if several pins are BSP5, only the last one
      // is kept.
      if (bsp5 != null)
      {
        newpins.Add(bsp5);
      }
      return newpins;
    }
  }
}
