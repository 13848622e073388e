/*
 * Wraps one user file as a V7x resource, which SourceUtil builds for Vnx voice files. Equality
 * first requires the other object to be a SingleV7xResource and then uses the base comparison, and
 * the hash combines the base hash with a class-specific constant.
 */
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.VALRATRA.Resources
{
    class SingleV7xResource : SingleFileResource
    {
        public SingleV7xResource(string filename) : base(filename) { }

        #region Object Override

        public override bool Equals(object obj)
        {
            if (!(obj is SingleV7xResource))
            {
                return false;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), 11834717);
        }

        #endregion

    }
}
