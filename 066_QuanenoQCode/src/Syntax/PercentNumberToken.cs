/*
 * A token for a percentage such as "75%", whose Value is the digits before the sign, here 75.
 */
using System.Text.RegularExpressions;
using Debug = System.Diagnostics.Debug;
using Trace = System.Diagnostics.Trace;

namespace Quaneno.QCode.Syntax
{
    internal class PercentNumberToken : Token, INumberToken
    {
        #region Constructor

        public PercentNumberToken(string text, Location loc)
            : base(text, loc)
        {
            // The pattern is unanchored, so the first digits followed by "%" anywhere in the text
            // are taken; with no match, Value stays 0.
            var r = new Regex(@"([0-9]+)%");
            var m = r.Match(text);
            if (m.Success)
            {
                Value = int.Parse(m.Groups[1].Value);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exposed Token value to public.
        /// </summary>
        public int Value { get; set; }

        #endregion
    }
}
