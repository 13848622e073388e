/*
 * Handles #endif by popping the current conditional state and blanking the line. When the top
 * state is not conditional, such as the normal state, it reports an unmatched if statement.
 */
namespace Quaneno.QCode.Compiler.Preprocessor.Statements
{
    using QCode.Compiler;
    using System.Text.RegularExpressions;
    
    class EndifStatement: StatementHandlerDecorator
    {
        private Regex regex = new Regex(@"^\s*#\s*endif");
        private readonly IContext context;

        public EndifStatement(IContext context)
        {
            this.context = context;
        }
        

        protected override bool Execute(ITextOutput output, IErrorCollect ec, ref string lineText)
        {
            var match = regex.Match(lineText);
            if (!match.Success)
                return false;

            if( ! (this.context.CurrentState is IConditionalState))
            {
                ec.Add(new TextLocation(output.CurrentLine),QCodeErrorId.x_INVALID_IF_STATMENT_NOT_MOATCH );
                // Returning false here lets the line go on to the next handler in the chain.
                return false;
            }
            context.PopState();
            output.BlankLine();
            return true;
        }
    }
}
