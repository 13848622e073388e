/*
 * Validates VNX voice entries. After the common checks it refuses marks, split and any encoding
 * factor. The file name must end in .v4x for the NY4 family or .v5x for NY5. Other families get
 * none of the factor or extension checks. For NY5 it also reads the located file and records on
 * the shared program whether it loads as a V5xFile source. A V5xFile sets the new-format flag and
 * anything else sets the old-format flag. Each file sets only one flag, but across several files
 * both flags can end up set.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;
using System.IO;
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.VoiceFileRules
{
    internal class VnxValidateRule : CommonValidateRule
    {
        protected override bool accepts(QCode.Compiler.IQCodeVoiceFile voice)
        {
            return voice.FileType == QCodeVoiceFileType.Vnx;
        }

        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, QCode.Compiler.IQCodeVoiceFile target)
        {
            base.validateFile(ec, provider, target);

            IOptionService optionService;
            optionService = provider.GetService<IOptionService>();

            if (target.EnableMarks != null)
            {
                // Marks are reported at the marks' own location. The word Mark is the message
                // argument.
                ec.Add(target.EnableMarks.Location, QCodeError.InvalidTelrevanOperation, "Mark");
            }
            if (target.EnableSplit)
            {
                ec.Add(target.Location, QCodeError.SplitInfoIsNotAvailable);
            }
            if (optionService.ChipFamily == Quaneno.Core.ChipFamily.NY4)
            {
                if (target.Factor != null)
                {
                    // The factor is shown as its option text, e.g. Q3 gives "/3" and PCM gives
                    // "/pcm".
                    ec.Add(target.Location, QCodeError.InvalidFactor, target.Label, convertEncodingFactor(target.FactorValue));
                }
                // The suffix compare ignores case, so "A.V4X" passes. A .v5x name under NY4 fails
                // with InvalidVnxFile.
                if (!target.FileName.Text.EndsWith(".v4x", StringComparison.OrdinalIgnoreCase))
                    ec.Add(target.Location, QCodeError.InvalidVnxFile);
            }
            else if (optionService.ChipFamily == Quaneno.Core.ChipFamily.NY5)
            {
                if (target.Factor != null)
                {
                    ec.Add(target.Location, QCodeError.InvalidFactor, target.Label, convertEncodingFactor(target.FactorValue));
                }
                if (!target.FileName.Text.EndsWith(".v5x", StringComparison.OrdinalIgnoreCase))
                    ec.Add(target.Location, QCodeError.InvalidVnxFile);
            }

            // This block runs even if the extension check above has already failed.
            if (optionService.ChipFamily == Quaneno.Core.ChipFamily.NY5)
            {
                //check .v5x old or new.

                var findFileService = provider.GetService<Quaneno.QCode.Compiler.Service.IFindUserFileService>();
                QCodeProgramOld prog = provider.GetService<QCodeProgramOld>();
                string existfileName;
                existfileName = findFileService.FindUserFile(target.FileName.Text);
                // If the located file does not exist, both format flags on the program stay as
                // they were.
                if (File.Exists(existfileName))
                {
                    // The file is read with the NY5 file type. The as-cast gives null for any
                    // source that is not a V5xFile, and that marks the old format.
                    var audioData = AudioManager.Read(existfileName, new Audio.Core.AudioReadConfigure { FileType = Quaneno.Core.FileType.NY5 })
                     .AudioSource as Audio.Core.V5xFile;
                    if (audioData == null)
                    {
                        prog.useOldV5x = true;
                    }
                    else
                    {
                        prog.useNewV5x = true;
                    }
                }
            }
        }

        /// <summary>
        /// Maps each factor to the text used in the error message. Any value not listed returns an
        /// empty string, so the message shows no factor.
        /// </summary>
        private string convertEncodingFactor(VoiceEncodingFactor factor)
        {
            if (factor == VoiceEncodingFactor.PCM)
            {
                return "/pcm";
            }
            if (factor == VoiceEncodingFactor.Q1)
            {
                return "/1";
            }
            if (factor == VoiceEncodingFactor.Q2)
            {
                return "/2";
            }
            if (factor == VoiceEncodingFactor.Q3)
            {
                return "/3";
            }
            if (factor == VoiceEncodingFactor.Q4)
            {
                return "/4";
            }
            if (factor == VoiceEncodingFactor.Q5)
            {
                return "/5";
            }
            if (factor == VoiceEncodingFactor.Q6)
            {
                return "/6";
            }
            if (factor == VoiceEncodingFactor.Q7)
            {
                return "/7";
            }
            if (factor == VoiceEncodingFactor.Q8)
            {
                return "/8";
            }
            if (factor == VoiceEncodingFactor.Q9)
            {
                return "/9";
            }
            if (factor == VoiceEncodingFactor.Q10)
            {
                return "/10";
            }
            if (factor == VoiceEncodingFactor.Q11)
            {
                return "/11";
            }
            if (factor == VoiceEncodingFactor.Q12)
            {
                return "/12";
            }
            return "";
        }
    }
}
