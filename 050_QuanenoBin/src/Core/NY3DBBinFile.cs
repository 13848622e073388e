/*
 * NY3DB pair whose view turns on the mode-switch and OKY2 checks and reads the play-speed bytes at
 * 0x21E and 0x21F.
 */
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY3DBBinFile : NY3BinFile
    {
        public NY3DBBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {
        }
    }
    
    internal class NY3DBViewBinFile : NY3BViewBinFile
    {
        internal NY3DBViewBinFile(absNY3PastBinFileReader binFileReader)
            : base(binFileReader)
        {
        }

        internal NY3DBViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
        }

        /// <summary>
        /// With this on, an OTP image whose raw mode bits trigger VerifiyModeSwitch must carry that
        /// method's fixed byte patterns.
        /// </summary>
        protected override bool VerifiyMinBody { get { return true; } }

        protected override bool VerifiyUseOKY2 { get { return true; } }

        protected override int[] PlaySpeedAddress { get { return new[] { 0x21E, 0x21F }; } }
    }
}
