using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    internal class PathSectionBuilder : PathSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public PathSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        /// <summary>
        /// Steps come from the shared step builder and are linked to their owning path. The cast
        /// requires a QCodePath, as CreatePath returns.
        /// </summary>
        protected override IQCodeStep BuildStep(IStep step, IQCodePath path)
        {
            var s = stepBuilder.BuildStep(step);
            s.FgPath = (QCodePath)path;
            return s;
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodePath { Name = id.OriginalText, Location = location };
        }
    }
}
