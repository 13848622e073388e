/*
 * Accepts every voice and reports UNSUPPORTED_VOICE_TYPE, so when placed at the end of a rule
 * chain it catches any file that no earlier rule claimed.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.VoiceFileRules
{
    internal class UnknownValidateRule : VoiceValidateRuleBase
    {
        protected override bool accepts(IQCodeVoiceFile voice)
        {
            return true;
        }

        protected override void validateFile(IErrorCollect ec, System.IServiceProvider provider, IQCodeVoiceFile voice)
        {
            ec.Add(voice.Location, QCodeErrorId.UNSUPPORTED_VOICE_TYPE);
        }
    }
}
