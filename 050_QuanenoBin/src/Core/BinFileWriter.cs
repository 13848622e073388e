/*
 * Common base for bin-file writers, which writes every chunk when the writer is disposed or
 * closed. Dispose writes the optional data, limit and license chunks. It then fills the checksum
 * fields and writes the info chunk. Next the subclass adds its own chunks through TryWrite, and
 * the external chunks come last. The Encrypt override chooses, by chunk id, between the
 * version-keyed cryptor and the base handling.
 */
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Util;

using System;
using System.IO;

namespace Quaneno.Bin.Core
{
  internal abstract class BinFileWriter : QuanenoRiffFileWriter
  {
    protected BaseBinFile BinFile { get; }

    protected BinFileWriter(Stream outStream, BaseBinFile binFile) : base(outStream, binFile.QuanenoInfo)
    {
      BinFile = binFile;
    }
    protected BinFileWriter(string path, BaseBinFile binFile) : this(new FileStream(Path.ChangeExtension(path, EnumEx.GetFileTypeExtension(binFile.QuanenoInfo.FileType.FileType)), FileMode.Create), binFile)
    {
    }

    private void WriteEvDataChunk(QuanenoRiffBytes bytes)
    {
      WriteChunkBy(BinFileChunkId.EvData_Encrypt.GetDescription(), bytes);
    }
    private void WriteOtpDataChunk(QuanenoRiffBytes bytes)
    {
      WriteChunkBy(BinFileChunkId.OtpData_Encrypt.GetDescription(), bytes);
    }
    private void WriteSPIDataChunk(QuanenoRiffBytes bytes)
    {
      WriteChunkBy(BinFileChunkId.SPIData_Encrypt.GetDescription(), bytes);
    }

    protected override void Encrypt(string chunkId, byte[] chunkData)
    {
      // The cryptor gets only the four data chunk ids, and only when EncryptVer is above 1. Info,
      // license and limit chunks fall to base.Encrypt. The key uses Version's major and minor, but
      // ToolVersion's when Version compares at or below 0.0. For example, Version 0.0 with
      // ToolVersion 3.2 gives a key of 3.2.0.0.
      if (BinFile.QuanenoInfo.EncryptVer > 1 &&
               (chunkId == BinFileChunkId.EvData_Encrypt.GetDescription() ||
               chunkId == BinFileChunkId.OtpData_Encrypt.GetDescription() ||
               chunkId == BinFileChunkId.SPIData_Encrypt.GetDescription() ||
               chunkId == BinFileChunkId.EEPROMData_Encrypt.GetDescription()))
        Cryptor.Encrypt(chunkData, new Quaneno.Core.Version(BinFile.QuanenoInfo.Version.CompareTo(0, 0) <= 0 ? BinFile.QuanenoInfo.ToolVersion.MajorNumber : BinFile.QuanenoInfo.Version.MajorNumber, BinFile.QuanenoInfo.Version.CompareTo(0, 0) <= 0 ? BinFile.QuanenoInfo.ToolVersion.MinorNumber : BinFile.QuanenoInfo.Version.MinorNumber, 0, 0));
      else
        base.Encrypt(chunkId, chunkData);
    }

    private void WriteLimitChunk(QuanenoRiffBinFileLimitInfo info)
    {
      WriteChunkBy(BinFileChunkId.Limit.GetDescription(), info);
    }
    private string WriteLicenseChunk(QuanenoRiffBinFileLicenseInfo info)
    {
      WriteChunkBy(BinFileChunkId.License_Encrypt.GetDescription(), info, out String License);
      return License;
    }

    public override void Dispose()
    {
      try
      {
        if (BinFile.EvData != null)
          WriteEvDataChunk(new QuanenoRiffBytes(BinFile.EvData));

        if (BinFile.OtpData != null)
          WriteOtpDataChunk(new QuanenoRiffBytes(BinFile.OtpData));

        if (BinFile.SPIData != null)
          WriteSPIDataChunk(new QuanenoRiffBytes(BinFile.SPIData));

        if (BinFile.LimitInfo != null)
          WriteLimitChunk(new QuanenoRiffBinFileLimitInfo(BinFile.LimitInfo));

        // The value returned through the out parameter is stored as LicenseChecksum before the
        // info chunk below is serialized.
        if (BinFile.Licenses != null && BinFile.Licenses.Count > 0)
          BinFile.BinFileInfo.LicenseChecksum = WriteLicenseChunk(new QuanenoRiffBinFileLicenseInfo(new LicenseInformation(BinFile.Licenses)));

        // Write Info 
        int codeChecksumVersion = 0;
        // The checksum version comes from the mask ROM entry for the chip. An Id of -1 means no
        // mask ROM matched, so the OTP entry is tried, and if neither matches the version stays 0.
        IMaskRom maskRom = MaskRomManager.GetBody(BinFile.BinFileInfo.Chip);
        if ((int)maskRom.Id != -1)
        {
          codeChecksumVersion = maskRom.CodeChecksumVersion;
        }
        else
        {
          Otp otp = OtpManager.GetBody(BinFile.BinFileInfo.Chip);
          if (otp.Id != OtpId.None)
            codeChecksumVersion = otp.CodeChecksumVersion;
        }

        // These fields are set before the info chunk is written so that they appear in it. The
        // checksum covers GetCodeChecksumBuffer's output, which subclasses may extend.
        BinFile.BinFileInfo.Checksum = CalculateCodeChecksum(BinFile, codeChecksumVersion);
        BinFile.BinFileInfo.License = BinFile.Licenses != null && BinFile.Licenses.Count > 0;
        BinFile.BinFileInfo.CodeChecksumVersion = codeChecksumVersion;
        WriteChunkBy(BinFileChunkId.Info_Encrypt.GetDescription(), new QuanenoRiffBinFileInfo(BinFile.BinFileInfo));


        TryWrite();
        foreach (IExternalRiffSerializable chunk in BinFile.ExternChunk)
          WriteChunkBy(chunk.GetChunkId(), chunk);
      }
      catch (FormatException ex)
      {
        throw new FormatException(ex.Message);
      }
      catch
      {
        throw new FormatException("not a Quaneno bin file format.");
      }
      finally
      {
        base.Dispose();
      }
    }
    protected abstract void TryWrite();

    private string CalculateCodeChecksum(BaseBinFile binFile, int codeChecksumVersion)
    {
      return OptionFactory.CalculateCodeChecksum(GetCodeChecksumBuffer(binFile), codeChecksumVersion);
    }
    /// <summary>
    /// Concatenates EvData and then OtpData, skipping either one when it is null; SPIData is not
    /// included. With 4 bytes of EvData and 2 of OtpData, the result is 6 bytes with OtpData at
    /// offset 4.
    /// </summary>
    protected virtual byte[] GetCodeChecksumBuffer(BaseBinFile binFile)
    {
      byte[] result = { };
      int srcPostion = 0;
      if (BinFile.EvData != null)
      {
        Array.Resize(ref result, result.Length + BinFile.EvData.Length);
        Buffer.BlockCopy(BinFile.EvData, 0, result, srcPostion, BinFile.EvData.Length);
        srcPostion = result.Length;
      }
      if (BinFile.OtpData != null)
      {
        Array.Resize(ref result, result.Length + BinFile.OtpData.Length);
        Buffer.BlockCopy(BinFile.OtpData, 0, result, srcPostion, BinFile.OtpData.Length);
      }

      return result;
    }

    /// <summary>
    /// Close and Dispose do the same work, so either one writes the file.
    /// </summary>
    public override void Close()
    {
      Dispose();
    }
  }
}
