/*
 * Declares one voice file check; unlike IPathValidateRule, the error collector comes first.
 */
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.VoiceFileRules
{
    internal interface IVoiceValidateRule
    {
        void Validate(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile voice);
    }
}
