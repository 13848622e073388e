/*
 * Supplies the base while-step handler with its while-step creators, each built with the same path
 * step builder.
 */
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators
{
    internal class WhileStepHandler : WhileStepHandlerBase
    {
        readonly IPathStepBuilder stepBuilder;

        #region - Constructor -

        public WhileStepHandler(IPathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        #endregion

        #region - Override Methods -
        /// <summary>
        /// Builds a new array on each call, in this order: reserved-word comparisons, binary
        /// comparisons, method calls and port masks.
        /// </summary>
        protected override IWhileStepCreator[] GetCreators()
        {
            return new IWhileStepCreator[]
                   {
                       new ReservedCompareWhileStepCreator(stepBuilder),
                       new BinaryCompareWhileStepCreator(stepBuilder),
                       new MethodWhileStepCreator(stepBuilder),
                       new PortMaskWhileStepCreator(stepBuilder),
                   };
        }

        #endregion
    }
}
