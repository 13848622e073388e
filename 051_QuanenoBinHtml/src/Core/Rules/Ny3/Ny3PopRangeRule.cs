/*
 * Replaces a field's text with the fixed range "Sentence 1 to Sentence 1" when an optional
 * condition holds.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.RuleCondition;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3PopRangeRule : AbstractRule
    {
        private readonly IRuleCondition _cond;

        public Ny3PopRangeRule(IRuleCondition cond)
        {
            _cond = cond;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig, _cond);
        }

        private class Field : OptionFieldAdapter
        {
            private readonly IRuleCondition _cond;

            public Field(IOptionField other, IRuleCondition cond) : base(other)
            {
                _cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = base.GetOption(target, binfile);
                // A null condition counts as always true. A false condition returns the base
                // result as is, including null.
                if (_cond != null && !_cond.True(target, binfile))
                {
                    return result;
                }

                if (result == null)
                {
                    return null;
                }

                // The base result's value is kept under the new text, and a null base result stays
                // null.
                return new ChangeTextResult("Sentence 1 to Sentence 1",result);
            }
        }
    }
}
