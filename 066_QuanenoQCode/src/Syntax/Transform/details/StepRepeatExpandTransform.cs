/*
 * Rewrites each repeat construct into a counted loop. A counter is loaded with the repeat number,
 * a unique path label is placed before the body, and after the body the counter is decremented
 * with a jump back while it stays above zero. Nesting depth is tracked by repeatLevel through
 * Enter and Exit. Each depth has one counter name, so sibling repeats at the same depth share a
 * counter while nested repeats get distinct ones.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System.Collections.Generic;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{
    /// <summary>
    /// qcodeソースをリピート命令を含まない形へ
    /// リピートタグの除去、カウンタレジスタを追加、デクリメントとゼロ判定処理を追加
    /// </summary>
    class StepRepeatExpandTransform : SyntaxTransformRule
    {
        /// <summary>
        /// リピートのネストが深くなるにつれて、カウンタ変数の文字列を保存しておく
        /// キーはリピートレベル
        /// </summary>
        private List<string> tempVariables = new List<string>();
        /// <summary>
        /// Current nesting depth: 0 outside any repeat, 1 inside the outermost one.
        /// </summary>
        private int repeatLevel = 0;
        private IUniqueQCodePathService uniquePath;
        private VariableContainer variableContainer;

        public StepRepeatExpandTransform(VariableContainer variableContainer, IUniqueQCodePathService uniquePath)
        {
            this.variableContainer = variableContainer;
            this.uniquePath = uniquePath;
        }

        public override void EnterCmd_repeat([NotNull] QCodeParser.Cmd_repeatContext context)
        {
            repeatLevel++;

            //create temp variable name
            if (tempVariables.Count < repeatLevel)
            {
                // Counter names follow depth, R_Repeat1, R_Repeat2 and so on. Each is declared
                // once, as an 8-bit variable, the first time that depth is reached.
                string tempVariable = string.Format("R_Repeat{0}", repeatLevel);
                tempVariables.Add(tempVariable);
                variableContainer.AddVariable(8, tempVariable);
            }

            //create code
            StringBuilder sb = new StringBuilder();

            // Depth 1 uses list index 0, and the list always has at least repeatLevel entries at
            // this point.
            string varName = tempVariables[repeatLevel - 1];
            sb.AppendFormat("{0} = {1}", varName, context.NUMBER().GetText());

            var loopPathName = uniquePath.GetUniquePathName();
            sb.AppendFormat(", {0}", loopPathName);
            sb.AppendLine();
            // For *3 at depth 1 the prefix is R_Repeat1 = 3, L, then a new line and L: before the
            // body. Here L is the name returned by the unique path service.
            sb.AppendFormat("{0}: ", loopPathName);

            //remove "{}"
            if (context.cmd() is QCodeParser.Cmd_blockContext)
            {
                var block = (QCodeParser.Cmd_blockContext)context.cmd();
                // The braces are removed only when the body is a braced block. Its commands then
                // sit inline between the label and the decrement.
                Rewriter.Delete(block.LBRACE().Symbol);
                Rewriter.Delete(block.RBRACE().Symbol);
            }

            //remove "*[NUMBER]"
            Rewriter.Delete(context.STAR().Symbol);
            Rewriter.Delete(context.NUMBER().Symbol);

            //insert into source
            Rewriter.InsertBefore(context.Start, sb.ToString());

            //add "--, ?goto"
            sb.Clear();
            // Appended after the repeat's last token. For the example above this gives ,
            // R_Repeat1--, R_Repeat1>0?L.
            sb.AppendFormat(", {0}--, {0}>0?{1}", varName, loopPathName);
            Rewriter.InsertAfter(context.Stop, sb.ToString());
        }

        public override void ExitCmd_repeat([NotNull] QCodeParser.Cmd_repeatContext context)
        {
            // Restoring the depth on exit lets a following sibling repeat reuse the same counter
            // name.
            repeatLevel--;
        }

    }
}
