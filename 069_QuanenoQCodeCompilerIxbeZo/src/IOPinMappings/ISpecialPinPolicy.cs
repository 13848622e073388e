/*
 * Gives the default pin for a special usage.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.IOPinMappings
{
    internal interface ISpecialPinPolicy
    {
        PinName DefaultPinFor(SpecialUsage usage);
    }
}
