/*
 * A scale-type memory of 2048 bytes at 4096, right after the diff-scale memory, so the two
 * together cover 2048 to 6144.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class Ny5NonDiffScaleMemory : AbstractScriptMemory
    {
        public Ny5NonDiffScaleMemory(IMicronMaskRom micron)
            : base(micron, AutoSectionName.NonDiffScale)
        {
            Start = 4096;
            Size = 2048;
            Type = ScriptMemType.Scale;
            Define = false;
        }
    }
}
