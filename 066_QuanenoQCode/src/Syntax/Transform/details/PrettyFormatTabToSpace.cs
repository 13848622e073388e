/*
 * Expands tab characters inside every token of type 74 into spaces, with tab stops every four
 * columns. EnterFile scans the whole token stream once, when the file rule is entered. Only tokens
 * that contain a tab are rewritten, and each is replaced by its expanded text. Expansion starts
 * from the token's own column, so tabs line up the same way they would in the source line.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{
    internal class PrettyFormatTabToSpace : SyntaxTransformRule
    {
        public override void EnterFile([NotNull] QCodeParser.FileContext context)
        {
            var tokesn = Tokens.GetTokens();
            foreach (var token in tokesn)
            {
                if (token.Type == 74)
                {
                    var commentText = token.Text;
                    if (commentText.Contains("\t"))
                    {
                        // Passing the token's starting column makes the first tab align to the
                        // line, not to the token. For example, a token starting at column 2 with a
                        // leading tab gets 2 spaces, not 4.
                        commentText = TabToSpace(commentText, token.Column);
                        Rewriter.Replace(token, commentText);
                    }
                }
            }
        }

        private string TabToSpace(string text, int startColumn)
        {
            var sb = new StringBuilder();
            int currentColumn = startColumn;
            for (int index = 0; index < text.Length; index++)
            {
                if (text[index] == '\t')
                {
                    // Clearing the low two bits rounds down to a multiple of 4, and adding 4 moves
                    // to the next stop. For example, column 5 gives 4 + 4 = 8 and emits 3 spaces,
                    // and column 8 gives 12 and emits 4.
                    int nextColumnPosition = (currentColumn & ~(4 - 1)) + 4;
                    sb.Append(new string(' ', nextColumnPosition - currentColumn));
                    currentColumn = nextColumnPosition;
                }
                else
                {
                    sb.Append(text[index]);
                    currentColumn += 1;
                }
            }

            return sb.ToString();
        }
    }
}
