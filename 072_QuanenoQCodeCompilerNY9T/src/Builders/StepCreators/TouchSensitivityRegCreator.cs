/*
 * Creates a touch-sensitivity step from a register argument. The word radj is the one special case
 * and gets its own step type.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class TouchSensitivityRegCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // The first keyword token among all parameter descendants is used. If there is none,
            // no step is made.
            var token = node.Parameter.Descendant().OfType<IKeywordToken>().FirstOrDefault();
            if (token == null) return null;
            // The comparison ignores case, so RADJ and Radj both select the radj form, which
            // carries no operand.
            if (token.OriginalText.Equals("radj", StringComparison.OrdinalIgnoreCase))
            {
                return new StepSystemFunctionTouchSensitivityRadj();
            }
            var step = new StepSystemFunctionTouchSensitivityReg();
            // Any other keyword is treated as a register name and turned into a register operand.
            step.Op = NY9TOperandConverter.Convert(StepCreatorUtil.CreateRegOperand(token));

            return step;
        }
    }
}
