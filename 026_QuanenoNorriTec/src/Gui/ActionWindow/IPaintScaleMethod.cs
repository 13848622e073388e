using System;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Method interface for scale class to use.
    /// </summary>
    internal interface IPaintScaleMethod
    {
        /// <summary>
        /// Convent src pixel to scale value.
        /// </summary>
        /// <param name="Offset">Pixel src value.</param>
        /// <returns>A scale value.</returns>
        double PixelToScaleValue(Double Offset);

        /// <summary>
        /// Convent scale value to pixel src value.
        /// </summary>
        /// <param name="Offset">Scale value.</param>
        double ScaleValueToPixel(Double Offset);

        /// <summary>
        /// Paint the scale.
        /// </summary>
        void PaintScale();
    }
}
