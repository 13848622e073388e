/*
 * A scale-type memory of 2048 bytes from address 2048. It ends at 4096, where the non-diff scale
 * memory starts on Ny5 layouts.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class Ny5DiffScaleMemory : AbstractScriptMemory
    {
        public Ny5DiffScaleMemory(IMicronMaskRom micron)
            : base(micron, AutoSectionName.DiffScale)
        {
            Start = 2048;
            Size = 2048;
            Type = ScriptMemType.Scale;
            Define = false;
        }
    }
}
