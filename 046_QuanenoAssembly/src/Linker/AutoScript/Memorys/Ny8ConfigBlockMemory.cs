/*
 * A config block whose start is the reserved start word times two and whose size is the word span
 * times two. Words 0x10 to 0x18 give Start 0x20 and Size 0x10; a negative start is not clamped
 * here.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    /// <summary>
    /// 集成电路配置内存
    /// </summary>
    internal class Ny8ConfigBlockMemory : AbstractScriptMemory
    {
        public Ny8ConfigBlockMemory(IMicronMaskRom micron)
            : base(micron, AutoSectionName.ConfigBlock)
        {
            Start = micron.ReservedRomStartAddress * 2;
            Size = (micron.ReservedRomEndAddress - micron.ReservedRomStartAddress) * 2;
            Define = false;
        }
    }
}
