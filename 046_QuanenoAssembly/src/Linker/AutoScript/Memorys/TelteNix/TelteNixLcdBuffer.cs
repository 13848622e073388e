/*
 * A 256-byte LCD buffer memory at 0x200. It ends at 0x300, where the test program memory starts.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys.TelteNix
{
    /// <summary>
    /// TelteNix、pFlash系列液晶驱动内存
    /// </summary>
    internal class TelteNixLcdBuffer : AbstractScriptMemory
    {
        public TelteNixLcdBuffer(IMicronMaskRom micron)
            : base(micron, AutoSectionName.LcdBuffer)
        {
            Start = 0x200;
            Size = 256;
            Output = true;
        }
    }
}
