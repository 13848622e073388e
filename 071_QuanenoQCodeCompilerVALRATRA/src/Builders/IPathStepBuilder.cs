/*
 * Contract for turning a syntax-level IStep into a model Step.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    internal interface IPathStepBuilder
    {
        Step BuildStep(IStep step);
    }
}
