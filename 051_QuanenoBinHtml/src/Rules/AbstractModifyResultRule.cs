/*
 * Wraps an option field so that, once the wrapped field has produced its result, a subclass may
 * rewrite it. The rewrite happens only when the rule has no condition or the condition is true for
 * the current target and bin file.
 */
namespace Quaneno.Bin.Html.Rules
{
    abstract class AbstractModifyResultRule : AbstractRule
    {
        private readonly IRuleCondition condition;

        protected AbstractModifyResultRule(IRuleCondition condition)
        {
            this.condition = condition;
        }

        protected sealed override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig, this);
        }

        private class Field : OptionFieldAdapter
        {
            private readonly AbstractModifyResultRule me;

            public Field(IOptionField other, AbstractModifyResultRule me)
                : base(other)
            {
                this.me = me;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var result = base.GetOption(target, binfile);
                // A null condition means the rule always applies. The wrapped result is fetched
                // first in every case, so ChangeResult receives it even when it is null.
                if (me.condition == null || me.condition.True(target, binfile))
                {
                    return me.ChangeResult(result, target, binfile);
                }
                return result;
            }
        }

        protected abstract IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile);
    }
}
