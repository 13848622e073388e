/*
 * A special function register memory of 64 bytes from address 0. It ends at 0x40, where the zero
 * page begins.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys.TelteNix
{
    /// <summary>
    /// TelteNix、pFlash系列特殊功能寄存器内存
    /// </summary>
    internal class TelteNixSfrMemory : AbstractScriptMemory
    {
        public TelteNixSfrMemory(IMicronMaskRom micron)
            : base(micron, AutoSectionName.Sfr)
        {
            Start = 0;
            Size = 64;
            Output = true;
            Define = false;
        }
    }
}
