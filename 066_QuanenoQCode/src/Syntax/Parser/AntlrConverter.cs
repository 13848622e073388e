/*
 * Converts ANTLR terminals and rule contexts into this syntax layer's tokens and source locations.
 * CreateKeyWord splits text of the form name.digits into a name and a bit index, looks the
 * lowercased name up in the reserved-word map for the current section, and picks one of four token
 * kinds: reserved word or identifier, each with or without a bit. The CreateLocation overloads
 * turn token line, column and character indexes into Location spans, and CreateOperator builds
 * operator tokens.
 */
using System.Text.RegularExpressions;
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;
using Quaneno.Util;

namespace Quaneno.QCode.Syntax.Parser
{
    using IToken = Antlr4.Runtime.IToken;

    static class AntlrConverter
    {
        /// <summary>
        /// Unanchored, so Match finds the first name.digits run anywhere in the text; "flag.12"
        /// gives name "flag" and bit 12, while the token keeps the full text.
        /// </summary>
        private static Regex _idBitRegex = new Regex(@"(\w+)\.(\d+)");
        private static IReservedWordIdMap _keywordMap = ReservedWordIdHelper.GetIdMap();

        public static Token CreateKeyWord(ITerminalNode terminalNode, SectionId currentSection)
        {
            return CreateKeyWord(terminalNode.GetText(), CreateLocation(terminalNode.Symbol), currentSection);
        }

        public static Token CreateKeyWord(string text, Location location, SectionId currentSection)
        {
            var match = _idBitRegex.Match(text);
            var bit = 0;
            var name = text;
            if (match.Success)
            {
                // Digits too large for an int, such as "x.99999999999", fail to parse and leave
                // the bit at 0.
                if (!int.TryParse(match.Groups[2].Value, out bit))
                    bit = 0;
                name = match.Groups[1].Value;
            }

            ReservedWordId keyId;
            // The lookup depends on the section and uses the lowercased name, so "IF" and "if"
            // match alike, and a word reserved in one section can be an identifier in another.
            if (_keywordMap.TryGetValue(currentSection, name.ToLower(), out keyId))
            {
                if (match.Success)
                    return new ReservedWordBitToken(text, name, keyId, bit, location);
                return new ReservedWordToken(text, keyId, location);
            }
            if (match.Success)
                return new IdentifierBitToken(text, name, bit, location);
            return new IdentifierToken(text, location);
        }

        public static Location CreateLocation(IToken token)
        {
            // The end column is the start column plus the token length; a token at column 4 with
            // StartIndex 10 and StopIndex 12 ends at 12-10+4+1 = 7. The start line is reused as
            // the end line.
            return new Location(token.Line, token.Column, token.Line, token.StopIndex - token.StartIndex + token.Column + 1);
        }

        public static Location CreateLocation(QCodeParser.Path_nameContext context)
        {
            return new Location(context.Start.Line, context.Start.Column,
                context.Start.Line, context.Stop.StopIndex - context.Start.StartIndex + context.Start.Column + 1);
        }

        public static Location CreateLocation(ParserRuleContext context)
        {
            // Unlike the path-name overload, the end is the stop token's own line and starting
            // column, not the column after its last character.
            return new Location(context.Start.Line, context.Start.Column, context.Stop.Line, context.Stop.Column);
        }

        public static Location CreateLocation(ITerminalNode node)
        {
            return CreateLocation(node.Symbol);
        }

        public static Token CreateOperator(OperatorId id, ITerminalNode terminalNode)
        {
            // With no terminal node, the operator's description text stands in for source text.
            if (terminalNode == null)
                return new Operator(id.GetDescription(), id, Location.NO_LOCATION);
            return new Operator(terminalNode.GetText(), id, CreateLocation(terminalNode.Symbol));
        }
    }
}
