/*
 * Validate returns false when a client name contains a backslash, slash, equals sign or double
 * quote, and true otherwise.
 */
using System.Text.RegularExpressions;

namespace Quaneno.Tools
{
    public class NyasmClientNameValidator
    {
        public const string InvalidPattern = @"\/=""";

        public static bool Validate(string clientName)
        {
            var reg = new Regex(@"[\\\/\=""]");
            if (reg.IsMatch(clientName))
            {
                return false;
            }
            return true;
        }
    }
}
