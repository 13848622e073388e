/*
 * Marks a T5x file resource. Equals rejects any object that is not a SingleT5xResource before
 * deferring to base equality, and the hash mixes in a class-specific constant.
 */
using Quaneno.QCode.Compiler.Resources;
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    internal class SingleT5xResource : SingleFileResource
    {
        public SingleT5xResource(String filename) : base(filename)
        {
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SingleT5xResource)) return false;
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), 0x11_70_25);
        }
    }
}
