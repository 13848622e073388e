/*
 * Validates voices of file type Wav. After the common checks, it resolves the file, asks the
 * IxbeZo encoder whether the file is supported, and maps the result code onto one compile error.
 * It then checks the encoding factor and rejects split settings.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.VoiceFileRules
{
    using System.IO;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.Audio;
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Encode;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.QCode.Compiler.IxbeZo.Services;

    internal class WavValidateRule : CommonValidateRule
    {
        protected override bool accepts(IQCodeVoiceFile voice)
        {
            return voice.FileType == QCodeVoiceFileType.Wav;
        }

        protected override void validateFile(IErrorCollect ec, System.IServiceProvider provider, IQCodeVoiceFile target)
        {
            base.validateFile(ec, provider, target);
            var findService = provider.GetService<IFindUserFileService>();
            var fileFullName = findService.FindUserFile(target.FileName.Text);
            var config = new IxbeZoFileConfig(fileFullName, false);
            // Each result code below maps to one error, and codes not listed fall to the default
            // case.
            var encodingResult = VoiceEncodeManager.IsFileSupportResult(config);

            switch(encodingResult.Code)
            {
                // The RIFF header or the wave format chunk cannot be read.
                case EncodingResultCode.FILE_FORMAT_ERR:
                case EncodingResultCode.FILE_TYPE_ERR:
                    ec.Add(target.Location, QCodeErrorId.INVALID_WAV_FILE);
                    break;
                // A wave file the IxbeZo encoder does not take (not PCM, not mono 16-bit, or a
                // sample rate out of range).
                case EncodingResultCode.UNKNOWN_FILE_TYPE:
                case EncodingResultCode.NOT_WAV_FILE:
                case EncodingResultCode.NOT_PCM_FILE:
                case EncodingResultCode.NOT_MONO:
                case EncodingResultCode.NOT_16BIT:
                case EncodingResultCode.OVER_16BIT:
                case EncodingResultCode.NOT_SURPORT_SAMPLE_RATE:
                    ec.Add(target.Location, QCodeErrorId.INVALID_WAV_FILE);
                    break;
                // Too few samples, including the SHORT_SAMPLE_512 variant, give
                // TOO_SMALL_SAMPLE_COUNT rather than an invalid-file error.
                case EncodingResultCode.SHORT_SAMPLE:
                case EncodingResultCode.SHORT_SAMPLE_512:
                    ec.Add(target.Location, QCodeErrorId.TOO_SMALL_SAMPLE_COUNT);
                    break;
                // Both success codes add nothing.
                case EncodingResultCode.OK:
                case EncodingResultCode.ANALYSIS_SUCCESS:
                    break;
                // Any other code reports NOT_VOICE_FILE with just the file name taken from the
                // resolved path.
                default:
                    ec.Add(target.Location, QCodeErrorId.NOT_VOICE_FILE, Path.GetFileName(fileFullName));
                    break;
            }

            // The factor is checked whatever the file check found, against the same supported set
            // that the NY rule uses.
            if ((target.Factor != null) && target.Factor != null && !Info.SupportedVoiceFactors.Contains(target.FactorValue))
            {
                ec.Add(target.Factor.Location, QCodeErrorId.INVALID_FACTOR, target.Label, target.FactorValue.QcText());
            }
            // Splitting is never accepted for wav voices.
            if (target.EnableSplit)
            {
				ec.Add(target.Location, QCodeErrorId.SPLIT_VOICE_NOT_SUPPORTED);
			}
        }

        /// <summary>
        /// Returns the value paired with the first SAMPLE_COUNT key; a null array is treated as
        /// empty, and no match yields an empty string.
        /// </summary>
        private static string getSampleCount(System.Tuple<string, string>[] parameter)
        {
            parameter = parameter ?? new System.Tuple<string, string>[] { };
            foreach (var param in parameter)
            {
                if (param.Item1 == "SAMPLE_COUNT")
                {
                    return param.Item2;
                }
            }
            return string.Empty;
        }
    }
}
