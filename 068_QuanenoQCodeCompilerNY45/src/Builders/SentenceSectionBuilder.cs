/*
 * Builds sentence sections the same way as paths, except that the base receives QCodeSentence
 * objects from CreatePath. Steps come from the shared PathStepBuilder and are linked to their
 * sentence.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    class SentenceSectionBuilder : SentenceSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public SentenceSectionBuilder(PathStepBuilder builder)
        {
            stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath path)
        {
            var qstep = stepBuilder.BuildStep(step);
            // The owning path is cast to QCodePath, so this throws InvalidCastException if the
            // base passes any other path type.
            qstep.FgPath = (QCodePath)path;
            return qstep;
        }

        protected override IQCodePath CreatePath(IToken id, Quaneno.Core.ITextLocation location)
        {
            return new QCodeSentence { Name = id.OriginalText, Location = location};
        }
    }
}
