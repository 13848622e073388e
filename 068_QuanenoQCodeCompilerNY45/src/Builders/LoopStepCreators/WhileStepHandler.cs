/*
 * Supplies the while-loop handler base with its four step creators, each built around the one path
 * step builder passed in.
 */
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.NY45.Builders.LoopStepCreators
{
    internal class WhileStepHandler : WhileStepHandlerBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public WhileStepHandler(IPathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        protected override IWhileStepCreator[] GetCreators()
        {
            // A fresh array of new creators is made on each call, with the reserved-word
            // comparison creator placed ahead of the binary, method-invoke and port-mask creators.
            return new IWhileStepCreator[]
            {
		         new ReservedCompareWhileStepCreator(stepBuilder),
                 new BinaryCompareWhileStepCreator(stepBuilder),
                 new MethodInvokeWhileStepCreator(stepBuilder),
                 new PortMaskWhileStepCreator(stepBuilder),
            };
        }
    }
}
