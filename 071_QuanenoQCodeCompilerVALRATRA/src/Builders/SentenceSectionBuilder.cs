/*
 * Mirrors the path-section builder for sentences: each path is created as a QCodeSentence named by
 * the identifier's original text, and steps come from the shared PathStepBuilder.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    internal class SentenceSectionBuilder : SentenceSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public SentenceSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath path)
        {
            var s = stepBuilder.BuildStep(step);
            // The step records its owning sentence; the cast throws if the path given is not a
            // QCodePath.
            s.FgPath = (QCodePath)path;
            return s;
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeSentence { Name = id.OriginalText, Location = location };
        }
    }
}
