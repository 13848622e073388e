/*
 * Reads a "TypeN" option, ignoring case, as the integer N, e.g. "TYPE3" gives 3. Spaces, a missing
 * number or any other text report the expected "TypeX" form and yield null.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters
{
  class TypeNumberConverter : IOptionValueConverter
    {
        public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
        {
            var m = regex.Match(value);
            if (m.Success)
            {
                var r = StringUtils.ParseInteger(m.Groups["NUM"].Value);
                result = r;
                return true;
            }

            result = null;
            ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "TypeX");
            return false;
        }

        static Regex regex = new Regex("^type(?<NUM>[0-9]+)$", RegexOptions.IgnoreCase);
    }
}
