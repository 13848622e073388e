/*
 * Wraps a field so that, when its condition holds or none is given, the row's reset pin internal
 * resistor option replaces the wrapped result.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Rules
{
    internal class TelteNixResetResistorRule : AbstractRule
    {
        readonly IRuleCondition cond;

        public TelteNixResetResistorRule(IRuleCondition cond = null)
        {
            this.cond = cond;
        }
        
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig, cond);
        }

        private class Field : OptionFieldAdapter
        {
            private readonly IRuleCondition cond;

            public Field(IOptionField other, IRuleCondition cond) : base(other)
            {
                this.cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                if (this.cond != null)
                {
                    if (!cond.True(target, binfile))
                    {
                        // A false condition defers to the wrapped field.
                        return base.GetOption(target, binfile);
                    }
                }

                var opt = target.GetOption(OptionItem.BasicOption_ResetPinInternalResisterType);
                if (opt == null)
                {
                    // When the resistor option is missing, the wrapped field supplies the result.
                    // When the option exists, the wrapped field is never queried.
                    return base.GetOption(target, binfile);
                }

                return opt;
            }
        }
    }
}
