/*
 * Wraps an option field so that, when its condition holds or none is given, the wrapped field's
 * name gets a prefix before its result is read. The result itself passes through unchanged.
 */
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.Xmls;

// ReSharper disable once CheckNamespace
namespace Quaneno.Bin.Html.Rules
{
    internal class ChangePinName : AbstractRule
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

        private class CondField : OptionFieldAdapter
        {
            private readonly string _outputName;
            private readonly IRuleCondition _cond;

            public CondField(IOptionField orig, string outputName, IRuleCondition cond)
                : base(orig)
            {
                _outputName = outputName;
                _cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                // The prefix is set on the wrapped field before delegating. Nothing here clears it
                // when the condition is false on a later row.
                if (_cond == null || _cond.True(target, binfile))
                {
                    SetNamePrefix(_outputName);
                }

                return base.GetOption(target, binfile);
            }
        }
    }
}
