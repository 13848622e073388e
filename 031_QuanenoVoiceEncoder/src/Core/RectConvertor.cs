/*
 * Builds a Rect from a bound width (values[0]) and height (values[1]), both boxed doubles, and a
 * numeric parameter. A parameter of 1, within Settings.TOLERANCE, gives the full-size rect at the
 * origin. Any other value shifts the rect right by the parameter and centers it vertically on
 * zero.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Forms;
using Quaneno.VoiceEncoder;

namespace Quaneno.VoiceEncoder.Core
{
    internal class RectConvertor : IMultiValueConverters
    {
        #region 建構函式

        public RectConvertor()
            : base(2, new Rect(0, 0, 0, 0))
        { }

        #endregion

        #region 轉換函式

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            #region 先驗證來源值

            if (!VerifyValues(values)) return DefaultValue;

            #endregion

            try
            {
                #region 驗證是否為預設

                if (Math.Abs(System.Convert.ToDouble(parameter) - 1) < Settings.TOLERANCE)
                    return new Rect(0, 0, (double)values[0], (double)values[1]);

                #endregion

                #region 範圍計算

                // With width 100, height 20 and parameter 10, the result is Rect(10, -10, 91, 20).
                // A parameter above width+1 gives a negative width, which makes Rect throw, so the
                // catch returns the zero rect. A null parameter converts to 0.
                return new Rect(System.Convert.ToDouble(parameter), -((double)values[1] / 2), (double)values[0] - System.Convert.ToDouble(parameter) + 1, (double)values[1]);

                #endregion
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }

        #endregion
    }
}
