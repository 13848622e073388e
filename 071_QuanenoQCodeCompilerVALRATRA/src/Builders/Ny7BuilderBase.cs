using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    abstract class Ny7BuilderBase : ISectionBuilder
    {
        /// <summary>
        /// Every VALRATRA builder expects the shared model to be a QCodeProgram; any other model type
        /// fails this cast.
        /// </summary>
        public void Build(BuildContext context, Section section)
        {
            var model = (QCodeProgram)context.Model;
            Build(context, model, section);
        }
        protected abstract void Build(BuildContext context,QCodeProgram prog, Section section);
    }
}
