using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    /// <summary>
    /// Base of the NY6 section builders that write into the program directly.
    /// </summary>
    abstract class NY6BuilderBase : ISectionBuilder
    {
        /// <summary>
        /// Every NY6 builder expects the shared model to be the NY6 QCodeProgram.
        /// </summary>
        public void Build(BuildContext context, Section section)
        {
            Build(context, (QCodeProgram)context.Model, section);
        }

        protected abstract void Build(BuildContext context, QCodeProgram prog, Section section);
    }
}
