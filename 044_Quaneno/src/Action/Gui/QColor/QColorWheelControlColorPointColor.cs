using System.Drawing;

namespace Quaneno.Action.Gui.QColor
{
    /// <summary>
    /// Represents the class containing the color information of the QColorWheelControl color point.
    /// <br />一个包含QColorWheelControl颜色角标的颜色信息的类。
    /// </summary>
    public struct QColorWheelControlColorPointColor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QColorWheelControlColorPointColor"/> struct, and specifies the hsv value.
        /// <br />初始化<see cref="QColorWheelControlColorPointColor"/>结构的新实例，指定一个hsv值。
        /// </summary>
        /// <param name="hsv"></param>
        public QColorWheelControlColorPointColor(ColorHandler.HSV hsv)
        {
            // Argb is derived from Hsv, so both forms describe the same colour. They are fixed at
            // construction because the properties are get-only.
            Hsv = hsv;
            Argb = ColorHandler.HSVtoColor(hsv);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QColorWheelControlColorPointColor"/> struct, and specifies the Color value.
        /// <br />初始化<see cref="QColorWheelControlColorPointColor"/>结构的新实例，指定一个Color值。
        /// </summary>
        public QColorWheelControlColorPointColor(Color argb)
        {
            // Argb keeps the alpha it was given. Hsv is built from R, G and B only, so alpha has
            // no effect on Hue, Saturation or Value.
            Argb = argb;
            Hsv = ColorHandler.RGBtoHSV(new ColorHandler.RGB(argb.R, argb.G, argb.B));
        }

        /// <summary>
        /// Gets the Hue of the HSV color space.
        /// <br />获取HSV颜色空间的色相（数值）。
        /// </summary>
        public int Hue => Hsv.Hue;

        /// <summary>
        /// Gets the Saturation of the HSV color space.
        /// <br />获取HSV颜色空间的饱和度（数值）。
        /// </summary>
        public int Saturation => Hsv.Saturation;

        /// <summary>
        /// Gets the Value of the HSV color space.
        /// <br />获取HSV颜色空间的明度（数值）。
        /// </summary>
        public int Value => Hsv.Value;

        /// <summary>
        /// Gets the intensity value of the red component of the RGB color space.
        /// <br />获取RGB颜色空间的红色（数值）。
        /// </summary>
        public int R => Argb.R;

        /// <summary>
        /// Gets the intensity value of the green component of the RGB color space.
        /// <br />获取RGB颜色空间的绿色（数值）。
        /// </summary>
        public int G => Argb.G;

        /// <summary>
        /// Gets the intensity value of the blue component of the RGB color space.
        /// <br />获取RGB颜色空间的蓝色（数值）。
        /// </summary>
        public int B => Argb.B;

        /// <summary>
        /// Gets the Color of this color point color.
        /// <br />获取该类的Color。
        /// </summary>
        public Color Argb { get; }

        /// <summary>
        /// Gets the HSV of this color point color.
        /// <br />获取该类的HSV。
        /// </summary>
        public ColorHandler.HSV Hsv { get; }
    }
}
