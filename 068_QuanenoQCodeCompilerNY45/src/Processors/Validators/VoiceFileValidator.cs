/*
 * Runs every voice file of the program through one rule chain built from WavValidateRule,
 * TelrevanValidateRule, NywValidateRule, VnxValidateRule and UnknownValidateRule.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Processors.Validators.VoiceFileRules;
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    internal class VoiceFileValidator : INy45Validator
    {
        static IVoiceValidateRule rule;

        /// <summary>
        /// The static constructor builds the chain once, and all instances share it.
        /// </summary>
        static VoiceFileValidator()
        {
            rule = new WavValidateRule()
                .Append(new TelrevanValidateRule())
                .Append(new NywValidateRule())
                .Append(new VnxValidateRule())
                .Append(new UnknownValidateRule());
        }

        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            // A null or empty collection returns before any rule runs.
            if (prog.VoiceFiles == null || prog.VoiceFiles.Count == 0)
            {
                return;
            }

            foreach (var item in prog.VoiceFiles)
            {
                rule.Validate(ec, prog.Context.ServiceProvider, item.Value);
            }
        }
    }
}
