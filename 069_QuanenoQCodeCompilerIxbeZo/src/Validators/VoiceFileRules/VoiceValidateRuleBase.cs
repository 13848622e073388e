/*
 * Links voice rules into a chain in which Validate hands a voice to the first rule whose accepts
 * returns true. Later rules never see that voice, and a voice that no rule accepts passes without
 * any report.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.VoiceFileRules
{
    internal abstract class VoiceValidateRuleBase : IVoiceValidateRule
    {
        protected VoiceValidateRuleBase NextRule;

        /// <summary>
        /// Append adds to the tail of the chain and returns this, so a.Append(b).Append(c) gives
        /// the order a, b, c.
        /// </summary>
        public VoiceValidateRuleBase Append(VoiceValidateRuleBase next)
        {
            if(NextRule != null)
            {
                NextRule.Append(next);
            }
            else
            {
                NextRule = next;
            }
            return this;
        }

        public void Validate(IErrorCollect ec, System.IServiceProvider provider, IQCodeVoiceFile voice)
        {
            if(accepts(voice))
            {
                validateFile(ec, provider, voice);
            }
            else if(NextRule != null)
            {
                NextRule.Validate(ec, provider, voice);
            }
        }

        protected abstract bool accepts(IQCodeVoiceFile voice);

        protected abstract void validateFile(IErrorCollect ec, System.IServiceProvider provider, IQCodeVoiceFile voice);
    }
}
