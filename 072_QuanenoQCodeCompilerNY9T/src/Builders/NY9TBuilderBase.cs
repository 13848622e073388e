/*
 * Bridges ISectionBuilder to NY9T builders: the public Build casts the context's model to
 * QCodeProgram and passes it to the subclass's protected Build, so the model must be a
 * QCodeProgram.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    abstract class NY9TBuilderBase : ISectionBuilder
    {
        protected abstract void Build(BuildContext context, QCodeProgram prog, Section section);

        public void Build(BuildContext context, Section section)
        {
            QCodeProgram prog = (QCodeProgram)context.Model;
            Build(context, prog, section);
        }
    }
}
