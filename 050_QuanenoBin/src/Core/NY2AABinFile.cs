/*
 * NY2 bin file variant that reuses NY2BinFile unchanged, except that its matrix sentence type list
 * is always a new empty array.
 */
using Quaneno.Bin.Core.Options;
using System.Reflection;

namespace Quaneno.Bin.Core
{
    public class NY2AABinFile : NY2BinFile
    {
        public NY2AABinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, Quaneno.Core.QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        { }

        protected override MatrixSentenceType[] MatrixSentenceTypes
        {
            get { return new MatrixSentenceType[] { }; }
        }
    }
}
