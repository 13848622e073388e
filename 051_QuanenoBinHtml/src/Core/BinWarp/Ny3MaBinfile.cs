/*
 * Adapts a bin file that changes only the pin order, moving the P6_WDT pin to the end of the list.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;
using Quaneno.Core.New;
using Quaneno.Bin.Html.Core.UiTreeInfos;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    class Ny3MaBinfile:BinFileWarp
    {
        public Ny3MaBinfile(IBinFile binfile, IConfig config, Quaneno.Core.OtpId? otpid)
            :base(binfile, config, otpid)
        { }

        /// <summary>
        /// Other pins keep their base order and P6_WDT is appended after them, so P6_WDT, P1, P2
        /// becomes P1, P2, P6_WDT. If P6_WDT appears twice, only the last one is kept. With none,
        /// the list is a plain copy.
        /// </summary>
        protected override System.Collections.Generic.IList<IPinWarp> GetPinsFromFile()
        {
            var pins = base.GetPinsFromFile();
            var wrappers = new List<IPinWarp>();
            IPinWarp wdt = null;
            foreach (var item in pins)
            {
                if (item.GetPinType() == PinType.P6_WDT) wdt = item;
                else wrappers.Add(item);
            }
            if (wdt != null) wrappers.Add(wdt);
            return wrappers;
        }
    }
}
