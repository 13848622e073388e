/*
 * Stack RAM of 256 bytes at 0x100, ending at 0x200 where the LCD buffer starts. It holds the
 * stack, stack_buffer and data segments, which share one start address and copy Define true and
 * Omission false.
 */
using Quaneno.Assembly.Chips;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys.TelteNix
{
    /// <summary>
    /// TelteNix、pFlash系列堆栈内存
    /// </summary>
    internal class TelteNixStackSRam : AbstractScriptMemory
    {
        public TelteNixStackSRam(IMicronMaskRom micron)
            : base(micron, AutoSectionName.StackSRam)
        {
            Start = 0x100;
            Size = 256;
            Output = true;
            Define = true;
            var chip = MicronChipManager.GetChip(micron.Id);
            var invalidmem = chip.
                Sfrs.
                NotImplMem.
                Find(x => x.Name == "invalid_stack");
            var startAddr = Start;
            // 如果存在无效堆栈，从此内存末尾开始分配堆栈内存
            if (invalidmem != null)
            {
                // The segments move past the chip's not-implemented area named invalid_stack. For
                // example, an EndAddr of 0x13F makes them start at 0x140.
                startAddr = invalidmem.EndAddr + 1;
            }
            ScriptSegments.Add(new ScriptSegment(
                "stack", Name, startAddr) { Define = Define, Omission = Omission });
            ScriptSegments.Add(new ScriptSegment(
                "stack_buffer", Name, startAddr) { Define = Define, Omission = Omission });
            ScriptSegments.Add(new ScriptSegment(
                "data", Name, startAddr) { Define = Define, Omission = Omission });
        }
    }
}
