/*
 * Gives the NY6 while handler its creators, all sharing the same step builder; each creator
 * returns null for a condition it does not take.
 */
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators
{
    internal class WhileStepHandler : WhileStepHandlerBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public WhileStepHandler(IPathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        /// <summary>
        /// Creators are tried as listed, in the order of the do-while handler.
        /// </summary>
        protected override IWhileStepCreator[] GetCreators()
        {
            // A new array and new creators are made on each call.
            return new IWhileStepCreator[]{
                new ReservedCompareWhileStepCreator(stepBuilder),
                new BinaryCompareWhileStepCreator(stepBuilder),
                new MethodWhileStepCreator(stepBuilder),
                new PortMaskWhileStepCreator(stepBuilder),
            };
        }
    }
}
