using Quaneno.Util;
using System;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// RGB顏色
    /// </summary>
    internal class RGBColor : NotifyData, ICloneable<RGBColor>, ICloneable
    {
        /// <summary>
        /// 是否鎖定
        /// </summary>
        public bool IsLock { get; set; }

        /// <summary>
        /// 紅色
        /// </summary>
        public GuiOption<byte> Red { get; set; }

        /// <summary>
        /// 綠色
        /// </summary>
        public GuiOption<byte> Green { get; set; }

        /// <summary>
        /// 藍色
        /// </summary>
        public GuiOption<byte> Blue { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success { get { return Red.Success && Green.Success && Blue.Success; } }

        /// <summary>
        /// RGB 顏色建構
        /// </summary>
        /// <param name="red">紅色</param>
        /// <param name="green">綠色</param>
        /// <param name="blue">藍色</param>
        public RGBColor(byte red, byte green, byte blue)
        {
            // Each channel gets its own option, so Success is true only when all three channels
            // report success.
            Red = new GuiOption<byte>(red);
            Green = new GuiOption<byte>(green);
            Blue = new GuiOption<byte>(blue);
        }

        /// <summary>
        /// 進行RGB 顏色改變
        /// </summary>
        /// <param name="red">紅色</param>
        /// <param name="green">綠色</param>
        /// <param name="blue">藍色</param>
        public void Chnage(byte red, byte green, byte blue)
        {
            // A locked colour ignores Chnage entirely: no value is set and no event is raised.
            if (!IsLock)
            {
                // All three channels are set before any change event fires, so handlers always see
                // the complete new colour and never a mix of old and new channels.
                Red.SetValue(red);
                Green.SetValue(green);
                Blue.SetValue(blue);
                Red.OnValueChanged();
                Green.OnValueChanged();
                Blue.OnValueChanged();
            }
        }

        /// <summary>
        /// Copies only the three channel values into new options. IsLock and the Success state of
        /// each option are not carried over.
        /// </summary>
        public RGBColor Clone()
        {
            return new RGBColor(Red.Value, Green.Value, Blue.Value);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

    }

}
