namespace Quaneno.Assembly.Asm.States
{
    /// <summary>
    /// The .else branch: taken only when no earlier branch of the conditional was taken and the
    /// enclosing block is processed. Without a previous branch (an .else with no open .if) it is
    /// skipped.
    /// </summary>
    internal class ElseState : AbstractState, IConditionalState
    {
        private readonly bool _skip;

        public ElseState(IState parent, IConditionalState previous, ISrcLoc srcLoc)
            : base(parent, srcLoc)
        {
            _skip = parent.SkipInstruction || previous == null || previous.Processed;
        }

        public override bool SkipInstruction => _skip;

        /// <summary>
        /// After an .else every branch of the conditional has been decided.
        /// </summary>
        public bool Processed => true;

        public override MessageCode GetBrokenStateMessage() => MessageCode.E11016;
    }
}
