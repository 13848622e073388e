using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Names of the built-in registers: R and X followed by the register number.
    /// </summary>
    internal static class BuiltinRegisterNameChecker
    {
        private static readonly Regex registerRegex = new Regex(@"^[rx][0-9]+$", RegexOptions.IgnoreCase);

        public static bool CheckIsRegister(this string name)
        {
            return name != null && registerRegex.IsMatch(name);
        }
    }
}
