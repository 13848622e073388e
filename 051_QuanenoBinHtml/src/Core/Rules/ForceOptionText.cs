/*
 * Replaces a field's result text with fixed text, either always or only on reads where a condition
 * holds. The wrapped field is read first, and its result is passed along with the new text.
 */
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.Rules
{
    class ForceOptionText : AbstractRule
    {
        private readonly string _text;
        private readonly IRuleCondition _cond;

        public ForceOptionText(string text, IRuleCondition cond = null)
        {
            _text = text;
            _cond = cond;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            return new OptionField(orig, _text, _cond);
        }

        class OptionField : OptionFieldAdapter
        {
            private readonly string _text;
            private readonly IRuleCondition _cond;

            public OptionField(IOptionField other, string text, IRuleCondition cond) : base(other)
            {
                _text = text;
                _cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = base.GetOption(target, binfile);
                // Without a condition, even a missing result becomes the fixed text, with no
                // underlying result. With a condition, a missing result stays null and the
                // condition is never evaluated.
                if (result == null && _cond == null)
                {
                    return new ChangeTextResult(_text, null);
                }
                if (result == null)
                {
                    return null;
                }
                // When the condition is false, the wrapped result is returned unchanged.
                if (_cond == null || _cond.True(target, binfile))
                {
                    return new ChangeTextResult(_text, result);
                }
                return result;
            }
        }
    }
}
