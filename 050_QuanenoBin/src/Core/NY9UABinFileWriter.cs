/*
 * Specializes MicronsBinFileWriter for one chip family. It wraps the nyasm bin info in its
 * matching RIFF info type and writes nothing extra in the Microns-specific step.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class NY9UABinFileWriter : MicronsBinFileWriter
    {
        internal NY9UABinFileWriter(Stream outStream, NY9UABinFile binFile) : base(outStream, binFile) { }

        internal NY9UABinFileWriter(string path, NY9UABinFile binFile) : base(path, binFile) { }

        protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo)
        {
            return new QuanenoRiffNY9UABinFileInfo(nyasmBinFileInfo);
        }

        protected override void TryMicronsWrite()
        {
        }
    }
}
