using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    /// <summary>
    /// Builds macro paths, handing each step to the shared path step builder and linking it back to
    /// its macro.
    /// </summary>
    internal class MacroSectionBuilder : MacroSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public MacroSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        /// <summary>
        /// The cast expects the parent to be a QCodeMacro, as CreatePath makes.
        /// </summary>
        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            var s = stepBuilder.BuildStep(step);
            s.Macro = (QCodeMacro)parent;
            return s;
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeMacro { Name = id.OriginalText, Location = location };
        }
    }
}
