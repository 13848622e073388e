/*
 * Handles a #define line in the handler chain. When not skipping, it stores the key and its
 * optional value in the symbol table and writes a blank line in its place.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Compiler.Preprocessor.Statements
{
    internal class DefineStatement : StatementHandlerDecorator
    {
        private Regex regex = new Regex(@"^\s*#\s*define\s+(?<key>\w+)(\s+(?<value>.+))?");
        private readonly IContext context;
        private readonly SymbolTable table;

        public DefineStatement(IContext context, SymbolTable table)
        {
            this.context = context;
            this.table = table;
        }

        protected override bool Execute(ITextOutput output,IErrorCollect ec, ref string lineText)
        {
            // While skipping, returning false passes even a #define line on down the chain.
            if (context.Skip)
                return false;

            var match = regex.Match(lineText);
            if (!match.Success)
                return false;

            var key = match.Groups["key"].Value;
            // Without a value the group is empty, so the key is stored with an empty string.
            var value = match.Groups["value"].Value;

            this.table.AddDefine(key, value);
            output.BlankLine();
            return true;
        }
    }
}
