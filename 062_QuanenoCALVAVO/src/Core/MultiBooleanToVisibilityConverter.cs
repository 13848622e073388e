/*
 * Shows an element only when three bound booleans match, position by position, a three-element
 * bool array passed as parameter. On a mismatch, or when any input is missing or of another type,
 * it returns Collapsed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 多布林值轉顯示轉換器    
    /// </summary>
    internal class MultiBooleanToVisibilityConverter : IMultiValueConverters<Visibility>
    {
        /// <summary>
        /// 多布林值轉顯示轉換器
        /// </summary>
        public MultiBooleanToVisibilityConverter() : base(3, Visibility.Collapsed)
        {
        }

        /// <summary>
        /// 多布林值轉顯示
        /// </summary>
        /// <param name="values">布林值陣列</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數布林陣列</param>
        /// <param name="culture">語系</param>
        /// <returns>顯示</returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {                
                if (!VerifyValues(values) || parameter == null || parameter.GetType() != typeof(bool[]) || values.Any(value => value.GetType() != typeof(bool))) { return DefaultValue; }
                bool[] parameters =  parameter as bool[];
                // The parameter array must have exactly as many entries as there are bound values.
                if (parameters.Length != Length) { return DefaultValue; }
                bool isMatch = true;
                // The loop stops at the first mismatch. Values true,false,true against parameter
                // true,true,true fail at index 1 and give Collapsed, while an exact match gives
                // Visible.
                for(int i=0;i<Length; i++) 
                {
                    if (!values[i].Equals(parameters[i])) { isMatch = false; break; }
                }
                return new BooleanToVisibilityConverter().Convert(isMatch, targetType, parameter, culture);
            }
            catch { return DefaultValue; }
        }
    }
}
