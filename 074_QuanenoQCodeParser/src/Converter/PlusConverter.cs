using System;
using System.Linq;

namespace Quaneno.QCode.Parser.Converter
{
    /// <summary>
    /// Splits a list joined with '+', such as "Open + Door", into its trimmed parts.
    /// </summary>
    public static class PlusConverter
    {
        public static string[] ConvertToArray(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return new string[0];
            }
            return text.Split('+').Select(s => s.Trim()).ToArray();
        }
    }
}
