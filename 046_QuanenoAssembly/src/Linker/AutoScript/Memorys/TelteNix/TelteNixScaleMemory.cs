/*
 * A 512-byte scale table at 0x800, split into scale_l at 0x800 and scale_h at 0x900. Define is set
 * before AddSegment so that both segments copy true.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys.TelteNix
{
    /// <summary>
    /// TelteNix、pFlash系列刻度缓冲区
    /// </summary>
    internal class TelteNixScaleMemory : AbstractScriptMemory
    {
        public TelteNixScaleMemory(IMicronMaskRom micron)
            : base(micron, AutoSectionName.ScaleTable)
        {
            Start = 0x800;
            Size = 512;
            Type = ScriptMemType.Scale;
            Define = true;
            AddSegment("scale_l", 0x800);
            AddSegment("scale_h", 0x900);
        }
    }
}
