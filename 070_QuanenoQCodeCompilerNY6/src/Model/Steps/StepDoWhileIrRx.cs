/*
 * A do-while loop tested by StepConditionalRx, which compares received data with Value using
 * OpType. StepDoWhileBase lays out the labels.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepDoWhileIrRx : StepDoWhileBase
    {
        public ConditionalOpType OpType
        {
            get;
            set;
        }

        public Operand Value
        {
            get;
            set;
        }

        /// <summary>
        /// Value must be set before ExpandSteps calls this, because its NumberValue is read here.
        /// Only that number is handed to the conditional, not the Operand itself.
        /// </summary>
        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalRx {
                OpType = OpType,
                Value = Value.NumberValue,
                TruePath = new NameModel(label, Quaneno.QCode.Syntax.Location.NO_LOCATION),
            };
        }
    }
}
