using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 設定值驗證是否布林值轉換器   
    /// </summary>
    internal class SetpValidationToBooleanConverter : IMultiValueConverters<bool>
    {
        /// <summary>
        /// 設定值驗證是否布林值轉換器
        /// </summary>
        public SetpValidationToBooleanConverter() : base(4, false)
        {

        }

        /// <summary>
        /// 驗證第一設定值是否大於第二設定值
        /// </summary>
        /// <param name="values">驗證是否值、驗證主類型、第一設定值、第二設定值</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>是否驗證</returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Exactly four values are required: a bool, an enum, and two ints.
                if (!VerifyValues(values) || values[0].GetType() != typeof(bool) || !values[1].GetType().IsEnum || values[2].GetType() != typeof(int) || values[3].GetType() != typeof(int)) { return DefaultValue; }
                bool isVerify = (bool)values[0];
                // Any enum type passes the check above, but a cast to a different enum type
                // throws, and the catch then returns false.
                SectionType sectionType = (SectionType)values[1];
                int setpValue1 = (int)values[2];
                int setpValue2 = (int)values[3];
                // When verification is on and the type is Unknown, the result is always false;
                // otherwise it is value1 > value2, for example 5 > 3 gives true.
                return !isVerify || sectionType != SectionType.Unknown ? (object)(setpValue1 > setpValue2) : DefaultValue;
            }
            catch { return DefaultValue; }
        }
    }
}
