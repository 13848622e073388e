/*
 * Splits GDB MI value text, such as a number followed by a quoted character or an angle-bracketed
 * symbol, into its numeric lead and its display suffix.
 */
using System;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal static class GDBInfoUtility
    {
        /// <summary>
        /// Tries base 16 before base 10, so "10" yields 16 and "0x1f" yields 31; Int32.MaxValue is
        /// returned when both parses throw.
        /// </summary>
        public static int GetIntHexFirst(string nodeString)
        {
            string validString = GetValidString(nodeString);
            try
            {
                return Convert.ToInt32(validString, 16);
            }
            catch
            {
                try
                {
                    return Convert.ToInt32(validString, 10);
                }
                catch
                {
                    return Int32.MaxValue;
                }
            }

        }

        /// <summary>
        /// Returns the display suffix and outputs the number: "0x20 &lt;buf&gt;" gives
        /// "&lt;buf&gt;" and 32, and "65 'A'" gives "'A'" and 65. Text with neither suffix comes
        /// back whole.
        /// </summary>
        public static string GetValueString(string source, out double value)
        {
            string validString =GetValidString(source);

            int firstSymbol = source.IndexOf("'");
            if (firstSymbol >= 0)
            {
                source = source.Substring(firstSymbol, source.Length - firstSymbol).Trim(' ');
            }

            firstSymbol = source.IndexOf("<");
            int lastSymbol = source.IndexOf(">");

            if (firstSymbol >= 0 && lastSymbol >= 0 && lastSymbol > firstSymbol)
            {
                source = source.Substring(firstSymbol, lastSymbol - firstSymbol + 1).Trim(' ');
            }

            // Hex goes through ulong so values past Int32 range still convert; any failure here,
            // or a failed TryParse below, leaves value at 0.
            if (validString.StartsWith("0x"))
            {
                try
                {
                    ulong convertValue= Convert.ToUInt64(validString, 16);
                    value = Convert.ToDouble(convertValue);
                }
                catch 
                {
                    value = 0;
                }
            }
            else
            {
                double.TryParse(validString, out value);
            }

            return source;
        }

        /// <summary>
        /// Cuts at the first quote, or else at the first '&lt;', and trims spaces.
        /// </summary>
        private static string GetValidString(string nodeString)
        {
            int index = nodeString.IndexOf("'", StringComparison.Ordinal);
            if (index >= 0)
            {
                return nodeString.Substring(0, index).Trim(' ');
            }

            index = nodeString.IndexOf("<", StringComparison.Ordinal);
            if (index >= 0)
            {
                return nodeString.Substring(0, index).Trim(' ');
            }

            return nodeString;
        }
    }
}
