using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Builders.ConditionalStepCreators;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    /// <summary>
    /// Supplies the NY9T conditional creators, all sharing one step builder.
    /// </summary>
    class ConditionalStepHandler : ConditionalStepHandlerBase
    {
        private PathStepBuilder stepBuilder;

        public ConditionalStepHandler(PathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        /// <summary>
        /// The creators are listed in order, with the more specific comparison forms before the
        /// general reserved compare.
        /// </summary>
        protected override IConditionalCreator[] GetCreators()
        {
            return new IConditionalCreator[]
                   {
                       new IdCompIdOrNumCreator(stepBuilder),
                       new PortWithMaskCreator(stepBuilder),
                       new ReservedCreator(stepBuilder),
                       new MethodCreator(stepBuilder),
                       new ReservedCompareCreator(stepBuilder)
                   };
        }
    }
}
