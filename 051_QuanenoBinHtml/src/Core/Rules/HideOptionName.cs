/*
 * Blanks a field's header name when its condition held on the most recent read, while the value
 * itself is still returned.
 */
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.Rules
{
    class HideOptionName : AbstractRule
    {
        private readonly IRuleCondition _cond;

        public HideOptionName(IRuleCondition cond)
        {
            _cond = cond;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig, _cond);
        }

        class Field : OptionFieldAdapter
        {
            private readonly IRuleCondition _cond;
            /// <summary>
            /// Holds the condition outcome from the latest GetOption call. SectionTableUtil.Fill
            /// reads names after all rows, so the last section read decides whether the header is
            /// blank.
            /// </summary>
            private bool _isTrue;

            public Field(IOptionField other, IRuleCondition cond) : base(other)
            {
                _cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                // The condition is evaluated on every read with no null check, so this rule needs
                // a non-null condition.
                _isTrue = _cond.True(target, binfile);
                return base.GetOption(target, binfile);
            }

            public override string GetName()
            {
                if (_isTrue)
                {
                    return string.Empty;
                }
                return base.GetName();
            }
        }
    }
}
