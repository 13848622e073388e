/*
 * Renames an option field. Without a condition the rename happens once, when the rule is applied.
 * With a condition it happens at read time, only on reads where the condition holds.
 */
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.Rules
{
    class ChangeOpName : AbstractRule
    {
        private readonly string _name;
        private readonly IRuleCondition _cond;

        public ChangeOpName(string name) : this(name, null)
        {
        }

        public ChangeOpName(string name, IRuleCondition cond)
        {
            _name = name;
            _cond = cond;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            // With no condition, the name is set on the incoming field itself and no wrapper is
            // added.
            if (_cond == null)
            {
                orig.SetName(_name);
                return orig;
            }
            return new Field(orig, _name, _cond);
        }

        class Field : OptionFieldAdapter
        {
            private readonly string _name;
            private readonly IRuleCondition _cond;

            public Field(IOptionField other, string name, IRuleCondition cond) : base(other)
            {
                _name = name;
                _cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                // SetName is forwarded down to the wrapped field, so once a read renames it, the
                // new name stays for every later read, even when the condition is then false.
                if (_cond.True(target, binfile))
                {
                    SetName(_name);
                }
                return base.GetOption(target, binfile);
            }
        }
    }
}
