/*
 * Suppresses a field's value when its condition holds, or on every read when there is no
 * condition. After the first suppressed read, the field's name and id are blank as well.
 */
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.Rules
{
    class HideRule : AbstractRule
    {
        private readonly IRuleCondition _cond;

        public HideRule(IRuleCondition cond = null)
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
            /// Once set to true, _hide never goes back to false, so a single hidden row keeps the
            /// name and id blank for all later reads of this wrapper.
            /// </summary>
            private bool _hide;

            public Field(IOptionField other, IRuleCondition cond) : base(other)
            {
                _cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                // A null result makes SectionTableUtil.Fill leave this column out of the row.
                // Because the header is read afterwards, it is skipped too.
                if (_cond == null || _cond.True(target, binfile))
                {
                    _hide = true;
                    return null;
                }
                return base.GetOption(target, binfile);
            }

            public override string GetName()
            {
                if (_hide)
                {
                    return string.Empty;
                }
                return base.GetName();
            }

            public override string GetId()
            {
                if (_hide)
                {
                    return string.Empty;
                }
                return base.GetId();
            }
        }
    }
}
