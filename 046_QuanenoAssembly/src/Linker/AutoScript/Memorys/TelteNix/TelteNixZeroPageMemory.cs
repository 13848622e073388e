/*
 * A zero-page memory of 0xC0 bytes at 0x40, ending at 0x100 where stack RAM starts. Omission is
 * set before the segments are created, so zeropage and zp_buffer carry it with Define true.
 */
using Quaneno.Assembly.Chips;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys.TelteNix
{
    /// <summary>
    /// TelteNix、pFlash系列零页内存
    /// </summary>
    internal class TelteNixZeroPageMemory : AbstractScriptMemory
    {
        public TelteNixZeroPageMemory(IMicronMaskRom micron)
            : base(micron, AutoSectionName.ZeroPage)
        {
            Start = 0x40; // 64
            Size = 0xC0; // 192
            Output = true;
            Define = true;
            Omission = true;
            var chip = MicronChipManager.GetChip(micron.Id);
            var invalidmem = chip.
                Sfrs.
                NotImplMem.
                Find(x => x.Name == "invalid_zp");
            var startAddr = Start;
            // 如果存在无效零页，从此内存末尾开始分配
            if (invalidmem != null)
            {
                // Both segments move past the chip's invalid_zp area. For example, an EndAddr of
                // 0x4F makes them start at 0x50.
                startAddr = invalidmem.EndAddr + 1;
            }
            ScriptSegments.Add(new ScriptSegment(
                "zeropage", Name, startAddr) { Define = Define, Omission = Omission });
            ScriptSegments.Add(new ScriptSegment(
                "zp_buffer", Name, startAddr) { Define = Define, Omission = Omission });
        }
    }
}
