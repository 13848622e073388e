/*
 * Resolves the entry's file through the find-file service and probes it with VoiceEncodeManager.
 * The NY4 family uses an NY4 config, and every other family uses an NY5 config. The returned code
 * becomes at most one encoding error. The NY5 invalid-frequency error carries the label and the
 * SAMPLE_COUNT value from the result's parameters.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Audio;
using Quaneno.Audio.Encode;
using System.IO;
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.VoiceFileRules
{
    /// <summary>
    /// Validates .wav voice entries: split is refused, and the file must encode as TELREVAN for the chip
    /// family.
    /// </summary>
    internal class WavValidateRule : CommonValidateRule
    {
        protected override bool accepts(QCode.Compiler.IQCodeVoiceFile voice)
        {
            return voice.FileType == QCodeVoiceFileType.Wav;
        }

        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, QCode.Compiler.IQCodeVoiceFile target)
        {
            base.validateFile(ec, provider, target);

            IOptionService optionService;
            optionService = provider.GetService<IOptionService>();
            string existfileName;
            // The resolved path is used only for the encoder probe. Error messages below use the
            // file name as written in the source.
            existfileName = provider.GetService<Quaneno.QCode.Compiler.Service.IFindUserFileService>().FindUserFile(target.FileName.Text);
            if (target.EnableSplit)
            {
                ec.Add(target.Location, QCodeError.SplitInfoIsNotAvailable);
            }
            IEncodingResult encodingResult;
            // Any family other than NY4, not only NY5, takes the NY5 config.
            if (optionService.ChipFamily == Quaneno.Core.ChipFamily.NY4)
            {
                encodingResult = VoiceEncodeManager.IsFileSupportResult(new NY4FileConfig(existfileName, false));
            }
            else
            {
                encodingResult = VoiceEncodeManager.IsFileSupportResult(new NY5FileConfig(existfileName, false, false));
            }
            // Only a file the chip's encoder takes (Success) or TELREVAN coding passes; any code not
            // listed reports NyCodingAgainst through the default.
            switch (encodingResult.Code)
            {
                // Normal coding and 44.1 kHz normal coding both report VoiceEncodeDisabled, and so
                // does PADPCM coding below.
                case EncodingResultCode.WAVE_CODING_NORMAL:
                case EncodingResultCode.WAVE_44100HZ_CODING_NORMAL:
                    ec.Add(target.Location, QCodeError.VoiceEncodeDisabled);
                    break;
                case EncodingResultCode.WAVE_PADPCM_CODING:
                    ec.Add(target.Location, QCodeError.VoiceEncodeDisabled);
                    break;
                case EncodingResultCode.WAVE_96000HZ_CODING_PADPCM:
                    ec.Add(target.Location, QCodeError.NotSupport96kCoding);
                    break;
                case EncodingResultCode.WAVE_8BIT_CODING:
                    ec.Add(target.Location, QCodeError.Not8BitCoding);
                    break;
                // The sample count comes from the SAMPLE_COUNT parameter. Without that parameter,
                // the message gets an empty string.
                case EncodingResultCode.NY5_INVALID_FREQUENCY:
                    ec.Add(target.Location, QCodeError.InvalidFrequency, target.Label,
                        getSampleCount(encodingResult.Parameter));
                    break;
                case EncodingResultCode.NY4_INVALID_SAMPLE_RATE:
                case EncodingResultCode.NY5_NOT_SUPPORT_MONO_SERIES_SAMPLE_RATE:
                case EncodingResultCode.NY5_INVALID_SAMPLE_RATE:
                // The three sample-rate codes share the default branch and report only the name
                // part of the file, e.g. "sounds/a.wav" becomes "a.wav".
                default:
                    ec.Add(target.Location, QCodeError.NyCodingAgainst, Path.GetFileName(target.FileName.Text));
                    break;
                case EncodingResultCode.Success:
                case EncodingResultCode.WAVE_TELREVAN_CODING:
                    break;
            }
            if (target.EnableSplit)
            {
                ec.Add(target.Location, QCodeError.SplitInfoIsNotAvailable);
            }
        }

        /// <summary>
        /// Returns the value of the first pair whose key is exactly SAMPLE_COUNT, matched with
        /// case. A null array or no match gives an empty string.
        /// </summary>
        private static string getSampleCount(Tuple<string, string>[] parameter)
        {
            foreach (var kvp in parameter ?? new Tuple<string, string>[0])
            {
                if (kvp.Item1 == "SAMPLE_COUNT")
                    return kvp.Item2;
            }
            return string.Empty;
        }
    }
}
