/*
 * Builds a read-rolling-code step from up to five operands, which PrimitiveOperandVisitor gathers
 * from the command parameter. Operands fill Op1 through Op5 in source order, and each is converted
 * with NY9TOperandConverter. Slots with no matching operand stay unset. Operands beyond the fifth
 * are ignored, so the step is always returned whatever the argument count.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class ReadRollingCodeCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var visitor = new PrimitiveOperandVisitor();
            node.Parameter.Accept(visitor);
            var step = new StepSystemFunctionReadRollingCode();

            var ops = visitor.Operands;
            // Each check guards its own index. With three operands, for example, Op1 to Op3 are
            // set and Op4 and Op5 are left untouched.
            if (ops.Count >= 1)
            {
                step.Op1 = NY9TOperandConverter.Convert(ops[0]);
            }

            if (ops.Count >= 2)
            {
                step.Op2 = NY9TOperandConverter.Convert(ops[1]);
            }

            if (ops.Count >= 3)
            {
                step.Op3 = NY9TOperandConverter.Convert(ops[2]);
            }

            if (ops.Count >= 4)
            {
                step.Op4 = NY9TOperandConverter.Convert(ops[3]);
            }

            if (ops.Count >= 5)
            {
                step.Op5 = NY9TOperandConverter.Convert(ops[4]);
            }
            return step;
        }
    }
}
