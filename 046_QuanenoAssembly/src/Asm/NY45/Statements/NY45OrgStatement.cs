/*
 * Handles ORG by evaluating the address expression and opening a new section through the bin file
 * generator, with the doubled value as the second argument. Inside a macro definition it warns
 * with W20009 and stores itself in the macro instead.
 */
using Quaneno.Assembly.Asm.Expressions;
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Assembly.Asm.States;

    internal class NY45OrgStatement : AbstractStatement
    {
        #region Members
        private const string CommandString = "ORG";
        private readonly IExpression _expr;
        #endregion Members
        #region Constructors
        public NY45OrgStatement(ISrcLoc location, IExpression expr)
            : base(location)
        {
            _expr = expr;
        }

        #endregion Constructors

        #region PublicMethods
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);
            if (stack.IsCurrentlyInMacroDefine)
            {
                context.AddMessage(Location, MessageCode.W20009);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }


            EvalResult eval = _expr.EvalAsNumber(context);

            if (!eval.EvalOk)
            {
                // On a failed evaluation the message is reported at the statement's location and
                // no section is added.
                context.AddMessage(Location, eval.Message.Code, eval.Message.Args);
                return;
            }

            if (eval.ResultAsNumber.IsFloat)
            {
                context.AddMessage(_expr.Location, MessageCode.E11030);
            }

            // Doubled like the OrgAlign size, so ORG 0x100 passes 512. A result of zero is
            // replaced by -1.
            int length = eval.ResultAsNumber.Number * 2;

            if (length == 0)
            {
                length = -1;
            }

            context.BinfileGenerator.AddSection(null, length, 0, 0);
        }
        #endregion PublicMethods
    }
}
