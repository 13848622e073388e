/*
 * Handles the .res statement, which reserves a block with an optional fill value. Inside a macro
 * definition the statement is only stored in the macro. Otherwise the size and fill are evaluated
 * and passed to the instruction processor's AddRes.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    internal class ResStatement : AbstractStatement
    {
        private readonly IExpression _sizeExpr;
        private readonly IExpression _fillExpr;

        public ResStatement(ISrcLoc location, IExpression sizeExpr, IExpression fillExpr = null)
            : base(location)
        {
            _sizeExpr = sizeExpr;
            _fillExpr = fillExpr;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            // Written before the branch, so the statement also appears in the listing inside macro
            // definitions.
            context.ListingWriter.Write(Location, ".res", _sizeExpr);
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
            }
            else
            {
                var re = _sizeExpr.EvalAsNumber(context);
                // Errors are reported but processing continues with the Number the result holds.
                // For a float that is the rounded value, so a size of 3.5 reserves 4.
                if (!re.EvalOk)
                {
                    ((IErrorCollect) context).AddMessage(_sizeExpr.Location, re.Message);
                }
                if (re.ResultAsNumber.IsFloat)
                {
                    ((IErrorCollect) context).AddMessage(_sizeExpr.Location,
                        new AsmError(MessageCode.E11033));
                }
                var size = re.ResultAsNumber.Number;
                // Without a fill expression, the block is filled with 0.
                var fillNum = 0;
                if (_fillExpr != null)
                {
                    re = _fillExpr.EvalAsNumber(context);
                    if (!re.EvalOk)
                    {
                        ((IErrorCollect) context).AddMessage(_fillExpr.Location, re.Message);
                    }
                    if (re.ResultAsNumber.IsFloat)
                    {
                        ((IErrorCollect) context).AddMessage(_fillExpr.Location,
                            new AsmError(MessageCode.E11033));
                    }
                    fillNum = re.ResultAsNumber.Number;
                }
                context.InstructionProcessor.AddRes(Location, size, fillNum);
            }
        }
    }
}
