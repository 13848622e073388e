/*
 * Builds background path two for the shared background-section logic. Paths are QCodeBgPath2
 * objects named from the token's original text. Each syntax step is converted by the injected
 * PathStepBuilder and given its parent as BgPath.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Syntax;
using Step = Quaneno.QCode.Compiler.NY6.Model.Step;
using Quaneno.QCode.Compiler.NY6.Model.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    class Background2SectionBuilder : Quaneno.QCode.Compiler.Builders.BackgroundSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public Background2SectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            var nyStep = stepBuilder.BuildStep(step);
            // If parent is not a QCodeBgPath, this cast throws InvalidCastException.
            nyStep.BgPath = (QCodeBgPath)parent;
            return nyStep;
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeBgPath2 { Name = id.OriginalText, Location = location };
        }
    }
}
