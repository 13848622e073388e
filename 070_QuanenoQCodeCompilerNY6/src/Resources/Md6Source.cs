/*
 * Single-file md6 source. Equality requires both objects to be Md6Source before deferring to the
 * base comparison, and the hash mixes the base hash with a fixed constant different from the one
 * V6xSource uses.
 */
using System;
using Quaneno.QCode.Compiler.Resources;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
    class Md6Source : SingleFileResource
    {
        public Md6Source(string filename)
            : base(filename)
        {

        }

        public override bool Equals(object obj)
        {
            if (!(obj is Md6Source)) return false;
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), 836833);
        }
    }
}
