/*
 * Replaces the hidden-channel tokens that follow the I/O section header with text from the comment
 * setting, looked up by their trimmed old text.
 */
using System;
using System.Linq;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class CommentTransform : SyntaxTransformRule
    {
        readonly ICommentSetting setting;

        public CommentTransform(ICommentSetting setting)
        {
            this.setting = setting;
        }

        public override void EnterIo_section([NotNull] QCodeParser.Io_sectionContext context)
        {
            var iosection = context.IO_SECTION();
            var next = Tokens.GetHiddenTokensToRight(iosection.Symbol.TokenIndex);

            #region COMMENT

            string oldWord = "";
            // GetHiddenTokensToRight gives null when the header has no hidden tokens after it;
            // oldWord then stays empty and nothing is replaced.
            if (next != null)
            {
                oldWord = Tokens.GetText(next[0], next.Last());
                oldWord = oldWord.Trim();
            }

            // Hidden text that is only whitespace trims to empty and is also left as is.
            if (oldWord.Length > 0)
            {
                var comment = setting.GetIoSectionComment(oldWord);
                if (comment != null)
                {
                    comment = Environment.NewLine + comment + Environment.NewLine;
                }
                else
                {
                    // If the setting has no comment for the old text, the whole hidden run
                    // collapses to a single newline; otherwise the new comment is placed on its
                    // own line.
                    comment = Environment.NewLine;
                }

                Rewriter.Replace(
                    next[0],
                    next[next.Count - 1],
                    comment);
            }

            #endregion
        }
    }
}
