/*
 * Handles #ifdef by looking the key up in the symbol table, pushing a true or false conditional
 * state at the current line, then blanking the line.
 */
namespace Quaneno.QCode.Compiler.Preprocessor.Statements
{
    using Quaneno.QCode.Compiler;
    using System.Text.RegularExpressions;
    
    class IfDefineStatement: StatementHandlerDecorator
    {
        private Regex regex = new Regex(@"^\s*#\s*ifdef\s+(?<key>\w+)");
        private readonly IContext context;
        private readonly SymbolTable table;

        public IfDefineStatement(IContext context, SymbolTable table)
        {
            this.table = table;
            this.context = context;
        }

        /// <summary>
        /// Skip is not checked, so an ifdef inside a skipped branch still pushes a state, which
        /// gives its #endif one to pop.
        /// </summary>
        protected override bool Execute(ITextOutput output, IErrorCollect ec, ref string lineText)
        {
            var match = regex.Match(lineText);
            if (!match.Success)
                return false;

            var key = match.Groups["key"].Value;
            string value;

            // Only presence counts: a key defined with an empty value still opens a true branch.
            if (table.TryGetValue(key, out value))
            {
                this.context.PushState(new IfTrueState(output.CurrentLine));
            }
            else
            {
                this.context.PushState(new IfFalseState(output.CurrentLine));
            }

            output.BlankLine();
            return true;
        }
    }
}
