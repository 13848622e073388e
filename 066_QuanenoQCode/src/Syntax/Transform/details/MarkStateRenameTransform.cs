/*
 * Renames marks and calls that use a mark's name, with a rename algorithm deciding which names
 * change.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class MarkStateRenameTransform : SyntaxTransformRule
    {
        private IMarkStateRenameAlgorithm renameAlgorithm;

        public MarkStateRenameTransform(IMarkStateRenameAlgorithm renameAlgorithm)
        {
            this.renameAlgorithm = renameAlgorithm;
        }

        public override void EnterCmd_func_call(QCodeParser.Cmd_func_callContext context)
        {
            // Calls written with a left quote are left untouched.
            if (context.LQUOTE() != null)
                return;

            // The call's whole text is the lookup key and the whole call is replaced, so anything
            // else in that text becomes part of the key.
            var func = context.GetText();
            string newName;

            if (renameAlgorithm.TryGetNewName(func, out newName))
            {
                Rewriter.Replace(context.Start, context.Stop, newName);
            }
        }

        public override void EnterMark_stmt(QCodeParser.Mark_stmtContext context)
        {
            var markName = context.ID().GetText();
            string newName;

            if (renameAlgorithm.TryGetNewName(markName, out newName))
            {
                // Only the identifier token is replaced, so the rest of the mark statement stays.
                Rewriter.Replace(context.ID().Symbol, newName);
            }
        }
    }
}
