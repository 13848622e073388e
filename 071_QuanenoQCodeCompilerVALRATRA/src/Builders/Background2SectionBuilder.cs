/*
 * Builds the sections for the second background slot, in the same way as the first. Paths are
 * QCodeBgPath2 objects named from the id token, and each step comes from the shared
 * PathStepBuilder.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    class Background2SectionBuilder : BackgroundSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public Background2SectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            var s = stepBuilder.BuildStep(step);
            // The step is linked back to its owning path. This requires the parent to be a
            // QCodeBgPath, or the cast throws.
            s.BgPath = (QCodeBgPath)parent;
            return s;
        }

        protected override IQCodePath CreatePath(IToken id, Quaneno.Core.ITextLocation location)
        {
            return new QCodeBgPath2 { Name = id.OriginalText, Location = location };
        }
    }
}
