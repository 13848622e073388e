/*
 * Stores the parsed symbol name, but Process has an empty body. The name takes no part in
 * assembly, and no listing line or message is produced.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXForceImportStatement : AbstractStatement
    {
        private readonly IdToken symbol_name;

        public TELTENIXForceImportStatement(ISrcLoc location, IdToken symbol_name) : base(location)
        {
            this.symbol_name = symbol_name;
        }

        public override void Process(StateStack stack, IAssemblingContext context) { }
    }
}
