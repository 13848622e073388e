/*
 * Fills the two hooks of the subroutine section base class. BuildStep builds each step through the
 * shared PathStepBuilder and attaches it to its parent path. CreatePath makes a QCodeSubroutine
 * named by the identifier token's original text.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders {
    class SubroutineSectionBuilder : SubroutineSectionBuilderBase {
        private readonly PathStepBuilder stepBuilder;

        public SubroutineSectionBuilder(PathStepBuilder builder) {
            this.stepBuilder = builder;
        }

        protected override Quaneno.QCode.Compiler.IQCodeStep BuildStep(QCode.Syntax.IStep step, Quaneno.QCode.Compiler.IQCodePath parent)
        {
            var ret = this.stepBuilder.BuildStep(step);
            // The parent is cast to QCodePath, so a parent of any other type throws
            // InvalidCastException. FgPath and ParentPath both end up as the same parent.
            ret.FgPath = (QCodePath)parent;
            ret.ParentPath = parent;
            return ret;
        }

        protected override Quaneno.QCode.Compiler.IQCodePath CreatePath(QCode.Syntax.IToken id, Quaneno.Core.ITextLocation location)
        {
            return new QCodeSubroutine() { Name = id.OriginalText, Location = location };
        }
    }
}
