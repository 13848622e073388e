/*
 * The base config block plus two fixed-offset segments: test_int_vect at 64 and test_program at
 * 192.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class NY6ConfigBlockMemory : ConfigBlockMemory
    {
        public NY6ConfigBlockMemory(IMicronMaskRom micron)
            : base(micron)
        {
            AddSegment("test_int_vect", 64);
            AddSegment("test_program", 192);
        }
    }
}
