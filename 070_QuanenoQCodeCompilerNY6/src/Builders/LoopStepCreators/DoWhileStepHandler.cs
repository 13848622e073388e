/*
 * Supplies the do-while handler with its list of step creators, each built around the same path
 * step builder.
 */
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators
{
    internal class DoWhileStepHandler : DoWhileStepHandlerBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public DoWhileStepHandler(IPathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }
        /// <summary>
        /// Builds a new creator array on every call, listed in this order: reserved compare, binary
        /// compare, method, port mask.
        /// </summary>
        protected override IDoWhileStepCreator[] GetCreators()
        {
            return new IDoWhileStepCreator[]{
                new ReservedCompareDoWhileStepCreator(stepBuilder),
                new BinaryCompareDoWhileStepCreator(stepBuilder),
                new MethodDoWhileStepCreator(stepBuilder),
                new PortMaskDoWhileStepCreator(stepBuilder),
             };
        }
    }
}
