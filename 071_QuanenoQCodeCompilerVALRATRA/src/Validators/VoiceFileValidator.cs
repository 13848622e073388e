/*
 * Runs every voice file known to the voice file service through one shared rule chain. The rules
 * are tried in the order WAV, TELREVAN, NYW, VNX and then the catch-all unknown rule.
 */
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Validators.VoiceFileRules;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal class VoiceFileValidator : INy7Validator
    {
        /// <summary>
        /// Built once by the static constructor and shared by every instance and every call.
        /// </summary>
        static IVoiceValidateRule rule;
        static VoiceFileValidator()
        {
            rule = new WavValidateRule().Append(new TelrevanValidateRule()).Append(new NywValidateRule()).Append(new VnxValidateRule()).Append(new UnknownValidateRule());
        }
        #region INy7Validator Members

        public void Validate(IErrorCollect ec, Model.QCodeProgram prog)
        {
            var vfSvc = prog.Context.ServiceProvider.GetService<IVoiceFileService>();
            foreach (var voice in vfSvc.AllVoiceFile)
            {
                rule.Validate(ec, prog.Context.ServiceProvider, voice);
            }
        }
        #endregion
    }
}
