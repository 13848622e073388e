/*
 * Writes an NX1 debug bin file as RIFF when the writer is disposed or closed. The info chunk comes
 * first, then the EvData chunk if there is one. The Encrypt override sends only the EvData chunk
 * to the version-keyed cryptor, and only when EncryptVer is above 1.
 */
using Quaneno.Core;
using Quaneno.Util;

using System;
using System.IO;

namespace Quaneno.Bin.Core
{
  internal class NX1DebugBinFileWriter : QuanenoRiffFileWriter
  {
    internal NX1DebugBinFile BinFile { get; }

    /// <summary>
    /// Constructors without a bin file leave BinFile null; Dispose then writes no chunks and Encrypt uses the base.
    /// </summary>
    public NX1DebugBinFileWriter(Stream outStream) : base(outStream) { }

    public NX1DebugBinFileWriter(Stream outStream, QuanenoRiffFileInfo info) : base(outStream, info) { }

    /// <summary>
    /// The same QuanenoInfo handed to the base is the one the encryption check reads later.
    /// </summary>
    internal NX1DebugBinFileWriter(Stream outStream, NX1DebugBinFile binFile) : base(outStream, binFile.QuanenoInfo)
    {
      BinFile = binFile;
    }
    internal NX1DebugBinFileWriter(string path, NX1DebugBinFile binFile) : this(new FileStream(Path.ChangeExtension(path, EnumEx.GetFileTypeExtension(binFile.QuanenoInfo.FileType.FileType)), FileMode.Create), binFile)
    {
    }

    #region Encrypt
    private void WriteEvDataChunk(QuanenoRiffBytes bytes)
    {
      WriteChunkBy(BinFileChunkId.EvData_Encrypt.GetDescription(), bytes);
    }

    protected override void Encrypt(string chunkId, byte[] chunkData)
    {
      // The key uses Version's major and minor, or ToolVersion's when Version compares at or below
      // 0.0. For example, Version 0.0 with ToolVersion 3.2 gives 3.2.0.0.
      if (BinFile != null && BinFile.QuanenoInfo.EncryptVer > 1 && chunkId == BinFileChunkId.EvData_Encrypt.GetDescription())
        Cryptor.Encrypt(chunkData, new Quaneno.Core.Version(BinFile.QuanenoInfo.Version.CompareTo(0, 0) <= 0 ? BinFile.QuanenoInfo.ToolVersion.MajorNumber : BinFile.QuanenoInfo.Version.MajorNumber, BinFile.QuanenoInfo.Version.CompareTo(0, 0) <= 0 ? BinFile.QuanenoInfo.ToolVersion.MinorNumber : BinFile.QuanenoInfo.Version.MinorNumber, 0, 0));
      else
        base.Encrypt(chunkId, chunkData);
    }
    #endregion

    public override void Dispose()
    {
      try
      {
        // Returning here still runs the finally block, so the base writer is disposed even when
        // nothing is written.
        if (BinFile == null)
          return;

        WriteChunkBy(BinFileChunkId.Info_Encrypt.GetDescription(), new QuanenoRiffBinFileInfo(BinFile.BinFileInfo));

        if (BinFile.EvData != null)
          WriteEvDataChunk(new QuanenoRiffBytes(BinFile.EvData));
      }
      catch (FormatException ex)
      {
        throw new FormatException(ex.Message);
      }
      catch
      {
        throw new FormatException("not a Quaneno nx1 debug bin file format.");
      }
      finally
      {
        base.Dispose();
      }
    }

    public override void Close()
    {
      Dispose();
    }
  }
}
