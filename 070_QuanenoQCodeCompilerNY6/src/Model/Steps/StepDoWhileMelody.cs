/*
 * A do-while loop tested by StepConditionalMelody, which takes no operands. StepDoWhileBase
 * handles the layout.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepDoWhileMelody : StepDoWhileBase
    {
        /// <summary>
        /// Only TruePath is set, to the label passed in by ExpandSteps.
        /// </summary>
        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalMelody {
                TruePath = new NameModel(label, Quaneno.QCode.Syntax.Location.NO_LOCATION),
            };
        }
    }
}
