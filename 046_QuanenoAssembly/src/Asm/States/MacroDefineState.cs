/*
 * State for an open macro definition: it copies the parent's skip flag at creation, has no Macro
 * until one is assigned, and gives E11017 as its broken-state message.
 */
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.States
{
    internal class MacroDefineState : AbstractState
    {
        private readonly bool skip;


        public MacroDefineState(IState parent, ISrcLoc srcLoc)
            : base(parent, srcLoc)
        {
            Macro = null;
            skip = parent.SkipInstruction;
        }

        public override bool SkipInstruction => skip;

        public Macro Macro { get; set; }


        public override MessageCode GetBrokenStateMessage() => MessageCode.E11017;
    }
}
