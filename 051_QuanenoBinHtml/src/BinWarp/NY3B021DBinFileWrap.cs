/*
 * Filters the pin list built by BinFileWrap, dropping the BSP2 pin unless the configuration is an
 * internal confirm table.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Html.BinWarp
{
  class NY3B021DBinFileWrap : BinFileWrap
  {
    private readonly ConfigData _config;

    public NY3B021DBinFileWrap(IBinFile binfile, ConfigData config, OtpId? otpid)
      : base(binfile, config, otpid)
    {
      _config = config;
    }

    protected override List<IPinWarp> GetPinsFromFile()
    {
      var allPins = base.GetPinsFromFile();
      // A null config is treated like any other document type, so BSP2 is removed; only the first
      // BSP2 match is removed.
      if (_config != null && _config.DocType == DocType.InternalConfirmTable)
      {
        return allPins;
      }
      var pinBsp2 = allPins.FirstOrDefault(pin => pin.GetPinType() == PinType.BSP2);
      if (pinBsp2 != null)
      {
        allPins.Remove(pinBsp2);
      }
      return allPins;
    }
  }
}
