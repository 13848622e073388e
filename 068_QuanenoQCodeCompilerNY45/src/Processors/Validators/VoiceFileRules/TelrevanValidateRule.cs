using System;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;
using System.IO;
using Quaneno.Audio;
using Quaneno.Audio.Encode;
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.VoiceFileRules
{
    /// <summary>
    /// Validates .telrevan voice entries: marks and split are refused, and the file must encode as TELREVAN
    /// for the selected chip family.
    /// </summary>
    internal class TelrevanValidateRule : CommonValidateRule
    {
        protected override bool accepts(IQCodeVoiceFile voice)
        {
            return voice.FileType == QCodeVoiceFileType.Telrevan;
        }

        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile target)
        {
            base.validateFile(ec, provider, target);

            IOptionService optionService;
            optionService = provider.GetService<IOptionService>();
            string existfileName;
            // The name written in the script is resolved to an actual file before the encoder
            // inspects it.
            existfileName = provider.GetService<Quaneno.QCode.Compiler.Service.IFindUserFileService>().FindUserFile(target.FileName.Text);
            if (target.EnableMarks != null)
            {
                ec.Add(target.EnableMarks.Location, QCodeError.InvalidTelrevanOperation, "Mark");
            }
            if (target.EnableSplit)
            {
                ec.Add(target.Location, QCodeError.SplitInfoIsNotAvailable);
            }
            IEncodingResult encodingResult;
            // Any family other than NY4 is checked with the NY5 configuration.
            if (optionService.ChipFamily == Quaneno.Core.ChipFamily.NY4)
            {
                encodingResult = VoiceEncodeManager.IsFileSupportResult(new NY4FileConfig(existfileName, false));
            }
            else
            {
                encodingResult = VoiceEncodeManager.IsFileSupportResult(new NY5FileConfig(existfileName, false, false));
            }
            // Only a file the chip's encoder takes (Success) or TELREVAN coding passes silently; every
            // code not listed falls to the default and reports NyCodingAgainst with the bare file name.
            switch (encodingResult.Code)
            {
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
                case EncodingResultCode.NY5_INVALID_FREQUENCY:
                    // The sample count comes from the result's parameter list and is empty when no
                    // SAMPLE_COUNT entry exists.
                    ec.Add(target.Location, QCodeError.InvalidFrequency, target.Label, getSampleCount(encodingResult.Parameter));
                    break;
                case EncodingResultCode.NY4_INVALID_SAMPLE_RATE:
                case EncodingResultCode.NY5_NOT_SUPPORT_MONO_SERIES_SAMPLE_RATE:
                case EncodingResultCode.NY5_INVALID_SAMPLE_RATE:
                default:
                    ec.Add(target.Location, QCodeError.NyCodingAgainst, Path.GetFileName(target.FileName.Text));
                    break;
                case EncodingResultCode.Success:
                case EncodingResultCode.WAVE_TELREVAN_CODING:
                    break;
            }
            // The cast assumes every entry accepted as Telrevan is a QCodeTelrevanFile; any other type
            // throws here.
            var castValue = (QCodeTelrevanFile)target;

            QCodeProgramOld prog = provider.GetService<QCodeProgramOld>();
            // The program keeps the largest QIO channel count over all TELREVAN files, so each file can
            // only raise it.
            if (castValue.QioChannelCount > prog.maxQioChannel)
                prog.maxQioChannel = castValue.QioChannelCount;
        }

        /// <summary>
        /// Returns the value of the first SAMPLE_COUNT entry, or an empty string when the array is
        /// null or has no such entry.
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
