/*
 * Small predicates that decide whether an ANTLR token fits a pattern: by regular expression on its
 * text, by a single token type, by membership in a set of types, by negating another pattern, or
 * by accepting everything. Each holds its criterion from construction and only reads it in
 * IsMatch, and NotMatchPattern lets any of them be inverted.
 */
using System;
using System.Text.RegularExpressions;
using Antlr4.Runtime;


namespace Quaneno.QCode.Syntax.Parser
{
    using IToken = Antlr4.Runtime.IToken;

    class TextPattern : ITokenPattern
    {
        private readonly Regex regex;

        public TextPattern(Regex regex)
        {
            this.regex = regex;
        }

        #region ITokenPattern Members

        public bool IsMatch(IToken token)
        {
            // IsMatch is unanchored, so the regex may match anywhere in the text unless the
            // pattern itself anchors it.
            return regex.IsMatch(token.Text);
        }

        #endregion
    }

    class TypePattern : ITokenPattern
    {
        private readonly int tokenType;

        public TypePattern(int tokenType)
        {
            this.tokenType = tokenType;
        }

        #region ITokenPattern Members

        public bool IsMatch(IToken token)
        {
            return token.Type == tokenType;
        }

        #endregion
    }

    class MultiTypePattern : ITokenPattern
    {
        private readonly int[] tokenTypes;

        public MultiTypePattern(int[] tokenTypes)
        {
            this.tokenTypes = tokenTypes;
        }
        #region ITokenPattern Members

        public bool IsMatch(IToken token)
        {
            // A linear scan of the array; an empty array never matches.
            return Array.IndexOf(tokenTypes, token.Type) >= 0;
        }

        #endregion
    }

    class NotMatchPattern : ITokenPattern
    {
        private readonly ITokenPattern target;

        public NotMatchPattern(ITokenPattern target)
        {
            this.target = target;
        }

        #region ITokenPattern Members

        public bool IsMatch(IToken token)
        {
            // Wrapping an AnyTokenPattern yields a pattern that never matches.
            return !target.IsMatch(token);
        }

        #endregion
    }

    class AnyTokenPattern : ITokenPattern
    {
        #region ITokenPattern Members

        public bool IsMatch(IToken token)
        {
            return true;
        }

        #endregion
    }
}
