namespace Quaneno.Assembly.Asm.States
{
    /// <summary>
    /// An .elseif whose condition is false: its body is skipped, and it passes on whether an
    /// earlier branch was taken, so a later .else or .elseif knows.
    /// </summary>
    internal class ElseIfFalseState : AbstractState, IConditionalState
    {
        private readonly bool _processed;

        public ElseIfFalseState(IState parent, IConditionalState previous, ISrcLoc srcLoc)
            : base(parent, srcLoc)
        {
            _processed = previous != null && previous.Processed;
        }

        public override bool SkipInstruction => true;

        public bool Processed => _processed;

        public override MessageCode GetBrokenStateMessage() => MessageCode.E11016;
    }
}
