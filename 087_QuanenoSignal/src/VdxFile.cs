/*
 * Holds a VDX signal file; both constructors give Info a fresh default VdxFileInfo, and the
 * internal one also passes Quaneno header info to the base.
 */
using Quaneno.Core;
using Quaneno.Signal.Core;

namespace Quaneno.Signal
{
    public class VdxFile : absSignalFile
    {
        public override FileType FileType => FileType.VDX;

        public VdxFileInfo Info { get; internal set; }

        public VdxFile()
        {
            Initialization();
        }

        internal VdxFile(QuanenoRiffFileInfo quanenoInfo)
            : base(quanenoInfo)
        {
            Initialization();
        }

        private void Initialization()
        {
            Info = new VdxFileInfo();
        }
    }
}
