/*
 * Builds a table read step that returns one part of an entry. Name, column and row come from the
 * first three parameters and the destination from the fourth, while the command keyword picks
 * which part is read.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class TablePartCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var paramList = node.Parameter.Expressions.ToList();
            // The name is the first keyword token among the first parameter's direct children.
            // First() throws when there is none.
            var tableName =
                paramList[0].Children.OfType<IKeywordToken>().First().Name;
            // Fewer than four parameters make the indexing throw ArgumentOutOfRangeException. A
            // parameter that is not a primitive expression reaches CreateOperand as null.
            var col = StepCreatorUtil.CreateOperand(paramList[1] as PrimitiveExpression);
            var row = StepCreatorUtil.CreateOperand(paramList[2] as PrimitiveExpression);
            var retOp = StepCreatorUtil.CreateOperand(paramList[3] as PrimitiveExpression);
            var step = new StepSystemFunctionTable()
                           {
                               TableName = tableName,
                               Col = col,
                               Row = row,
                               Return = retOp
                           };
            // READ_L, READ_M and READ_H map to low, medium and high. Any other keyword leaves
            // ReturnType at whatever the step class initializes it to.
            switch (keyword)
            {
                case ReservedWordId.READ_L:
                    step.ReturnType = StepSystemFunctionTableReturnType.LOW;
                    break;
                case ReservedWordId.READ_M:
                    step.ReturnType = StepSystemFunctionTableReturnType.MEDIUM;
                    break;
                case ReservedWordId.READ_H:
                    step.ReturnType = StepSystemFunctionTableReturnType.HIGH;
                    break;
            }
            return step;
        }
    }
}
