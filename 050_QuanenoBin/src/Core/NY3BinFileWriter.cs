/*
 * Writer for NY3 bin files. It writes an "xqsi" info chunk after the shared chunks and requires
 * voice sections. It adds an "xsoa" chunk of source audio paths when any exist.
 */
using Quaneno.Core;

using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
  internal class NY3BinFileWriter : BinFileWriter
  {
    private NY3BinFile NY3BinFile => BinFile as NY3BinFile;
    private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno NY3 bin file format.");

    internal NY3BinFileWriter(Stream outStream, NY3BinFile binFile) : base(outStream, binFile) { }
    internal NY3BinFileWriter(string path, NY3BinFile binFile) : base(path, binFile) { }

    protected sealed override void TryWrite()
    {
      WriteChunkBy("xqsi", Factory.WriterFactory.GetQuanenoRiffNY3BinFileInfo(NY3BinFile));
      if (NY3BinFile.VoiceSections == null)
        throw ErrorMessageException;

      List<string> sourceAudioPaths = new List<string>();

      // When SourceAudioPaths is empty, the non-empty FilePath of each voice section is used
      // instead, in section order. If the result is empty, no "xsoa" chunk is written.
      if (NY3BinFile.SourceAudioPaths.Count <= 0)
      {
        sourceAudioPaths.AddRange(from section in NY3BinFile.VoiceSections where !string.IsNullOrEmpty(section.FilePath) select section.FilePath);
      }
      else
        sourceAudioPaths = NY3BinFile.SourceAudioPaths;

      if (sourceAudioPaths.Count > 0)
        WriteChunkBy("xsoa", new QuanenoRiffSourceAudios(sourceAudioPaths));

      TryAsicsWrite();
    }
    protected void TryAsicsWrite()
    {
    }
  }
}
