/*
 * Writes the variables gathered in the shared VariableContainer into the source. Non-zero initial
 * values become assignments at the start of the PowerOn path. Declarations go after the end of an
 * existing [Variable] section, or into a new section at the end of the file when there is none.
 * EnterVariable_section records the insertion point during the walk, and ExitFile, which runs
 * last, uses it.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

    /// <summary>
    /// 変数宣言を行ってカウンタ変数などを追加する
    /// </summary>
    class VariableDefineTransform : SyntaxTransformRule
    {
        private VariableContainer container;
        /// <summary>
        /// Null until a [Variable] section is entered. ExitFile treats null as the signal to create
        /// a new section.
        /// </summary>
        private IToken variableAddPoint;

        public VariableDefineTransform(VariableContainer container)
            : base()
        {
            this.container = container;
        }

        public override void EnterPath([NotNull] QCodeParser.PathContext context)
        {
            // The PowerOn path name is matched ignoring case, and other paths are untouched.
            if (context.path_name().GetText().Equals("PowerOn", System.StringComparison.OrdinalIgnoreCase))
            {
                string initial = container.GetPowerOnInitialText();
                if (string.IsNullOrEmpty(initial))
                {
                    return;
                }
                var pathCmds = context.cmd();
                if (0 < pathCmds.Length)
                {
                    // The assignments are placed before the first command with a separator, so the
                    // original commands follow them.
                    Rewriter.InsertBefore(pathCmds[0].Start, initial + ", ");
                }
                else
                {
                    // An empty PowerOn path gets the assignments right after its colon, with no
                    // trailing separator.
                    Rewriter.InsertAfter(context.COLON().Symbol, " " + initial);
                }
            }
        }

        public override void EnterVariable_section([NotNull] QCodeParser.Variable_sectionContext context)
        {
            //初期値を[Variable]セクション終端にするコード
            variableAddPoint = context.VARIABLE_SECTION().Symbol;
            // The section header is the fallback point when the section has no statements.
            // Otherwise the point moves to the end of the last statement, so new declarations
            // follow the existing ones.
            var stmts = context.variable_stmt();
            if (stmts != null && 0 < stmts.Length)
            {
                variableAddPoint = stmts[stmts.Length - 1].Stop;
            }
        }

        public override void ExitFile([NotNull] QCodeParser.FileContext context)
        {
            //変数がなければ何もしない
            if (container.Count <= 0)
                return;

            var textAddCode = new StringBuilder();
            //if [Variable] section found then concat [Variable] section end
            if (variableAddPoint != null)
            {
                //insert new section
                textAddCode.AppendLine();
                textAddCode.Append(container.GetVariableSectionText());
                // The leading newline puts the new declarations on their own line after that
                // point.
                Rewriter.InsertAfter(variableAddPoint, textAddCode.ToString());
            }
            else
            {
                //create new section
                var insertPoint = context.Eof().Symbol;
                textAddCode.AppendLine();
                textAddCode.AppendLine("[Variable]");
                textAddCode.Append(container.GetVariableSectionText());
                // Inserted before EOF: a line break, the [Variable] header, and the declaration
                // lines.
                Rewriter.InsertBefore(insertPoint, textAddCode.ToString());
            }
        }
    }
}
