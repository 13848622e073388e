/*
 * Loop step wrapping one inner step, exposed through Step.
 */
namespace Quaneno.QCode.Compiler
{
    internal interface IWhileStep : IQCodeStep
    {
        IQCodeStep Step { get; }
    }
}
