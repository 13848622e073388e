/*
 * A 32-byte interrupt vector memory at 0x7E0, ending at 0x800 where program memory starts. Each
 * vector segment is two bytes apart.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys.TelteNix
{
    /// <summary>
    /// TelteNix、pFlash系列中的中断向量内存
    /// </summary>
    internal class TelteNixIntVector : AbstractScriptMemory
    {
        public TelteNixIntVector(IMicronMaskRom micron)
            : base(micron, AutoSectionName.Vector)
        {
            Start = 0x7E0;
            Size = 32;
            Define = false;
            AddSegment("tm2_int", 0x7E0);
            AddSegment("tm1_int", 0x7E2);
            AddSegment("tm0_int", 0x7E4);
            AddSegment("ft_int", 0x7E6);
            AddSegment("st_int", 0x7E8);
            AddSegment("ext_int", 0x7EA);
            AddSegment("adc_int", 0x7EC);
            AddSegment("ksb_int", 0x7EE);
            // The eight interrupt entries fill 0x7E0 to 0x7EE, and these last three take the top
            // slots, 0x7FA to 0x7FE.
            AddSegment("nmib", 0x7FA);
            AddSegment("resb", 0x7FC);
            AddSegment("brk", 0x7FE);
        }
    }
}
