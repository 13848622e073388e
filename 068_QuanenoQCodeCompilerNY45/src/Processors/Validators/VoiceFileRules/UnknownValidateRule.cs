/*
 * Accepts every voice file and reports UnknownVoiceFileType for it. When appended last in a rule
 * chain, it reports any file that no earlier rule accepted.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.VoiceFileRules
{
    internal class UnknownValidateRule : VoiceValidateRuleBase
    {
        protected override bool accepts(QCode.Compiler.IQCodeVoiceFile voice)
        {
            return true;
        }

        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, QCode.Compiler.IQCodeVoiceFile voice)
        {
            ec.Add(voice.Location, QCodeError.UnknownVoiceFileType);
        }

    }
}
