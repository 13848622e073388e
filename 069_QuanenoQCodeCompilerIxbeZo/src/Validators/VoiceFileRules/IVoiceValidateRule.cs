/*
 * One rule that checks a voice file and reports errors through the collector.
 */
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators.VoiceFileRules
{
    internal interface IVoiceValidateRule
    {
        void Validate(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile voice);
    }
}
