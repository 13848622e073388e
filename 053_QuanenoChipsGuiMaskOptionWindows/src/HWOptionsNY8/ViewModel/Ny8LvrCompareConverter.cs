/*
 * WPF value converter that turns a bound LVR voltage into a bool by testing a fixed option
 * voltage, passed as the binding parameter, against it. Convert unboxes both objects and hands
 * them to the static CompareLvrVoltage, which other code can also call directly. ConvertBack never
 * writes anything back to the source. CompareLvrVoltage runs a chain of special cases in order,
 * where the first match decides the result, and only then falls back to comparing the enums'
 * underlying integers.
 */
using System;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    /// <summary>
    /// get the bool value of lvr config
    /// </summary>
    public class Ny8LvrCompareConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// convert
        /// </summary>
        /// <param name="value">Lvr value</param>
        /// <param name="targetType">no use</param>
        /// <param name="parameter">compare value</param>
        /// <param name="culture">no use</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Both value and parameter must be boxed LvrVoltage values; any other type makes these
            // casts throw.
            var compVoltage = (LvrVoltage)parameter;
            var defaultVoltage = (LvrVoltage)value;

            return CompareLvrVoltage(compVoltage, defaultVoltage);
        }

        /// <summary>
        /// The binding is one-way in effect: DoNothing leaves the source property untouched
        /// whatever the UI sends.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }

        /// <summary>
        /// 比较Option对应的电压是否不大于默认电压配置对应的电压
        /// </summary>
        /// <param name="compVoltage">比较的Option电压</param>
        /// <param name="defaultVoltage">默认配置电压</param>
        /// <returns>compare result</returns>
        public static bool CompareLvrVoltage(LvrVoltage compVoltage, LvrVoltage defaultVoltage)
        {
            //特殊处理,比较电压为Lvr_D4_2V时
            if (compVoltage == LvrVoltage.Lvr_D4_2V)
                return false;

            //特殊处理,默认电压配置为NA(-1)
            //允许在Gui上修改lvr,所以改为false,不做约束
            if (defaultVoltage == LvrVoltage.NA)
                return false;

            //特殊处理,默认电压配置为Lvr_2_2V时
            if (defaultVoltage == LvrVoltage.Lvr_2_2V)
                if (compVoltage != LvrVoltage.Lvr_2_2V)
                    return false;

            //特殊处理,比较电压为Lvr_2_2V和Lvr_No_Limit,返回true
            if (compVoltage == LvrVoltage.Lvr_2_2V || compVoltage == LvrVoltage.Lvr_No_Limit)
                return true;

            //特殊处理,默认电压为3.3,3.6不可选
            if (compVoltage == LvrVoltage.Lvr_D3_6V && defaultVoltage == LvrVoltage.Lvr_D3_3V)
                return false;

            //特殊处理,默认电压为4.2,3.5可以选
            if (compVoltage == LvrVoltage.Lvr_D3_5V && defaultVoltage == LvrVoltage.Lvr_D4_2V)
                return true;

            // The fallback treats a smaller underlying enum value as a lower voltage. Example:
            // with default Lvr_2_2V, the option Lvr_No_Limit returns false at the 2.2 V check and
            // never gets here. With default Lvr_D2_7V, the same option returns true at the
            // No_Limit check above.
            return (int)compVoltage <= (int)defaultVoltage;
        }
    }
}
