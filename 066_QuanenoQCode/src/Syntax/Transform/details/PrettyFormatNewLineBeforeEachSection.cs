/*
 * Rewrites the whitespace in front of every terminal of the listed token types to two line breaks.
 * At the end of the file, it deletes the type-74 and type-75 tokens that directly precede end of
 * file.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using Quaneno.QCode.Syntax.Parser;
using System;

namespace Quaneno.QCode.Syntax.Transform.details {
    class PrettyFormatNewLineBeforeEachSection : SyntaxTransformRule {

        public override void VisitTerminal(ITerminalNode node)
        {
            switch (node.Symbol.Type)
            {
                case 78:
                case 80:
                case 81:
                case 82:
                case 83:
                case 84:
                case 85:
                case 86:
                case 87:
                case 89:
                case 90:
                case 95:
                case 97:
                case 98:
                case 99:
                case 100:
                case 101:
                case 102:
                case 104:
                case 105:
                case 106:
                case 107:
                case 112:
                case 116:
                case 117:
                case 118:
                case 119:
                case 120:
                case 122:
                case 123:
                case 124:
                case 125:
                case 126:
                case 127:
                case 128:
                case 129:
                case 130:
                    ReformatNewLineBeforeSection(node);
                    break;
            }
        }

        public override void ExitFile(QCodeParser.FileContext context) {
            var index = context.Eof().Symbol.TokenIndex;
            do {
                index--;
                var token = Tokens.Get(index);
                
                // Deletion stops at the first token of any other type walking back from EOF, so
                // earlier tokens of these types stay.
                if(token.Type != 75 && token.Type != 74) {
                    break;
                }

                Rewriter.Delete(token);
            } while (index > 0);
        }

        void ReformatNewLineBeforeSection(ITerminalNode node)
        {
            var hidden = Tokens.GetHiddenTokensToLeft(node.Symbol.TokenIndex);
            if (hidden == null || hidden.Count == 0)
            {
                // The very first token of the stream gets no leading breaks.
                if (node.Symbol.TokenIndex == 0)
                    return;
                Rewriter.InsertBefore(node.Symbol, Environment.NewLine + Environment.NewLine);
                return;
            }

            // Only the trailing run of channel-2 and channel-3 tokens right before the terminal is
            // replaced, and hidden tokens on other channels further left are kept. Example: for
            // hidden tokens on channels [1, 2, 3], the index stops at 0 and is stepped to 1, and
            // tokens 1..2 are replaced.
            var firstTokenInWS = hidden.Count - 1;
            while (firstTokenInWS >= 0 && (hidden[firstTokenInWS].Channel == 3 || hidden[firstTokenInWS].Channel == 2))
            {
                firstTokenInWS--;
            }
            firstTokenInWS++;
            // If the hidden token next to the terminal is on neither channel, nothing is
            // rewritten.
            if (firstTokenInWS == hidden.Count)
                return;
            
            Rewriter.Replace(hidden[firstTokenInWS].TokenIndex,
                hidden[hidden.Count - 1].TokenIndex,
                Environment.NewLine + Environment.NewLine);
        }
    }
}
