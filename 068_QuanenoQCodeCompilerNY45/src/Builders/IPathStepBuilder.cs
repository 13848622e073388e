/*
 * Builder that converts one syntax step into a model Step.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    interface IPathStepBuilder
    {
        Step BuildStep(Syntax.IStep step);
    }
}
