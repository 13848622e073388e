/*
 * Memory usage map with start, end and total size plus highest used address; callers test
 * containment or freedom, search a free range and mark ranges used.
 */
namespace Quaneno.Assembly.Linker.Core
{
    internal interface IMemUsage
    {
        bool Contains(int offsetOfRom);

        bool TryFindFree(int start, int end, int size, bool atBottom, out int freeAddr, out int exceed);

        void Use(int start, int size);

        bool IsFree(int start, int size);

        int EndAddr { get; }

        int MaxUsedAddr { get; }

        int StartAddr { get; }

        int TotalSize { get; }
    }
}
