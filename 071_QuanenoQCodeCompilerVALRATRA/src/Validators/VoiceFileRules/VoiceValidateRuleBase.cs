/*
 * Forms a singly linked chain of voice rules. The first rule whose accepts returns true validates
 * the file, and the rules after it are skipped. If no rule accepts, the file goes unchecked.
 */
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.VoiceFileRules
{
    abstract class VoiceValidateRuleBase : IVoiceValidateRule
    {
        public VoiceValidateRuleBase Append(VoiceValidateRuleBase next)
        {
            // Append walks to the tail and returns the head, so a.Append(b).Append(c) gives the
            // order a, b, c.
            if (NextRule != null)
            {
                NextRule.Append(next);
            }
            else
            {
                NextRule = next;
            }

            return this;
        }

        protected VoiceValidateRuleBase NextRule;

        protected abstract bool accepts(IQCodeVoiceFile voice);

        protected abstract void validateFile(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile voice);

        #region IVoiceValidateRule Members

        public void Validate(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile voice)
        {
            if (accepts(voice))
            {
                validateFile(ec, provider, voice);
            }
            else if (NextRule != null)
            {
                NextRule.Validate(ec, provider, voice);
            }
        }

        #endregion
    }
}
