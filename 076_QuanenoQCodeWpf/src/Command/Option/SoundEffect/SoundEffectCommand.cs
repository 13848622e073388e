/*
 * Echo effect option command for chips reporting a microphone: it loads the saved echo settings
 * for ADPCM channel 1 and ADM into two EchoModel instances, shows the NX1 sound effect dialog, and
 * on confirmation rewrites eight echo assignments plus three further names passed with null
 * values.
 */
namespace Quaneno.QCode.Wpf.Command.Option.SoundEffect
{
    using Quaneno.QCode.Core.Project;
    using Quaneno.QCode.Core.Token;
    using Quaneno.QCode.Wpf.ViewModel.Option.SoundEffect;
    using Quaneno.QCode.Wpf.View.Option.SoundEffect;
    using Quaneno.QCode.Wpf.Editor;
    using Quaneno.Util;
    using Quaneno.QCode.Core;

    class SoundEffectCommand : SectionCommand
    {
        public override bool CanRun(IProject project)
        {
            // A null project or chip yields null, which does not equal true, so the command is
            // disabled.
            return project?.CurrentChip?.MIC == true;
        }

        public override void Run()
        {
            // The dialog's SamplingRate is seeded from the saved MaxSamplingRate and written back
            // under the Max_SR token.
            var vm = new SoundEffectViewModel
            {
                ADPCM_CH1_Echo = new EchoModel
                {
                    DelayTime = CurrentProject.Options.SoundEffect.ADPCM_CH1_Echo.DelayTime,
                    RepeatTimes = CurrentProject.Options.SoundEffect.ADPCM_CH1_Echo.RepeatTimes,
                    SamplingRate = CurrentProject.Options.SoundEffect.ADPCM_CH1_Echo.MaxSamplingRate,
                    AdvanceQuality = CurrentProject.Options.SoundEffect.ADPCM_CH1_Echo.AdvanceQuality
                },
                ADM_Echo = new EchoModel
                {
                    DelayTime = CurrentProject.Options.SoundEffect.ADM_Echo.DelayTime,
                    RepeatTimes = CurrentProject.Options.SoundEffect.ADM_Echo.RepeatTimes,
                    SamplingRate = CurrentProject.Options.SoundEffect.ADM_Echo.MaxSamplingRate,
                    AdvanceQuality = CurrentProject.Options.SoundEffect.ADM_Echo.AdvanceQuality
                }
            };

            if (ShowDialog<SoundEffectWindow_NX1>(vm, true))
            {
                // Delay times get an ms suffix, so a DelayTime of 50 is written as "50ms"; repeat
                // counts and sampling rates are plain numbers, and AdvanceQuality maps true to
                // High and false to Low. The last three names use a (string)null cast, which
                // selects the overload taking a string value.
                LayoutManager.ReplaceOptionStatements(
                    new VariableAssignStatementContent(Tokens_SoundEffect.ADPCM_Echo_DelayTime, $"{vm.ADPCM_CH1_Echo.DelayTime}ms"),
                    new VariableAssignStatementContent(Tokens_SoundEffect.ADPCM_Echo_Repeat, $"{vm.ADPCM_CH1_Echo.RepeatTimes}"),
                    new VariableAssignStatementContent(Tokens_SoundEffect.ADPCM_Echo_Max_SR, $"{vm.ADPCM_CH1_Echo.SamplingRate}"),
                    new VariableAssignStatementContent(Tokens_SoundEffect.ADPCM_Echo_Quality, vm.ADPCM_CH1_Echo.AdvanceQuality ? "High" : "Low"),
                    new VariableAssignStatementContent(Tokens_SoundEffect.ADM_Echo_DelayTime, $"{vm.ADM_Echo.DelayTime}ms"),
                    new VariableAssignStatementContent(Tokens_SoundEffect.ADM_Echo_Repeat, $"{vm.ADM_Echo.RepeatTimes}"),
                    new VariableAssignStatementContent(Tokens_SoundEffect.ADM_Echo_Max_SR, $"{vm.ADM_Echo.SamplingRate}"),
                    new VariableAssignStatementContent(Tokens_SoundEffect.ADM_Echo_Quality, vm.ADM_Echo.AdvanceQuality ? "High" : "Low"),
                    new VariableAssignStatementContent("SFX_ADPCM_Echo_Delay", (string)null),
                    new VariableAssignStatementContent("SFX_ADPCM_Echo_UD_Repeat", (string)null),
                    new VariableAssignStatementContent("SFX_ADPCM_Echo_UD_Delay", (string)null)
                );
            }
        }
    }
}
