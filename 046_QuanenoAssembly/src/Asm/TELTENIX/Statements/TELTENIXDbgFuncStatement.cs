/*
 * Accepts a debug function directive carrying a name, type, storage class and assembler name.
 * Process returns immediately, so the directive leaves no symbol, code or listing output behind.
 */
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXDbgFuncStatement : AbstractStatement
    {
        private readonly IdToken asmName;
        private readonly IdToken name;
        private readonly IdToken storage;
        private readonly IdToken type;

        public TELTENIXDbgFuncStatement(ISrcLoc location, IdToken name, IdToken type, IdToken storage, IdToken asmName) : base(location)
        {
            this.name = name;
            this.type = type;
            this.storage = storage;
            this.asmName = asmName;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            // nothing
            return;
        }
    }
}
