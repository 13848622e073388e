/*
 * Builds a drum note-off step whose instrument operands come from the first parameter expression,
 * which is either a single primitive or a register tuple.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class DrumNoteOffCreator : ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            IExpression instOperandExp = node.Parameter.Expressions.First();
            StepSystemFunctionDrumNoteOff step = new StepSystemFunctionDrumNoteOff();


            if (instOperandExp is PrimitiveExpression)
            {
                step.InstrumentOperands.Add(Utility.ConvertToOperand(instOperandExp as PrimitiveExpression));
            }
            else if (instOperandExp is RegTupleExpression)
            {
                // Tuple elements are added in reverse, so (a, b, c) is stored as c, b, a. Every
                // element is converted here, not only primitive ones. Any other expression kind
                // leaves the list empty.
                step.InstrumentOperands.AddRange((instOperandExp as RegTupleExpression).Expressions.Reverse().Select(o => Utility.ConvertToOperand(o)));
            }


            return step;
        }

        #endregion
    }
}
