/*
 * Lets the user edit the voice output settings for this chip family and, on confirm, feeds the
 * chosen values to VoiceOutputCodeGen. The view model is seeded from
 * CurrentProject.Options.VoiceOutput plus a DAC-support flag read from the chip. Cancelling the
 * dialog ends Run with no generator built.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.VoiceOutput.CodeGenerator;
using Quaneno.QCode.Wpf.View.Option.VoiceOutput;
using Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class IxbeZoVoiceOutputCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new IxbeZoVoiceOutputViewModel
            {
                SupportDAC = CurrentProject.CurrentChip.Supports(Quaneno.Core.HardwareFunction.IDDAC_DAC_SPI0_VDD_33),
                VoiceOutput = CurrentProject.Options.VoiceOutput.Mode,
                RampUpDown = CurrentProject.Options.VoiceOutput.RampUpDown,
                PwmCurrent = CurrentProject.Options.VoiceOutput.PWM.Current,
                PwmQuality = CurrentProject.Options.VoiceOutput.PWM.Quality,
                Buzzer = CurrentProject.Options.VoiceOutput.PWM.Buzzer,
            };

            if (!ShowDialog<IxbeZoVoiceOutputWindow>(vm)) return;
            var code = new VoiceOutputCodeGen
            {
                VoiceOutput = vm.VoiceOutput.GetDescription()
            };
            // PWM current, quality and buzzer are copied only while the dialog reports
            // CurrentEnabled; otherwise those generator fields stay unassigned.
            if (vm.CurrentEnabled)
            {
                code.PWM_Current = vm.PwmCurrent.ToString();
                code.PWM_Quality = vm.PwmQuality;
                code.Buzzer = vm.Buzzer;
            }
            if (vm.RampEnabled)
            {
                code.RampUpDown = vm.RampUpDown;
            }
            code.ReplaceStatements();
        }
    }
}
