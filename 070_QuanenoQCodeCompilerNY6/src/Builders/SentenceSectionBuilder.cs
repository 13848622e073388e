/*
 * Builds sentence sections. Each sentence becomes a QCodeSentence named by the identifier as
 * written, and each step is built by the shared PathStepBuilder and then tied to its sentence.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    internal class SentenceSectionBuilder : SentenceSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public SentenceSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        /// <summary>
        /// Each step is linked to its sentence as FgPath.
        /// </summary>
        protected override IQCodeStep BuildStep(IStep step, IQCodePath path)
        {
            var s = stepBuilder.BuildStep(step);
            // The cast works only when the sentence type is a QCodePath; otherwise it throws.
            s.FgPath = (QCodePath)path;
            return s;
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeSentence { Name = id.OriginalText, Location = location };
        }
    }
}
