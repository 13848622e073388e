using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    /// <summary>
    /// Builds subroutine bodies by handing each step to the shared path step builder, then tying
    /// the result to its enclosing subroutine path.
    /// </summary>
    internal class SubroutineSectionBuilder : SubroutineSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public SubroutineSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        /// <summary>
        /// The cast expects the parent to be a QCodePath; CreatePath always makes a
        /// QCodeSubroutine.
        /// </summary>
        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            var s = stepBuilder.BuildStep(step);
            s.FgPath = (QCodePath)parent;
            s.ParentPath = parent;
            return s;
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeSubroutine { Name = id.OriginalText, Location = location };
        }
    }
}
