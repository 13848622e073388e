/*
 * A scale-type memory of 1024 bytes at address 2048, named from the Bit4Scale section, ending at
 * 3072.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class Ny4Bit4ScaleMemory : AbstractScriptMemory
    {
        public Ny4Bit4ScaleMemory(IMicronMaskRom micron)
            : base(micron, AutoSectionName.Bit4Scale)
        {
            Start = 2048;
            Size = 1024;
            Type = ScriptMemType.Scale;
            Define = false;
        }
    }
}
