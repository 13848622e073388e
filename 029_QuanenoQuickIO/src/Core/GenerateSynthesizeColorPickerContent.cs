/*
 * Renders a colour-picker image at the size given by a bound Size and returns it inside a new
 * QuanenoCanvas. The pixel column sets the hue fraction and the row sets the saturation, at a
 * fixed lightness of 0.5. The pixels are drawn into a DrawingVisual and rasterised into a bitmap.
 * A LayoutUpdated handler then calls CanvasToImage on each layout pass until it reports success.
 */
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Util;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// カラーピッカー画像の作成
    /// </summary>
    internal class GenerateSynthesizeColorPickerContent : AbstractCanvasContent
    {
        #region Parameter

        protected Size Size { get; private set; }

        #endregion

        #region Constructor

        public GenerateSynthesizeColorPickerContent() : base(1, new QuanenoCanvas())
        {
        }

        #endregion

        #region Method

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!this.VerifyValues(values) || // パラメータ検証
                    values[0].GetType() != typeof(Size)) // 1引数の型チェック
                {
                    return this.DefaultValue;
                }

                // パラメータ取得
                this.Size = (Size)values[0];

                // 大きさチェック
                if (this.Size.IsEmpty)
                {
                    // IsEmpty is true only for Size.Empty. A zero width or height gets past this
                    // check and reaches the bitmap constructor, which rejects a zero pixel size,
                    // so the call ends in the catch.
                    return this.DefaultValue;
                }

                // Canvas作成
                var canvas = new QuanenoCanvas();

                // 幅高さ計算
                var width = System.Convert.ToInt32(Math.Ceiling(this.Size.Width));
                // Fractional sizes round up: 200.2 × 99.5 becomes 201 × 100 pixels.
                var height = System.Convert.ToInt32(Math.Ceiling(this.Size.Height));

                // 画像の作成.
                var drawingVisual = new DrawingVisual();
                using (var dc = drawingVisual.RenderOpen())
                {
                    for (Int32 i = 0; i < width; i++)
                    {
                        for (Int32 j = 0; j < height; j++)
                        {
                            // Hue is i / width and the second HSL argument is (height − j) /
                            // height. For a 100 × 50 image, pixel (25, 10) gets 0.25 and 0.8, the
                            // top row gets 1.0 and the bottom row gets 0.02.
                            dc.DrawRectangle(
                                new SolidColorBrush(GuiCalculateUtil.HSLToRGB((Double)i / width, (Double)(height - j) / height, 0.5)),
                                null,
                                new Rect(i, j, 1, 1));
                        }
                    }
                    dc.Close();
                }
                // At 96 DPI one drawing unit equals one pixel, so each 1×1 rectangle fills exactly
                // one bitmap pixel.
                var colorTriangle = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                colorTriangle.Render(drawingVisual);

                // 画像をキャンパスに表示
                canvas.Children.Add(new Image { Source = colorTriangle }); // 画像の設置
                canvas.LayoutUpdated += (Object sender, EventArgs args) =>
                {
                    // Runs on every layout pass until CanvasToImage returns true, and then
                    // RemoveAllLayoutUpdatedEvents is called on the canvas.
                    if (this.CanvasToImage(canvas))
                    {
                        canvas.RemoveAllLayoutUpdatedEvents();
                    }
                };

                return canvas;
            }
            catch
            {
                // targetTypeの方にキャストが必要になるかもしれないので、BindingのFallbackValueプロパティは使用しないで下さい。
                return this.DefaultValue;
            }
        }

        #endregion
    }
}
