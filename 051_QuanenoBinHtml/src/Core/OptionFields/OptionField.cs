/*
 * Field that reads a single option item from whatever target it is given and returns that result
 * unchanged, which may be null.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields
{
    internal class OptionField : AbstractOptionField
    {
        private readonly OptionItem _option;

        public OptionField(OptionItem option)
        {
            _option = option;
            // Order 0 keeps the "(n). " number out of the label from GetName until SetOrder
            // changes it.
            Order = 0;
        }

        public OptionField(string name,OptionItem option) :base(name)
        {
            _option = option;
            Order = 0;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            return target.GetOption(_option);
        }
    }
}
