using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Builders.ConditionalStepCreators;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    /// <summary>
    /// Supplies the NY6 conditional creators, all sharing one step builder.
    /// </summary>
    class ConditionalStepHandler : ConditionalStepHandlerBase
    {
        private readonly PathStepBuilder stepBuilder;

        public ConditionalStepHandler(PathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        /// <summary>
        /// The receive-register compares are tried before the general compare, which leaves them
        /// alone; the port mask and command forms have distinct shapes.
        /// </summary>
        protected override IConditionalCreator[] GetCreators()
        {
            return new IConditionalCreator[]
            {
                new ReservedCompareCreator(stepBuilder),
                new IdCompIdOrNumCreator(stepBuilder),
                new PortWithMaskCreator(stepBuilder),
                new MethodCreator(stepBuilder),
            };
        }
    }
}
