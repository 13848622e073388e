/*
 * NY3PE pair whose view reads play speed at 0xFE and 0xFF and keeps the mode-switch check off. It
 * checks OKY2 only for files that define an OKY2 pin.
 */
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY3PEBinFile : NY3BinFile
    {
        public NY3PEBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {
        }
    }

    internal class NY3PEViewBinFile : NY3BViewBinFile
    {
        protected override int[] PlaySpeedAddress { get; } = new[] { 0xFE, 0xFF };

        internal NY3PEViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
        }

        protected override bool VerifiyMinBody { get { return false; } }

        /// <summary>
        /// Files without an OKY2 pin skip the fewer-than-three-pins refusal.
        /// </summary>
        protected override bool VerifiyUseOKY2 { get { return Pins.ContainsKey(PinType.OKY2); } }
    }
}
