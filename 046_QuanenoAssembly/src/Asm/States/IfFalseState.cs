/*
 * Conditional block state for a false condition: every instruction inside is skipped whatever the
 * parent does, Processed is false, and its broken-state message is E11016.
 */
namespace Quaneno.Assembly.Asm.States
{
    internal class IfFalseState : AbstractState, IConditionalState
    {
        private readonly bool _processed;
        private readonly bool _skip;


        public IfFalseState(IState parent, ISrcLoc srcLoc)
            : base(parent, srcLoc)
        {
            _skip = true;
            _processed = false;
        }


        public override bool SkipInstruction => _skip;

        public bool Processed => _processed;


        public override MessageCode GetBrokenStateMessage() => MessageCode.E11016;
    }
}
