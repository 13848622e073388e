/*
 * A vector memory from 0 up to the reserved ROM start. For example, reserved start word 0x10 gives
 * Size 0x20 bytes.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class VectorMemory : AbstractScriptMemory
    {
        public VectorMemory(IMicronMaskRom micron)
            : base(micron, AutoSectionName.Vector)
        {
            Start = 0;
            Size = micron.ReservedRomStartAddress * 2;
            Define = false;
        }
    }
}
