/*
 * Applies NY6-series rules. A sample rate is quantized to a 12-bit play-speed step, and each voice
 * section's PlaySpeed is set from its rate. Removing a section clears the steps that reference it,
 * and each voice step's mute is capped at the chip maximum.
 */
namespace Quaneno.SpiEncoder.Core
{
    using Quaneno.Core;
    using Quaneno.SpiEncoder.Core.Factory;
    using System.Linq;

    class GlobalRule_NY6 {
        /// <summary>
        /// 取得作業速度常數值
        /// </summary>
        /// <param name="sampleRate">目前採樣率</param>
        /// <returns>作業速度常數值</returns>
        public static int GetPlaySpeed(int sampleRate) {
            // Converts the step count back to a rate, truncating: 524 * 125000 / 4096 = 15991.2,
            // so 16000 plays as 15991.
            return (int)((GetPlaySpeedPH(sampleRate) & 0xFFF) * 125000.0d / 4096.0d);
        }

        public static int GetPlaySpeedPH(int sampleRate) {
            // Rounds half away from zero and keeps 12 bits. For example, 16000 * 4096 / 125000 =
            // 524.288 gives 524, while a result of 4096 wraps to 0.
            return (int)System.Math.Round(sampleRate * 4096.0d / 125000.0d, System.MidpointRounding.AwayFromZero) & 0xFFF;
        }

        public static void RemoveSection(SpiEncoderProject project, ISection section) {
            foreach (Step step in from step in project.Sentences.Items where step.Section.Value == section select step) {
                step.Section.Value = null;
            }
        }

        public static void Section_PlaySpeedRule(Option_Voice_Section sections) {
            foreach (Voice_Section section in sections.Items) {
                section.PlaySpeed.Value = GetPlaySpeed(section.SampleRate);
            }
        }

        /// <summary>
        /// 設置 Mute 最大值
        /// </summary>
        internal static void Section_MaxMuteRule(ChipSeries chipSeries, Option_Sentence sentence) {
            foreach (Step step in sentence.Items)
                MaxMuteRule(chipSeries, step);
        }

        private static void MaxMuteRule(ChipSeries chipSeries, Step step) {
            Voice_Section voice = step.Section.Value as Voice_Section;
            // Steps without a voice section are skipped. Mute is only ever lowered, and only when
            // the section type is Voice.
            if (voice == null) {
                return;
            }
            voice.MaxMute.Value = OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxMute);
            if (step.Section.Value.SectionType == SectionTypes.Voice) {  //Section 語音時
                if (voice.Mute.Value > voice.MaxMute.Value) {
                    voice.Mute.Value = voice.MaxMute.Value;
                }
            }
        }

    }

}
