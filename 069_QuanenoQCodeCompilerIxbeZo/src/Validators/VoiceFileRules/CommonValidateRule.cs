/*
 * Shared checks for the voice-file rules that derive from it. The label must not be reserved; the
 * Algorithm, Bandwidth, FrameSize, Interpolation and EnableLoop settings must be absent, each
 * present one giving E_QC_200 at its own location; and the referenced audio file must exist. The
 * sample rate is checked only when the file was found.
 */
using System;
using System.IO;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators.VoiceFileRules
{
    abstract class CommonValidateRule : VoiceValidateRuleBase
    {
        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile target)
        {
            if (QCodeReservedNames.Exists(target.Label))
            {
                ec.Add(target.Location, QCodeErrorId.E_QC_210, target.Label);
            }
            if (target.Algorithm is not null)
            {
                ec.Add(target.Algorithm.Location, QCodeErrorId.E_QC_200, "Algorithm");
            }
            if (target.Bandwidth is not null)
            {
                ec.Add(target.Bandwidth.Location, QCodeErrorId.E_QC_200, "Bandwidth");
            }
            if (target.FrameSize is not null)
            {
                ec.Add(target.FrameSize.Location, QCodeErrorId.E_QC_200, target.FrameSize);
            }
            if (target.Interpolation is not null)
            {
                ec.Add(target.Interpolation.Location, QCodeErrorId.E_QC_200, "Noise Filter");
            }
            if (target.EnableLoop is not null)
            {
                ec.Add(target.EnableLoop.Location, QCodeErrorId.E_QC_200, "Loop");
            }
            // The file name is resolved through IFindUserFileService before File.Exists; the error
            // shows only the bare file name, without directories.
            if (!File.Exists(provider.GetService<IFindUserFileService>().FindUserFile(target.FileName.Text)))
            {
                ec.Add(target.Location, QCodeErrorId.E_QC_12F, Path.GetFileName(target.FileName.Text));
            }
            else
            {
                // A rate of 0 skips the range test; otherwise 4000 to 44100 inclusive is accepted,
                // so for example 3999 or 48000 gives E_QC_1B4.
                if (target.SampleRate != 0)
                {
                    if (target.SampleRate > 44100 || target.SampleRate < 4000)
                    {
                        ec.Add(target.Location, QCodeErrorId.E_QC_1B4);
                    }
                }
            }
        }
    }
}
