/*
 * A while loop whose test compares two operands with a StepBinaryOperandConditional from the
 * Conditional namespace. StepWhileBase handles the loop, and this class only builds the
 * comparison.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepWhileVarCompare : StepWhileBase
    {
        public Operand Lhs
        {
            get;
            set;
        }

        public Operand Rhs
        {
            get;
            set;
        }

        public ConditionalOpType Op
        {
            get;
            set;
        }

        /// <summary>
        /// Lhs becomes Op1, Rhs becomes Op2 and Op becomes OpType, so swapping Lhs and Rhs reverses
        /// the comparison. The base class's label becomes TruePath.
        /// </summary>
        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepBinaryOperandConditional {
                Op1 = Lhs,
                Op2 = Rhs,
                OpType = Op,
                TruePath = new NameModel(label, Quaneno.QCode.Syntax.Location.NO_LOCATION),
            };
        }
    }
}
