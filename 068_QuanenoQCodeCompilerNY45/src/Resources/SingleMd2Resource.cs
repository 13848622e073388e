/*
 * Marks an MD2 file resource. Equals requires a SingleMd2Resource and then defers to base file
 * equality, and the hash mixes a class-specific constant into the base hash.
 */
using Quaneno.QCode.Compiler.Resources;
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    internal class SingleMd2Resource : SingleFileResource {

        public SingleMd2Resource(String filename):base(filename)
        {
        }

        public override bool Equals(object obj)
        {
            if(!(obj is SingleMd2Resource))
            {
                return false;
            }
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), 0xF_42_78_1F_12_25L);
        }
    }
}
