using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    /// <summary>
    /// Builds the IR receive paths, handing each step to the shared path step builder.
    /// </summary>
    internal class IrReceiveSectionBuilder : IrReceiveSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public IrReceiveSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        /// <summary>
        /// The cast expects the path to be a QCodePath, as the QCodeIrReceivePath of CreatePath
        /// is.
        /// </summary>
        protected override IQCodeStep BuildStep(IStep step, IQCodePath path)
        {
            var s = stepBuilder.BuildStep(step);
            s.FgPath = (QCodePath)path;
            s.ParentPath = path;
            return s;
        }

        protected override IQCodeIrReceivePath CreatePath(IrPathNameToken id)
        {
            return new QCodeIrReceivePath { Name = id.OriginalText };
        }
    }
}
