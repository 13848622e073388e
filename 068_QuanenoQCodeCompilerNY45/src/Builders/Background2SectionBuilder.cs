/*
 * Builds the second background path section for NY45. CreatePath makes a QCodeBgPath2 named by the
 * section's id token, and BuildStep delegates each step to the shared PathStepBuilder, then links
 * the built step back to its parent background path.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Builders;
namespace Quaneno.QCode.Compiler.NY45.Builders
{
    class Background2SectionBuilder : BackgroundSectionBuilderBase
    {
        PathStepBuilder stepBuilder;
        public Background2SectionBuilder(PathStepBuilder builder)
        {
            stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(QCode.Syntax.IStep step, IQCodePath parent)
        {
            var qstep = stepBuilder.BuildStep(step);
            // The cast throws InvalidCastException when parent is not a QCodeBgPath.
            qstep.BgPath = (QCodeBgPath)parent;
            return qstep;
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeBgPath2
            {
                Name = id.OriginalText,
                Location = location,
            };
        }
    }
}
