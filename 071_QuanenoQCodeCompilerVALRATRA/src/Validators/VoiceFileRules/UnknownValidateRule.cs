/*
 * Takes any voice file that no earlier rule accepted and reports its type as unknown. Because
 * accepts returns true for every file, this rule must stay last in a chain.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.VoiceFileRules
{
    class UnknownValidateRule : VoiceValidateRuleBase
    {
        protected override bool accepts(IQCodeVoiceFile voice)
        {
            return true;
        }

        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile voice)
        {
            ec.Add(voice.Location, QCodeErrorId.RCC_VOICE_UNKNOWN_TYPE);
        }
    }
}
