/*
 * Base for struct layout statements that place members at byte offsets. A direct Process call
 * starts the layout at offset 0. Inside a struct, the enclosing struct calls ProcessStruct itself,
 * passing the running offset and summing the sizes returned.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.TELTENIX.Symbols;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    abstract class AbstractStructStatement : AbstractStatement, IStructItem
    {
        public abstract string GetName();
        public abstract IStructSymbol? GetSymbol();
        public abstract int ProcessStruct(StateStack stack, IAssemblingContext context, int offset);

        protected AbstractStructStatement(ISrcLoc location) : base(location)
        { }

        public sealed override void Process(StateStack stack, IAssemblingContext context)
        {
            ProcessStruct(stack, context, 0);
        }
    }
}
