/*
 * Builds macro paths: CreatePath makes a named QCodeMacro per macro, and BuildStep builds each
 * step with the shared PathStepBuilder and links it to that macro.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    internal class MacroSectionBuilder : MacroSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public MacroSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        protected override IQCodeStep BuildStep(Syntax.IStep step, IQCodePath parent)
        {
            var res = stepBuilder.BuildStep(step);
            // The cast relies on parent being a path made by CreatePath.
            res.Macro = (QCodeMacro)parent;
            return res;
        }

        protected override IQCodePath CreatePath(Syntax.IToken id, ITextLocation location)
        {
            return new QCodeMacro() { Name = id.OriginalText, Location = location };
        }
    }
}
