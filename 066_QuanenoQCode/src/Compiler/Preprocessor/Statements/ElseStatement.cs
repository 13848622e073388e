/*
 * Handles #else by swapping the current conditional state for its opposite, starting at the
 * current line, then blanks the line. An #else with no open ifdef branch is reported as an
 * unmatched if statement.
 */
namespace Quaneno.QCode.Compiler.Preprocessor.Statements
{
    using QCode.Compiler;
    using System.Text.RegularExpressions;

    internal class ElseStatement : StatementHandlerDecorator
    {
        private Regex regex = new Regex(@"^\s*#\s*else");
        private readonly IContext context;

        public ElseStatement(IContext context)
        {
            this.context = context;
        }

        protected override bool Execute(ITextOutput output, IErrorCollect ec, ref string lineText)
        {
            var match = regex.Match(lineText);
            if (!match.Success)
                return false;

            // Only the top state is swapped. The pop and push keep the stack depth the same, so a
            // later #endif still pops exactly this branch.
            if (this.context.CurrentState is IfTrueState)
            {
                this.context.PopState();
                this.context.PushState(new IfFalseState(output.CurrentLine));
            }
            else if (context.CurrentState is IfFalseState)
            {
                this.context.PopState();
                this.context.PushState(new IfTrueState(output.CurrentLine));
            }
            else
            {
                ec.Add(new TextLocation(output.CurrentLine), QCodeErrorId.x_INVALID_IF_STATMENT_NOT_MOATCH);
                return false;
            }

            output.BlankLine();
            return true;
        }
    }
}
