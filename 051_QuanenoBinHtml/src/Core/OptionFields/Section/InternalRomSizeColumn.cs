/*
 * Column showing a ROM size in hex with H. When the target also has the original internal ROM
 * size, that size follows in decimal in brackets, as in "8000H(4096)".
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class InternalRomSizeColumn : TableColumn
    {
        private readonly OptionItem _option;

        public InternalRomSizeColumn(OptionItem option)
        {
            _option = option;
        }

        protected override IResult GetOption(IGetOptionable target)
        {
            IResult result = target.GetOption(_option);
            IResult originResult = target.GetOption(OptionItem.CM_OriginInternalRomSize);
            if (result == null)
            {
                // A missing main option gives null; this override bypasses the "-" fallback of
                // TableColumn.
                return null;
            }
            if (originResult == null)
            {
                return new ChangeTextResult(string.Format("{0:X}H", result.GetValue()), result);
            }

            return new MultiResult(string.Format("{0:X}H({1})",result.GetValue(),originResult.GetValue()),result,originResult);
        }
    }
}
