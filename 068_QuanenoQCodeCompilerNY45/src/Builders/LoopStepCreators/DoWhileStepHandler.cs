/*
 * Supplies the list of do-while step creators, and each creator is constructed around the same
 * path step builder.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.LoopStepCreators {
    /// <summary>
    /// Create do while step from while statement.
    /// </summary>
    internal class DoWhileStepHandler : DoWhileStepHandlerBase {
        private readonly IPathStepBuilder stepBuilder;
        public DoWhileStepHandler(IPathStepBuilder stepBuilder) {
            this.stepBuilder = stepBuilder;
        }
        /// <summary>
        /// A new array is built on every call, listing reserved-word, binary-compare, method-invoke
        /// and port-mask creators in that order.
        /// </summary>
        protected override IDoWhileStepCreator[] GetCreators() {
            return new IDoWhileStepCreator[] { 
                new ReservedCompareDoWhileStepCreator(stepBuilder),
                new BinaryCompareDoWhileStepCreator(stepBuilder),
                new MethodInvokeDoWhileStepCreator(stepBuilder),
                new PortMaskDoWhileStepCreator(stepBuilder)
            };
        }
    }
}
