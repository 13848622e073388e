/*
 * Produces a clip rectangle covering a whole area, with its origin at zero and the given size's
 * width and height. Size.Empty, a mismatch or an exception returns a shared zero-size rectangle
 * made once in the constructor.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Core
{
    internal class GenerateSynthesizeCueMask : IMultiValueConverters<RectangleGeometry>
    {
        #region 參數
        protected Size Size { get; private set; }
        #endregion 參數

        public GenerateSynthesizeCueMask() : base(1, new RectangleGeometry(new Rect(0, 0, 0, 0)))
        {
        }

        #region override function
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                if (VerifyValues(values) is false || values[0].GetType() != typeof(Size))
                {
                    return DefaultValue;
                }
                Size = (Size)values[0];
                // IsEmpty is true only for Size.Empty, so a 0 × 0 size passes this check and still
                // yields a zero-size rectangle.
                if (Size.IsEmpty)
                {
                    return DefaultValue;
                }
                return new RectangleGeometry(new Rect(0, 0, Size.Width, Size.Height));
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion override function
    }
}
