/*
 * Applies NX1-series rules to a project. Play speed is delegated to the shared sample-rate rule,
 * and removing a section clears every step that points to it. The bit-rate, bandwidth and
 * optimizer rules walk only voice-type sections. The optimizer rule rebuilds each section's choice
 * list from the chip's allowed list and then repairs the selected value.
 */
namespace Quaneno.SpiEncoder.Core
{
    using Quaneno.Audio.Encode.Util;
    using Quaneno.Core;
    using Quaneno.SpiEncoder.Core.Factory;
    using Quaneno.SpiEncoder.Core.Rules;
    using System;
    using System.Linq;

    class GlobalRule_NX1 {
        /// <summary>
        /// 取得作業速度常數值
        /// </summary>
        /// <param name="algorithm">編碼演算法</param>
        /// <param name="factor">語音編碼比重</param>
        /// <param name="sampleRate">Read採樣率</param>
        /// <returns>作業速度常數值</returns>
        public static int GetPlaySpeed(VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor, int sampleRate) {
            return Rule.GetTargetSampleRate(algorithm, factor, sampleRate);
        }

        public static void RemoveSection(SpiEncoderProject project, ISection section) {
            // Steps are matched by reference. A matching step stays in the sentence list with an
            // empty section, and the list itself is not modified while it is enumerated.
            foreach (Step step in from step in project.Sentences.Items where step.Section.Value == section select step) {
                step.Section.Value = null;
            }
        }

        /// <summary>
        /// 處理編碼位元速率值修正
        /// </summary>
        /// <param name="project">專案</param>
        public static void Section_BitRateRule(SpiEncoderProject project) {
            // Sections whose SectionType is not Voice are filtered out before the cast, so other
            // section kinds are left untouched.
            foreach (Voice_Section section in from section in project.VoiceSection.Items where section.SectionType == SectionTypes.Voice select section) {
                NX1Rule.BitRateRule(section);
            }
        }

        /// <summary>
        /// 處理帶寬修正
        /// </summary>
        /// <param name="project">專案</param>
        public static void Section_BandwidthRule(SpiEncoderProject project) {
            foreach (Voice_Section section in from section in project.VoiceSection.Items where section.SectionType == SectionTypes.Voice select section) {
                NX1Rule.BandwidthRule(section);
            }
        }


        /// <summary>
        /// 處理除噪器修正
        /// </summary>
        /// <param name="project">專案</param>
        public static void Section_OptimizerRule(SpiEncoderProject project) {
            foreach (Voice_Section section in from section in project.VoiceSection.Items where section.SectionType == SectionTypes.Voice select section) {
                #region 檢查列表是否需含有現有的數值，沒有就移除，沒有的話就新加入
                NoiseFilterEqOptimizerType[] allOptimizers = OptionFactory.GetList<NoiseFilterEqOptimizerType>(project.Info.Chip.Value, ItemType.Optimizer);
                var valueCollection = new System.Collections.Generic.List<NoiseFilterEqOptimizerType>(allOptimizers);
                NoiseFilterEqOptimizerType oldValue = section.Optimizer.Value;
                // On NX1 with an enabled, switched-on loop, the first of the two members named
                // here becomes the fallback; otherwise the second does.
                NoiseFilterEqOptimizerType parameter3or6 = project.Info.Chip.Value == ChipSeries.NX1 && section.Loop.Enabled && section.Loop.Value ? NoiseFilterEqOptimizerType.PARAMETER_3ポイントとアタックとスロープの6ポイントの周波数 : NoiseFilterEqOptimizerType.パラメーターのアタックとスロープの三つ点のFrequency;

                // Walking every enum value keeps the list in step with the chip. Allowed values
                // that are missing get added and disallowed ones get removed. Kept values,
                // including ones just added, get their display text refreshed.
                foreach (NoiseFilterEqOptimizerType current in Enum.GetValues(typeof(NoiseFilterEqOptimizerType)).OfType<NoiseFilterEqOptimizerType>()) {
                    // 選項對應後有需要加入的話，判別加入
                    if (valueCollection.Contains(current) && !section.Optimizer.List.ContainsKey(current)) {
                        section.Optimizer.List[current] = new BaseOption<NoiseFilterEqOptimizerType>(current, true, OptionFactory.GetOptionText(project.Info.Chip.Value, current));
                    }

                    // 有些選項對應後需要移除。
                    if (!valueCollection.Contains(current) && section.Optimizer.List.ContainsKey(current)) {
                        section.Optimizer.List.Remove(current);
                    }

                    if (valueCollection.Contains(current) && section.Optimizer.List.ContainsKey(current)) {
                        section.Optimizer.List[current].Text = OptionFactory.GetOptionText(project.Info.Chip.Value, current);
                    }
                }

                // 啟用任一方式
                foreach (var pair in section.Optimizer.List) {
                    // On NX1 with the loop on, only parameter3or6 stays enabled; on other chips,
                    // or with the loop off or disabled, every entry is enabled. After sorting, the
                    // old choice survives only if it is still listed and enabled, so in the
                    // looping case it becomes parameter3or6.
                    pair.Value.Enabled = project.Info.Chip.Value != ChipSeries.NX1 || !(section.Loop.Enabled && section.Loop.Value) || (pair.Key == parameter3or6);
                }

                // 最後才排序
                section.Optimizer.List.Sort(new Comparer<NoiseFilterEqOptimizerType>(allOptimizers));

                // 轉換
                section.Optimizer.Value = section.Optimizer.List.ContainsKey(oldValue) && section.Optimizer.List[oldValue].Enabled ? oldValue : parameter3or6;
                #endregion
            }
        }
    }
}
