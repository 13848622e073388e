using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepWhilePauseA : StepWhileBase
    {
        /// <summary>
        /// Read each time a condition step is built, and not checked here.
        /// </summary>
        public NY9TOperand Channel { get; set; }

        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalPauseA()
            {
                Channel = Channel,
                TruePath = new NameModel(label, Quaneno.QCode.Syntax.Location.NO_LOCATION) // go to loop-top if true
            };
        }
    }
}
