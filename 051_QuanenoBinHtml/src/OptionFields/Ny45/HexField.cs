/*
 * Shows an integer option in hex, such as 255 as "0xFF", keeping the integer as the result's
 * value.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny45
{
    internal class HexField : AbstractOptionField
    {
        private readonly OptionItem _option;

        public HexField(OptionItem option)
        {
            _option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult result = target.GetOption(_option);
            if (result == null)
                return null;

            int value = result.GetValue();
            // The result is a new GeneralResult, so nothing but the int value of the original
            // result is kept.
            return new GeneralResult($"0x{value:X}", value);
        }
    }
}
