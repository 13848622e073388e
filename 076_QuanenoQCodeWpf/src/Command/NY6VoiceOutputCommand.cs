/*
 * Two voice output commands share NY6VoiceOutputViewModel and NY6VoiceOutputWindow. The AA command
 * fixes the mode to PWM and generates only the PWM current. The other lets the user choose the
 * mode and generates current and ramp according to the dialog's enable flags.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.VoiceOutput.CodeGenerator;
using Quaneno.QCode.Wpf.View.Option.VoiceOutput;
using Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    #region AA

    class NY6AAVoiceOutputCommand : SectionCommand
    {
        public override void Run()
        {
            // ModeEnable set to false with VoiceOutput fixed to Pwm opens the dialog on PWM
            // regardless of the project's stored mode.
            var vm = new NY6VoiceOutputViewModel
            {
                ModeEnable = false,
                VoiceOutput = VoiceOutputMode.Pwm,
                PwmCurrent = CurrentProject.Options.VoiceOutput.PWM.Current,
                RampUpDown = CurrentProject.Options.VoiceOutput.RampUpDown
            };
            if (!ShowDialog<NY6VoiceOutputWindow>(vm)) return;
            // This generator receives only PWM_Current; no VoiceOutput is set on it.
            var code = new VoiceOutputCodeGen
            {
                PWM_Current = vm.PwmCurrent.GetDescription()
            };
            code.ReplaceStatements();
        }
    }
    #endregion

    class NY6VoiceOutputCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new NY6VoiceOutputViewModel
            {
                VoiceOutput = CurrentProject.Options.VoiceOutput.Mode,
                PwmCurrent = CurrentProject.Options.VoiceOutput.PWM.Current,
                RampUpDown = CurrentProject.Options.VoiceOutput.RampUpDown
            };
            if (!ShowDialog<NY6VoiceOutputWindow>(vm)) return;
            var code = new VoiceOutputCodeGen
            {
                VoiceOutput = vm.VoiceOutput.GetDescription()
            };
            // Current and ramp are written only while their dialog flags are set.
            if (vm.CurrentEnabled)
            {
                code.PWM_Current = vm.PwmCurrent.GetDescription();
            }
            if (vm.RampEnabled)
            {
                code.RampUpDown = vm.RampUpDown;
            }
            code.ReplaceStatements();
        }
    }
}
