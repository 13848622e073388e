/*
 * Shows an internal ROM size in hex, adding the ROM index when the target has one.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    class InternalRomSizeColumn : TableColumn
    {
        private readonly OptionItem _option;

        public InternalRomSizeColumn(OptionItem option)
        {
            _option = option;
        }

        protected override IResult GetOption(IGetOptionable target)
        {
            var romSizeResult = target.GetOption(_option);
            var romIndex = target.GetOption(OptionItem.RomIndex);

            if (romSizeResult == null)
            {
                return null;
            }

            // A size of 4096 alone gives "1000H". With RomIndex 2 it gives "1000H(2)" in a
            // MultiResult that carries both results. A missing size gives null even when an index
            // exists.
            if (romIndex == null)
            {
                return new ChangeTextResult(string.Format("{0:X}H", romSizeResult.GetValue()), romSizeResult);
            }
            else
            {
                return new MultiResult(string.Format("{0:X}H({1})", romSizeResult.GetValue(), romIndex.GetValue()), romSizeResult, romIndex);
            }
        }
    }
}
