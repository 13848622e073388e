/*
 * Marks a V4x file resource. Equals rejects any object that is not a SingleV4xResource before base
 * equality, and the hash mixes a class-specific constant into the base hash.
 */
using Quaneno.QCode.Compiler.Resources;
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    internal class SingleV4xResource : SingleFileResource
    {
        public SingleV4xResource(String filename) : base(filename)
        {
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SingleV4xResource)) return false;
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), 0x16_3E_C1);
        }
    }
}
