/*
 * Step that takes a thread number as a NumberModel.
 */
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler
{
    internal interface IThreadParameterStep : IQCodeStep
    {
        NumberModel Thread { get; }
    }
}
