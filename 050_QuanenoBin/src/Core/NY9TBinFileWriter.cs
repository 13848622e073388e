/*
 * Specializes MicronsBinFileWriter for one chip family. It wraps the nyasm bin info in its
 * matching RIFF info type and writes nothing extra in the Microns-specific step.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class NY9TBinFileWriter : MicronsBinFileWriter
    {
        internal NY9TBinFileWriter(Stream outStream, NY9TBinFile binFile) : base(outStream, binFile) { }

        internal NY9TBinFileWriter(string path, NY9TBinFile binFile) : base(path, binFile) { }

        protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo)
        {
            return new QuanenoRiffNY9TBinFileInfo(nyasmBinFileInfo);
        }

        protected override void TryMicronsWrite()
        {
        }
    }
}
