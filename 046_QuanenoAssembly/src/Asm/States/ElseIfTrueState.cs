namespace Quaneno.Assembly.Asm.States
{
    /// <summary>
    /// An .elseif whose condition is true: its body is processed unless an earlier branch was
    /// already taken or the enclosing block is skipped.
    /// </summary>
    internal class ElseIfTrueState : AbstractState, IConditionalState
    {
        private readonly bool _skip;

        public ElseIfTrueState(IState parent, IConditionalState previous, ISrcLoc srcLoc)
            : base(parent, srcLoc)
        {
            _skip = parent.SkipInstruction || (previous != null && previous.Processed);
        }

        public override bool SkipInstruction => _skip;

        public bool Processed => true;

        public override MessageCode GetBrokenStateMessage() => MessageCode.E11016;
    }
}
