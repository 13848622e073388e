/*
 * Maps a ROM address back to a source text location.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.Core
{
    internal interface ILineNumberResolver
    {
        ITextLocation GetLineNumberFromRomAddr(int addr);
    }
}
