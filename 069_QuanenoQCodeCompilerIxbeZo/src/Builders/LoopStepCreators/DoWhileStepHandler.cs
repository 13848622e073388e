/*
 * Supplies the do-while step creators for this target and gives each one the same path step
 * builder, so every creator builds its loop bodies through one shared builder.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators
{
    class DoWhileStepHandler : DoWhileStepHandlerBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public DoWhileStepHandler(IPathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        protected override IDoWhileStepCreator[] GetCreators()
        {
            // A new array of four fresh creators is made on every call.
            return new IDoWhileStepCreator[] { 
                new ReservedCompareDoWhileStepCreator(stepBuilder),
                new BinaryCompareDoWhileStepCreator(stepBuilder),
                new MethodDoWhileStepCreator(stepBuilder),
                new PortMaskDoWhileStepCreator(stepBuilder)
            };
        }
    }
}
