/*
 * Parses "name[index]" text into Name and Index when the token is built. Text that does not match
 * leaves Index at 0 and Name null.
 */
using System;
using System.Text.RegularExpressions;
using Debug = System.Diagnostics.Debug;
using Trace = System.Diagnostics.Trace;

namespace Quaneno.QCode.Syntax
{
    internal class IndexedPathNameToken : Token
    {
        public int Index = 0;
        public string Name;
        private static Regex _regex = null;

        public IndexedPathNameToken(string text, Location location)
            : base(text, location)
        {
            // Match takes the first such pattern anywhere in the text; for example, "Table[0x10]"
            // gives Name "Table" and Index 16.
            var m = PatternRegex.Match(text);
            if (m.Success)
            {
                int index = 0;
                //decimal format
                if (m.Groups["DEC"].Success) {
                    // TryParse writes 0 on overflow, so an index too large for int ends as 0
                    // instead of throwing.
                    int.TryParse(m.Groups["DEC"].Value, out index);
                }
                // hex format
                else if (m.Groups["HEX"].Success) {
                    int.TryParse(m.Groups["HEX"].Value, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out index);
                }

                this.Index = index;
                this.Name = m.Groups["NAME"].Value;
            }
        }

        static Regex PatternRegex {
            get {
                if (_regex == null) {
                    // For "0x10" the DEC branch first takes "0" and fails at "x", then the match
                    // backtracks into the hex branch.
                    _regex = new Regex(@"(?<NAME>\w+)\s*\[\s*((?<DEC>\d+)|0x(?<HEX>[a-f0-9]+))\s*\]", RegexOptions.IgnoreCase);
                }
                return _regex;
            }
        }
    }
}
