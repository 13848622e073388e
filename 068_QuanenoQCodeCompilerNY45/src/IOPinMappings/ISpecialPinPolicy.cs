/*
 * Supplies the default pin for a given special usage.
 */
using Quaneno.QCode.Compiler.NY45.Processors.Validators;

namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    interface ISpecialPinPolicy
    {
        PinName DefaultPinFor(SpecialUsage usage);
    }
}
