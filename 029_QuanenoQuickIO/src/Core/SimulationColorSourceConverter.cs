/*
 * Picks one of two brushes for a simulation entry by its group string: "-" selects the first
 * brush, and every other group selects the second. A type mismatch or an exception gives black.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 模擬測試顏色來源轉換器
    /// </summary>
    internal class SimulationColorSourceConverter : IMultiValueConverters<SolidColorBrush>
    {
        public SimulationColorSourceConverter() : base(3, Brushes.Black)
        {
        }

        #region override function
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                if (VerifyValues(values) is false || values[0].GetType() != typeof(String) || values[1].GetType() != typeof(SolidColorBrush) || values[2].GetType() != typeof(SolidColorBrush))
                {
                    return DefaultValue;
                }
                var group = (String)values[0];
                var colorOne = (SolidColorBrush)values[1];
                var colorTwo = (SolidColorBrush)values[2];
                // The comparison is ordinal and case-sensitive. Example: group "2" returns the
                // second brush.
                return group != "-" ? colorTwo : colorOne;
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion override function
    }
}
