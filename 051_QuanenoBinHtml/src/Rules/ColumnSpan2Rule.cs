/*
 * Wraps an option field to add the ColSpan2 flag to the text style the wrapped field reports,
 * leaving its name, id and result untouched.
 */
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.Rules
{
    internal class ColumnSpan2Rule : AbstractRule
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
                // Bitwise OR keeps any flags the wrapped field already set.
                return base.GetStyle() | TextStyle.ColSpan2;
            }
        }
    }
}
