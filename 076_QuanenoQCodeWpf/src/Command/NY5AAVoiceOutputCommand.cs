/*
 * Runs the NY5 voice output dialog with the current setting hidden. It writes the mode and, when
 * the dialog enables ramping, the ramp setting.
 */
using Quaneno.QCode.Wpf.Command.VoiceOutput.CodeGenerator;
using Quaneno.QCode.Wpf.View.Option.VoiceOutput;
using Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class NY5AAVoiceOutputCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new NY5VoiceOutputViewModel
            {
                CurrentVisibled = false,
                VoiceOutput = CurrentProject.Options.VoiceOutput.Mode,
                RampUpDown = CurrentProject.Options.VoiceOutput.RampUpDown
            };
            if (!ShowDialog<NY5VoiceOutputWindow>(vm)) return;
            var code = new VoiceOutputCodeGen
            {
                VoiceOutput = vm.VoiceOutput.GetDescription()
            };
            // RampUpDown is passed to the generator only while RampEnabled is set, and is
            // otherwise left unassigned.
            if (vm.RampEnabled)
            {
                code.RampUpDown = vm.RampUpDown;
            }
            code.ReplaceStatements();
        }
    }
}
