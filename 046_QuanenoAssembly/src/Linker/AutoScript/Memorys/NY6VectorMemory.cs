/*
 * A vector memory that also carries reset_vect at offset 0 and int_vect at offset 32.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class NY6VectorMemory : VectorMemory
    {
        public NY6VectorMemory(IMicronMaskRom micron)
            : base(micron)
        {
            AddSegment("reset_vect", 0);
            AddSegment("int_vect", 32);
        }
    }
}
