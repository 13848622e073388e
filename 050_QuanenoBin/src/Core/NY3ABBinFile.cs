/*
 * Thin subclasses with no behaviour of their own. Three internal views over NY3AViewBinFile pass a
 * past-format reader to their base. The public NY3ABBinFile forwards file info, an optional
 * product attribute and a version to NY3BinFile. An internal NY3BViewBinFile view accepts either
 * reader type.
 */
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class NY3BAViewBinFile : NY3AViewBinFile
    {
        internal NY3BAViewBinFile(absNY3PastBinFileReader binFileReader)
            : base(binFileReader)
        {
        }
    }

    internal class NY3CAViewBinFile : NY3AViewBinFile
    {
        internal NY3CAViewBinFile(absNY3PastBinFileReader binFileReader)
            : base(binFileReader)
        {
        }
    }

    internal class NY3DAViewBinFile : NY3AViewBinFile
    {
        internal NY3DAViewBinFile(absNY3PastBinFileReader binFileReader)
            : base(binFileReader)
        {
        }
    }

    public class NY3ABBinFile : NY3BinFile
    {
        public NY3ABBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {
        }
    }
    
    internal class NY3ABViewBinFile : NY3BViewBinFile
    {
        internal NY3ABViewBinFile(absNY3PastBinFileReader binFileReader)
            : base(binFileReader)
        {
        }

        /// <summary>
        /// With this reader type the base constructor sets only the chip, so no raw EV or OTP data
        /// is registered here.
        /// </summary>
        internal NY3ABViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
        }
    }
}
