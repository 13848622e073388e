/*
 * Reacts to a change of the NY6 chip model. It first swaps the project's rule table to the new
 * chip, then reapplies chip-dependent rules to every section. NX1 subband values are computed
 * before the per-section option rules. The remaining NX1 values are recomputed after the info
 * rule, and all statuses are cleared last.
 */
using Quaneno.Core;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// IC型號 規則 for NY6
    /// </summary>
    internal class NY6Rule_ICBodyChange : AbstractRule<ChipFamily>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public NY6Rule_ICBodyChange(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 切換規則表
            Project.ChangeRuleTable(Value);

            // 計算 NX1
            GlobalRule.Section_NX1SubbandBandwidthRule(Project.VoiceSection);
            // Both subband calls run on the whole list before any option rule changes the
            // sections.
            GlobalRule.Section_NX1SubbandBitRateRule(Project.VoiceSection);

            // ----------------------------------------
            // 修改規則
            // ----------------------------------------
            GlobalRule.Section_QIOSignalRule(Project.VoiceSection, Project.Info.Chip.Value);
            GlobalRule.Section_MarkRule(Project.VoiceSection, Project.Info.Chip.Value, false);
            GlobalRule.Section_SplitRule(Project.VoiceSection, Project.Info.Chip.Value, false);
            GlobalRule.Section_AD5Rule(Project.VoiceSection, false);
            GlobalRule.Section_PCTRule(Project.VoiceSection, false);
            GlobalRule.Section_LoopRule(Project.VoiceSection, Project.Info.Chip.Value, false);
            // Factor and Optimizer take the new chip from Value, while the rules above read
            // Project.Info.Chip.Value.
            GlobalRule.Section_FactorRule(Project.VoiceSection, Value);
            GlobalRule.Section_OptimizerRule(Project.VoiceSection, Value);

            // Info_Rule also takes Value rather than the chip stored in Project.Info.
            GlobalRule.Info_Rule(Project.VoiceSection, Value, Project.Info);

            // 重新計算 NX1
            GlobalRule.Section_NX1FactorRule(Project.VoiceSection);
            // The NX1 factor, bit-rate and bandwidth values are recomputed only after the option
            // and info rules have run.
            GlobalRule.Section_NX1BitRateRule(Project.VoiceSection);
            GlobalRule.Section_NX1BandwidthRule(Project.VoiceSection);

            // ClearStatus covers the whole list, unlike the single-section ClearSectionStatus used
            // by the other rules.
            GlobalRule.ClearStatus(Project.VoiceSection, Project.Info.Chip.Value);
        }
    }
}
