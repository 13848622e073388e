/*
 * Holds the settings ColorPictureDataConverter reads: the port count that sizes each column block,
 * the color scheme, the rotation direction and the ordered RGB LED list. The i-th LED receives the
 * i-th dot of each column.
 */
using System.Collections.Generic;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters
{
    /// <summary>
    /// 彩灯画面转成彩灯画面数据参数
    /// </summary>
    class ColorPictureDataConvertConfig
    {
        public int PortCount { get; set; }
        public ColorScheme ColorScheme { get; set; }
        public int Resolution { get; set; }
        /// <summary>
        /// 选线顺序
        /// </summary>
        public IEnumerable<RGBLed> Pins { get { return this.pins; } }
        public RotationDirection Direction { get; set; }
        /// <summary>
        /// AddPins appends to this list, so repeated calls add to it and never replace it.
        /// </summary>
        private List<RGBLed> pins = new List<RGBLed>();

        public void AddPins(IEnumerable<RGBLed> pins)
        {
            this.pins.AddRange(pins);
        }
    }
}
