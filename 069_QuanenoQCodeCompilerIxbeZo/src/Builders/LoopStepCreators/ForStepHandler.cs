/*
 * Supplies the for-loop creators for this target: there is one, a ForStepCreator that shares the
 * handler's path step builder, and a new instance is made on every call.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators
{
    class ForStepHandler : ForStepHandlerBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public ForStepHandler(IPathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        protected override IForStepCreator[] GetCreators()
        {
            return new IForStepCreator[] { 
                new ForStepCreator(stepBuilder) 
            };
        }
    }
}
