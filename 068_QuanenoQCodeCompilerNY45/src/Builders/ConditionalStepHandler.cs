/*
 * Gives the shared conditional-step handler its NY45 creators. Each creator is built with the same
 * PathStepBuilder, so steps inside condition branches are built like any other path step.
 */
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.Builders.ConditionalStepCreators;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    class ConditionalStepHandler : ConditionalStepHandlerBase
    {
        PathStepBuilder stepBuilder;

        public ConditionalStepHandler(PathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        /// <summary>
        /// Builds a new array of five creators on every call, listed in a fixed order: identifier
        /// comparisons, port masks, reserved names, methods, then reserved comparisons.
        /// </summary>
        protected override IConditionalCreator[] GetCreators()
        {
            var creators = new IConditionalCreator[]
            {
                new IdCompIdOrNumCreator(stepBuilder),
                new PortWithMaskCreator(stepBuilder),
                new ReservedCreator(stepBuilder),
                new MethodCreator(stepBuilder),
                new ReservedCompareCreator(stepBuilder),
            };
            return creators;
        }

    }
}
