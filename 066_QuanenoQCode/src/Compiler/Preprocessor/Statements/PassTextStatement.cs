/*
 * The catch-all handler: it always consumes the line, writing it unchanged when not skipping and
 * writing a blank line in its place otherwise.
 */
namespace Quaneno.QCode.Compiler.Preprocessor.Statements
{
    using QCode.Compiler;
    using System.Linq;

    class PassTextStatement : StatementHandlerDecorator
    {
        private readonly IContext context;

        public PassTextStatement(IContext context)
        {
            this.context = context;
        }

        protected override bool Execute(ITextOutput output, IErrorCollect ec, ref string lineText)
        {
            if (!context.Skip)
            {
                output.WriteLine(lineText);
            }
            else
            {
                output.BlankLine();
            }

            return true;
        }
    }
}
