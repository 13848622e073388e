/*
 * Records global symbol references by name and tests segment names for explicitness.
 */
namespace Quaneno.Assembly.Linker.Core
{
    internal interface IGlobalReferenceCounter
    {
        void RefSymbol(string symName);

        bool IsExplicitSegment(string name);
    }
}
