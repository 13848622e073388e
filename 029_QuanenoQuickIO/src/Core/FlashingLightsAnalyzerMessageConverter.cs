/*
 * Composes a two-line status message for a flashing-light analysis. The first line is the pass
 * text or the fail text, chosen by whether the result list has any entries, and the second line is
 * the range text. All four inputs are kept in properties after each successful conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 光閃爍訊息轉換器
    /// </summary>
    internal class FlashingLightsAnalyzerMessageConverter : IMultiValueConverters<String>
    {
        #region 參數
        protected String PassesMessage { get; private set; }
        protected String FailedMessage { get; private set; }
        protected String RangeMessage { get; private set; }
        protected List<Tuple<Int32, Int32, Int32, Int32>> Itmes { get; private set; }
        #endregion 參數

        public FlashingLightsAnalyzerMessageConverter() : base(4, String.Empty)
        {
        }

        #region override function
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                // Type checks are exact, so a subclass of the list type goes to the empty default.
                // A null entry also goes there, because its GetType call throws inside the try.
                if (VerifyValues(values) is false || values[0].GetType() != typeof(String) || values[1].GetType() != typeof(String) || values[2].GetType() != typeof(String) || values[3].GetType() != typeof(List<Tuple<Int32, Int32, Int32, Int32>>))
                {
                    return DefaultValue;
                }
                PassesMessage = values[0] as String;
                FailedMessage = values[1] as String;
                RangeMessage = values[2] as String;
                Itmes = values[3] as List<Tuple<Int32, Int32, Int32, Int32>>;
                // An empty list yields pass text, newline, range text; one or more entries yield
                // fail text, newline, range text.
                return String.Join("\n", Itmes.Count == 0 ? PassesMessage : FailedMessage, RangeMessage);
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion override function
    }
}
