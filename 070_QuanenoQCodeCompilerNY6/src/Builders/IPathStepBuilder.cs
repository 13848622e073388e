using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    /// <summary>
    /// Turns a parsed statement into a model step for its path.
    /// </summary>
    internal interface IPathStepBuilder
    {
        Step BuildStep(IStep step);
    }
}
