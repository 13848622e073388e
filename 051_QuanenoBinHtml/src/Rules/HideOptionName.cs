
// ReSharper disable once CheckNamespace
namespace Quaneno.Bin.Html.Rules
{
    /// <summary>
    /// Rule that blanks an option's name when its condition holds, while still returning the
    /// wrapped field's result.
    /// </summary>
    internal class HideOptionName : AbstractRule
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

        private class Field : OptionFieldAdapter
        {
            private readonly IRuleCondition _cond;
            /// <summary>
            /// Set by GetOption, so GetName reflects the row handled last. Before any GetOption
            /// call it is false and the name shows.
            /// </summary>
            private bool _isTrue;

            public Field(IOptionField other, IRuleCondition cond) : base(other)
            {
                _cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                // The condition is called without a null check, so this rule needs a non-null
                // condition.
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
