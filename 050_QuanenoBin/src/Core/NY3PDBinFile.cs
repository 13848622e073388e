/*
 * NY3PD pair whose view has only the current-format constructor. It turns on the mode-switch and
 * OKY2 checks and uses play-speed bytes 0x21E and 0x21F.
 */
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY3PDBinFile : NY3BinFile
    {
        public NY3PDBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {
        }
    }
    
    internal class NY3PDViewBinFile : NY3BViewBinFile
    {
        internal NY3PDViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
        }

        protected override bool VerifiyMinBody { get { return true; } }

        protected override bool VerifiyUseIO1
        {
            get
            {
                Option<SwitchType> option;
                // The IO1 check applies when no OneWire option exists or it is Disabled. An
                // enabled OneWire lets bit 2 of byte 0x205 through.
                return !TryGetOption(OptionItem.OneWire, out option) || option.Value == SwitchType.Disabled;
            }
        }

        protected override bool VerifiyUseOKY2 { get { return true; } }

        protected override int[] PlaySpeedAddress { get { return new[] { 0x21E, 0x21F }; } }
    }
}
