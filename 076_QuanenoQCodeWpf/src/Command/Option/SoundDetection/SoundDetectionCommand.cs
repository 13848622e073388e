/*
 * Sound detection option command, offered only for chips reporting a microphone: it seeds the
 * dialog with the saved thresholds and times and writes them back on confirmation.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.SoundDetection;
using Quaneno.QCode.Wpf.ViewModel.Option.SoundDetection;

namespace Quaneno.QCode.Wpf.Command.Option.SoundDetection
{
    class SoundDetectionCommand : SectionCommand
    {
        public override bool CanRun(IProject project)
        {
            // A null project or chip yields null, which is not equal to true.
            return project?.CurrentChip?.MIC == true;
        }

        public override void Run()
        {
            var vm = new SoundDetectionViewModel
            {
                Enable = CurrentProject.Options.SoundDetection.Enable,
                HighThreshold = CurrentProject.Options.SoundDetection.HighThreshold,
                LowThreshold = CurrentProject.Options.SoundDetection.LowThreshold,
                ActiveTime = CurrentProject.Options.SoundDetection.ActiveTime,
                MuteTime = CurrentProject.Options.SoundDetection.MuteTime
            };

            if (ShowDialog<SoundDetectionWindow>(vm, true))
            {
                // SoundDetect gets null when disabled; the threshold and time entries carry
                // vm.Enable as their flag, and RecordHead always gets a null value and a false
                // flag. Times get an ms suffix, so an ActiveTime of 200 becomes "200ms".
                LayoutManager.ReplaceOptionStatements(
                    new VariableAssignStatementContent(Tokens_SoundDetection.SoundDetect, vm.Enable ? "Enable" : null),
                    new VariableAssignStatementContent(Tokens_SoundDetection.HighThreshold, $"{vm.HighThreshold}", vm.Enable),
                    new VariableAssignStatementContent(Tokens_SoundDetection.LowThreshold, $"{vm.LowThreshold}", vm.Enable),
                    new VariableAssignStatementContent(Tokens_SoundDetection.RecordHead, null, false), //removed
                    new VariableAssignStatementContent(Tokens_SoundDetection.ActiveTime, $"{vm.ActiveTime}ms", vm.Enable),
                    new VariableAssignStatementContent(Tokens_SoundDetection.MuteTime, $"{vm.MuteTime}ms", vm.Enable)
                );
            }
        }
    }
}
