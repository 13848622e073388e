/*
 * Gives the for-loop handler its single creator, ForStepCreator, built around the shared path step
 * builder.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.LoopStepCreators {
    /// <summary>
    /// Create for step from for statement.
    /// </summary>
    internal class ForStepHandler : ForStepHandlerBase {
        private readonly IPathStepBuilder stepBuilder;
        public ForStepHandler(IPathStepBuilder stepBuilder) {
            this.stepBuilder = stepBuilder;
        }
        /// <summary>
        /// A new one-element array is returned on each call.
        /// </summary>
        protected override IForStepCreator[] GetCreators() {
            return new IForStepCreator[] { 
                new ForStepCreator(stepBuilder),
            };
        }
    }
}
