/*
 * Writer for NY2 bin files. After the shared chunks it writes an "xqti" info chunk and checks that
 * voice, MIDI and mute sections exist. It then writes an "xsoa" chunk of source audio paths when
 * there are any.
 */
using Quaneno.Core;

using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
  internal class NY2BinFileWriter : BinFileWriter
  {
    private NY2BinFile NY2BinFile => BinFile as NY2BinFile;
    private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno NY2 bin file format.");

    internal NY2BinFileWriter(Stream outStream, NY2BinFile binFile) : base(outStream, binFile) { }
    internal NY2BinFileWriter(string path, NY2BinFile binFile) : base(path, binFile) { }

    protected sealed override void TryWrite()
    {
      WriteChunkBy("xqti", Factory.WriterFactory.GetQuanenoRiffNY2BinFileInfo(NY2BinFile));
      if (NY2BinFile.VoiceSections == null || NY2BinFile.MidiSections == null || NY2BinFile.MuteSections == null)
        throw ErrorMessageException;

      List<string> sourceAudioPaths = new List<string>();

      // Without explicit source paths, the non-empty FilePath of each MIDI section and then of
      // each voice section is collected. For example, MIDI paths [a] and voice paths ["", b] give
      // [a, b]. Explicit paths are used as given.
      if (NY2BinFile.SourceAudioPaths.Count <= 0)
      {
        sourceAudioPaths.AddRange(from section in NY2BinFile.MidiSections where !string.IsNullOrEmpty(section.FilePath) select section.FilePath);
        sourceAudioPaths.AddRange(from section in NY2BinFile.VoiceSections where !string.IsNullOrEmpty(section.FilePath) select section.FilePath);
      }
      else
        sourceAudioPaths = NY2BinFile.SourceAudioPaths;

      if (sourceAudioPaths.Count > 0)
        WriteChunkBy("xsoa", new QuanenoRiffSourceAudios(sourceAudioPaths));

      TryAsicsWrite();
    }
    protected void TryAsicsWrite()
    {
    }
  }
}
