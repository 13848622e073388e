/*
 * Computes the clip rectangle that highlights a selection inside the horizontal ruler's visible
 * window. It maps selection addresses to pixels by their proportion of the window width. A
 * selection wholly outside the view, an empty size, a zero-length selection, a type mismatch or an
 * exception gives the shared zero-size rectangle.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Quaneno.Audio.Wave;

namespace Quaneno.Quick_IO.Core
{
    internal class GenerateSynthesizeSelectMask : IMultiValueConverters<RectangleGeometry>
    {
        #region 參數
        protected Selected Selected { get; private set; }
        protected Size Size { get; private set; }
        protected Linear_RulerProperties HRulerProperties { get; }
        #endregion 參數

        public GenerateSynthesizeSelectMask(Linear_RulerProperties hRulerProperties) : base(5, new RectangleGeometry(new Rect(0, 0, 0, 0)))
        {
            HRulerProperties = hRulerProperties;
        }

        #region override function
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                if (VerifyValues(values) is false || values[0].GetType() != typeof(Int32) || values[1].GetType() != typeof(Int32) || values[2].GetType() != typeof(Selected) || values[3].GetType() != typeof(Size))
                {
                    return DefaultValue;
                }
                Selected = (Selected)values[2];
                Size = (Size)values[3];
                if (Size.IsEmpty || Selected.Length == 0)
                {
                    return DefaultValue;
                }
                #region 取得視圖開始與結束位置
                var viewMinimum = HRulerProperties.Minimum;
                // The window spans Minimum to Minimum + Range, so the range computed below equals
                // the ruler's Range.
                var viewMaximum = HRulerProperties.Range + viewMinimum;
                #endregion 取得視圖開始與結束位置

                #region 判斷是否顯示
                var range = viewMaximum - viewMinimum;
                // The two range checks are inclusive, so a selection touching the window at a
                // single address is still drawn.
                if (Selected.StartAddress > viewMaximum)
                {
                    // 不在視區
                    return DefaultValue;
                }
                if (Selected.EndAddress < viewMinimum)
                {
                    // 不在視區
                    return DefaultValue;
                }
                #endregion 判斷是否顯示

                #region 判斷起始位置與結束位置
                var startOffset = 0.0;
                // A selection that starts before the window is clipped to the left edge, at offset
                // 0.
                if (Selected.StartAddress >= viewMinimum)
                {
                    startOffset = ((Double)Selected.StartAddress - viewMinimum) / range * Size.Width;
                }
                var length = 0.0;
                if (Selected.EndAddress <= viewMaximum)
                {
                    // Example: window 1000..3000 and width 400, with selection 1500..2500. The
                    // start offset is (1500 − 1000) / 2000 × 400 = 100, and the length is (2500 −
                    // 1500) / 2000 × 400 = 200.
                    length = ((Double)Selected.EndAddress - (Selected.StartAddress < viewMinimum ? viewMinimum : Selected.StartAddress)) / range * Size.Width;
                }
                else
                {
                    // A selection running past the window's end fills from its start offset to the
                    // right edge.
                    length = Size.Width - startOffset;
                }
                return new RectangleGeometry(new Rect(startOffset, 0, length, Size.Height));
                #endregion 判斷起始位置與結束位置
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion override function
    }
}
