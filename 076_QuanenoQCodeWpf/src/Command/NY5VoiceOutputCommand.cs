/*
 * Edits the NY5 voice output mode, PWM current and ramp, and on confirm writes them through
 * VoiceOutputCodeGen.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.VoiceOutput.CodeGenerator;
using Quaneno.QCode.Wpf.View.Option.VoiceOutput;
using Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class NY5VoiceOutputCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new NY5VoiceOutputViewModel
            {
                VoiceOutput = CurrentProject.Options.VoiceOutput.Mode,
                RampUpDown = CurrentProject.Options.VoiceOutput.RampUpDown,
                PwmCurrent = CurrentProject.Options.VoiceOutput.PWM.Current,
            };
            if (!ShowDialog<NY5VoiceOutputWindow>(vm)) return;
            var code = new VoiceOutputCodeGen
            {
                VoiceOutput = vm.VoiceOutput.GetDescription()
            };
            // Current and ramp are each gated by their own dialog flag, and a value whose flag is
            // off is not handed to the generator. The current is formatted with ToString, unlike
            // the NY6 commands, which use GetDescription.
            if (vm.CurrentEnabled)
            {
                code.PWM_Current = vm.PwmCurrent.ToString();
            }
            if (vm.RampEnabled)
            {
                code.RampUpDown = vm.RampUpDown;
            }
            code.ReplaceStatements();
        }
    }
}
