/*
 * Tracks references through RefCount, with AddRefCount to register another use.
 */
namespace Quaneno.QCode.Compiler
{
    internal interface IReferenceable
    {
        int RefCount { get; }
        void AddRefCount();
    }
}
