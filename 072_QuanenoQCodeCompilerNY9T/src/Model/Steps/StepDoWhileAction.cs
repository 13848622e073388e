/*
 * Builds the condition for a do-while loop step as a StepConditionalActionCh on the given channel,
 * which jumps to the supplied label.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepDoWhileAction : StepDoWhileBase
    {
        public NY9TOperand Channel { get; set; }

        /// <summary>
        /// The label argument becomes TruePath, named with NO_LOCATION, so it has no source
        /// position.
        /// </summary>
        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalActionCh()
            {
                Channel = Channel,
                TruePath = new NameModel(label, Quaneno.QCode.Syntax.Location.NO_LOCATION) // go to loop-top if true
            };
        }
    }
}
