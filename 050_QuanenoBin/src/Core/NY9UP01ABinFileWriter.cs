/*
 * Specializes MicronsBinFileWriter for stream output only. It wraps the nyasm bin info in its own
 * RIFF info type and writes nothing extra in the Microns step.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class NY9UP01ABinFileWriter : MicronsBinFileWriter
    {
        internal NY9UP01ABinFileWriter(Stream outStream, BaseBinFile binFile) : base(outStream, binFile) { }

        protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo)
        {
            return new QuanenoRiffNY9UP01ABinFileInfo(nyasmBinFileInfo);
        }

        protected override void TryMicronsWrite()
        {
        }
    }
}
