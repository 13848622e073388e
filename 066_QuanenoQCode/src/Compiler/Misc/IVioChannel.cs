/*
 * Implemented by types that expose a Channel value as a NumberModel.
 */
namespace Quaneno.QCode.Compiler
{
    internal interface IVioChannel
    {
        NumberModel Channel { get; }
    }
}
