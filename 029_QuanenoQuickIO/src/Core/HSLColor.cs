using Quaneno.Util;
using System;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// HSL顏色
    /// </summary>
    internal class HSLColor : ICloneable<HSLColor>, ICloneable
    {
        /// <summary>
        /// 是否鎖定
        /// </summary>
        public bool IsLock { get; set; }

        /// <summary>
        /// 色相
        /// </summary>
        public GuiOption<byte> Hue { get; set; }

        /// <summary>
        ///飽和度
        /// </summary>
        public GuiOption<byte> Saturation { get; set; }

        /// <summary>
        /// 明度
        /// </summary>
        public GuiOption<byte> Luminosity { get; set; }

        /// <summary>
        /// HSL顏色建構
        /// </summary>
        /// <param name="h">色相</param>
        /// <param name="s">飽和度</param>
        /// <param name="l">明度</param>
        public HSLColor(byte h, byte s, byte l)
        {
            Hue = new GuiOption<byte>(h);
            Saturation = new GuiOption<byte>(s);
            Luminosity = new GuiOption<byte>(l);
        }

        /// <summary>
        /// 驗證是否成功
        /// </summary>
        public bool Success { get { return Hue.Success && Saturation.Success && Luminosity.Success; } }

        /// <summary>
        /// 進行顏色改變
        /// </summary>
        /// <param name="h">色相</param>
        /// <param name="s">飽和度</param>
        /// <param name="l">明度</param>
        public void Chnage(byte h, byte s, byte l)
        {
            // A locked colour ignores Chnage entirely: no value is set and no event is raised.
            if (!IsLock)
            {
                // All three channels are set before any change event fires, so handlers always see
                // the complete new colour and never a mix of old and new channels.
                Hue.SetValue(h);
                Saturation.SetValue(s);
                Luminosity.SetValue(l);
                Hue.OnValueChanged();
                Saturation.OnValueChanged();
                Luminosity.OnValueChanged();
            }
        }

        /// <summary>
        /// Copies only the three channel values into new options. IsLock and the Success state of
        /// each option are not carried over.
        /// </summary>
        public HSLColor Clone()
        {
            return new HSLColor(Hue.Value, Saturation.Value, Luminosity.Value);
        }

        object ICloneable.Clone()
        {
           return Clone();
        }

    }

}
