using Quaneno.Action.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.ActionConverter.Action
{
    public class Ny9TSignalConvertEvent
    {
        /// <summary>
        /// timeBase
        /// </summary>
        const double timeBase = 7.8125;
        /// <summary>
        /// 依 Level Base = 0.4 取得 Level mapping
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private int GetOutputLevel(Single level)
        {
            // Turns a percent into an inverted 0–255 scale: 0% gives 255 and 100% gives 0. For
            // example, 40% gives 255 − 102 = 153. This helper is not used by GenerateData.
            double curLevel = level * 255 / 100;
            curLevel = 255 - curLevel;
            return (int)Math.Round(curLevel, MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// 產生轉換資料
        /// </summary>
        /// <returns></returns>
        public List<byte> GenerateData()
        {
            List<byte> datas = new List<byte>();
            // Truncating division maps Length back to whole steps. It relies on Length being an
            // exact multiple of 7.8125, as set by the converter.
            int time = (int)(this.Length / timeBase);
            // A return of -1 means the level has no table entry, and no bytes are produced.
            int level = Ny9TLevelMapping.GetValue(this.Level);
            if (level == -1)
                return datas;
            else
            {
                byte bLevel = Convert.ToByte(level);
                // Each step count goes to a two-bit length code: 32 steps is 11, 8 is 10, 2 is 01
                // and 1 is 00. Any other count yields an empty list.
                if (time == 32)
                {
                    datas.Add(bLevel);
                    datas.Add(0b00000011);
                }
                else if (time == 8)
                {
                    datas.Add(bLevel);
                    datas.Add(0b00000010);
                }
                else if (time == 2)
                {
                    datas.Add(bLevel);
                    datas.Add(0b00000001);
                }
                else if (time == 1)
                {
                    datas.Add(bLevel);
                    datas.Add(0b00000000);
                }
                return datas;
            }
        }
        /// <summary>
        /// PWM 驅動事件開始時間
        /// </summary>
        public double Time { get; set; }
        /// <summary>
        /// PWM 驅動事件 Level
        /// </summary>
        public double Level { get; set; }
        /// <summary>
        /// PWM 驅動事件持續時間
        /// </summary>
        public double Length { get; set; }
        /// <summary>
        /// PWM 驅動事件所在的 Channel index
        /// </summary>
        public int Channel { get; set; } = -1;
        /// <summary>
        /// 作用的 ActionMarks
        /// </summary>
        public List<IMark> ActionMarks { get; set; } = null;
        /// <summary>
        /// Signal Name
        /// </summary>
        public String Name { get; set; } = String.Empty;
        /// <summary>
        /// Signal Lable
        /// </summary>
        public String Label { get; set; } = String.Empty;
    }
}
