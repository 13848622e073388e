/*
 * Builds sentence sections the same way path sections are built, but CreatePath makes a
 * QCodeSentence for each identifier. Each step still goes through the shared PathStepBuilder and
 * is linked to its sentence through FgPath.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Builders.StepCreators;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    class SentenceSectionBuilder : SentenceSectionBuilderBase
    {
        PathStepBuilder stepBuilder;

        public SentenceSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override Quaneno.QCode.Compiler.IQCodeStep BuildStep(IStep step, Quaneno.QCode.Compiler.IQCodePath path)
        {
            var ret = stepBuilder.BuildStep(step);
            // The cast requires the sentence created by CreatePath to be usable as an
            // NY9TQCodePath; otherwise it throws InvalidCastException.
            ret.FgPath = (NY9TQCodePath)path;
            return ret;
        }

        protected override Quaneno.QCode.Compiler.IQCodePath CreatePath(IToken id, Quaneno.Core.ITextLocation location)
        {
            return new QCodeSentence
            {
                Name = id.OriginalText,
                Location = location
            };
        }
    }
}
