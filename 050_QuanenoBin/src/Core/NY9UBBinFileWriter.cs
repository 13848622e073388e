/*
 * Specializes MicronsBinFileWriter for any BaseBinFile. It wraps the nyasm bin info in its
 * matching RIFF info type and writes nothing extra in the Microns-specific step.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class NY9UBBinFileWriter : MicronsBinFileWriter
    {
        internal NY9UBBinFileWriter(Stream outStream, BaseBinFile binFile) : base(outStream, binFile) { }

        internal NY9UBBinFileWriter(string path, BaseBinFile binFile) : base(path, binFile) { }

        protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo)
        {
            return new QuanenoRiffNY9UBBinFileInfo(nyasmBinFileInfo);
        }

        protected override void TryMicronsWrite()
        {
        }
    }
}
