/*
 * Adapts the generic ISectionBuilder call by casting the build context's model to QCodeProgramOld,
 * so NY45 builders receive the typed program directly.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    internal abstract class Ny45BuilderBase : ISectionBuilder
    {
        protected abstract void Build(BuildContext context, QCodeProgramOld prog, Section section);

        public void Build(BuildContext context, Section section)
        {
            // Throws InvalidCastException if the context holds any other model type.
            var prog = (QCodeProgramOld)context.Model;
            Build(context, prog, section);
        }
    }
}
