/*
 * Supplies the base conditional handler with five VALRATRA creators. GetCreators builds new
 * creator objects on every call, and the step builder passed to the constructor is the only state
 * they share.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Builders.ConditionalStepCreators;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    /// <summary>
    /// Supplies the VALRATRA conditional creators, all sharing one step builder.
    /// </summary>
    class ConditionalStepHandler : Compiler.Builders.ConditionalStepHandlerBase
    {
        private PathStepBuilder stepBuilder;

        public ConditionalStepHandler(PathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }
        protected override IConditionalCreator[] GetCreators()
        {
            // Keep this order if creators overlap, because it is the order in which the base
            // handler receives them.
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
