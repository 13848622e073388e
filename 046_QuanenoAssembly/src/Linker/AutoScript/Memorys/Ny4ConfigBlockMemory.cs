/*
 * A config block whose Size is cut so that it ends at byte 2048, where the scale memories begin.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class Ny4ConfigBlockMemory : ConfigBlockMemory
    {
        public Ny4ConfigBlockMemory(IMicronMaskRom micron)
            : base(micron)
        {
            Size = 2048 - Start;
            Define = false;
        }
    }
}
