/*
 * Wraps a bin file for the NY3Ma chip and reorders the base pin list so the VSS pin comes last.
 * All other pins keep their relative order.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.BinWrap
{
    class Ny3MaBinfile : BinFileWrap
    {
        public Ny3MaBinfile(IBinFile binfile, ConfigData config, OtpId? otpid) : base(binfile, config, otpid)
        {
        }

        protected override List<IPinWarp> GetPinsFromFile()
        {
            var data = base.GetPinsFromFile();
            var dataList = new List<IPinWarp>();
            IPinWarp vssPin = null;
            // If more than one VSS pin is present, only the last one seen is kept, and it is
            // placed at the end.
            foreach (var pin in data)
            {
                if (pin.GetPinType() == PinType.VSS)
                {
                    vssPin = pin;
                    continue;
                }
                dataList.Add(pin);
            }
            // A list without a VSS pin comes back as a copy of the base list in the same order.
            if (vssPin != null)
            {
                dataList.Add(vssPin);
            }
            return dataList;
        }
    }
}
