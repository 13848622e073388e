/*
 * Builds a full table-read step from five or six expressions. The first expression gives the table
 * name, then come the column, row and high-return operands. Six expressions add a middle and a low
 * return. With five, the last is the low return and the middle stays null. All operands are
 * converted with NY9TOperandConverter.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class TableAllCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var expressions = node.Parameter.Expressions.ToList();
            // The table name is the first keyword token inside the first expression. First()
            // throws if there is none.
            var tableName = expressions[0].Children.OfType<IKeywordToken>().First().Name;
            // Each positional expression is cast with "as", so a non-primitive argument reaches
            // CreateOperand as null.
            var colOp = StepCreatorUtil.CreateOperand(expressions[1] as PrimitiveExpression);
            var rowOp = StepCreatorUtil.CreateOperand(expressions[2] as PrimitiveExpression);
            var returnHOp = StepCreatorUtil.CreateOperand(expressions[3] as PrimitiveExpression);
            Operand returnMOp = null;
            Operand returnLOp = null;
            // Example: six expressions give M from index 4 and L from index 5. Five give L from
            // index 4 and leave M null. Fewer than five make the indexing fail.
            if (expressions.Count == 6)
            {
                returnMOp = StepCreatorUtil.CreateOperand(expressions[4] as PrimitiveExpression);
                returnLOp = StepCreatorUtil.CreateOperand(expressions[5] as PrimitiveExpression);
            }
            else
            {
                returnLOp = StepCreatorUtil.CreateOperand(expressions[4] as PrimitiveExpression);
            }
            return new StepSystemFunctionTableAll
                {
                    TableName = tableName,
                    Col = NY9TOperandConverter.Convert(colOp),
                    Row = NY9TOperandConverter.Convert(rowOp),
                    ReturnH = NY9TOperandConverter.Convert(returnHOp),
                    ReturnM = NY9TOperandConverter.Convert(returnMOp),
                    ReturnL = NY9TOperandConverter.Convert(returnLOp)
                };
        }
    }
}
