/*
 * A scale-type memory of 1024 bytes at 3072, which is right where the Bit4 scale memory ends (2048
 * + 1024).
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class Ny4Bit5ScaleMemory : AbstractScriptMemory
    {
        public Ny4Bit5ScaleMemory(IMicronMaskRom micron)
            : base(micron, AutoSectionName.Bit5Scale)
        {
            Start = 3072;
            Size = 1024;
            Type = ScriptMemType.Scale;
            Define = false;
        }
    }
}
