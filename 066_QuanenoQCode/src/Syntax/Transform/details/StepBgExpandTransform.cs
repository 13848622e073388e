/*
 * Expands the background form of a step command into a list of identifiers placed before it. For
 * each background command, the identifiers other than X (case ignored) are joined, each followed
 * by ", ", and inserted ahead of the command's first token. The text from the AND token to the
 * command's end is deleted.
 */
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{   
    class StepBgExpandTransform : SyntaxTransformRule
    {      
        public override void EnterCmd_background([NotNull] QCodeParser.Cmd_backgroundContext context)
        {
            string cmdString = CreateBgCmd(context.ID());
            
            // The deletion happens even when every identifier is X and nothing is inserted.
            this.Rewriter.Delete(context.AND().Symbol, context.Stop);
            if (cmdString.Length > 0)
            {
                this.Rewriter.InsertBefore(context.Start, cmdString);
            }
        }

        private string CreateBgCmd(ITerminalNode[] ids)
        {
            var sb = new StringBuilder();
            foreach (var id in ids)
            {
                var idString = id.GetText();
                // X is skipped whatever its case. For example, ids A, x, B give "A, B, ".
                if (idString.Equals ("X" , StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                sb.AppendFormat("{0}, ", idString);
            }

            return sb.ToString();
        }
    }
}
