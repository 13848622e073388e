/*
 * Turns a path of points over a circular palette image into a LinearGradientBrush that runs from
 * bottom to top, so the colours met along the path appear as a vertical gradient. The palette
 * arrays from Settings.CirclePaletteColors are reversed once. Every unit step along each segment
 * is then sampled through GuiFactory.CalculateHSV and converted with HSVToRGB into a stop whose
 * offset is its distance along the path divided by the total length. When Loop is set and there
 * are at least three points, the closing segment from the last point back to the first is included
 * and ends at offset 1.0.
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
    internal class OnRouteViewColorConverter : IMultiValueConverters<SolidColorBrush>
    {
        #region Parameter

        /// <summary>
        /// These are overwritten on each call, so they reflect only the latest conversion.
        /// </summary>
        protected CirclePaletteColorType CirclePaletteColorType { get; private set; }
        protected ObservableCollection<Point> PointCollection { get; private set; }
        protected Boolean Loop { get; private set; }

        #endregion

        #region Constructor

        public OnRouteViewColorConverter() : base(3, Brushes.Transparent)
        {
        }

        #endregion

        #region Method

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // values[1] is only checked to be some enum before it is cast to
                // CirclePaletteColorType.
                if (!this.VerifyValues(values) || // パラメータ検証.
                    values[0].GetType() != typeof(ObservableCollection<Point>) || // 1引数の型チェック
                    !values[1].GetType().IsEnum || // 2引数の型チェック
                    values[2].GetType() != typeof(Boolean)) // 3引数の型チェック
                {
                    // targetTypeの方にキャストが必要になるかもしれないので、BindingのFallbackValueプロパティは使用しないで下さい。.
                    return this.DefaultValue;
                }

                // パラメータ取得.
                this.CirclePaletteColorType = (CirclePaletteColorType)values[1];
                this.PointCollection = (ObservableCollection<Point>)values[0];
                this.Loop = (Boolean)values[2];

                // 計算に必要な値を事前計算.
                var color = Settings.CirclePaletteColors[this.CirclePaletteColorType];
                // Reversed into new arrays, so the palette held in Settings stays unchanged.
                var h = color.HueArray.Reverse().ToArray();
                var s = color.SaturationArray.Reverse().ToArray();
                var v = color.ValueArray.Reverse().ToArray();
                // fx and fxy stay empty unless the palette is a MultiCirclePaletteColor. In that
                // case they hold its ValueArrays keys and each key's array, all in reverse order.
                var fx = new UInt16[0];
                var fxy = new Dictionary<UInt16, KeyValuePair<UInt16, Double>[]>();
                if (color is MultiCirclePaletteColor focusPointColor)
                {
                    fx = focusPointColor.ValueArrays.Keys.Reverse().ToArray();
                    foreach (var xyz in focusPointColor.ValueArrays)
                    {
                        fxy.Add(xyz.Key, xyz.Value.Reverse().ToArray());
                    }
                }

                // 計算に必要な値を事前計算.
                var radius = 220.5;
                var overPoint = new Point(radius, radius); // radiusより外の座標を入れる.

                // 指定された点とIPointsをつないだグラデーションの作成.
                var brush = new LinearGradientBrush
                {
                    StartPoint = new Point(0, 1),
                    EndPoint = new Point(0, 0),
                };

                // すべての線の長さ計算
                var sumLength = 0.0;
                // Example: the points (0,0), (3,4) and (3,10) give 5 + 6 = 11. With Loop set, the
                // closing segment adds √109 ≈ 10.44, for a total of about 21.44.
                for (Int32 i = 0; i < this.PointCollection.Count - 1; i++)
                {
                    sumLength += Math.Sqrt(Math.Pow(this.PointCollection[i].X - this.PointCollection[i + 1].X, 2) + Math.Pow(this.PointCollection[i].Y - this.PointCollection[i + 1].Y, 2));
                }
                if (this.Loop && this.PointCollection.Count >= 3)
                {
                    sumLength += Math.Sqrt(Math.Pow(this.PointCollection[this.PointCollection.Count - 1].X - this.PointCollection[0].X, 2) + Math.Pow(this.PointCollection[this.PointCollection.Count - 1].Y - this.PointCollection[0].Y, 2));
                }

                // 描画線の作成
                var sum = 0.0;
                // The extra iteration at i == Count handles only the closing segment back to point
                // 0. With no points, loopCount is 0 and the brush is returned with no stops.
                var loopCount = this.Loop && this.PointCollection.Count >= 3 ? this.PointCollection.Count + 1 : this.PointCollection.Count;
                for (Int32 i = 0; i < loopCount; i++)
                {
                    // 線ごとのほうグラデーション
                    if (i != this.PointCollection.Count && i != 0)
                    {
                        // sum is the path length up to point i. It is not increased at i == Count,
                        // so the closing segment's stops start from the length of the open path.
                        sum += Math.Sqrt(Math.Pow(this.PointCollection[i].X - this.PointCollection[i - 1].X, 2) + Math.Pow(this.PointCollection[i].Y - this.PointCollection[i - 1].Y, 2));
                    }
                    if (i < this.PointCollection.Count - 1)
                    {
                        var p1 = this.PointCollection[i + 1];
                        var p2 = this.PointCollection[i];
                        var length = Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
                        // A coordinate that changes by less than Settings.TOLERANCE is held at
                        // p2's value instead of being interpolated.
                        var ex = Math.Abs(p1.X - p2.X) < Settings.TOLERANCE;
                        var ey = Math.Abs(p1.Y - p2.Y) < Settings.TOLERANCE;
                        // Adds one stop per unit of distance. For the 5-long segment from (0,0) to
                        // (3,4) in an open path of length 11, j = 0..4 samples (0,0), (0.6,0.8) …
                        // (2.4,3.2) at offsets j / 11. Hue is divided by 360 before conversion, so
                        // 180 becomes 0.5.
                        for (Double j = 0; j < length; j++)
                        {
                            var x = ex ? p2.X : p2.X + j * ((p1.X - p2.X) / length);
                            var y = ey ? p2.Y : p2.Y + j * ((p1.Y - p2.Y) / length);

                            // 画像を見ながらHSVの取得
                            GuiFactory.CalculateHSV(h, s, v, fxy, fx, x, y, overPoint, this.CirclePaletteColorType, radius * 2, out var hue, out var saturation, out var value);

                            // 指定した座標からHSVをRGBに変換.
                            brush.GradientStops.Add(new GradientStop(GuiCalculateUtil.HSVToRGB(hue / 360, saturation, value), (sum + j) / sumLength));
                        }
                    }
                    else if (i == this.PointCollection.Count)
                    {
                        // The closing segment runs from the last point (p2) back to point 0 (p1).
                        // After its stops, the per-vertex stop uses point 0 again with its offset
                        // forced to 1.0, which closes the gradient. Every other vertex gets a stop
                        // at sum / sumLength.
                        var p1 = this.PointCollection[0];
                        var p2 = this.PointCollection[i - 1];
                        var length = Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
                        var ex = Math.Abs(p1.X - p2.X) < Settings.TOLERANCE;
                        var ey = Math.Abs(p1.Y - p2.Y) < Settings.TOLERANCE;
                        for (Double j = 0; j < length; j++)
                        {
                            var x = ex ? p2.X : p2.X + j * ((p1.X - p2.X) / length);
                            var y = ey ? p2.Y : p2.Y + j * ((p1.Y - p2.Y) / length);

                            // 画像を見ながらHSVの取得
                            GuiFactory.CalculateHSV(h, s, v, fxy, fx, x, y, overPoint, this.CirclePaletteColorType, radius * 2, out var hue, out var saturation, out var value);

                            // 指定した座標からHSVをRGBに変換.
                            brush.GradientStops.Add(new GradientStop(GuiCalculateUtil.HSVToRGB(hue / 360, saturation, value), (sum + j) / sumLength));
                        }
                    }

                    // 画像を見ながらHSVの取得
                    GuiFactory.CalculateHSV(h, s, v, fxy, fx, this.PointCollection[i == this.PointCollection.Count ? 0 : i].X, this.PointCollection[i == this.PointCollection.Count ? 0 : i].Y, overPoint, this.CirclePaletteColorType, radius * 2, out var pointHue, out var pointSaturation, out var pointValue);

                    // 指定した座標からHSVをRGBに変換.
                    brush.GradientStops.Add(new GradientStop(GuiCalculateUtil.HSVToRGB(pointHue / 360, pointSaturation, pointValue), i == this.PointCollection.Count ? 1.0 : sum / sumLength));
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
