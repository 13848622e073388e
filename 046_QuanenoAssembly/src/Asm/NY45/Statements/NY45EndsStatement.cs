/*
 * Closes whichever block is innermost, choosing the end statement from the type of the current
 * state: for loop, then while loop, then switch, then any conditional. ForceProcess is true, so
 * Process runs even where ordinary statements would be skipped.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.NY45.States;
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Assembly.Asm.States;

    internal class NY45EndsStatement : AbstractStatement
    {
        #region Constructors

        public NY45EndsStatement(ISrcLoc location)
            : base(location)
        {
        }

        #endregion Constructors

        #region Methods

        public override bool ForceProcess => true;

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            IState currentState = stack.CurrentState;

            if (currentState is ForLoopState)
            {
                // In a region that cannot process statements, a loop or switch end returns without
                // doing anything. The conditional branch below has no such check and always
                // delegates to Ny45EndIfStatement.
                if (!stack.CanProcessStatement)
                {
                    return;
                }

                EndForloopStatement forLoopEnd = new EndForloopStatement(Location);
                forLoopEnd.Process(stack, context);
                return;
            }

            if (currentState is WhileLoopState)
            {
                if (!stack.CanProcessStatement)
                {
                    return;
                }

                EndWhileStatement whileEnd = new EndWhileStatement(Location);
                whileEnd.Process(stack, context);
                return;
            }

            if (currentState is SwitchState)
            {
                if (!stack.CanProcessStatement)
                {
                    return;
                }

                EndSwitchStatement endSwitch = new EndSwitchStatement(Location);
                endSwitch.Process(stack, context);
                return;
            }

            if (currentState is IConditionalState)
            {
                var e = new Ny45EndIfStatement(Location);
                e.Process(stack, context);
                return;
            }

            // No open block matched, so E00072 names the keyword and the kinds of block it can
            // close.
            context.AddMessage(Location, MessageCode.E00072, new[] { "ends", "'for', 'while', 'switch', 'if" });
        }

        #endregion Methods
    }
}
