/*
 * A while loop tested by StepConditionalPortWithMask on Op and a list of port masks. StepWhileBase
 * handles the loop.
 */
using System.Collections.Generic;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepWhilePortMaskValue : StepWhileBase
    {
        /// <summary>
        /// Masks held until the condition is built. SetPortMasks has to be called before the base
        /// class asks for the condition, or the conditional gets an empty list.
        /// </summary>
        private List<StepPortMask> _portMaskValues = new List<StepPortMask>();

        public Operand Op
        {
            get;
            set;
        }

        /// <summary>
        /// Replaces the stored masks with the elements of values. Later changes to the caller's
        /// list are not seen here.
        /// </summary>
        public void SetPortMasks(IList<StepPortMask> values)
        {
            _portMaskValues.Clear();
            _portMaskValues.AddRange(values);
        }

        /// <summary>
        /// The conditional receives Op and the label, and then the stored masks through its own
        /// SetPortMasks.
        /// </summary>
        protected override StepConditionalBase createConditionStep(string label)
        {
            var step = new StepConditionalPortWithMask {
                Op = Op,
                TruePath = new NameModel(label, Quaneno.QCode.Syntax.Location.NO_LOCATION),
            };
            step.SetPortMasks(_portMaskValues);
            return step;
        }
    }
}
