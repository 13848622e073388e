using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    // The code path sections. Every one turns its steps through the shared step builder; the
    // 066 bases link each step to the path it is written in (ParentPath) once BuildStep returns,
    // which the IxbeZo steps read to find their thread.

    /// <summary>
    /// Foreground paths of the Path section.
    /// </summary>
    internal class PathSectionBuilder : PathSectionBuilderBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public PathSectionBuilder(IPathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            return stepBuilder.BuildStep(step);
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodePath { Name = id.OriginalText, Location = location };
        }
    }

    /// <summary>
    /// Paths of the Background1 section, run on the first background thread.
    /// </summary>
    internal class Background1SectionBuilder : BackgroundSectionBuilderBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public Background1SectionBuilder(IPathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            return stepBuilder.BuildStep(step);
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeBgPath1 { Name = id.OriginalText, Location = location };
        }
    }

    /// <summary>
    /// Paths of the Background2 section, run on the second background thread.
    /// </summary>
    internal class Background2SectionBuilder : BackgroundSectionBuilderBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public Background2SectionBuilder(IPathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            return stepBuilder.BuildStep(step);
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeBgPath2 { Name = id.OriginalText, Location = location };
        }
    }

    /// <summary>
    /// Macros: step lists expanded in place where they are used.
    /// </summary>
    internal class MacroSectionBuilder : MacroSectionBuilderBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public MacroSectionBuilder(IPathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            return stepBuilder.BuildStep(step);
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeMacro { Name = id.OriginalText, Location = location };
        }
    }

    /// <summary>
    /// Sentences: paths played as one unit from the other paths.
    /// </summary>
    internal class SentenceSectionBuilder : SentenceSectionBuilderBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public SentenceSectionBuilder(IPathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            return stepBuilder.BuildStep(step);
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeSentence { Name = id.OriginalText, Location = location };
        }
    }

    /// <summary>
    /// Subroutines: called paths that may run on any thread that calls them.
    /// </summary>
    internal class SubroutineSectionBuilder : SubroutineSectionBuilderBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public SubroutineSectionBuilder(IPathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            return stepBuilder.BuildStep(step);
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeSubroutine { Name = id.OriginalText, Location = location };
        }
    }

    /// <summary>
    /// IR receive paths ("code[n]:"), run when the infrared code n is received.
    /// </summary>
    internal class IrReceiveSectionBuilder : IrReceiveSectionBuilderBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public IrReceiveSectionBuilder(IPathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(IStep step, IQCodePath path)
        {
            return stepBuilder.BuildStep(step);
        }

        protected override IQCodeIrReceivePath CreatePath(IrPathNameToken id)
        {
            return new QCodeIrReceivePath { Name = id.OriginalText, Location = id.Location, Id = id.IrCode };
        }
    }
}
