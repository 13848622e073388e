/*
 * Holds the checks shared by the WAV, TELREVAN, NYW and VNX rules, each of which calls this method
 * first and then adds its own checks. It rejects a reserved label and reports each unsupported
 * parameter that was given. It then finds the source file through the user-file service and checks
 * an explicit sample rate.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.Service;
using System.IO;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.VoiceFileRules
{
    abstract class CommonValidateRule : VoiceValidateRuleBase
    {
        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile target)
        {
            if (QCodeReservedNames.Exists(target.Label))
            {
                ec.Add(target.Location, QCodeErrorId.RCC_SYMBOL_NAME_CONFLICT, target.Label);
            }
            if (target.Algorithm != null)
            {
                ec.Add(target.Algorithm.Location, QCodeErrorId.RCC_VOICE_PARAM_NOT_SUPPORTS, "Algorithm");
            }
            if (target.Bandwidth != null)
            {
                ec.Add(target.Bandwidth.Location, QCodeErrorId.RCC_VOICE_PARAM_NOT_SUPPORTS, "Bandwidth");
            }
            if (target.FrameSize != null)
            {
                ec.Add(target.FrameSize.Location, QCodeErrorId.RCC_VOICE_PARAM_NOT_SUPPORTS, target.FrameSize);
            }
            if (target.EnableMarks != null)
            {
                ec.Add(target.EnableMarks.Location, QCodeErrorId.RCC_VOICE_PARAM_NOT_SUPPORTS, "Mark");
            }
            if (target.EnableLoop != null)
            {
                ec.Add(target.EnableLoop.Location, QCodeErrorId.RCC_VOICE_PARAM_NOT_SUPPORTS, "Loop");
            }

            var userSvc = provider.GetService<IFindUserFileService>();
            var file = userSvc.FindUserFile(target.FileName.Text);
            if (!File.Exists(file))
            {
                var name = Path.GetFileName(target.FileName.Text);
                ec.Add(target.Location, QCodeErrorId.RCC_FILE_NOT_FOUND, name);
                // Returning here skips only the sample rate check. Derived rules still run their
                // own checks after base.validateFile returns.
                return;
            }
            // Zero means no rate was given and is not checked. Otherwise 4000 to 44100 inclusive
            // passes, so 8000 passes and 48000 is reported.
            if (target.SampleRate != 0)
            {
                if (target.SampleRate > 44100 || target.SampleRate < 4000)
                {
                    ec.Add(target.Location, QCodeErrorId.RCC_SAMPLERATE_5, new object[0]);
                }
            }
        }
    }
}
