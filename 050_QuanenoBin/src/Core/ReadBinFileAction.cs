/*
 * Turns a bin file stream into a BinFileResult. It tries the current reader first and falls back
 * to readers for older files, turning every failure into an error code. BaseBinFileReader inspects
 * the stream first. For a past-limit file it records the whole-stream length and a 24-bit byte
 * sum, then throws on purpose to reach the fallback path. Otherwise it picks a debug or a regular
 * reader by chip series. Each file that is produced must pass the same rule: outside SP_OTP, a
 * mask chip needs a MaskPN and a non-mask chip needs an OtpPN, or the result is INVALID_BIN_FILE.
 * When ReleaseStream is true, the stream is disposed on the paths that return.
 */
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class ReadBinFileAction : IBinFileAction<BinFileResult>
    {
        protected Stream Stream { get; }
        protected bool ReleaseStream { get; }

        /// <summary>
        /// releaseStream decides whether Execute disposes the stream. Pass false to keep using the
        /// stream afterwards.
        /// </summary>
        internal ReadBinFileAction(Stream stream, bool releaseStream = true)
        {
            this.Stream = stream;
            this.ReleaseStream = releaseStream;
        }

        public BinFileResult Execute()
        {
            BaseBinFileReader reader = null;
            uint oldChecksum = 0;
            long length = 0;
            try
            {
                try
                {
                    reader = new BaseBinFileReader(this.Stream, false);
                    this.Stream.Position = 0;
                    if (reader.IsPastLimitBinFile)
                    {
                        length = this.Stream.Length;
                        long postion = Stream.Position;
                        Stream.Position = 0;
                        byte[] buff = new byte[Stream.Length];
                        Stream.Read(buff, 0, buff.Length);
                        // The checksum adds every byte into a uint that wraps, then keeps only the
                        // low 24 bits. For example, bytes FF, 01 and 02 give 0x102, and a sum of
                        // 0x01234567 becomes 0x234567.
                        oldChecksum = buff.Aggregate(0u, (current, t) => current + t);
                        oldChecksum &= 0xFFFFFF;
                        Stream.Position = postion;
                        // This throw is not a FaultException and has no inner exception, so it
                        // lands in the general catch and goes on to the past-limit branch there,
                        // carrying oldChecksum and length.
                        throw new Exception("舊版本的限制燒錄次數二進制檔案");
                    }
                    // DEBUG_BIN files get a debug reader chosen by chip series alone. All other
                    // files also pass the chip to the factory.
                    BinFileReader binFileReader = reader.Info.FileType.FileType == FileType.DEBUG_BIN ? ReaderFactory.GetDebugBinFileReader(reader.BinFileInfo.ChipSeries, this.Stream, false) : ReaderFactory.GetBinFileReader(reader.BinFileInfo.ChipSeries, reader.BinFileInfo.Chip, this.Stream, false);
                    if (binFileReader?.BinFile != null)
                    {
                        if (this.ReleaseStream)
                        {
                            this.Stream.Dispose();
                        }
                        // This is the shared validity rule. Outside SP_OTP, a mask chip with
                        // MaskPN NotUsed is invalid, and a non-mask chip with OtpPN NotUsed is
                        // invalid.
                        if (binFileReader.BinFile.Chip.ChipFamily != ChipFamily.SP_OTP && binFileReader.BinFile.Chip.IsMaskChip && binFileReader.BinFile.Chip.MaskPN == MaskRomId.NotUsed)
                        {
                            return new BinFileResult(BinFileErrorCode.INVALID_BIN_FILE);
                        }
                        if (binFileReader.BinFile.Chip.ChipFamily != ChipFamily.SP_OTP && !binFileReader.BinFile.Chip.IsMaskChip && binFileReader.BinFile.Chip.OtpPN == OtpId.NotUsed)
                        {
                            return new BinFileResult(BinFileErrorCode.INVALID_BIN_FILE);
                        }
                        return new BinFileResult(binFileReader.BinFile);
                    }
                }
                catch (FaultException<BinFileErrorCode> ex)
                {
                    if (this.ReleaseStream)
                    {
                        this.Stream.Dispose();
                    }
                    return new BinFileResult(ex.Code);
                }
                catch (Exception ex)
                {
                    // A bin-file fault wrapped inside another exception is unwrapped, and its code
                    // is returned instead of trying the older readers.
                    var innerError = ex.InnerException as FaultException<BinFileErrorCode>;
                    if (innerError != null)
                    {
                        if (this.ReleaseStream)
                        {
                            this.Stream.Dispose();
                        }
                        return new BinFileResult(innerError.Code);
                    }
                    try
                    {
                        // A past-limit file with EV data is rebuilt as a BinFileMemoryStream and
                        // read with the limit info, the 24-bit checksum and the original length
                        // captured before the throw.
                        if (reader?.IsPastLimitBinFile == true && reader.EvData != null)
                        {
                            if (this.ReleaseStream)
                            {
                                this.Stream.Dispose();
                            }
                            BinFileMemoryStream ms = new BinFileMemoryStream(reader.EvData, Stream);
                            PastBaseBinFileReader pastReader = new PastBaseBinFileReader(ms);
                            // The base past reader is created only to learn the chip series. The
                            // factory then returns the series-specific reader that actually parses
                            // the file.
                            pastReader = ReaderFactory.GetPastBinFileReader(pastReader.ChipSeries, ms, Tuple.Create(reader.LimitInfo, oldChecksum, length));
                            if (this.ReleaseStream)
                            {
                                this.Stream.Dispose();
                            }
                            if (pastReader.BinFile != null)
                            {
                                if (pastReader.BinFile.Chip.ChipFamily != ChipFamily.SP_OTP && pastReader.BinFile.Chip.IsMaskChip && pastReader.BinFile.Chip.MaskPN == MaskRomId.NotUsed)
                                {
                                    return new BinFileResult(BinFileErrorCode.INVALID_BIN_FILE);
                                }
                                if (pastReader.BinFile.Chip.ChipFamily != ChipFamily.SP_OTP && !pastReader.BinFile.Chip.IsMaskChip && pastReader.BinFile.Chip.OtpPN == OtpId.NotUsed)
                                {
                                    return new BinFileResult(BinFileErrorCode.INVALID_BIN_FILE);
                                }
                                return new BinFileResult(pastReader.BinFile);
                            }
                            // Reaching here yields a NO_ERROR result that holds no bin file.
                            return new BinFileResult(BinFileErrorCode.NO_ERROR);
                        }
                        // Any other failure is retried as an older-format file read straight from
                        // the original stream.
                        PastBaseBinFileReader baseReader = new PastBaseBinFileReader(this.Stream);
                        baseReader = ReaderFactory.GetPastBinFileReader(baseReader.ChipSeries, this.Stream);
                        if (this.ReleaseStream)
                        {
                            this.Stream.Dispose();
                        }
                        if (baseReader.BinFile != null)
                        {
                            if (baseReader.BinFile.Chip.ChipFamily != ChipFamily.SP_OTP && baseReader.BinFile.Chip.IsMaskChip && baseReader.BinFile.Chip.MaskPN == MaskRomId.NotUsed)
                            {
                                return new BinFileResult(BinFileErrorCode.INVALID_BIN_FILE);
                            }
                            if (baseReader.BinFile.Chip.ChipFamily != ChipFamily.SP_OTP && !baseReader.BinFile.Chip.IsMaskChip && baseReader.BinFile.Chip.OtpPN == OtpId.NotUsed)
                            {
                                return new BinFileResult(BinFileErrorCode.INVALID_BIN_FILE);
                            }
                            return new BinFileResult(baseReader.BinFile);
                        }
                        return new BinFileResult(BinFileErrorCode.NO_ERROR);
                    }
                    catch (FaultException<BinFileErrorCode> typeEx)
                    {
                        if (this.ReleaseStream)
                        {
                            this.Stream.Dispose();
                        }
                        return new BinFileResult(typeEx.Code);
                    }
                    catch (Exception inEx)
                    {
                        var errorCode = inEx.InnerException as FaultException<BinFileErrorCode>;
                        if (this.ReleaseStream)
                        {
                            this.Stream.Dispose();
                        }
                        // Without a wrapped fault code, a failure of the older readers is reported
                        // as INVALID_BIN_FILE.
                        return errorCode == null ? new BinFileResult(BinFileErrorCode.INVALID_BIN_FILE) : new BinFileResult(errorCode.Code);
                    }
                }
                // This is reached when the current reader produced no file and threw nothing.
                return new BinFileResult(BinFileErrorCode.INVALID_BIN_FILE);
            }
            catch (FaultException<BinFileErrorCode> outerEx)
            {
                if (this.ReleaseStream)
                {
                    this.Stream.Dispose();
                }
                return new BinFileResult(outerEx.Code);
            }
            catch
            {
                if (this.ReleaseStream)
                {
                    this.Stream.Dispose();
                }
                return new BinFileResult(BinFileErrorCode.INVALID_BIN_FILE);
            }
        }
    }
}
