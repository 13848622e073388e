/*
 * Applies VALRATRA-series rules. A sample rate is snapped to one of the play speeds listed by the
 * option factory, and removing a section clears every step that refers to it.
 */
namespace Quaneno.SpiEncoder.Core
{
    using Quaneno.SpiEncoder.Core.Factory;
    using Quaneno.SpiEncoder.Core.Rules;
    using System;
    using System.Linq;

    class GlobalRule_VALRATRA {
        /// <summary>
        /// 取得作業速度常數值
        /// </summary>
        /// <param name="sampleRate">Read採樣率</param>
        /// <returns>作業速度常數值</returns>
        public static PlaySpeed GetPlaySpeed(int sampleRate) {
            #region 太大則直接給最上面的檔資
            PlaySpeed[] playSpeeds = OptionFactory.GetList<PlaySpeed>(ItemType.PlaySpeed);

            // A rate above the first entry returns that entry directly. An empty list throws
            // IndexOutOfRangeException at this index read.
            if (sampleRate > (int)playSpeeds[0]) {
                return playSpeeds[0];
            }
            #endregion

            #region 超過的話，將抓最靠近常數值的值
            // 預設大小
            int min = Int32.MaxValue;
            // 預設值為最低取樣速度
            PlaySpeed result = playSpeeds[playSpeeds.Length - 1];
            foreach (PlaySpeed playSpeed in playSpeeds) {
                int difference = Math.Abs(sampleRate - (int)playSpeed);
                // Because the comparison is strict, the earlier of two equally distant entries is
                // kept.
                if (min > difference) {
                    min = difference;
                    result = playSpeed;
                }
            }
            return result;
            #endregion
        }

        public static void RemoveSection(SpiEncoderProject project, ISection section) {
            foreach (Step step in from step in project.Sentences.Items where step.Section.Value == section select step) {
                step.Section.Value = null;
            }
        }
    }
}
