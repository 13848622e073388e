/*
 * Base for writers of bin files that carry Nyasm info. The sealed TryWrite writes an "xasi" chunk
 * built by the subclass's serializer and then calls the subclass hook. The code checksum buffer is
 * widened with OTP and EEPROM data held in external chunks.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
  internal abstract class MicronsBinFileWriter : BinFileWriter
  {
    /// <summary>
    /// A bin file that is not a MicronsBinFile yields null here, which makes TryWrite fail, and
    /// Dispose reports that as a FormatException.
    /// </summary>
    private MicronsBinFile NyasmBinFile => BinFile as MicronsBinFile;

    internal MicronsBinFileWriter(Stream outStream, BaseBinFile binFile) : base(outStream, binFile) { }
    internal MicronsBinFileWriter(string path, BaseBinFile binFile) : base(path, binFile) { }

    protected abstract absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo);
    protected abstract void TryMicronsWrite();

    protected sealed override void TryWrite()
    {
      WriteChunkBy("xasi", QuanenoRiffNyasmBinFile(NyasmBinFile.NyasmBinFileInfo));

      TryMicronsWrite();
    }

    protected override byte[] GetCodeChecksumBuffer(BaseBinFile binFile)
    {
      byte[] result = base.GetCodeChecksumBuffer(binFile);

      // Appends, in ExternChunk order, the bytes of each external chunk whose id matches one of
      // these four and that has non-null Bytes. For example, 6 base bytes plus a 3-byte EEPROM
      // chunk give 9 bytes.
      foreach (IExternalRiffSerializable chunk in BinFile.ExternChunk)
        foreach (ChunkId id in new[] { ChunkId.OtpData_Encrypt, ChunkId.OtpData, ChunkId.EEPROMData_Encrypt, ChunkId.EEPROMData })
          if (chunk.GetChunkId() == id.GetDescription())
            if ((chunk as IExternalDataRiffSerializable)?.Bytes != null)
            {
              int srcPostion = result.Length;
              System.Array.Resize(ref result, result.Length + (chunk as IExternalDataRiffSerializable).Bytes.Length);
              System.Buffer.BlockCopy((chunk as IExternalDataRiffSerializable).Bytes, 0, result, srcPostion, (chunk as IExternalDataRiffSerializable).Bytes.Length);
            }

      return result;
    }
  }
}
