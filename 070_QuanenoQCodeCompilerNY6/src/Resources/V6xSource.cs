/*
 * Single-file v6x source. Equality requires both objects to be V6xSource before the base
 * comparison, and the hash mixes the base hash with its own fixed constant.
 */
using System;
using Quaneno.QCode.Compiler.Resources;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
    class V6xSource : SingleFileResource
    {
        public V6xSource(string filename)
            : base(filename)
        {

        }

        public override bool Equals(object obj)
        {
            if (!(obj is V6xSource)) return false;
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), 110059);
        }
    }
}
