/*
 * Wraps a bin file for the NY3B021D chip and filters the pin list it gets from the base. One IO2
 * pin is dropped unless the document being built is an internal confirm table.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.BinWrap
{
    class NY3B021DBinFileWrap : BinFileWrap
    {
        readonly ConfigData _config;

        public NY3B021DBinFileWrap(
            IBinFile binfile,
            ConfigData config,
            OtpId? otpid)
            : base(binfile, config, otpid)
        {
            _config = config;
        }

        protected override List<IPinWarp> GetPinsFromFile()
        {
            var data = base.GetPinsFromFile();
            // A null config counts as "not an internal confirm table", so the IO2 pin is then
            // removed.
            if (_config != null && _config.DocType == DocType.InternalConfirmTable)
            {
                return data;
            }
            // Only the first IO2 pin is removed; a second one would stay. A list with no IO2 pin
            // is returned as is.
            var remove = data.FirstOrDefault(pin => pin.GetPinType() == PinType.IO2);
            if (remove != null)
            {
                data.Remove(remove);
            }
            return data;
        }
    }
}
