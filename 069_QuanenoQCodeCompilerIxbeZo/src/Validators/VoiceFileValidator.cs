/*
 * Sends every voice file from IVoiceFileService into one rule chain, which is built in the static
 * constructor and shared by all instances.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Validators.VoiceFileRules;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    class VoiceFileValidator : IIxbeZoValidator
    {
        static IVoiceValidateRule rule;
        static VoiceFileValidator()
        {
            // Order matters: the WAV, TELREVAN, NYW and VNX rules come first and
            // UnknownValidateRule is last, so it sees only files passed on by the earlier rules.
            rule = new WavValidateRule()
                .Append(new TelrevanValidateRule())
                .Append(new NywValidateRule())
                .Append(new VnxValidateRule())
                .Append(new UnknownValidateRule());
        }
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var voiceService = provider.GetService<IVoiceFileService>();
            foreach (var voice in voiceService.Items)
            {
                rule.Validate(ec, provider, voice);
            }
        }
    }
}
