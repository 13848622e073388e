/*
 * Encodes an audio file into the NY2 format and checks whether a file can be encoded, reporting
 * each outcome as an NY3EncodingResult. Encode reads the raw source and runs
 * VerifyFileSupportResult on it again. It checks the cancellation token before reading and again
 * before encoding, then hands the samples to NY2Encoder and copies the EV data, OTP data and
 * alignment address count into the result. Failures inside the encoding path come back as results
 * rather than exceptions: a FaultException keeps its code, and any other exception becomes
 * UNKNOWN_FILE_TYPE. The SPI and ROM-size members always throw for NY2.
 */
using System;
using System.Linq;
using Quaneno.Audio.Encode.NY2;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Encode
{
    internal class NY2VoiceEncoder : AbstractVoiceEncoder
    {
        /// <summary>
        /// 將指定的檔案編碼為NY2格式。
        /// </summary>
        /// <param name="configure">NY2系列編碼的配置。</param>
        /// <returns>編碼結果。</returns>
        public override IEncodingResult Encode(IEncodingConfigure configure)
        {
            // The type check sits outside the try block, so a configure of another type reaches
            // the caller as an exception instead of a failed result.
            if (!(configure is NY2EncodingConfigure nY2EncodingConfigure))
            {
                throw new Exception("set configure not support this function.");
            }

            Quaneno.Audio.Core.IRawAudioSource source = null;
            try
            {
                // Checking before the file is read lets a cancelled request skip the read
                // entirely. The CANCEL_ENCODING fault becomes a result in the first catch, built
                // from the file path because source is still null.
                if (nY2EncodingConfigure.Token.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                source = ReadRawAudioSource(nY2EncodingConfigure);
                // Verification reads the source again through the NY2FileConfig wrapper. A failed
                // result is rethrown as a FaultException so the catch below rebuilds it with the
                // same code, inner exception and parameters; a null Parameter becomes an empty
                // array.
                var result = VerifyFileSupportResult(new NY2FileConfig(source));
                if (result.Code != EncodingResultCode.OK)
                {
                    if (result.Exception != null)
                    {
                        throw new FaultException<EncodingResultCode>(result.Code, result.Exception, (result.Parameter ?? new Tuple<string, string>[] { }).Cast<object>().ToArray());
                    }
                    throw new FaultException<EncodingResultCode>(result.Code);
                }

                // This second check catches a cancellation that arrived while the file was being
                // read and verified, before the encoder starts.
                if (nY2EncodingConfigure.Token.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                var rawData = new EncodeAudioSource(source);
                var encodingResult = new NY3EncodingResult(EncodingResultCode.OK, source);
                // The same token goes to NY2Encoder, so cancellation during compression is handled
                // by the encoder itself.
                var encoder = new NY2Encoder(nY2EncodingConfigure.Token);
                var ret = encoder.Encode(rawData, nY2EncodingConfigure.Factor, nY2EncodingConfigure.EnableQio);
                encodingResult.EvData = ret.Datas[EncodeType.EV];
                encodingResult.OtpData = ret.Datas[EncodeType.OTP];
                encodingResult.AlignmentAddressCount = ret.AlignmentAddressCount;
                if (encodingResult.Code != EncodingResultCode.OK)
                {
                    throw new Exception(encodingResult.Message);
                }
                return encodingResult;
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                // Once source has been read, the result is built from it; otherwise only the
                // configured file path is available to identify the file.
                return source != null ? new NY3EncodingResult(ex.Code, source, ex.InnerException, ex.Parameter) : new NY3EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter);
            }
            catch (Exception ex)
            {
                // Any other exception, including one thrown by the encoder, is reported as
                // UNKNOWN_FILE_TYPE with the exception attached.
                return source != null ? new NY3EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, source, ex) : new NY3EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, ex);
            }
        }

        /// <summary>
        /// Always throws, because NY2 has no SPI encoding.
        /// </summary>
        public override IEncodingResult SPI_Encode(IEncodingConfigure configure)
        {
            throw new Exception("NY2 not support this function.");
        }

        /// <summary>
        /// Both ROM-size overloads always throw for NY2.
        /// </summary>
        public override int GetTargetROMSize(IFileRomSizeConfig configure)
        {
            throw new Exception("NY2 not support this function.");
        }

        public override int GetTargetROMSize(ISampleCountRomSizeConfig configure)
        {
            throw new Exception("NY2 not support this function.");
        }

        /// <summary>
        /// 驗證指定的檔案是否支援NY2編碼。
        /// </summary>
        /// <param name="configure">NY2系列編碼的配置。</param>
        /// <returns>是否支援NY2編碼。</returns>
        public override bool VerifyFileSupport(IFileConfig configure)
        {
            // This method never returns false. A supported file gives true, and any failure is
            // rethrown as a plain Exception whose message is the Message of the result that
            // VerifyFileSupportResult would return for the same file.
            Quaneno.Audio.Core.IRawAudioSource source = null;
            try
            {
                source = ReadRawAudioSource(configure);
                // Any return value is ignored, so only an exception from this call marks the file
                // as unsupported.
                IsQuanenoSupportedAudioFile(configure, source);
                return true;
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                throw new Exception((source != null ? new NY3EncodingResult(ex.Code, source, ex.InnerException, ex.Parameter) : new NY3EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter)).Message);
            }
            catch (Exception ex)
            {
                throw new Exception((source != null ? new NY3EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, source, ex) : new NY3EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, ex)).Message);
            }
        }

        /// <summary>
        /// Runs the same checks as VerifyFileSupport but returns the outcome instead of throwing:
        /// OK with the source on success, otherwise the fault's code or UNKNOWN_FILE_TYPE.
        /// </summary>
        public override IEncodingResult VerifyFileSupportResult(IFileConfig configure)
        {
            Quaneno.Audio.Core.IRawAudioSource source = null;
            try
            {
                source = ReadRawAudioSource(configure);
                IsQuanenoSupportedAudioFile(configure, source);
                return new NY3EncodingResult(EncodingResultCode.OK, source);
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                return source != null ? new NY3EncodingResult(ex.Code, source, ex.InnerException, ex.Parameter) : new NY3EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter);
            }
            catch (Exception ex)
            {
                return source != null ? new NY3EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, source, ex) : new NY3EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, ex);
            }
        }
    }
}
