/*
 * A while loop whose test is a StepConditionalPauseA on Channel. StepWhileBase handles the loop,
 * and this class only builds its condition step.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepWhilePauseA : StepWhileBase
    {
        public Operand Channel
        {
            get;
            set;
        }

        /// <summary>
        /// Channel is passed on unchanged. The label handed in by the base class becomes TruePath
        /// with no source location.
        /// </summary>
        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalPauseA {
                Channel = Channel,
                TruePath = new NameModel(label, Quaneno.QCode.Syntax.Location.NO_LOCATION),
            };
        }
    }
}
