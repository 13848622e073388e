/*
 * Serializes an AppBin into a RIFF container when the writer is disposed: the main data as "xdat",
 * the file info as "xinf", one "xsud" chunk per modify-data entry, then any external chunks in
 * list order. The path-based constructor replaces the extension with the one for the file type,
 * then creates or truncates that file.
 */
using Quaneno.Core;
using Quaneno.Util;

using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Bin.Core
{
  internal class AppBinFileWriter : QuanenoRiffFileWriter
  {
    protected AppBin AppBinFile { get; }

    public AppBinFileWriter(Stream outStream, AppBin appBinFile) : base(outStream, appBinFile.QuanenoInfo)
    {
      AppBinFile = appBinFile;
    }
    public AppBinFileWriter(string path, AppBin appBinFile) : this(new FileStream(Path.ChangeExtension(path, EnumEx.GetFileTypeExtension(appBinFile.QuanenoInfo.FileType.FileType)), FileMode.Create), appBinFile)
    {
    }

    /// <summary>
    /// Nothing is written before Dispose, so the writer must be disposed to produce the file.
    /// </summary>
    public override void Dispose()
    {
      try
      {
        WriteChunkBy("xdat", new QuanenoRiffBytes(AppBinFile.MainData));
        WriteChunkBy("xinf", new QuanenoRiffAppBinFileInfo(AppBinFile.AppBinFileInfo));

        foreach (KeyValuePair<int, Tuple<int, byte[]>> chunk in AppBinFile.ModifyData)
          WriteChunkBy("xsud", new QuanenoRiffAppBinModifyData(chunk));

        foreach (IExternalRiffSerializable chunk in AppBinFile.ExternChunk)
          WriteChunkBy(chunk.GetChunkId(), chunk);
      }
      catch (FormatException ex)
      {
        throw new FormatException(ex.Message);
      }
      catch
      {
        throw new FormatException("not a Quaneno app bin file format.");
      }
      finally
      {
        base.Dispose();
      }
    }
  }
}
