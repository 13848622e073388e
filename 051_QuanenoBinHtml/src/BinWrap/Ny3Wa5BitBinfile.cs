/*
 * Wraps a bin file for the NY3Wa5Bit chip and picks one of two pin layouts by document type. An
 * internal confirm table keeps every pin but moves VSS to the end. Any other document, including
 * one with a null config, drops all VSS and IO3 pins.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.BinWrap
{
    class Ny3Wa5BitBinfile : BinFileWrap
    {
        readonly ConfigData _config;
        public Ny3Wa5BitBinfile(IBinFile binfile, ConfigData config, OtpId? otpid) : base(binfile, config, otpid)
        {
            _config = config;
        }

        protected override List<IPinWarp> GetPinsFromFile()
        {
            if (_config != null && _config.DocType == DocType.InternalConfirmTable)
            {
                return GetInternalPins();
            }
            return GetCmtPins();
        }

        List<IPinWarp> GetCmtPins()
        {
            // Pins to drop are gathered first and removed after the loop. Removing from data while
            // the foreach walks it would throw InvalidOperationException.
            var data = base.GetPinsFromFile();
            var remove = new List<IPinWarp>();
            foreach (var pin in data)
            {
                switch (pin.GetPinType())
                {
                    case PinType.VSS:
                    case PinType.IO3:
                        remove.Add(pin);
                        break;
                }
            }
            // Each matching pin is removed, so several VSS or IO3 pins are all dropped.
            foreach (var pin in remove)
            {
                data.Remove(pin);
            }

            return data;
        }

        List<IPinWarp> GetInternalPins()
        {
            var data = base.GetPinsFromFile();
            var dataList = new List<IPinWarp>();
            IPinWarp vssPin = null;
            // Only the last VSS pin seen is kept and appended at the end; any earlier VSS pins are
            // left out.
            foreach (var pin in data)
            {
                if (pin.GetPinType() == PinType.VSS)
                {
                    vssPin = pin;
                    continue;
                }
                dataList.Add(pin);
            }
            if (vssPin != null)
            {
                dataList.Add(vssPin);
            }
            return dataList;
        }
    }
}
