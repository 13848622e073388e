/*
 * Seeds the dialog from the stored voice output mode, ramp setting and PP.Gain. A cancel ends Run,
 * and a confirm passes all three to VoiceOutputCodeGen.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.VoiceOutput.CodeGenerator;
using Quaneno.QCode.Wpf.View.Option.VoiceOutput;
using Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// Voice output option command for VALRATRA chips; mode, ramp and gain are always written together.
    /// </summary>
    class NY7VoiceOutputCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new NY7VoiceOutputViewModel
            {
                VoiceOutput = CurrentProject.Options.VoiceOutput.Mode,
                RampUpDown = CurrentProject.Options.VoiceOutput.RampUpDown,
                Gain = CurrentProject.Options.VoiceOutput.PP.Gain
            };
            if (!ShowDialog<NY7VoiceOutputWindow>(vm)) return;
            // No enable flags are checked here, unlike the NY5 and NY6 commands. Mode and gain are
            // formatted with GetDescription, and the ramp value is passed unchanged.
            var code = new VoiceOutputCodeGen
            {
                VoiceOutput = vm.VoiceOutput.GetDescription(),
                RampUpDown = vm.RampUpDown,
                Gain = vm.Gain.GetDescription()
            };
            code.ReplaceStatements();
        }
    }
}
