/*
 * Bin-file writer whose TryWrite adds nothing, so its output holds only the chunks that
 * BinFileWriter writes.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
  internal class LimitWriteTimeBinFileWriter : BinFileWriter
  {
    public LimitWriteTimeBinFileWriter(Stream outStream, BaseBinFile binFile) : base(outStream, binFile) { }
    public LimitWriteTimeBinFileWriter(string path, BaseBinFile binFile) : base(path, binFile) { }

    protected override void TryWrite()
    {

    }
  }
}
