/*
 * Validates NYW voice files. After the shared checks it limits silence in split files and checks
 * the encoding factor and the noise filter level against the supported sets. When no factor is
 * given, it fills in a default factor.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.VoiceFileRules
{
    class NywValidateRule : CommonValidateRule
    {
        protected override bool accepts(IQCodeVoiceFile voice)
        {
            return voice.FileType == QCodeVoiceFileType.NYW;
        }

        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile target)
        {
            base.validateFile(ec, provider, target);
            if (target.EnableSplit)
            {
                // The converted result for this voice is cast to MultipleTargetVoiceInfo, and the
                // silence test reads its split parts.
                var list = provider.GetService<IConvertedResultService>()[target] as MultipleTargetVoiceInfo;
                // 15 * 1000 * 1000 microseconds is 15 seconds, so a silence part of exactly 15 s
                // passes and one of 15.001 s is reported.
                if (list.SplitParts.Any(o => o.Type == VoiceSplitPartType.SilenceData && o.MuteTimeInUs > 15 * 1000 * 1000))
                {
                    ec.Add(target.Location, QCodeErrorId.RCC_VOICE_SILENCE_LENGTH_TOO_LONG);
                }
            }
            if (target.Factor != null)
            {
                if (!Info.SupportedEncodignFactors.Contains(target.FactorValue))
                {
                    ec.Add(target.Factor.Location, QCodeErrorId.RCC_VOICE_FACTOR_NOT_SUPPORTED, target.Label, target.FactorValue.QcText());
                }
            }
            else
            {
                // With no factor given, the voice gets factor _1 located at its file name, so
                // after this method the target carries a factor in either branch.
                target.Factor = new VoiceFactorModel(Quaneno.Core.VoiceEncodingFactor._1, target.FileName.Location);
            }
            if (target.NoiseFilterEq != null)
            {
                var val = target.NoiseFilterEq.Value;
                if (!Info.SupportedOptimizers.Contains(val))
                {
                    ec.Add(target.NoiseFilterEq.Location, QCodeErrorId.RCC_VOICE_NOISE_REDUCRE_LEVEL_NOT_SUPPORTS, val);
                }
            }
            if (target.EnableMarks != null)//不支持Mark
            {
                ec.Add(target.EnableMarks.Location, QCodeErrorId.RCC_VOICE_PARAM_NOT_SUPPORTS, "Mark");
            }
        }
    }
}
