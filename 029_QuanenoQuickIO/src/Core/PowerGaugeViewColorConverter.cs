/*
 * Builds a bottom-to-top LinearGradientBrush from the colours a circular palette image shows along
 * an open polyline, for painting a power gauge. It follows the same steps as
 * OnRouteViewColorConverter but has no loop option. The reversed palette arrays feed
 * GuiFactory.CalculateHSV at each unit step of every segment and at each vertex. HSVToRGB then
 * turns each result into a stop whose offset is its distance along the path divided by the total
 * length.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// パワーゲージ描画用グラデーションブラシ取得コンバータ
    /// </summary>
    internal class PowerGaugeViewColorConverter : IMultiValueConverters<SolidColorBrush>
    {
        #region Parameter

        /// <summary>
        /// These are overwritten on each call and hold only the latest conversion's inputs.
        /// </summary>
        protected CirclePaletteColorType CirclePaletteColorType { get; private set; }
        protected ObservableCollection<Point> PointCollection { get; private set; }

        #endregion

        #region Constructor

        public PowerGaugeViewColorConverter()
            : base(2, Brushes.Transparent)
        {
        }

        #endregion

        #region Method

        public override object Convert(object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                if (!this.VerifyValues(values) || // パラメータ検証.
                    values[0].GetType() != typeof(ObservableCollection<Point>) || // 1引数の型チェック
                    !values[1].GetType().IsEnum) // 2引数の型チェック
                {
                    // targetTypeの方にキャストが必要になるかもしれないので、BindingのFallbackValueプロパティは使用しないで下さい。.
                    return this.DefaultValue;
                }

                // パラメータ取得.
                this.CirclePaletteColorType = (CirclePaletteColorType)values[1];
                this.PointCollection = (ObservableCollection<Point>)values[0];

                // 計算に必要な値を事前計算.
                var color = Settings.CirclePaletteColors[this.CirclePaletteColorType];
                // Reversed into new arrays, leaving the palette stored in Settings as it is.
                var h = color.HueArray.Reverse().ToArray();
                var s = color.SaturationArray.Reverse().ToArray();
                var v = color.ValueArray.Reverse().ToArray();
                // Both stay empty unless the palette is a MultiCirclePaletteColor.
                var fx = new UInt16[0];
                var fxy = new Dictionary<UInt16, KeyValuePair<UInt16, Double>[]>(); // HSV円.
                if (color is MultiCirclePaletteColor focusPointColor)
                {
                    fx = focusPointColor.ValueArrays.Keys.Reverse().ToArray();
                    foreach (var xyz in focusPointColor.ValueArrays)
                    {
                        fxy.Add(xyz.Key, xyz.Value.Reverse().ToArray());
                    }
                }

                // 計算に必要な値を事前計算.
                var width = 441.0;
                // 441 is the width passed to CalculateHSV, and overPoint sits at half of that
                // width, 220.5, on both axes.
                var overPoint = new Point(width / 2, width / 2); // radiusより外の座標を入れる.

                // 指定された点とIPointsをつないだグラデーションの作成.
                var brush = new LinearGradientBrush
                {
                    StartPoint = new Point(0, 1),
                    EndPoint = new Point(0, 0),
                };

                // すべての線の長さ計算
                var sumLength = 0.0;
                // Only consecutive segments count, with no closing segment back to the first
                // point. Example: (0,0), (0,10) and (6,18) give 10 + 10 = 20.
                for (Int32 i = 0; i < this.PointCollection.Count - 1; i++)
                {
                    sumLength += Math.Sqrt(Math.Pow(this.PointCollection[i].X - this.PointCollection[i + 1].X, 2) + Math.Pow(this.PointCollection[i].Y - this.PointCollection[i + 1].Y, 2));
                }

                // 描画線の作成
                var sum = 0.0;
                // Every vertex adds a stop at sum / sumLength, so point 0 sits at offset 0 and the
                // last point at 1. With no points this loop does not run and the brush has no
                // stops.
                for (Int32 i = 0; i < this.PointCollection.Count; i++)
                {
                    // 線ごとのほうグラデーション
                    if (i != 0)
                    {
                        // sum becomes the path length up to point i. It is the offset numerator
                        // for this vertex and the starting distance of its outgoing segment.
                        sum += Math.Sqrt(Math.Pow(this.PointCollection[i].X - this.PointCollection[i - 1].X, 2) + Math.Pow(this.PointCollection[i].Y - this.PointCollection[i - 1].Y, 2));
                    }
                    if (i != this.PointCollection.Count - 1)
                    {
                        var p1 = this.PointCollection[i + 1];
                        var p2 = this.PointCollection[i];
                        var length = Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
                        var ex = Math.Abs(p1.X - p2.X) < Settings.TOLERANCE;
                        var ey = Math.Abs(p1.Y - p2.Y) < Settings.TOLERANCE;
                        // Samples every unit of distance. In the example above, the first segment
                        // adds stops at offsets 0, 0.05 … 0.45 for j = 0..9, and the last vertex
                        // lands at 20 / 20 = 1.
                        for (Double j = 0; j < length; j++)
                        {
                            // A coordinate that differs by less than Settings.TOLERANCE is held at
                            // p2's value rather than interpolated. The hue from CalculateHSV is
                            // divided by 360 before HSVToRGB.
                            var x = ex ? p2.X : p2.X + j * ((p1.X - p2.X) / length);
                            var y = ey ? p2.Y : p2.Y + j * ((p1.Y - p2.Y) / length);

                            // 画像を見ながらHSVの取得
                            GuiFactory.CalculateHSV(h, s, v, fxy, fx, x, y, overPoint, this.CirclePaletteColorType, width, out var hue, out var saturation, out var value);

                            // 指定した座標からHSVをRGBに変換.
                            brush.GradientStops.Add(new GradientStop(GuiCalculateUtil.HSVToRGB(hue / 360, saturation, value), (sum + j) / sumLength));
                        }
                    }

                    // 画像を見ながらHSVの取得
                    GuiFactory.CalculateHSV(h, s, v, fxy, fx, this.PointCollection[i].X, this.PointCollection[i].Y, overPoint, this.CirclePaletteColorType, width, out var pointHue, out var pointSaturation, out var pointValue);

                    // 指定した座標からHSVをRGBに変換.
                    brush.GradientStops.Add(new GradientStop(GuiCalculateUtil.HSVToRGB(pointHue / 360, pointSaturation, pointValue), sum / sumLength));
                }

                return brush;
            }
            catch
            {
                // targetTypeの方にキャストが必要になるかもしれないので、BindingのFallbackValueプロパティは使用しないで下さい。.
                return this.DefaultValue;
            }
        }

        #endregion
    }
}
