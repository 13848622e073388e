/*
 * Chooses the displayed simulation title: a group other than "-" shows as "G" followed by the
 * group, and otherwise the title itself is used. Both inputs are kept in properties. A mismatch or
 * exception gives the empty-string default.
 */
using System;
using System.Globalization;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 模擬測試標題轉換器
    /// </summary>
    internal class SimulationTitleConverter : IMultiValueConverters<String>
    {
        #region 參數
        protected String Title { get; private set; }
        protected String Group { get; private set; }
        #endregion 參數

        public SimulationTitleConverter() : base(2, String.Empty)
        {
        }

        #region override function
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                if (VerifyValues(values) is false || values[0].GetType() != typeof(String) || values[1].GetType() != typeof(String))
                {
                    return DefaultValue;
                }
                Title = (String)values[0];
                Group = (String)values[1];
                // Example: group "3" yields "G3", and group "-" yields the title unchanged.
                return Group != "-" ? "G" + Group : Title;
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion override function
    }
}
