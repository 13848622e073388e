/*
 * Counts symbol references by name, separately for global and local symbols.
 */
namespace Quaneno.Assembly.Linker.Core
{
    internal interface IReferenceCounter
    {
        void RefGlobalSymbol(string symName);

        void RefLocalSymbol(string symName);
    }
}
