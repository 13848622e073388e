/*
 * Wraps one user file as an Md3 resource. Two instances are equal only when both are
 * SingleMd3Resource and the base file comparison agrees, and the hash mixes the base hash with
 * this class's own constant.
 */
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA.Resources
{
    class SingleMd3Resource : SingleFileResource
    {

        public SingleMd3Resource(string filename) : base(filename) { }

        #region Object Override

        public override bool Equals(object obj)
        {
            if (!(obj is SingleMd3Resource))
            {
                return false;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), 101573509);
        }

        #endregion
    }
}
