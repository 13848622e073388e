/*
 * Moves the statements of the wave mark section into the action mark section. During the walk, the
 * two Enter methods record the token range of each section's statements. ExitFile then deletes the
 * wave mark statements and reinserts their original text. The text goes either after the existing
 * action mark header or into a new [Action Mark] section at the end of the file. When an action
 * mark section already exists, its own earlier statements are deleted, so the moved statements
 * take their place.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

    class WaveMarkToActionMarkTransform : SyntaxTransformRule
    {
        /// <summary>
        /// Set only when an action mark section exists. ExitFile uses null to choose between adding
        /// to that section and creating one.
        /// </summary>
        private ITerminalNode actionMarkSectionName;
        private IToken waveMarkStart;
        private IToken waveMarkStop;
        private IToken actionMarkStmtStart;
        private IToken actionMarkStmtStop;

        public WaveMarkToActionMarkTransform()
            : base()
        {
        }

        public override void EnterAction_mark_section([NotNull] QCodeParser.Action_mark_sectionContext context)
        {
            actionMarkSectionName = context.ACTIONMARK_SECTION();
            var stmts = context.mark_stmt();
            if (stmts != null && 0 < stmts.Length)
            {
                // Left null when the action mark section has no statements, which makes ExitFile
                // skip the deletion.
                actionMarkStmtStart = stmts[0].Start;
                actionMarkStmtStop = stmts[stmts.Length - 1].Stop;
            }
        }

        public override void EnterWave_mark_section([NotNull] QCodeParser.Wave_mark_sectionContext context)
        {
            var stmts = context.mark_stmt();
            if (stmts != null && 0 < stmts.Length)
            {
                waveMarkStart = stmts[0].Start;
                waveMarkStop = stmts[stmts.Length - 1].Stop;
            }
        }

        public override void ExitFile([NotNull] QCodeParser.FileContext context)
        {
            // Nothing changes when there is no wave mark section or it has no statements.
            if (waveMarkStart == null || waveMarkStop == null)
            {
                return;
            }

            if (actionMarkSectionName == null)
            {
                //ここに来た時点でwaveMarkStartはnullでないことが保証されている
                var newMarkSectionCode = new StringBuilder();
                newMarkSectionCode.AppendLine();
                newMarkSectionCode.AppendLine("[Action Mark]");
                // The text comes from Tokens, not from Rewriter. It is therefore the original
                // source of the range, including hidden tokens between the statements.
                newMarkSectionCode.Append(Tokens.GetText(waveMarkStart, waveMarkStop));

                Rewriter.Delete(waveMarkStart, waveMarkStop);
                Rewriter.InsertBefore(context.Eof().Symbol, newMarkSectionCode.ToString());
            }
            else
            {
                //1.WaveMarkからActionMarkのソーステキストを収集、改行を補完
                var ActionMarkSourceCode = Environment.NewLine
                    + Tokens.GetText(waveMarkStart, waveMarkStop);

                //2.WaveMarkから対象キーワードを削除
                Rewriter.Delete(waveMarkStart, waveMarkStop);

                //3.ActionMarkに1を足す
                Rewriter.InsertAfter(actionMarkSectionName.Symbol, ActionMarkSourceCode);

                //4.ActionMarkの定義キーワードを削除
                if (actionMarkStmtStart != null && actionMarkStmtStop != null)
                {
                    // With a header but no statements, nothing is deleted and the moved text is
                    // simply added.
                    Rewriter.Delete(actionMarkStmtStart, actionMarkStmtStop);
                }
            }
        }
    }
}
