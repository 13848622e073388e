namespace Quaneno.QCode.Compiler.NY6.IOPinMappings
{
    /// <summary>
    /// Gives the pin that a special usage takes when the script names none.
    /// </summary>
    internal interface ISpecialPinPolicy
    {
        PinName DefaultPinFor(SpecialUsage usage);
    }
}
