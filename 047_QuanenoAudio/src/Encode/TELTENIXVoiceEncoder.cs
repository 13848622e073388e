/*
 * Encodes audio for the TELTENIX chips through two entry points: Encode writes a V8LX output file,
 * optionally split for AD_WAV sources, and SPI_Encode returns the packed bytes in memory. Both
 * read the source, check it through VerifyFileSupportResult, throw a fault when the check fails,
 * and then build an NY3 configure and let the base class do the encoding. Exceptions raised after
 * the configure type check become result objects carrying a code, with CONVERT_CANCEL chosen when
 * the token was cancelled, and progress is set to 100 at the end. The class also builds its own
 * scale tables by rearranging the NY3CB ones.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Audio.Encode.IxbeZo;
using Quaneno.Audio.Encode.NY6;
using Quaneno.Audio.Encode.VALRATRA;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Encoder for the TELTENIX chips that reuses the NY3 encoding path with fixed NY3_CB settings and
    /// repacks the result into V8LX nibble-packed bytes.
    /// </summary>
    internal class TELTENIXVoiceEncoder : NY3VoiceEncoder
    {
        public override IEncodingResult Encode(IEncodingConfigure configure)
        {
            // This check sits outside the try, so a wrong configure type escapes to the caller as
            // an exception instead of becoming a result.
            if (!(configure is TELTENIXEncodingConfigure targetConfigure))
                throw new Exception("set configure not support this function.");

            IRawAudioSource source = null;
            try
            {
                source = ReadRawAudioSource(targetConfigure);
                var result = VerifyFileSupportResult(new TELTENIXFileConfig(source));
                // A failed check is thrown as a fault so that the catch below turns it into a
                // result carrying the source and its parameters.
                if (result.Code != EncodingResultCode.OK)
                {
                    if (result.Exception != null) throw new FaultException<EncodingResultCode>(result.Code, result.Exception, (result.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
                    else throw new FaultException<EncodingResultCode>(result.Code);
                }

                // Encoding progress is squeezed into 0 to 99, leaving 100 to the finally block
                // once everything is done.
                var handler = new RangeProgressHandler(new OnceProgressHandler(targetConfigure.TotalProgress), 0, 99);
                // Splitting happens only when it is requested and the source is AD_WAV, and the
                // private Encode below is then passed in as the per-piece callback; otherwise
                // Encode runs once on the whole source.
                return targetConfigure.Split && source.FileType == FileType.AD_WAV ? SplitEncode(source, targetConfigure, handler, Encode) : Encode(new EncodeAudioSource(source), targetConfigure, handler);
            }
            catch (FaultException<EncodingResultCode> fault)
            {
                // Once a source has been read, the result keeps it; before that, only the
                // configured file path is available.
                if (source != null)
                    return new EncodingResult(fault.Code, source, null, fault.InnerException, fault.Parameter);
                else
                    return new EncodingResult(fault.Code, configure.FilePath, fault.InnerException, fault.Parameter);
            }
            catch (Exception origin)
            {
                // Any other exception is reported as CONVERT_CANCEL when the token was cancelled
                // and as CANNOT_CONVERT otherwise.
                if (source != null)
                    return new EncodingResult(targetConfigure.Token.IsCancellationRequested ? EncodingResultCode.CONVERT_CANCEL : EncodingResultCode.CANNOT_CONVERT, source, null, origin);
                else
                    return new EncodingResult(targetConfigure.Token.IsCancellationRequested ? EncodingResultCode.CONVERT_CANCEL : EncodingResultCode.CANNOT_CONVERT, configure.FilePath, origin);
            }
            finally
            {
                targetConfigure.TotalProgress.ProgressChange(100);
            }
        }

        private EncodingResult Encode(EncodeAudioSource source, TELTENIXEncodingConfigure configure, IProgressHandler handler)
        {
            var workConfigure = GenerateEncodingConfigure(source.OriginalSource, configure);
            // Relays each progress report from the base encoder to the handler passed in.
            workConfigure.ProgressChange += (sender, args) => handler.ProgressChange(args.ProgressPercentage);
            // Any result from the base encoder that is not an NY3EncodingResult counts as a
            // failure below.
            if (base.Encode(workConfigure) is NY3EncodingResult encodingResult)
            {
                V8lxFileInfo fileInfo = new V8lxFileInfo
                {
                    Factor = configure.Factor,
                    SamplesPerSecond = source.Format.SamplesPerSecond
                };
                // Packing may append padding to EvData itself, since PermutationToV8LX pads the
                // list it is given.
                var data = PermutationToV8LX(encodingResult.EvData).ToArray();
                var result = new EncodingResult(EncodingResultCode.OK, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource>
                {
                    { source.OriginalSource, FileOutputer.ExportV8LX(source.OriginalSource, fileInfo, data, configure) }
                }, null);
                // SizeInByte is the packed length, which is half the code count rounded up.
                result.SizeInByte = data.Length;
                return result;
            }
            else if (source.OriginalSource == null)
                return new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CONVERT_CANCEL : EncodingResultCode.CANNOT_CONVERT, configure.FilePath);
            else
                return new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CONVERT_CANCEL : EncodingResultCode.CANNOT_CONVERT, source.OriginalSource);
        }

        public override IEncodingResult SPI_Encode(IEncodingConfigure configure)
        {
            // SPI encoding needs an NY8LSPIEncodingConfigure, and as in Encode this check is
            // outside the try.
            if (!(configure is NY8LSPIEncodingConfigure targetConfigure))
                throw new Exception("set configure not support this function.");

            IRawAudioSource source = null;
            try
            {
                source = ReadRawAudioSource(targetConfigure);
                var result = VerifyFileSupportResult(new TELTENIXFileConfig(source));
                if (result.Code != EncodingResultCode.OK)
                {
                    if (result.Exception != null) throw new FaultException<EncodingResultCode>(result.Code, result.Exception, (result.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
                    else throw new FaultException<EncodingResultCode>(result.Code);
                }

                var workConfigure = GenerateEncodingConfigure(source, configure);
                // Unlike Encode, progress goes straight to TotalProgress without a range, and the
                // finally then sets 100.
                workConfigure.ProgressChange += (sender, args) => targetConfigure.TotalProgress.ProgressChange(args.ProgressPercentage);
                if (base.Encode(workConfigure) is NY3EncodingResult encodingResult)
                {
                    // The SPI result holds the packed bytes and the requested factor instead of
                    // writing a file.
                    return new SPIEncodingResult(EncodingResultCode.OK, targetConfigure.FilePath)
                    {
                        Data = new List<byte>(PermutationToV8LX(encodingResult.EvData)),
                        Factor = targetConfigure.Factor
                    };
                }
                else
                    return new SPIEncodingResult(targetConfigure.Token.IsCancellationRequested ? EncodingResultCode.CONVERT_CANCEL : EncodingResultCode.CANNOT_CONVERT, targetConfigure.FilePath);
            }
            catch (FaultException<EncodingResultCode> fault)
            {
                return new SPIEncodingResult(fault.Code, configure.FilePath, fault.InnerException, fault.Parameter);
            }
            catch (Exception origin)
            {
                return new SPIEncodingResult(targetConfigure.Token.IsCancellationRequested ? EncodingResultCode.CONVERT_CANCEL : EncodingResultCode.CANNOT_CONVERT, configure.FilePath, origin);
            }
            finally
            {
                targetConfigure.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// The source is read here only to label an UNKNOWN_FILE_TYPE result; an NY3EncodingResult
        /// from the base check is copied into a plain EncodingResult with its code, info, exception
        /// and parameters.
        /// </summary>
        public override IEncodingResult VerifyFileSupportResult(IFileConfig configure)
        {
            IRawAudioSource source = ReadRawAudioSource(configure);
            if (base.VerifyFileSupportResult(configure) is NY3EncodingResult other)
                return new EncodingResult(other.Code, other.Info, null, other.Exception, (other.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
            else if (source != null)
                return new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, source);
            else
                return new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath);
        }

        private NY3EncodingConfigure GenerateEncodingConfigure(IRawAudioSource source, IEncodingConfigure configure)
        {
            // Every TELTENIX encode is run as NY3_CB with QIoType.First and OptionType.Fourth_1nd,
            // whatever the configure asks for beyond Factor and Token.
            return new NY3EncodingConfigure(source, ChipSeries.NY3_CB, configure.Factor, QIoType.First, OptionType.Fourth_1nd, false, configure.Token);
        }

        /// <summary>
        /// Both ROM size overloads always throw, so a caller such as VoiceEncodeManager gets an
        /// exception rather than the -1 used when no encoder exists.
        /// </summary>
        public override int GetTargetROMSize(IFileRomSizeConfig configure)
        {
            throw new Exception("TelteNix not support this function.");
        }

        public override int GetTargetROMSize(ISampleCountRomSizeConfig configure)
        {
            throw new Exception("TelteNix not support this function.");
        }

        /// <summary>
        /// Every read builds both tables anew from the NY3CB scale tables, so changes made to a
        /// returned table do not reach later reads.
        /// </summary>
        internal static Dictionary<ScaleType, byte[,]> Scale
        {
            get
            {
                //跟NY3C同、略異
                byte[,] TELTENIXScaleTable_Mini = new byte[32, 8];
                // These ten rows of the 4-bit table are filled with 255, and the remaining 22 rows
                // take the rearranged NY3CB values.
                List<byte> gotoNextlist = new List<byte> { 0, 1, 2, 3, 8, 9, 10, 11, 14, 15 };
                int[,] count4 = new int[22, 8];
                for (int i = 0; i < 22; i++)
                    for (int j = 0; j < 8; j++)
                    {
                        // Rotates each row one column left: column j takes source column j+1 and
                        // column 7 takes column 0, so source values a0..a7 become a1..a7, a0.
                        int k = j == 7 ? 0 : j + 1;
                        count4[i, j] = NY3CBEncoder.Scale[ScaleType.Bit4][i, k];
                    }

                // A two-dimensional array enumerates in row-major order, so the 22 kept rows
                // consume the 22 by 8 values of count4 exactly once each, with row 4 getting
                // count4 row 0.
                var mid_iter = count4.GetEnumerator();
                for (int i = 0; i < 32; i++)
                    for (int j = 0; j < 8; j++)
                    {
                        // MoveNext comes before Current is read, and it is skipped on the filled
                        // rows so that no value is lost.
                        if (!gotoNextlist.Contains((byte)i))
                            mid_iter.MoveNext();

                        TELTENIXScaleTable_Mini[i, j] = gotoNextlist.Contains((byte)i) ? (byte)255 : Convert.ToByte(mid_iter.Current);
                    }
                //跟NY3C同、略異
                byte[,] TELTENIXScaleTable_Full = new byte[32, 8];
                // Each 16-column NY3CB 5-bit row i is split over two rows: row 2i gets columns 0
                // to 7 and row 2i+1 gets columns 8 to 14 with a 0 in its last cell; for i = 3
                // these are rows 6 and 7.
                for (int i = 0; i < 16; i++)
                    for (int j = 0; j < 8; j++)
                    {
                        TELTENIXScaleTable_Full[i * 2, j] = (byte)NY3CBEncoder.Scale[ScaleType.Bit5][i, j];
                        TELTENIXScaleTable_Full[i * 2 + 1, j] = (byte)(j == 7 ? 0 :
                            NY3CBEncoder.Scale[ScaleType.Bit5][i, j + 8]);
                    }
                //結果input
                Dictionary<ScaleType, byte[,]> scale = new Dictionary<ScaleType, byte[,]>()
                {
                    {ScaleType.Bit4, TELTENIXScaleTable_Mini},
                    {ScaleType.Bit5, TELTENIXScaleTable_Full },
                };
                return scale;
            }
        }

        /// <summary>
        /// Packs codes two per byte, the first in the high nibble and the second in the low nibble,
        /// keeping only the low four bits of each code. An odd count is first made even by
        /// appending 15 to the input list, so [3, 10, 7] becomes [3, 10, 7, 15] and packs to 0x3A,
        /// 0x7F.
        /// </summary>
        private static IEnumerable<byte> PermutationToV8LX(IList<byte> datas)
        {
            while (datas.Count % 2 != 0)
                datas.Add(15);

            List<byte> list = new List<byte>();
            for (int dataIndex = 0; dataIndex < datas.Count; dataIndex += 2)
                list.Add((byte)(((datas[dataIndex] << 4) & 0xf0) | (datas[dataIndex + 1] & 0x0f)));

            return list.ToArray();
        }

        /// <summary>
        /// Accepts 3800 to 28000 Hz inclusive, so 8000 passes and 32000 fails. The fault thrown
        /// inside the try is caught and wrapped again, so the fault that leaves carries the first
        /// one as its inner exception; both report the limits in kHz.
        /// </summary>
        protected override void IsSupportedSampleRate(int sampleRate)
        {
            try
            {
                if (sampleRate < 3800 || sampleRate > 28000)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, new Tuple<string, string>("MINIMUM_SAMPLE_RATE", "3.8"), new Tuple<string, string>("MAXIMUM_SAMPLE_RATE", "28.0"));
            }
            catch (Exception origin)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, origin, new Tuple<string, string>("MINIMUM_SAMPLE_RATE", "3.8"), new Tuple<string, string>("MAXIMUM_SAMPLE_RATE", "28.0"));
            }
        }
    }
}
