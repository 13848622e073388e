/*
 * Formats an int or long option through TextFormat.ConvertToPlaySpeedText with the chosen number
 * of decimals, keeping the original result inside a ChangeTextResult.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Util;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    class NumberUnitColumn : TableColumn
    {
        private readonly OptionItem _option;
        private readonly int _float_width;
        public NumberUnitColumn(OptionItem option, int float_width = 1) : base(option)
        {
            _option = option;
            _float_width = float_width;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var result = target.GetOption(_option);
            ITypeResult<int> intResult;
            // Int is tried before long. Any other result type, or null, is returned unchanged, and
            // because this overrides the two-argument entry point no "-" placeholder appears.
            if ((intResult = result as ITypeResult<int>) != null)
            {
                return new ChangeTextResult(TextFormat.ConvertToPlaySpeedText(intResult.Value, _float_width), intResult);
            }

            ITypeResult<long> longResult;
            if ((longResult = result as ITypeResult<long>) != null)
            {
                return new ChangeTextResult(TextFormat.ConvertToPlaySpeedText(longResult.Value, _float_width), longResult);
            }

            return result;

        }
    }
}
