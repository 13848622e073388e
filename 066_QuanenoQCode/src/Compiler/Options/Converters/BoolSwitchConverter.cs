/*
 * Maps the words enable and disable, in any letter case, to true and false. Any other text reports
 * that Enable / Disable was expected and leaves a null result.
 */
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters
{
    class BoolSwitchConverter : IOptionValueConverter
    {
        /// <summary>
        /// Both patterns are anchored at both ends, so surrounding spaces or extra text make the
        /// match fail.
        /// </summary>
        private Regex _enableRegex = new Regex(@"^enable$", RegexOptions.IgnoreCase);
        private Regex _disableRegex = new Regex(@"^disable$", RegexOptions.IgnoreCase);

        public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, QCode.Compiler.IErrorCollect ec, out object result)
        {
            if (_enableRegex.IsMatch(value))
            {
                result = true;
                return true;
            }

            if (_disableRegex.IsMatch(value))
            {
                result = false;
                return true;
            }

            result = null;
            ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "Enable / Disable");
            return false;
        }
    }
}
