/*
 * Writer for NY1 bin files. After the shared chunks it adds an "xqli" info chunk, and it requires
 * signal sections to be present.
 */
using System;
using System.IO;

using Quaneno.Core;

namespace Quaneno.Bin.Core
{
  internal class NY1BinFileWriter : BinFileWriter
  {
    private NY1BinFile NY1BinFile => BinFile as NY1BinFile;
    private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno NY1 bin file format.");

    internal NY1BinFileWriter(Stream outStream, NY1BinFile binFile) : base(outStream, binFile) { }
    internal NY1BinFileWriter(string path, NY1BinFile binFile) : base(path, binFile) { }

    protected sealed override void TryWrite()
    {
      WriteChunkBy("xqli", Factory.WriterFactory.GetQuanenoRiffNY1BinFileInfo(NY1BinFile));
      // This check runs after "xqli" is written, so a null SignalSections fails the write only
      // after that chunk.
      if (NY1BinFile.SignalSections == null)
        throw ErrorMessageException;
      TryAsicsWrite();
    }
    protected void TryAsicsWrite()
    {
    }
  }
}
