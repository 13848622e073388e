/*
 * Builds foreground path sections: CreatePath makes an NY9TQCodePath for each path identifier, and
 * BuildStep hands each step to the shared PathStepBuilder. BuildStep then ties the result to its
 * owning path through FgPath.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Builders.StepCreators;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    class PathSectionBuilder : PathSectionBuilderBase
    {
        PathStepBuilder stepBuilder;

        public PathSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override Quaneno.QCode.Compiler.IQCodeStep BuildStep(IStep step, Quaneno.QCode.Compiler.IQCodePath path)
        {
            var ret = stepBuilder.BuildStep(step);
            // The cast requires the owning path to be an NY9TQCodePath, which CreatePath gives.
            ret.FgPath = (NY9TQCodePath)path;
            return ret;
        }

        protected override Quaneno.QCode.Compiler.IQCodePath CreatePath(IToken id, Quaneno.Core.ITextLocation location)
        {
            return new NY9TQCodePath
            {
                Name = id.OriginalText,
                Location = location
            };
        }
    }
}
