/*
 * Builds macro sections. Each macro becomes a QCodeMacro named by its identifier, and each of its
 * steps is built by the shared PathStepBuilder and then linked back to that macro.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    internal class MacroSectionBuilder : MacroSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public MacroSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        /// <summary>
        /// The parent must be the QCodeMacro made by CreatePath, or the cast throws.
        /// </summary>
        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            var s = stepBuilder.BuildStep(step);
            s.Macro = (QCodeMacro)parent;
            return s;
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            // The name keeps the identifier as written, via OriginalText.
            return new QCodeMacro { Name = id.OriginalText, Location = location };
        }
    }
}
