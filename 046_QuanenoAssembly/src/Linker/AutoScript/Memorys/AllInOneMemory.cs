/*
 * The Program section as one region spanning the whole ROM from 0. The byte size is words times
 * two, so 4096 words give 8192.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class AllInOneMemory : AbstractScriptMemory
    {
        public AllInOneMemory(IMicronMaskRom micron)
            : base(micron, AutoSectionName.Program)
        {
            Start = 0;
            Size = micron.RomSizeInWord * 2;
            Define = false;
        }
    }
}
