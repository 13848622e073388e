/*
 * Column that marks a configured bool option with "V" when true and "-" when false, returning null
 * when the option is missing or not a bool.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{

    internal class VoiceBooleanToVColumn : TableColumn
    {
        private OptionItem optionItem;
        public VoiceBooleanToVColumn(OptionItem optionItem)
        {
            this.optionItem = optionItem;
        }
        protected override IResult GetOption(IGetOptionable target)
        {
            var opt = target.GetOption(optionItem) as ITypeResult<bool>;
            if (opt == null) return null;
            return new ChangeTextResult(opt.Value ? "V" : "-", opt);
        }
    }
}
