/*
 * Builds a subroutine section: each subroutine becomes a QCodeSubroutine path, and each of its
 * steps is built by the shared path step builder and attached to that path.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Nqc = Quaneno.QCode.Compiler;
using Nqsynt=Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    class SubroutineSectionBuilder : SubroutineSectionBuilderBase
    {
        public SubroutineSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        readonly PathStepBuilder stepBuilder;

        protected override IQCodeStep BuildStep(Nqsynt.IStep step, IQCodePath parent)
        {
            // Building is handed to the shared builder, and this class only links the result to
            // its parent.
            var instance = stepBuilder.BuildStep(step);
            // The parent must be a QCodePath, or the cast throws. The same parent is stored both
            // as FgPath and as ParentPath.
            instance.FgPath = (QCodePath)parent;
            instance.ParentPath = parent;
            return instance;
        }

        protected override IQCodePath CreatePath(Nqsynt.IToken id, Quaneno.Core.ITextLocation location)
        {
            // The subroutine name is the identifier token's original text.
            return new QCodeSubroutine()
            {
                Name = id.OriginalText,
                Location = location,
            };
        }
    }
}
