/*
 * Two flags with setters only: that a debounce time exists, and that one exceeds 255 ms.
 */
namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IDebounceService
    {
        void SetDebounceTimeExistFlag();
        bool DebounceTimeExists { get; }

        void SetDebounceTimeOver255msFlag();
        bool DebounceTimeOver255ms { get; }
    }
}
