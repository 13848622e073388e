/*
 * When the condition holds, replaces a non-null original result's text with the fixed "Sentence 1
 * to Sentence 1".
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;
using System;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    using static Quaneno.Bin.Core.Options.StepTableType;
    using static OptionItem;

    /// <summary>
    /// 'Pop Range' rule.
    /// </summary>
    class Ny3PopRangeRule : AbstractRule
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

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                // The wrapped field is always read first, even when its result is then returned
                // unchanged.
                var origResult = base.GetOption(target, binfile);

                // A null condition counts as always true. The condition is checked before the null
                // test, so with a false condition even a null result passes through unchanged.
                if (_cond != null && !_cond.True(target, binfile))
                    return origResult;

                if (origResult is null) return null;

                return new ChangeTextResult("Sentence 1 to Sentence 1", origResult);
            }
        }
    }
}
