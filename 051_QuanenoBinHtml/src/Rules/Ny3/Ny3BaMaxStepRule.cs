/*
 * Halves the step value of the wrapped field and shows it as plain decimal text. The new result
 * uses the halved number for both its text and its value.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    using static OptionItem;
    using static Quaneno.Bin.Core.Options.StepTableType;

    class Ny3BaMaxStepRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var ret = base.GetOption(target, binfile);
                if (ret is null) return null;

                int value = ret.GetValue();
                // Integer division drops the remainder, so a raw 7 becomes 3 and 8 becomes 4.
                value /= 2;

                return new GeneralResult(string.Format("{0}", value), value);
            }
        }
    }
}
