/*
 * Holds the voice-file checks shared by the rules derived from this class: reserved label,
 * properties not allowed for voice files, settings specific to a chip family, file existence and
 * sample-rate range. Each failure adds its own error.
 */
using System.IO;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.VoiceFileRules
{
    internal abstract class CommonValidateRule : VoiceValidateRuleBase
    {
        protected override void validateFile(IErrorCollect ec, System.IServiceProvider provider, IQCodeVoiceFile target)
        {
            if (QCodeReservedNames.Exists(target.Label))
            {
                ec.Add(target.Location, QCodeErrorId.E0210, target.Label);
            }

            // Algorithm, Bandwidth and Loop are reported whenever they are set, at the property's
            // own location, whatever the chip family.
            if (target.Algorithm != null)
            {
                ec.Add(target.Algorithm.Location, QCodeErrorId.E0512, "Algorithm");
            }
            if (target.Bandwidth != null)
            {
                ec.Add(target.Bandwidth.Location, QCodeErrorId.E0512, "Bandwidth");
            }
            if (target.EnableLoop != null)
            {
                ec.Add(target.EnableLoop.Location, QCodeErrorId.E0512, "Loop");
            }

            var optionService = provider.GetService<IOptionService>();
            // LegacyNy forbids FrameSize and Interpolation. Ny instead limits NoiseFilterEq. Other
            // chip families get neither check.
            if (optionService.ChipFamily == Quaneno.Core.ChipFamily.LegacyNy)
            {
                if (target.FrameSize != null)
                {
                    ec.Add(target.FrameSize.Location, QCodeErrorId.E0512, target.FrameSize);
                }
                if (target.Interpolation != null)
                {
                    ec.Add(target.Interpolation.Location, QCodeErrorId.E0512, "Noise Filter");
                }
            }
            else if(optionService.ChipFamily == Quaneno.Core.ChipFamily.Ny)
            {
                if(target.NoiseFilterEq != null)
                {
                    var val = target.NoiseFilterEq.Value;
                    // Only -1, 0 and 1 are allowed. A value of 2 adds E0516 with the value's text.
                    if(val != -1 && val != 0 && val != 1)
                    {
                        ec.Add(target.NoiseFilterEq.Location, QCodeErrorId.E0516, target.NoiseFilterEq.ToString());
                    }
                }
            }

            if (!File.Exists(provider.GetService<IFindUserFileService>().FindUserFile(target.FileName.Text)))
            {
                ec.Add(target.Location, QCodeErrorId.E0127, Path.GetFileName(target.FileName.Text));
                // Returning here skips the sample-rate check for a file that cannot be found.
                return;
            }

            // A rate of 0 skips the range test. Otherwise 4000 to 44100 inclusive is accepted, so
            // 48000 or 2000 adds E0436.
            if (target.SampleRate != 0)
            {
                if (target.SampleRate > 44100 || target.SampleRate < 4000)
                {
                    ec.Add(target.Location, QCodeErrorId.E0436);
                }
            }
        }
    }
}
