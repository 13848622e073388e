/*
 * Wraps a power-on CPU clock field so that, when its condition holds or none is given, a startup
 * clock value that refers to another clock shows that clock's text. OriginalTypeSYSCLK takes the
 * text of BasicOption_SystemClock and OriginalTypeEXT_CKI0 takes that of BasicOption_ExtClock,
 * both read from the bin file.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny8
{
    internal class Ny8PowerOnCpuClockRule : AbstractRule
    {
        readonly IRuleCondition _cond;

        public Ny8PowerOnCpuClockRule(IRuleCondition cond = null)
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

            public Field(IOptionField other, IRuleCondition cond) : base(other)
            {
                _cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var orig = base.GetOption(target, binfile) as ITypeResult<StartupClockType>;
                // Any result that is not a StartupClockType result is returned as null, not only a
                // null result.
                if (orig == null)
                {
                    return null;
                }

                if (_cond!= null)
                {
                    // The wrapped field is queried before the condition is tested, so a false
                    // condition returns its result unchanged.
                    if (!_cond.True(target, binfile))
                    {
                        return orig;
                    }
                }

                var text = orig.GetText();
                if (orig.Value == StartupClockType.OriginalTypeSYSCLK)
                {
                    var opt = binfile.GetOption(OptionItem.BasicOption_SystemClock);
                    if (opt != null)
                    {
                        text = opt.GetText();
                    }
                }
                else if (orig.Value == StartupClockType.OriginalTypeEXT_CKI0)
                {
                    var opt = binfile.GetOption(OptionItem.BasicOption_ExtClock);
                    if (opt != null)
                    {
                        text = opt.GetText();
                    }
                }

                // Other values, or a missing clock option, keep the original text but are still
                // wrapped.
                return new ChangeTextResult(text, orig);
            }
        }
    }

}
