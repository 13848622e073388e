using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    /// <summary>
    /// A number assigned to a reserved word: the tempo, or a register such as vol or pam.
    /// </summary>
    internal class ReservedAssignNumber : ReservedAssignNumberBase
    {
        protected override IQCodeStep AssignFloating(ReservedWordToken lhs, FloatNumberToken rhs)
        {
            // No reserved word of these chips takes a floating number.
            return null;
        }

        protected override IQCodeStep AssignNumber(ReservedWordToken lhs, NumberToken rhs)
        {
            if (lhs.Id == ReservedWordId.TEMPO)
                return new StepSystemFunctionTempoData(lhs.Location, rhs.Value);

            // Null tells the base class that the word is not handled here.
            var target = NY45BuilderHelper.CreateReservedOperand(lhs);
            if (target == null)
                return null;

            return new StepVarAssign(lhs.Location, target, new Operand(rhs.Value) { Location = rhs.Location });
        }
    }
}
