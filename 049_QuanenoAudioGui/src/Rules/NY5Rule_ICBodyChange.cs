/*
 * Reapplies the chip-dependent rules across the voice section list after the chip family changes.
 * The order matches the NY4 version, except that there is no split rule and the AD5 and PCT rules
 * receive true. The project switches to the new family's rule table first, and statuses are
 * cleared last.
 */
using Quaneno.Core;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY5Rule_ICBodyChange : AbstractRule<ChipFamily>
    {
        public NY5Rule_ICBodyChange(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            Project.ChangeRuleTable(Value);

            GlobalRule.Section_NX1SubbandBandwidthRule(Project.VoiceSection);

            GlobalRule.Section_NX1SubbandBitRateRule(Project.VoiceSection);

            GlobalRule.Section_QIOSignalRule(Project.VoiceSection, Project.Info.Chip.Value);

            GlobalRule.Section_MarkRule(Project.VoiceSection, Project.Info.Chip.Value, false);

            // 2019/3/20修正選擇資料夾輸出用途會與檔案撞名問題
            GlobalRule.Section_AD5Rule(Project.VoiceSection, true);

            // 2019/3/20修正選擇資料夾輸出用途會與檔案撞名問題
            GlobalRule.Section_PCTRule(Project.VoiceSection, true);

            GlobalRule.Section_LoopRule(Project.VoiceSection, Project.Info.Chip.Value, false);

            GlobalRule.Section_FactorRule(Project.VoiceSection, Value);

            GlobalRule.Section_OptimizerRule(Project.VoiceSection, Value);

            GlobalRule.Info_Rule(Project.VoiceSection, Value, Project.Info);

            GlobalRule.Section_NX1FactorRule(Project.VoiceSection);

            GlobalRule.Section_NX1BitRateRule(Project.VoiceSection);

            GlobalRule.Section_NX1BandwidthRule(Project.VoiceSection);

            GlobalRule.ClearStatus(Project.VoiceSection, Project.Info.Chip.Value);
        }

        /// <summary>
        /// Returns the section's option for the family, cast to T. It returns null when the family
        /// has no entry or when the stored option is not a T.
        /// </summary>
        private static T GetOption<T>(Section section, ChipFamily family) where T : class, IOption
        {
            if (section.Options.ContainsKey(family))
            {
                return section.Options[family] as T;
            }

            return null;
        }
    }

}
