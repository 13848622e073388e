/*
 * Maps a play time to a horizontal pixel position across a view whose width comes from a bound
 * Size. It scales by the sample rate and by the Length of a bound Selected value, and it caps the
 * result at the view width.
 */
using System;
using System.Windows;
using System.Globalization;
using Quaneno.Audio.Telrevan;

namespace Quaneno.Quick_IO.Core
{
    internal class PlayPositionConverter : IMultiValueConverters<double>
    {
        #region Parameter

        /// <summary>
        /// These are overwritten on every call and hold only the last conversion's inputs.
        /// </summary>
        protected Int64 PlayTime { get; private set; }
        protected Int32 SampleRate { get; private set; }
        protected Size Size { get; private set; }
        protected Selected Selected { get; private set; }

        #endregion

        #region Constructor

        public PlayPositionConverter() : base(4, default(double))
        {
        }

        #endregion

        #region Method

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!this.VerifyValues(values) || // パラメータ検証
                    values[0].GetType() != typeof(Int64) || // 1引数の型チェック(レンジ)
                    values[1].GetType() != typeof(Int32) || // 2引数の型チェック
                    values[2].GetType() != typeof(Size) || // 3引数の型チェック
                    values[3].GetType() != typeof(Selected)) // 4引数の型チェック
                {
                    return this.DefaultValue;
                }

                // パラメータ取得
                this.PlayTime = (Int64)values[0];
                this.SampleRate = (Int32)values[1];
                this.Size = (Size)values[2];
                this.Selected = (Selected)values[3];

                // 縦横比判定
                if (this.Size.IsEmpty)
                {
                    // 大きさ未設定
                    return this.DefaultValue;
                }

                // 画面位置計算
                var value = (this.Size.Width * this.PlayTime * this.SampleRate) / this.Selected.Length / 1000;

                // 補正
                if (value > this.Size.Width)
                {
                    // Only the upper bound is applied. A result below zero is returned as it is.
                    value = this.Size.Width;
                }

                // The first multiplication is done in double, so Width × PlayTime × SampleRate
                // cannot overflow Int64. Example: width 800, time 500, rate 48000 and length 48000
                // give 800 × 500 × 48000 / 48000 / 1000 = 400.
                return value;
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
