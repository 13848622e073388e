/*
 * A token for a bracketed section header. The SectionId comes from the caller, while Name is read
 * from the text between the brackets.
 */
using System.Text.RegularExpressions;
using Quaneno.Core;
using Debug = System.Diagnostics.Debug;
using Trace = System.Diagnostics.Trace;

namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// Represent a section name
    /// </summary>
    public class SectionNameToken : Token, IKeywordToken
    {
        static Regex _regex = null;

        /// <summary>
        /// Gets the section id
        /// </summary>
        public SectionId Id { get; private set; }

        /// <summary>
        /// Gets the section name
        /// </summary>
        public string Name { get; private set; }

        internal SectionNameToken(string text, SectionId id, Location location)
            :base(text, location)
        {
            this.Id = id;

            // For example, "[Option]" gives Name "Option"; without a bracket pair, Name stays
            // null.
            var m = PatternRegex.Match(text);
            if (m.Success) { 
                this.Name = m.Groups[1].Value;
            }
        }

        static Regex PatternRegex {
            get {
                if (_regex == null) {
                    _regex = new Regex(@"\[\s*(.+)\s*\]");
                }
                return _regex;
            }
        }
    }
}
