/*
 * Wraps a field so that its result text gets extra text added after a space. When a condition is
 * given, the text is added only for reads where that condition holds. Execute builds a fresh
 * wrapper each time a field is converted. GetOption asks the wrapped field first and returns a
 * null result unchanged.
 */
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.Rules
{
    class AppendText : AbstractRule
    {
        private readonly string _text;
        private readonly IRuleCondition _condition;

        public AppendText(string text, IRuleCondition condition = null)
        {
            _text = text;
            _condition = condition;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig, _text, _condition);
        }

        class Field : OptionFieldAdapter
        {
            private readonly string _text;
            private readonly IRuleCondition _condition;

            public Field(IOptionField other, string text, IRuleCondition condition) : base(other)
            {
                _text = text;
                _condition = condition;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = base.GetOption(target, binfile);
                if (result == null)
                {
                    return null;
                }
                // A false condition leaves the wrapped result untouched, and a null condition
                // means the text is always added.
                if (_condition != null && !_condition.True(target, binfile))
                {
                    return result;
                }
                // For result text "10" and _text "mA", the new text is "10 mA"; the original
                // result is handed to ChangeTextResult along with it.
                return new ChangeTextResult(string.Format("{0} {1}", result.GetText(), _text), result);
            }
        }
    }

}
