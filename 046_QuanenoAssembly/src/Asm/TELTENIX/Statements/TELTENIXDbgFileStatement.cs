/*
 * Accepts a debug file directive with its name, size and modification time. Process returns at
 * once, so the directive adds no symbol, code or listing line.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXDbgFileStatement : AbstractStatement
    {
        private readonly NumberToken mTime;
        private readonly IdToken name;
        private readonly NumberToken size;

        public TELTENIXDbgFileStatement(ISrcLoc location, IdToken name, NumberToken size, NumberToken mTime) : base(location)
        {
            this.mTime = mTime;
            this.size = size;
            this.name = name;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            // nothing
            return;
        }
    }
}
