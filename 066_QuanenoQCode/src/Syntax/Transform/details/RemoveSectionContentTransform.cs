/*
 * Empties the body of action file, action mark, melody database and voice file sections that were
 * registered through Add. The section header line stays. Each handler finds the range from the
 * token after the header to the end of the content. The end is the last hidden token after the
 * section's last child item if there is one, and otherwise the end of the section. checkRemove
 * then replaces that range with a single newline, but only when the section's id was registered.
 */
using System;
using System.Linq;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using Antlr4.Runtime;
using System.Collections.Generic;


namespace Quaneno.QCode.Syntax.Transform.details
{
    class RemoveSectionContentTransform : SyntaxTransformRule
    {
        /// <summary>
        /// Sections whose contents are to be cleared. Duplicates have no effect, because the list
        /// is only read through Contains.
        /// </summary>
        private List<SectionId> sections = new List<SectionId>();

        /// <summary>
        /// 加入要自動移除內容的區段
        /// </summary>
        public RemoveSectionContentTransform Add(params SectionId[] section)
        {
            // Returns this, so calls can be chained and several ids can be given at once.
            this.sections.AddRange(section);
            return this;
        }

        public override void EnterAction_file_section([NotNull] QCodeParser.Action_file_sectionContext context)
        {
            // The content starts just after the header token, so the header itself survives the
            // replacement.
            int contentStartPosition = context.ACTION_SECTION().Symbol.TokenIndex + 1;
            // First guess at the end: the section's last token, or the last hidden token after it.
            var rightToken = Tokens.GetHiddenTokensToRight(context.Stop.TokenIndex);
            int contentEndPosition = context.Stop.TokenIndex;
            if (rightToken != null && rightToken.Any())
            {
                contentEndPosition = rightToken.Last().TokenIndex;
            }

            // If there are voice_file entries, the end is recomputed from the last one. This
            // replaces the earlier value.
            var fileTokens = context.voice_file();
            if (fileTokens != null && fileTokens.Length > 0)
            {
                var endFileContext = fileTokens.Last();
                rightToken = Tokens.GetHiddenTokensToRight(endFileContext.Stop.TokenIndex);
                if (rightToken != null && rightToken.Any())
                {
                    contentEndPosition = rightToken.Last().TokenIndex;
                }
                else
                {
                    contentEndPosition = endFileContext.Stop.TokenIndex;
                }
            }

            // Action file sections are registered under ACTION_FILE.
            checkRemove(SectionId.ACTION_FILE, contentStartPosition, contentEndPosition);
        }

        public override void EnterAction_mark_section([NotNull] QCodeParser.Action_mark_sectionContext context)
        {
            // The same range logic as for action files, but the content is the mark statements
            // after the action mark header.
            int contentStartPosition = context.ACTIONMARK_SECTION().Symbol.TokenIndex + 1;
            var rightToken = Tokens.GetHiddenTokensToRight(context.Stop.TokenIndex);
            int contentEndPosition = context.Stop.TokenIndex;
            if (rightToken != null && rightToken.Any())
            {
                contentEndPosition = rightToken.Last().TokenIndex;
            }

            var marks = context.mark_stmt();
            if (marks != null && marks.Length > 0)
            {
                var endMark = marks.Last();
                rightToken = Tokens.GetHiddenTokensToRight(endMark.Stop.TokenIndex);
                if (rightToken != null && rightToken.Any())
                {
                    contentEndPosition = rightToken.Last().TokenIndex;
                }
                else
                {
                    contentEndPosition = endMark.Stop.TokenIndex;
                }
            }

            // Registered under ACTIONMARK_STATE.
            checkRemove(SectionId.ACTIONMARK_STATE, contentStartPosition, contentEndPosition);
        }

        public override void EnterMdb_section([NotNull] QCodeParser.Mdb_sectionContext context)
        {
            // The content is the file statements after the MDB header.
            int contentStartPosition = context.MDB_SECTION().Symbol.TokenIndex + 1;
            var rightToken = Tokens.GetHiddenTokensToRight(context.Stop.TokenIndex);
            int contentEndPosition = context.Stop.TokenIndex;
            if (rightToken != null && rightToken.Any())
            {
                contentEndPosition = rightToken.Last().TokenIndex;
            }

            var fileStmts = context.file_stmt();
            if (fileStmts != null && fileStmts.Length > 0)
            {
                var endStmt = fileStmts.Last();
                rightToken = Tokens.GetHiddenTokensToRight(endStmt.Stop.TokenIndex);
                if (rightToken != null && rightToken.Any())
                {
                    contentEndPosition = rightToken.Last().TokenIndex;
                }
                else
                {
                    contentEndPosition = endStmt.Stop.TokenIndex;
                }
            }

            // Registered under MELODY_DATABASE.
            checkRemove(SectionId.MELODY_DATABASE, contentStartPosition, contentEndPosition);
        }

        public override void EnterVoice_file_section([NotNull] QCodeParser.Voice_file_sectionContext context)
        {
            // The same range logic as for action files, applied to voice_file entries after the
            // voice file header.
            int contentStartPosition = context.VOICE_FILE_SECTION().Symbol.TokenIndex + 1;
            var rightToken = Tokens.GetHiddenTokensToRight(context.Stop.TokenIndex);
            int contentEndPosition = context.Stop.TokenIndex;
            if ( rightToken != null && rightToken.Any())
            {
                contentEndPosition = rightToken.Last().TokenIndex;
            }

            var fileTokens = context.voice_file();
            if (fileTokens != null && fileTokens.Length > 0)
            {
                var endFileContext = fileTokens.Last();
                rightToken = Tokens.GetHiddenTokensToRight(endFileContext.Stop.TokenIndex);
                if (rightToken != null && rightToken.Any())
                {
                    contentEndPosition = rightToken.Last().TokenIndex;
                }
                else
                {
                    contentEndPosition = endFileContext.Stop.TokenIndex;
                }
            }


            checkRemove(SectionId.VOICE_FILE, contentStartPosition, contentEndPosition);
        }

        private void checkRemove(SectionId section, int start, int end)
        {
            if (!sections.Contains(section))
            {
                return;
            }

            // Replacing with a newline keeps the header on its own line, followed by the next
            // content.
            Rewriter.Replace(start, end, Environment.NewLine);
        }
    }
}
