/*
 * Tokens for $-prefixed aliases, plus a path-name node that reports its first keyword token's
 * name, or "Node [n]" when it has none. AliasToken drops the first character of its text to form
 * Name. AliasSubLabelToken splits "$name.sub" into Name and SubLabel.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Syntax
{
    public class PathName : Node
    {
        public IKeywordToken Keyword
        {
            get
            {
                return Children.OfType<IKeywordToken>().FirstOrDefault();
            }
        }

        public override string ToString()
        {
            var key = this.Keyword;
            if (key == null)
            {
                return base.ToString();
            }
            return key.Name;
        }
    }

    public class AliasSubLabelToken : Token, IKeywordToken
    {
        private static Regex _patternRegex;
        private static Regex PatternRegex
        {
            get
            {
                // The regex is built on first use and is unanchored, so the first "$word.word"
                // anywhere in the text is taken.
                if (_patternRegex == null)
                    _patternRegex = new Regex(@"\$(\w+)\.(\w+)");
                return _patternRegex;
            }
        }
        public AliasSubLabelToken(String text, Location location)
            : base(text, location)
        {
            var match = PatternRegex.Match(text);
            // Example: "$motor.start" gives Name "motor" and SubLabel "start"; without a match
            // both stay null.
            if (match.Success)
            {
                Name = match.Groups[1].Value;
                SubLabel = match.Groups[2].Value;
            }
        }

        public string Name { get; private set; }
        public string SubLabel { get; set; }
    }


    public class AliasToken : Token, IKeywordToken
    {
        public AliasToken(String text, Location location)
            : base(text, location)
        {
            // Text must have at least one character, or Substring throws; "$x" gives "x".
            this.Name = text.Substring(1);
        }

        public String Name { get; private set; }
    }
}
