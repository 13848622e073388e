/*
 * Reports how wave marks will be handled by the conversion. It picks one of three cases from
 * whether QIO is converted to VIO and whether wave marks and action mark states exist.
 */
namespace Quaneno.QCode.Compiler.NY45.QcConverter.Validators
{
    using System;
    using System.Linq;
    using Quaneno.QCode.Compiler.NY45.Model;
    using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
    using Quaneno.QCode.Compiler.NY45.Services;
    using Quaneno.QCode.Compiler.NY45.QcConverter;
    using QcConverter = Quaneno.QCode.Compiler.QcConverter;
    using Quaneno.QCode.Syntax.Transform;
    using Quaneno.QCode.Compiler.NY45.Model.States;
    using Quaneno.QCode.Compiler.QcConverter;

    internal class WavemarkValidateRule : IQcConvertValidateRule
    {
        public void Validate(IQcConvertMessageCollector ec, Quaneno.Core.IMaskRom targetBody, IServiceProvider provider)
        {
            var options = provider.GetService<IProgramConfig>();
            var wavemarkService = provider.GetService<IWavMarkService>();
            var actionMarkService = provider.GetService<IActionMarkService>();
            var program = provider.GetService<QCodeProgramOld>();
            var voiceFileService = provider.GetService<IVoiceFileService>();
            var qioconv = provider.GetService<IConvertQioService>();

            // The answer is cached by the QIO service after its first call, so repeated validation
            // sees the same value.
            var cvtToVio = qioconv.NeedConvertQioToVio(provider);

            // Without VIO conversion, existing wave marks produce a single Info at the wave mark
            // section.
            if(!cvtToVio && wavemarkService.Items.Any())
            {
                ec.Add(program.GetSectionLocation(SectionId.WAVEMARK_STATE_SECTION), QcConvertMessageSeverity.Info, QCodeConvInfoId.INFO_ALREADY_HAS_WAVE_MARK);
            }
            else if(cvtToVio && wavemarkService.Items.Any() && actionMarkService.States.Any())
            {
                ec.Add(program.GetSectionLocation(SectionId.ACTIONMARK_STATE_SECTION), 
                    QcConvertMessageSeverity.Info, QCodeConvInfoId.WAVEMARK_NAME_ALREADY_IN_ACIONMARK_SO_MODIFIED);
            }
            else
            {
                // Reached in every other case, including conversion with no action mark states, or
                // no wave marks at all, where the loop has nothing to visit. The algorithm
                // receives every wave mark name up front.
                var handler = new WaveMarkToActionMarkRenameAlgorithm(wavemarkService.Items.Select(o=> o.Name));

                foreach (var wm in wavemarkService.Items)
                {
                    string to;

                    // Only marks for which the algorithm returns a new name get a Warning naming
                    // the old and new names.
                    if(handler.TryGetNewName(wm.Name, out to))
                    {
                        ec.Add(wm.Location, QcConvertMessageSeverity.Warning, QCodeConvInfoId.INFO_WAVEMARK_NEW_NAME, wm.Name, to);
                    }
                }
            }
        }
    }

}
