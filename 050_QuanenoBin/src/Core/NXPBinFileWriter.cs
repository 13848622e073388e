/*
 * A writer that reuses the Microns write path, but wraps the file info in the NXP RIFF info type
 * and replaces the Microns-specific write step with an empty one.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    internal class NXPBinFileWriter : MicronsBinFileWriter
    {
        internal NXPBinFileWriter(Stream outStream,BaseBinFile binFile)
            : base(outStream,binFile)
        {

        }

        internal NXPBinFileWriter(string path, BaseBinFile binFile)
            : base(path, binFile)
        {

        }

        protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo)
        {
            return new QuanenoRiffNXPBinFileInfo(nyasmBinFileInfo);
        }

        protected override void TryMicronsWrite()
        {
        }
    }
}
