using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.IntelliSense.Keywords
{
    partial class IoSectionKeywordChecker
    {
        /// <summary>
        /// A pin or a port written at the start of an I/O statement.
        /// </summary>
        public KeywordType GetKeywordType(string keyword)
        {
            if (pinRegex.IsMatch(keyword))
            {
                return KeywordType.PIN;
            }
            if (portRegex.IsMatch(keyword))
            {
                return KeywordType.PORT;
            }
            return KeywordType.ID;
        }

        /// <summary>
        /// A word in front of a colon inside the brackets of a pin setting is an option key.
        /// </summary>
        public KeywordType GetKeywordType(string pinName, string text)
        {
            if (pinRegex.IsMatch(text))
            {
                return KeywordType.PIN;
            }
            return wordRegex.IsMatch(text) ? KeywordType.OPTION_KEY : KeywordType.ID;
        }

        /// <summary>
        /// The word after the colon of a pin setting is the option's value.
        /// </summary>
        public KeywordType GetOptionValueType(string pinName, string option, string text)
        {
            int number;
            if (int.TryParse(text, out number))
            {
                return KeywordType.NUMBER;
            }
            return wordRegex.IsMatch(text) ? KeywordType.OPTION_VALUE : KeywordType.ID;
        }

        private static readonly Regex pinRegex = new Regex(@"^p[a-z]\.?[0-9]+$", RegexOptions.IgnoreCase);
        private static readonly Regex portRegex = new Regex(@"^p[a-z]$", RegexOptions.IgnoreCase);
        private static readonly Regex wordRegex = new Regex(@"^[a-z_][\w\-]*$", RegexOptions.IgnoreCase);
    }
}
