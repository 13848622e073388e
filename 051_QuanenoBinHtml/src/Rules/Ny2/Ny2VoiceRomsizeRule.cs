/*
 * Lets a field show a different voice size when a condition holds. The adapter tests the condition
 * for each target; when it holds, the target is wrapped so that a request for VoiceTotalSize_MAIN
 * is answered from VoiceTotalSize2, while every other option and extended option passes through
 * unchanged. With no condition the original target is always used.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny2
{
    internal class Ny2VoiceRomsizeRule : AbstractRule
    {
        private readonly IRuleCondition cond;

        public Ny2VoiceRomsizeRule(IRuleCondition cond)
        {
            this.cond = cond;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig, cond);
        }

        private class Field : OptionFieldAdapter
        {
            private readonly IRuleCondition cond;

            public Field(IOptionField orig, IRuleCondition cond)
                : base(orig)
            {
                this.cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                if (cond != null && cond.True(target, binfile))
                {
                    target = new OtpRomsize(target);
                }
                return base.GetOption(target, binfile);
            }
        }

        private class OtpRomsize : IGetOptionable
        {
            private readonly IGetOptionable target;

            public OtpRomsize(IGetOptionable target)
            {
                this.target = target;
            }

            public IResult GetExtOption(ExtOptionItem option)
            {
                return target.GetExtOption(option);
            }

            public IResult GetOption(OptionItem option)
            {
                if (option == OptionItem.VoiceTotalSize_MAIN)
                {
                    // The as cast yields null when VoiceTotalSize2 is not an ITypeResult<long>, so
                    // such a value reaches the field as null.
                    return target.GetOption(OptionItem.VoiceTotalSize2) as ITypeResult<long>;
                }
                return target.GetOption(option);
            }
        }
    }
}
