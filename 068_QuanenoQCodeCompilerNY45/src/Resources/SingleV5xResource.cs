/*
 * Marks a V5x file resource. Equals accepts SingleV5xResource or a subclass such as the instrument
 * source before base equality, and the hash mixes in a class-specific constant.
 */
using Quaneno.QCode.Compiler.Resources;
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    internal class SingleV5xResource : SingleFileResource
    {
        public SingleV5xResource(String filename) : base(filename)
        {
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SingleV5xResource))
            {
                return false;
            }
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), 0x1_4D_CD_25_AC_05L);
        }
    }
}
