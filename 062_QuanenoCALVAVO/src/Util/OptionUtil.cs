/*
 * Turns numeric text into an int only when its parsed double value reformats as integer text.
 */
using Quaneno.Core;
namespace Quaneno.CALVAVO.Util
{
    internal static class OptionUtil
    {
        internal static bool TryParseDoubleToInteger(string text, out int result)
        {
            result = 0;

            if (StringUtils.TryParseDouble(text, out double tempValue1))
            {
                // The double's default formatting is reparsed, e.g. a parsed 3.0 formats as "3"
                // and yields 3; result stays 0 on any failure.
                if (StringUtils.TryParseInteger(string.Format("{0}", tempValue1), out int tempValue2))
                {
                    result = tempValue2;
                    return true;
                }
            }
            return false;
        }

    }
}
