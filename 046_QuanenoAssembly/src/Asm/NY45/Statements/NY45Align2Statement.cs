/*
 * Handles .align2 with exactly two arguments, an alignment value and an insert step. Each argument
 * is evaluated as an integer, with an error reported and processing stopped on evaluation failure
 * or a float result. The pair is then passed to the binary generator as a new section, with the
 * alignment doubled.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class NY45Align2Statement : AbstractStatement
    {
        private const string CommandString = ".align2";
        private readonly IExpression[] _exprs;

        public NY45Align2Statement(ISrcLoc location, IList<IExpression> exprs) : base(location)
        {
            _exprs = exprs.ToArray();
        }

        /// <summary>
        /// Reports its own error and sets Val to 0 on failure, so callers only need to return on
        /// false.
        /// </summary>
        bool TryEvaluateExprAsInt(IExpression expr, IAssemblingContext context, out int Val)
        {
            var result = expr.EvalAsNumber(context);
            if (result.EvalOk == false)
            {
                context.AddMessage(expr.Location, result.Message.Code, result.Message.Args);
                Val = 0;
                return false;
            }
            if (result.ResultAsNumber.IsFloat)
            {
                context.AddMessage(expr.Location, MessageCode.E11030);
                Val = 0;
                return false;
            }
            Val = result.ResultAsNumber.Number;
            return true;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                context.ListingWriter.Write(Location);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            // A wrong argument count reports E00042 with the expected and actual counts and writes
            // no listing line.
            if (_exprs.Length != 2)
            {
                context.AddMessage(Location, MessageCode.E00042, "2", _exprs.Length.ToString());
                return;
            }
            context.ListingWriter.Write(Location);
            if (!TryEvaluateExprAsInt(_exprs[0], context, out var alignBit))
                return;
            if (!TryEvaluateExprAsInt(_exprs[1], context, out var insertStep))
                return;

            // A positive step is increased by 2, so 4 becomes 6; zero or negative steps pass
            // through unchanged.
            if (insertStep > 0)
                insertStep += 2;
            // With alignBit 3, the section alignment passed is 6.
            context.BinfileGenerator.AddSection(null, 0, alignBit * 2, insertStep);
        }
    }
}
