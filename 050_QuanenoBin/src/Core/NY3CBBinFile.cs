/*
 * Public NY3CB file class plus a view that keeps the default checks but reads the play-speed flag
 * from other EV addresses.
 */
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY3CBBinFile : NY3BinFile
    {
        public NY3CBBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {
        }
    }
    
    internal class NY3CBViewBinFile : NY3BViewBinFile
    {
        /// <summary>
        /// Unlike the getters in the other views, this array is created once per instance.
        /// </summary>
        protected override int[] PlaySpeedAddress { get; } = new[] { 0xFE, 0xFF };

        internal NY3CBViewBinFile(absNY3PastBinFileReader binFileReader)
            : base(binFileReader)
        {
        }

        internal NY3CBViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
        }
    }
}
