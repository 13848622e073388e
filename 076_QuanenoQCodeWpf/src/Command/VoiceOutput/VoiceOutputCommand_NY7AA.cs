/*
 * Runs the NY7AA voice output dialog, using the NY6 view model and window seeded with the stored
 * mode, ramp setting and PWM current. If the dialog is accepted, the chosen mode's description is
 * always written. PWM current and ramp are set only when the dialog enables them. All other
 * VoiceOutputCodeGen values keep their defaults and are written as such.
 */
using Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command.VoiceOutput.CodeGenerator;
using Quaneno.QCode.Wpf.View.Option.VoiceOutput;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command.VoiceOutput
{
    internal class VoiceOutputCommand_NY7AA : SectionCommand
    {

        public override void Run()
        {
            NY6VoiceOutputViewModel viewModel = new NY6VoiceOutputViewModel()
            {
                VoiceOutput = CurrentProject.Options.VoiceOutput.Mode,
                RampUpDown = CurrentProject.Options.VoiceOutput.RampUpDown,
                PwmCurrent = CurrentProject.Options.VoiceOutput.PWM.Current,
            };

            if (!ShowDialog<NY6VoiceOutputWindow>(viewModel))
            {
                return;
            }

            VoiceOutputCodeGen codeGen = new VoiceOutputCodeGen()
            {
                VoiceOutput = viewModel.VoiceOutput.GetDescription(),
            };

            if (viewModel.CurrentEnabled)
            {
                codeGen.PWM_Current = viewModel.PwmCurrent.GetDescription();
            }

            if (viewModel.RampEnabled)
            {
                codeGen.RampUpDown = viewModel.RampUpDown;
            }

            codeGen.ReplaceStatements();
        }
    }
}
