/*
 * Table column showing an option's value as uppercase hex followed by H, so 26 gives "1AH", while
 * keeping the original result's value and raw text.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class HexTableColumn : TableColumn
    {
        private readonly OptionItem _option;

        public HexTableColumn(OptionItem option)
        {
            _option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult result = target.GetOption(_option);
            if (result == null)
            {
                // Unlike the TableColumn default, a missing option yields null rather than "-".
                return null;
            }
            int value = result.GetValue();
            return new ChangeTextResult(string.Format("{0:X}H", value), result);
        }
    }
}
