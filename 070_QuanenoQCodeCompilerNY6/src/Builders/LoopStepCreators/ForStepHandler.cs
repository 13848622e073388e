/*
 * Gives the for-loop handler one creator, a ForStepCreator that shares this handler's path step
 * builder.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators
{
    internal class ForStepHandler:ForStepHandlerBase
    {
        private readonly IPathStepBuilder stepBuilder;
        public ForStepHandler(IPathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }
        protected override IForStepCreator[] GetCreators()
        {
            // The array holds one creator.
            return new IForStepCreator[]{ new ForStepCreator(stepBuilder) };
        }
    }
}
