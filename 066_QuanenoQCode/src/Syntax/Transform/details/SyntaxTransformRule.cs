/*
 * Base listener for every rewrite rule. SetTokensStream must be called before the tree walk so
 * that Rewriter exists, and GetText afterwards returns the source with all queued edits applied.
 */
using Antlr4.Runtime;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details
{
    /// <summary>
    /// リライトメソッドを記載するクラス用のベースクラス
    /// </summary>
    internal abstract class SyntaxTransformRule : QCodeParserBaseListener
    {
        protected TokenStreamRewriter Rewriter;
        protected BufferedTokenStream Tokens;

        public string GetText()
        {
            return Rewriter.GetText();
        }

        public void SetTokensStream(BufferedTokenStream tokens)
        {
            // A fresh rewriter per stream means no edits carry over from an earlier source.
            this.Rewriter = new TokenStreamRewriter(tokens);
            this.Tokens = tokens;
        }

    }
}
