/*
 * Accepts a debug symbol directive with a name, type, storage class and offset expression. Process
 * returns at once, so the offset is not evaluated and nothing is defined or listed.
 */
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXDbgSymStatement : AbstractStatement
    {
        private readonly IdToken name;
        private readonly IExpression offset;
        private readonly IdToken storage;
        private readonly IdToken type;

        public TELTENIXDbgSymStatement(ISrcLoc location, IdToken name, IdToken type, IdToken storage, IExpression offset)
            : base(location)
        {
            this.name = name;
            this.type = type;
            this.storage = storage;
            this.offset = offset;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            // nothing
            return;
        }
    }
}
