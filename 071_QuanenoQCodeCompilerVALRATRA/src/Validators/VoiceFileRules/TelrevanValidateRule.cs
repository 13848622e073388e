/*
 * Handles voice files of type TELREVAN in the rule chain, adding its own checks after the shared
 * ones.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.VoiceFileRules
{
    class TelrevanValidateRule : CommonValidateRule
    {
        protected override bool accepts(IQCodeVoiceFile voice)
        {
            return voice.FileType == QCodeVoiceFileType.TELREVAN;
        }

        /// <summary>
        /// Checks specific to TELREVAN files: the encoding factor, the noise filter level, and the rule
        /// that splitting is not allowed.
        /// </summary>
        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile target)
        {
            // The shared checks come first. Their early return on a missing file ends only the
            // base method, so the checks below still run.
            base.validateFile(ec, provider, target);

            if (target.Factor != null)
            {
                if (!Info.SupportedEncodignFactors.Contains(target.FactorValue))
                {
                    ec.Add(target.Factor.Location, QCodeErrorId.RCC_VOICE_FACTOR_NOT_SUPPORTED, target.Label, target.FactorValue.QcText());
                }
            }
            else
            {
                // A missing factor is filled with factor _1 at the file name's location, so the
                // target carries a factor after this method.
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

            // Splitting is reported as soon as it is enabled, and no split parts are examined.
            if (target.EnableSplit)
            {
                ec.Add(target.Location, QCodeErrorId.RCC_VOICE_SPLIT_NOT_SUPPORTED);
            }
        }
    }
}
