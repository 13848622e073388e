/*
 * A chain of voice-file rules. Each rule either accepts a file and validates it, or passes the
 * file to the next rule. Only the first rule that accepts a file runs, and later rules never see
 * it.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.VoiceFileRules
{
    internal abstract class VoiceValidateRuleBase : IVoiceValidateRule
    {
        /// <summary>
        /// Null at the tail of the chain. Append sets it, and Validate follows it.
        /// </summary>
        protected VoiceValidateRuleBase NextRule;
        protected abstract bool accepts(QCode.Compiler.IQCodeVoiceFile voice);
        protected abstract void validateFile(IErrorCollect ec, IServiceProvider provider, QCode.Compiler.IQCodeVoiceFile voice);

        /// <summary>
        /// Walks to the tail of the chain and links next there. It returns this, so calls can be
        /// chained from the head. For example, a.Append(b).Append(c) gives a then b then c.
        /// </summary>
        public VoiceValidateRuleBase Append(VoiceValidateRuleBase next)
        {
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

        public void Validate(IErrorCollect ec, IServiceProvider provider, QCode.Compiler.IQCodeVoiceFile voice)
        {
            if (accepts(voice))
            {
                validateFile(ec, provider, voice);
            }
            else
            {
                // At the end of the chain, a file that no rule accepted is left unvalidated and
                // adds no error.
                if (NextRule != null)
                {
                    NextRule.Validate(ec, provider, voice);
                }
            }
        }
    }
}
