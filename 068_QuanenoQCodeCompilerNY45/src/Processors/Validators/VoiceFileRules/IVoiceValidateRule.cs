/*
 * Checks one voice file and reports problems to the error collector, using a service provider.
 */
using System;

using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.VoiceFileRules
{
    interface IVoiceValidateRule
    {
        void Validate(IErrorCollect ec, System.IServiceProvider provider, IQCodeVoiceFile voice);
    }
}
