/*
 * Multi-value converter that chooses a visibility from three bindings: a demo flag, a focus point
 * and the collection of points. It yields Visible when the focus point is non-null and found in
 * the collection, and DefaultValue otherwise. IsReversed swaps these two outcomes, except that
 * demo mode returns DefaultValue either way.
 */
using System;
using System.Windows;
using System.Globalization;
using Quaneno.Audio.Telrevan;
using System.Collections.ObjectModel;

namespace Quaneno.Quick_IO.Core
{
    internal class FocusPointToBooleanConverter : IMultiValueConverters<Visibility>
    {
        #region Parameter

        /// <summary>
        /// These are overwritten on every call, so they reflect only the most recent conversion
        /// done by this instance.
        /// </summary>
        protected Boolean IsDemo { get; private set; }
        protected AnimatorPoint FocusPoint { get; private set; }
        public Boolean IsReversed { get; set; }
        protected ObservableCollection<AnimatorPoint> Points { get; private set; }

        #endregion

        #region Constructor

        public FocusPointToBooleanConverter() : base(3, Visibility.Collapsed)
        {
        }

        #endregion

        #region Method

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!this.VerifyValues(values) || // パラメータ検証
                    values[0].GetType() != typeof(Boolean) || // 1引数の型チェック
                    values[2].GetType() != typeof(ObservableCollection<AnimatorPoint>)) // 3引数の型チェック
                {
                    // Invalid or mistyped input is treated the same as a focus point that is not
                    // in the collection.
                    return this.IsReversed ? Visibility.Visible : this.DefaultValue;
                }

                // パラメータ取得
                this.IsDemo = (Boolean)values[0];
                // values[1] is not type-checked. Anything other than an AnimatorPoint becomes null
                // here and falls into the not-found branch.
                this.FocusPoint = values[1] as AnimatorPoint;
                this.Points = (ObservableCollection<AnimatorPoint>)values[2];

                // デモ判定
                if (this.IsDemo)
                {
                    return this.DefaultValue;
                }

                // フォーカスプロパティ取得
                if (this.FocusPoint == null || this.Points.IndexOf(this.FocusPoint) == -1)
                {
                    return this.IsReversed ? Visibility.Visible : this.DefaultValue;
                }

                return !this.IsReversed ? Visibility.Visible : this.DefaultValue;
            }
            catch
            {
                // targetTypeの方にキャストが必要になるかもしれないので、BindingのFallbackValueプロパティは使用しないで下さい。
                return this.IsReversed ? Visibility.Visible : this.DefaultValue;
            }
        }

        #endregion
    }
}
