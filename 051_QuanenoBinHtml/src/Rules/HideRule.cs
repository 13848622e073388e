
/*
 * Wraps an option field so that, under a condition, it yields no result and reports an empty name
 * and id; otherwise every call goes to the wrapped field.
 */
namespace Quaneno.Bin.Html.Rules
{
    internal class HideRule : AbstractRule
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

        private class Field : OptionFieldAdapter
        {
            private readonly IRuleCondition _cond;
            /// <summary>
            /// Shared between GetOption and the name and id getters, and false until GetOption
            /// first runs.
            /// </summary>
            private bool _hide;

            public Field(IOptionField other, IRuleCondition cond) : base(other)
            {
                _cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                // A null condition hides the field always. _hide is set again for every row, so
                // name and id follow the condition of the row last processed.
                if (_cond == null || _cond.True(target, binfile))
                {
                    _hide = true;
                    // Returns before calling the wrapped field, so the wrapped field is not
                    // queried at all for hidden rows.
                    return null;
                }
                _hide = false;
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
                // The empty id matches the empty name, so a hidden field shows neither.
                if (_hide)
                {
                    return string.Empty;
                }
                return base.GetId();
            }
        }
    }
}
