/*
 * Object that takes part in reference counting through a counter and exposes a RefCount.
 */
namespace Quaneno.Assembly.Linker.Core
{
    internal interface IReferencedObject
    {
        void AddRefCount(IReferenceCounter counter);

        bool AddRefSymbol(string symName, IReferenceCounter counter);

        int RefCount { get; }

        void ReferenceUnknownSymbol(IReferenceCounter counter);
    }
}
