/*
 * When a condition holds, replaces a startup clock field's text with the clock setting from the
 * bin file. It uses the internal clock option for Internal and the external clock option for Ext.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.RuleCondition;

namespace Quaneno.Bin.Html.Core.Rules.Ny8
{
    internal class Ny8PowerOnCpuClockRule : AbstractRule
    {
        private readonly IRuleCondition _cond;

        public Ny8PowerOnCpuClockRule(IRuleCondition cond)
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

            public Field(IOptionField other, IRuleCondition cond)
                : base(other)
            {
                _cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                // A base result that is null, or not an ITypeResult<StartupClockType>, makes this
                // field return null.
                var origResult = base.GetOption(target, binfile) as ITypeResult<StartupClockType>;
                if (origResult == null)
                {
                    return null;
                }

                // The condition is called without a null check, so this rule must be built with a
                // non-null condition. When the condition is false, the typed base result is
                // returned unchanged.
                if (!_cond.True(target, binfile))
                {
                    return origResult;
                }

                var text = origResult.GetText();
                if (origResult.Value == StartupClockType.Internal)
                {
                    // If the matching clock option is missing, or the value is neither Internal
                    // nor Ext, the original text is kept, still wrapped in a ChangeTextResult.
                    var internalClock = binfile.GetOption(OptionItem.InternalClock);
                    if (internalClock != null)
                    {
                        text = internalClock.GetText();
                    }
                }
                else if (origResult.Value == StartupClockType.Ext)
                {
                    var extClock = binfile.GetOption(OptionItem.ExternalClock);
                    if (extClock != null)
                    {
                        text = extClock.GetText();
                    }
                }

                return new ChangeTextResult(text, origResult);
            }
        }
    }
}
