/*
 * Wraps an option field to add the bottom vertical alignment flag to the style the wrapped field
 * reports, keeping any flags already set.
 */
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.Rules
{
    internal class VerticalAlignBottomRule : AbstractRule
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

            public override TextStyle GetStyle()
            {
                return base.GetStyle() | TextStyle.VerticalAlgn_Bottom;
            }
        }
    }
}
