/*
 * Wraps a field so that each read sets a name prefix before the value is fetched. The prefix is
 * set when the condition holds, and always when the condition is null.
 */
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.Rules
{
    class ChangePinName : AbstractRule
    {
        private readonly string _outputName;
        private readonly IRuleCondition _cond;

        public ChangePinName(string name, IRuleCondition cond)
        {
            _outputName = name;
            _cond = cond;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            return new CondField(orig, _outputName, _cond);
        }

        class CondField : OptionFieldAdapter
        {
            private readonly string _outputName;
            private readonly IRuleCondition _cond;

            public CondField(IOptionField orig, string outputName, IRuleCondition cond) : base(orig)
            {
                _outputName = outputName;
                _cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                // SetNamePrefix is forwarded to the wrapped field, so the prefix stays after this
                // read and is not undone when a later read fails the condition.
                if (_cond == null || _cond.True(target, binfile))
                {
                    SetNamePrefix(_outputName);
                }
                return base.GetOption(target, binfile);
            }
        }
    }
}
