/*
 * Conditional block state for a true condition: it skips instructions only when the enclosing
 * state already does, reports Processed as true, and gives E11016 as its broken-state message.
 */
namespace Quaneno.Assembly.Asm.States
{
    internal class IfTrueState : AbstractState, IConditionalState
    {
        private readonly bool _processed;
        private readonly bool _skip;


        public IfTrueState(IState parent, ISrcLoc srcLoc)
            : base(parent, srcLoc)
        {
            _skip = parent.SkipInstruction;
            _processed = true;
        }


        public override bool SkipInstruction => _skip;

        public bool Processed => _processed;


        public override MessageCode GetBrokenStateMessage() => MessageCode.E11016;
    }
}
