/*
 * Edits the real-time play options on chips that have a MIC. The dialog is seeded from the
 * project's real-time play settings. On OK each setting is written as a text option statement:
 * numbers as plain text, delays with an "ms" suffix, and flags as fixed words.
 */
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.RealtimePlay;
using Quaneno.QCode.Wpf.ViewModel.Option.RealtimePlay;
using Quaneno.QCode.Core.Project;

namespace Quaneno.QCode.Wpf.Command
{
    class NX1RealtimePlayCommand : SectionCommand
    {
        public override bool CanRun(IProject project)
        {
            // A null project, a null chip or a chip without a MIC all give false. The
            // null-conditional comparison with true covers the missing chip.
            return project != null && project.CurrentChip?.MIC == true;
        }
        public override void Run()
        {
            NX1RealtimePlayViewModel viewModel = new NX1RealtimePlayViewModel()
            {
                SamplingRate = CurrentProject.Options.RealtimePlay.SamplingRate,
                AdvanceQuality = CurrentProject.Options.RealtimePlay.AdvanceQuality,
                DelayTime = CurrentProject.Options.RealtimePlay.DelayTime,
                RepeatTimes = CurrentProject.Options.RealtimePlay.RepeatTimes,
                ChorusDelay1 = CurrentProject.Options.RealtimePlay.ChorusDelay1,
                ChorusDelay2 = CurrentProject.Options.RealtimePlay.ChorusDelay2,
                SuppressHowling = CurrentProject.Options.RealtimePlay.SuppressHowling
            };
            if (!ShowDialog<NX1RealtimePlayWindow>(viewModel)) return;
            // Example of the formatting: DelayTime 120 becomes "120ms", RepeatTimes 3 becomes "3",
            // AdvanceQuality true becomes "High", and SuppressHowling false becomes "Disable".
            LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
            {
                new VariableAssignStatementContent(Tokens_RealTimePlay.SamplingRate, $"{viewModel.SamplingRate}"),
                new VariableAssignStatementContent(Tokens_RealTimePlay.Suppress_Howling, viewModel.SuppressHowling ? "Enable" : "Disable"),
                new VariableAssignStatementContent(Tokens_RealTimePlay.ECHO_DelayTime, $"{viewModel.DelayTime}ms"),
                new VariableAssignStatementContent(Tokens_RealTimePlay.ECHO_Repeat, $"{viewModel.RepeatTimes}"),
                new VariableAssignStatementContent(Tokens_RealTimePlay.ECHO_Quality, $"{(viewModel.AdvanceQuality ? "High" : "Low")}"),
                new VariableAssignStatementContent(Tokens_RealTimePlay.Chorus_Delay1, $"{viewModel.ChorusDelay1}ms"),
                new VariableAssignStatementContent(Tokens_RealTimePlay.Chorus_Delay2, $"{viewModel.ChorusDelay2}ms"),
                // for old QCode
                new VariableAssignStatementContent("RT_ECHO_DELAY"),
                new VariableAssignStatementContent("RT_ECHO_UD_DELAY"),
                new VariableAssignStatementContent("RT_ECHO_UD_Repeat")
            });


        }
    }
}
