/*
 * Marks a single-file resource as T9x. Equality also requires the same type, and the hash mixes a
 * fixed number with the base hash.
 */
using System;
using Quaneno.QCode.Compiler.Resources;

namespace Quaneno.QCode.Compiler.NY9T.Resources
{
    class SingleT9xResource : SingleFileResource
    {
        public SingleT9xResource(string filename)
            : base(filename)
        {
        }

        public override bool Equals(object obj)
        {
            return (obj is SingleT9xResource) && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return Quaneno.HashCodeHelper.GetHashCode(new object[] { 59359, base.GetHashCode() });
        }
    }
}
