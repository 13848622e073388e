/*
 * Validates voices of file type NY. After the common checks, it rejects split points whose mute is
 * too long and encoding factors outside the supported set.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.VoiceFileRules
{
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.Audio;
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Encode;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.QCode.Compiler.IxbeZo.Infos;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using Quaneno.QCode.Compiler.Util;

    internal class NywValidateRule : CommonValidateRule
    {
        protected override bool accepts(IQCodeVoiceFile voice)
        {
            return voice.FileType == QCodeVoiceFileType.NY;
        }

        protected override void validateFile(IErrorCollect ec, System.IServiceProvider provider, IQCodeVoiceFile target)
        {
            base.validateFile(ec, provider, target);
            
            if(target.EnableSplit){
				var conv_info_service = provider.GetService<IConvertedResultService>();
				// Split parts come from the converted result service, looked up by the voice's
				// label.
				var voice_info = conv_info_service.GetVoiceInfo(target.Label) as MultipleTargetVoiceInfo;
				var has_invalid_split_point_mute = voice_info.SplitParts.Any(o => {
					// The limit is in microseconds, so 15000000 is 15 seconds. A mute part of
					// 15000001 µs is reported, exactly 15 s passes, and one report covers all such
					// parts.
					return o.Type == VoiceSplitPartType.MuteTime && o.MuteTimeInUs > 15000000;
				});
				if (has_invalid_split_point_mute) {
						ec.Add(target.Location, QCodeErrorId.VOICE_SPLIT_EXCEEDED_MAX_MUTE_TIME);
				}
			}

            // check voice encoding factor
            if(target.Factor != null && !Info.SupportedVoiceFactors.Contains(target.FactorValue))
            {
                ec.Add(target.Factor.Location, QCodeErrorId.INVALID_FACTOR, target.Label, target.FactorValue.QcText());
            }
        }
    }
}
