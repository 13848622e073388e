using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    /// <summary>
    /// Builds the BG1 paths; the shared step builder makes each step, then the step is tied to
    /// its background path.
    /// </summary>
    class Background1SectionBuilder : BackgroundSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public Background1SectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            var ret = stepBuilder.BuildStep(step);
            ret.BgPath = (NY9TQCodeBgPath)parent;
            return ret;
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new NY9TQCodeBgPath1 { Name = id.OriginalText, Location = location };
        }
    }

    /// <summary>
    /// Same as Background1SectionBuilder for the BG2 paths.
    /// </summary>
    class Background2SectionBuilder : BackgroundSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public Background2SectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            var ret = stepBuilder.BuildStep(step);
            ret.BgPath = (NY9TQCodeBgPath)parent;
            return ret;
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new NY9TQCodeBgPath2 { Name = id.OriginalText, Location = location };
        }
    }

    /// <summary>
    /// Builds subroutine bodies; each step is tied to its enclosing subroutine path.
    /// </summary>
    class SubroutineSectionBuilder : SubroutineSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public SubroutineSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            var ret = stepBuilder.BuildStep(step);
            ret.FgPath = (NY9TQCodePath)parent;
            ret.ParentPath = parent;
            return ret;
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeSubroutine() { Name = id.OriginalText, Location = location };
        }
    }

    /// <summary>
    /// Each action mark state gets the source location it was declared at, so errors can point to
    /// it.
    /// </summary>
    class ActionMarkStateSectionBuilder : ActionmarkStateSectionBuilderBase
    {
        protected override IQCodeMarkState CreateState(ITextLocation location)
        {
            return new QCodeMarkState { Location = location };
        }
    }
}
