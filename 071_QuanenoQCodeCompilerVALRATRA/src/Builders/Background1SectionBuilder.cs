/*
 * Builds the sections for the first background slot. The base class drives the parsing. This class
 * names each QCodeBgPath1 with the id token's original text and builds its steps through the
 * shared PathStepBuilder.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    class Background1SectionBuilder : BackgroundSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public Background1SectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            var s = stepBuilder.BuildStep(step);
            // The parent must be a QCodeBgPath, or this cast throws an InvalidCastException.
            s.BgPath = (QCodeBgPath)parent;
            return s;
        }

        protected override IQCodePath CreatePath(IToken id, Quaneno.Core.ITextLocation location)
        {
            return new QCodeBgPath1 { Name = id.OriginalText, Location = location };
        }
    }
}
