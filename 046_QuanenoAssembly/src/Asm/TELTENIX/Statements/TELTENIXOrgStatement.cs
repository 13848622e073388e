/*
 * Handles .org by evaluating its expression and starting a new unnamed section at that address
 * through the binary file generator. During a macro definition it warns W20009 and the statement
 * is stored for later expansion.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.TELTENIX.ProcessState;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXOrgStatement : AbstractStatement
    {
        private const string CommandString = ".org";
        private readonly IExpression _expr;

        public TELTENIXOrgStatement(ISrcLoc location, IExpression expr) : base(location)
        {
            _expr = expr;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);

            if (stack.IsCurrentlyInMacroDefine)
            {
                context.AddMessage(Location, MessageCode.W20009);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }
            var r = _expr.EvalAsNumber(context);
            // A failed evaluation reports the evaluator's own message and starts no section. The
            // later checks only add errors, and the section is still started.
            if (!r.EvalOk)
            {
                context.AddMessage(Location, r.Message.Code, r.Message.Args);
                return;
            }
            if (r.ResultAsNumber.IsFloat)
            {
                context.AddMessage(Location, MessageCode.E11030);
            }
            if (r.EvalSymbol != null)
            {
                context.AddMessage(Location, MessageCode.E11243);
            }
            // Addresses from 0x300 up to but not including 0x7E0 are reserved unless UnlockRsvMem
            // has been set earlier. Example: 0x2FF passes, 0x300 and 0x7DF report E00142, and
            // 0x7E0 passes.
            if (!context.Config.UnlockRsvMem &&
                IsReserved(r.ResultAsNumber.Number))
            {
                context.AddMessage(Location, MessageCode.E00142);
            }
            context.BinfileGenerator.AddSection(null, r.ResultAsNumber.Number, 0, 0);
        }

        private bool IsReserved(int addr)
        {
            if (addr >= 0x300 &&
                addr < 0x7E0)
            { return true; }
            return false;
        }
    }
}
