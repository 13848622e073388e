/*
 * Builds a full table read step from the parameter list by position. It takes a table name, column
 * and row operands, then return operands for the high part, an optional medium part and the low
 * part.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class TableAllCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var paramList = node.Parameter.Expressions.ToList();
            // The table name is the first keyword token among the first parameter's direct
            // children. First() throws if there is none.
            var tableName =
                paramList[0].Children.OfType<IKeywordToken>().First().Name;
            // Each as cast yields null for a parameter that is not a primitive expression, and
            // CreateOperand receives that null.
            var col = StepCreatorUtil.CreateOperand(paramList[1] as PrimitiveExpression);
            var row = StepCreatorUtil.CreateOperand(paramList[2] as PrimitiveExpression);
            var h = StepCreatorUtil.CreateOperand(paramList[3] as PrimitiveExpression);
            Operand l = null;
            Operand m = null;
            // With exactly six parameters, index 4 gives the medium part and index 5 the low part.
            // Any other count reads low from index 4 and leaves ReturnM null, so five parameters
            // map to name, col, row, high, low.
            if (paramList.Count == 6)
            {
                m = StepCreatorUtil.CreateOperand(paramList[4] as PrimitiveExpression);
                l = StepCreatorUtil.CreateOperand(paramList[5] as PrimitiveExpression);
            }
            else
            {
                l = StepCreatorUtil.CreateOperand(paramList[4] as PrimitiveExpression);
            }

            var step = new StepSystemFunctionTableAll()
                           {
                               TableName = tableName,
                               Col = col,
                               Row = row,
                               ReturnH = h,
                               ReturnM = m,
                               ReturnL = l
                           };
            return step;
        }
    }
}
