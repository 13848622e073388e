/*
 * Builds ordinary path sections for NY45 by giving the shared base a QCodePath factory. Each step
 * is built by the shared PathStepBuilder and linked to its owning path.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    class PathSectionBuilder : PathSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public PathSectionBuilder(PathStepBuilder builder)
        {
            stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath path)
        {
            var qstep = stepBuilder.BuildStep(step);
            // Back-links the step to the path being built; the cast throws if the base hands over
            // a path that is not a QCodePath.
            qstep.FgPath = (QCodePath)path;
            return qstep;
        }

        protected override IQCodePath CreatePath(IToken id, Quaneno.Core.ITextLocation location)
        {
            return new QCodePath { Name = id.OriginalText, Location = location};
        }
    }
}
