/*
 * Converts one syntax-level step into a model Step.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    internal interface IPathStepBuilder
    {
        Model.Step BuildStep(Syntax.IStep step);
    }
}
