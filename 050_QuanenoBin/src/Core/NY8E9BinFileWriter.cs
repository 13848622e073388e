/*
 * Specializes MicronsBinFileWriter for one chip family. It wraps the nyasm bin info in its
 * matching RIFF info type and writes nothing extra in the Microns-specific step.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class NY8E9BinFileWriter : MicronsBinFileWriter
    {
        internal NY8E9BinFileWriter(Stream outStream, NY8F9BinFile binFile) : base(outStream, binFile) { }

        internal NY8E9BinFileWriter(string path, NY8F9BinFile binFile) : base(path, binFile) { }

        protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo)
        {
            return new QuanenoRiffNY8EBinFileInfo(nyasmBinFileInfo);
        }

        protected override void TryMicronsWrite()
        {
        }
    }
}
