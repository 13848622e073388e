/*
 * A generic script memory whose start and size come straight from the caller rather than from chip
 * data.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class AbsMemory : AbstractScriptMemory
    {
        public AbsMemory(IMicronMaskRom micron, AutoSectionName name,
            int start, int size)
            : base(micron, name)
        {
            Start = start;
            Size = size;
        }
    }
}
