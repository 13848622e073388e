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

    /// <summary>
    /// Validates WAV voice files by asking the encoder whether the file can be encoded, then checks
    /// the factor and forbids splitting.
    /// </summary>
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
            // The encoder's result code decides which error, if any, this file gets; exactly one
            // case applies.
            var encodingResult = VoiceEncodeManager.IsFileSupportResult(config);

            switch(encodingResult.Code)
            {
                case EncodingResultCode.RIFF_18_IS_INVALID:
                case EncodingResultCode.RIFF_18_IS_INVALID_1:
                    ec.Add(target.Location, QCodeErrorId.INVALID_WAV_FILE);
                    break;
                case EncodingResultCode.NOT_SUPPORT_TYPE:
                    ec.Add(target.Location, QCodeErrorId.INVALID_WAV_FILE);
                    break;
                case EncodingResultCode.SAMPLE_COUNT_EXCEEDED_MAX_SAMPLE_COUNT:
                    ec.Add(target.Location, QCodeErrorId.SAMPLE_COUNT_EXCEEDED_MAX_SAMPLE_COUNT);
                    break;
                case EncodingResultCode.TOO_SMALL_SAMPLE_COUNT:
                    ec.Add(target.Location, QCodeErrorId.TOO_SMALL_SAMPLE_COUNT);
                    break;
                case EncodingResultCode.SUCCESS:
                    break;
                // Here the message also carries the sample count the encoder reported, taken from
                // its parameters.
                case EncodingResultCode.SAMPLE_COUNT_EXCEEDED_MAX_SAMPLE_COUNT_OF_ENCOENGINE:
                    {
                        var sampleCount = getSampleCount(encodingResult.Parameter);
                        ec.Add(target.Location, QCodeErrorId.SAMPLE_COUNT_EXCEEDED_MAX_SAMPLE_COUNT_OF_ENCOENGINE, target.Label, sampleCount);
                        break;
                    }
                // Any code not listed, including failures to read the file, is reported as not
                // being a voice file.
                default:
                    ec.Add(target.Location, QCodeErrorId.NOT_VOICE_FILE, Path.GetFileName(fileFullName));
                    break;
            }

            if ((target.Factor != null) && target.Factor != null && !Info.SupportedVoiceFactors.Contains(target.FactorValue))
            {
                ec.Add(target.Factor.Location, QCodeErrorId.INVALID_FACTOR, target.Label, target.FactorValue.QcText());
            }
            if (target.EnableSplit)
            {
				ec.Add(target.Location, QCodeErrorId.SPLIT_VOICE_NOT_SUPPORTED);
			}
        }

        /// <summary>
        /// Finds the SAMPLE_COUNT entry among the encoder parameters; null parameters or no such
        /// entry give an empty string.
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
