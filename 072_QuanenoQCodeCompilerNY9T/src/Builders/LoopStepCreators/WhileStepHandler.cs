/*
 * Supplies the while-loop creators for the NY9T target: binary comparison, method call and port
 * mask conditions. Each one is given the same PathStepBuilder for building loop bodies.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.LoopStepCreators
{    
    internal class WhileStepHandler : WhileStepHandlerBase
    {
        private readonly PathStepBuilder stepBuilder;

        public WhileStepHandler(PathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        /// <summary>
        /// A new array of creators is made on each call, always in this order.
        /// </summary>
        protected override IWhileStepCreator[] GetCreators()
        {
            return new IWhileStepCreator[]{
                new BinaryCompareWhileStepCreator(stepBuilder),
                new MethodWhileStepCreator(stepBuilder),
                new PortMaskWhileStepCreator(stepBuilder)
            };
        }
    }
}
