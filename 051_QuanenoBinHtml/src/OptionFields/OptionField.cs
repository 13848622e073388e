/*
 * Returns the target's result for one option unchanged, null included; the bin file is unused, and
 * both constructors set Order to 0.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Service;

namespace Quaneno.Bin.Html.OptionFields
{
    class OptionField : AbstractOptionField
    {
        private readonly OptionItem _option;

        public OptionField(OptionItem option)
        {
            _option = option;
            this.Order = 0;
        }

        public OptionField(string name, OptionItem option) : base(name)
        {
            _option = option;
            this.Order = 0;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            return target.GetOption(_option);
        }
    }
}
