/*
 * Two calls that each raise a debounce flag; this interface offers no way to read or clear either
 * flag.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IDebounceService
    {
        void SetDirectDebounceTimeExistFlag();
        void SetMatrixDebounceTimeExistFlag();
    }
}
