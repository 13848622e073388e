/*
 * A config block over the reserved ROM words in byte addresses, with a negative start clamped to
 * 0. For example, words 0x10 to 0x1F give Start 0x20 and Size 0x20.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class ConfigBlockMemory : AbstractScriptMemory
    {
        public ConfigBlockMemory(IMicronMaskRom micron)
            : base(micron, AutoSectionName.ConfigBlock)
        {
            Start = micron.ReservedRomStartAddress * 2;
            if (Start < 0)
            {
                Start = 0;
            }
            Size = (micron.ReservedRomEndAddress + 1) * 2 - Start;
            Define = false;
        }
    }
}
