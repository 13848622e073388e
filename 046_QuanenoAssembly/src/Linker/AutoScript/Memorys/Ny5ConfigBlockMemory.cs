/*
 * A config block whose Size is cut so that it ends at byte 2048, where the diff-scale memory
 * starts.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class Ny5ConfigBlockMemory : ConfigBlockMemory
    {
        public Ny5ConfigBlockMemory(IMicronMaskRom micron)
            : base(micron)
        {
            Size = 2048 - Start;
            Define = false;
        }
    }
}
