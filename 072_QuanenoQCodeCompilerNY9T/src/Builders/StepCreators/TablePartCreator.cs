/*
 * Builds a single-part table-read step from four positional expressions: table name, column, row
 * and return. The keyword that triggered the command decides which part is returned. TABLE_LOW,
 * TABLE_MIDDLE and TABLE_HIGH map to LOW, MEDIUM and HIGH.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class TablePartCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var expressions = node.Parameter.Expressions.ToList();
            // The table name is the first keyword token in the first expression. First() throws if
            // none is present.
            var tableName = expressions[0].Children.OfType<IKeywordToken>().First().Name;
            // Fewer than four expressions make this positional indexing throw. A non-primitive
            // argument becomes null through the "as" cast.
            var colOp = StepCreatorUtil.CreateOperand(expressions[1] as PrimitiveExpression);
            var rowOp = StepCreatorUtil.CreateOperand(expressions[2] as PrimitiveExpression);
            var retOp = StepCreatorUtil.CreateOperand(expressions[3] as PrimitiveExpression);

            var step = new StepSystemFunctionTable
            {
                TableName = tableName,
                Col = NY9TOperandConverter.Convert(colOp),
                Row = NY9TOperandConverter.Convert(rowOp),
                Return = NY9TOperandConverter.Convert(retOp),                
            };
            // Only the three table keywords are matched. Any other keyword leaves ReturnType at
            // its default value.
            switch (keyword)
            {
                case ReservedWordId.TABLE_LOW:
                    step.ReturnType = StepSystemFunctionTableReturnType.LOW;
                    break;
                case ReservedWordId.TABLE_MIDDLE:
                    step.ReturnType = StepSystemFunctionTableReturnType.MEDIUM;
                    break;
                case ReservedWordId.TABLE_HIGH:
                    step.ReturnType = StepSystemFunctionTableReturnType.HIGH;
                    break;
                    
            }
            return step;
        }
    }
}
