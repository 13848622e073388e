/*
 * Reads an IR code number out of "code[...]" text, in decimal or in 0x-prefixed hex, ignoring
 * case. Text that does not match leaves IrCode at 0.
 */
using System;
using System.Text.RegularExpressions;
using Debug = System.Diagnostics.Debug;
using Trace = System.Diagnostics.Trace;

namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// IR code path name
    /// </summary>
    public class IrPathNameToken : Token
    {
        private static Regex _regex = null;

        public IrPathNameToken(string text, Location location)
            : base(text, location)
        {
            var m = PatternRegex.Match(text);
            if (m.Success)
            {
                // Decimal
                if (m.Groups[2].Success) {
                    // int.Parse throws on a number too large for int, because the regex limits
                    // which characters count as digits but not how many there are.
                    IrCode = int.Parse(m.Groups[2].Value);
                }
                // Hex
                else if(m.Groups[3].Success) {
                    // For example, in "CODE[ 0x1F ]" the decimal branch fails after "0", so this
                    // hex branch runs and yields 31.
                    IrCode = int.Parse(m.Groups[3].Value, System.Globalization.NumberStyles.AllowHexSpecifier);
                }
            }
        }

        static Regex PatternRegex {
            get {
                if (_regex == null) {
                    _regex = new Regex(@"code\s*\[\s*((\d+)|0x([a-f0-9]+))\s*\]", RegexOptions.IgnoreCase);
                }
                return _regex;
            }
        }

        public int IrCode {
            get;
            set;
        }
    }
}
