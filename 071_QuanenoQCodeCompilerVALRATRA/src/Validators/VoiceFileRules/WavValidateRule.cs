/*
 * Validates WAV voice files. It asks the encoder whether the file is supported and turns each
 * result code into an error. It then checks or defaults the factor, checks the noise filter level
 * and rejects splitting.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Service;
using System.IO;
using Quaneno.Audio.Encode;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.VoiceFileRules
{
    class WavValidateRule : CommonValidateRule
    {
        protected override bool accepts(IQCodeVoiceFile voice)
        {
            return voice.FileType == QCodeVoiceFileType.WAV;
        }

        /// <summary>
        /// WAV checks go through the encoder's support test and then the same factor, noise and
        /// split checks as TELREVAN.
        /// </summary>
        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile target)
        {
            base.validateFile(ec, provider, target);

            // The path is resolved again here, since the lookup in the shared checks stays local
            // to that method.
            var userSvc = provider.GetService<IFindUserFileService>();
            var file = userSvc.FindUserFile(target.FileName.Text);
            var config = new IxbeZoFileConfig(file, false);

            // This runs even if the shared checks reported the file missing, because their early
            // return does not reach this method.
            var result = VoiceEncodeManager.IsFileSupportResult(config);

            switch (result.Code)
            {
                case EncodingResultCode.NotFound:
                case EncodingResultCode.UnknownType:
                    ec.Add(target.Location, QCodeErrorId.RCC_VOICE_FILE_TYPE_NOT_WAV);
                    break;
                // Exceeding memory is reported with the same not-a-WAV error as a missing or
                // unknown file.
                case EncodingResultCode.ExceedsMemory:
                    ec.Add(target.Location, QCodeErrorId.RCC_VOICE_FILE_TYPE_NOT_WAV);
                    break;
                case EncodingResultCode.UnsupportAnalogChannelType:
                    ec.Add(target.Location, QCodeErrorId.RCC_VOICE_WAV_16BIT_DATA_NOT_SUPPORTED);
                    break;
                case EncodingResultCode.UnsupportNonPCMSample:
                    ec.Add(target.Location, QCodeErrorId.RCC_VOICE_WAV_NONE_PCM_NOT_SUPPORTED);
                    break;
                // The sample count comes from the result's parameter list and is an empty string
                // when none is supplied.
                case EncodingResultCode.DataIsZero:
                    {
                        var sampleCount = getSampleCount(result.Parameter);
                        ec.Add(target.Location, QCodeErrorId.RCC_VOICE_WAV_16BIT_DATA_TOO_SHORT, target.Label, sampleCount);
                    }
                    break;
                case EncodingResultCode.Success:
                    break;
                // These two codes and any code not listed fall through to the default branch,
                // which reports the VNX type error with the file name only.
                case EncodingResultCode.ExceedsFileCount:
                case EncodingResultCode.AddressSetCannotExceedsFileCount:
                default:
                    {
                        var name = Path.GetFileName(file);
                        ec.Add(target.Location, QCodeErrorId.RCC_VOICE_FILE_TYPE_NOT_VNX, name);
                    }
                    break;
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
                // Unlike TELREVAN and NYW, the default factor here takes the voice's own location
                // instead of the file name's location.
                target.Factor = new VoiceFactorModel(Quaneno.Core.VoiceEncodingFactor._1, target.Location);
            }
            if (target.NoiseFilterEq != null)
            {
                var val = target.NoiseFilterEq.Value;
                if (!Info.SupportedOptimizers.Contains(val))
                {
                    ec.Add(target.NoiseFilterEq.Location, QCodeErrorId.RCC_VOICE_NOISE_REDUCRE_LEVEL_NOT_SUPPORTS, val);
                }
            }
            // Splitting is rejected outright. Unlike the NYW rule, this rule inspects no split
            // parts.
            if (target.EnableSplit)
            {
                ec.Add(target.Location, QCodeErrorId.RCC_VOICE_SPLIT_NOT_SUPPORTED);
            }
        }
        /// <summary>
        /// Scans the key and value pairs for the key SAMPLE_COUNT and returns the value of the
        /// first match. A null array is treated as empty, and no match gives an empty string, so
        /// the error then shows no count.
        /// </summary>
        private static string getSampleCount(Tuple<string, string>[] parameter)
        {
            foreach (var item in parameter ?? new Tuple<string, string>[] { })
            {
                if (item.Item1 == "SAMPLE_COUNT")
                {
                    return item.Item2;
                }
            }
            return string.Empty;
        }
    }
}
