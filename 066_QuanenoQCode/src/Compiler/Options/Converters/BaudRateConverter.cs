/*
 * Turns a baud-rate option text such as 9600bps into the number in front of the unit. Any other
 * text is reported as unrecognized.
 */
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters
{
    class BaudRateConverter : IOptionValueConverter
    {
        /// <summary>
        /// Case-insensitive, so 9600BPS also matches. Group 1 holds the leading digits.
        /// </summary>
        private static Regex regex = new Regex(@"^(\d+)\w*bps$", RegexOptions.IgnoreCase);

        public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, QCode.Compiler.IErrorCollect ec, out object result)
        {
            var match = regex.Match(value);
            if (!match.Success)
            {
                // On failure the result is 0, not null.
                result = 0;
                ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
                return false;
            }

            var str = match.Groups[1].Value;
            result = Quaneno.Core.StringUtils.ParseInteger(str, 1024);

            return true;
        }
    }
}
