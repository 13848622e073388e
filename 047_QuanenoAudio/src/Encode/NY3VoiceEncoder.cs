/*
 * Encodes an audio file into one of the NY3 chip formats and checks whether a file can be encoded,
 * reporting outcomes as NY3EncodingResult values. Encode reads and verifies the source, then
 * chooses an encoder class by the configured chip series. It runs that encoder's CompressData and
 * copies the EV and OTP data, plus the alignment address count for some series, into the result.
 * Failures inside the try become results: a FaultException keeps its code and anything else
 * becomes UNKNOWN_FILE_TYPE. Total progress is set to 100 whenever the try block exits. The SPI
 * and ROM-size members always throw.
 */
using System;
using System.Linq;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Encode
{
    internal class NY3VoiceEncoder : AbstractVoiceEncoder
    {
        ///<inheritdoc />
        public override bool VerifyFileSupport(IFileConfig configure)
        {
            // This method never returns false. A supported file gives true, and any failure is
            // rethrown as a plain Exception carrying the Message of the result that
            // VerifyFileSupportResult would build.
            Quaneno.Audio.Core.IRawAudioSource source = null;
            try
            {
                source = ReadRawAudioSource(configure);
                // Any return value is ignored, so only an exception from this call makes the file
                // unsupported.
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
        /// Runs the same checks as VerifyFileSupport but returns the outcome: OK with the source,
        /// or the fault's code, or UNKNOWN_FILE_TYPE with the exception.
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

        /// <summary>
        /// Always throws, because NY3 has no SPI encoding.
        /// </summary>
        public override IEncodingResult SPI_Encode(IEncodingConfigure configure)
        {
            throw new Exception("NY3 not support this function.");
        }

        /// <summary>
        /// Both ROM-size overloads always throw for NY3.
        /// </summary>
        public override int GetTargetROMSize(IFileRomSizeConfig configure)
        {
            throw new Exception("NY3 not support this function.");
        }

        public override int GetTargetROMSize(ISampleCountRomSizeConfig configure)
        {
            throw new Exception("NY3 not support this function.");
        }

        /// <summary>
        /// 將指定的檔案編碼為NY3格式。
        /// </summary>
        /// <param name="configure">NY3系列編碼的配置。</param>
        /// <returns>編碼結果。</returns>
        public override IEncodingResult Encode(IEncodingConfigure configure)
        {
            // This throw comes before the try, so it also skips the finally block. A wrong
            // configure type reaches the caller as an exception, and no progress of 100 is
            // reported.
            if (!(configure is NY3EncodingConfigure nY3EncodingConfigure))
            {
                throw new Exception("set configure not support this function.");
            }

            Quaneno.Audio.Core.IRawAudioSource source = null;
            try
            {
                // There is no cancellation check before the read here. The token is used only by
                // the chosen encoder's CompressData.
                source = ReadRawAudioSource(nY3EncodingConfigure);
                // A failed verification is rethrown with its code, inner exception and parameters
                // so the catch below rebuilds the same result; a null Parameter becomes an empty
                // array.
                var result = VerifyFileSupportResult(new NY3FileConfig(source));
                if (result.Code != EncodingResultCode.OK)
                {
                    if (result.Exception != null)
                    {
                        throw new FaultException<EncodingResultCode>(result.Code, result.Exception, (result.Parameter ?? new Tuple<string, string>[] { }).Cast<object>().ToArray());
                    }
                    throw new FaultException<EncodingResultCode>(result.Code);
                }
                var rawData = new EncodeAudioSource(source);
                var encodingResult = new NY3EncodingResult(EncodingResultCode.OK, source);
                // Only assigned inside the switch. A series not listed below throws from the
                // default case, so no OK result is returned for it.
                CompressDataResult ret;

                // The series decides both the encoder class and its arguments. Each listed case
                // sets ret before leaving the switch. An unlisted series reaches the default case,
                // whose plain Exception falls to the general catch and returns UNKNOWN_FILE_TYPE.
                switch (nY3EncodingConfigure.Series)
                {
                    case ChipSeries.NYN_AA:
                        var naa = new NY3AAEncoder(rawData);
                        // NYN_AA always compresses with Factor12, ignoring the configured Factor,
                        // and passes no progress handler.
                        ret = naa.CompressData(VoiceEncodingFactor.Factor12, false, QIoType.First, 0, OptionType.Fourth_1nd, nY3EncodingConfigure.EnableQio, null, nY3EncodingConfigure.Token);
                        encodingResult.EvData = ret.Datas[EncodeType.EV];
                        encodingResult.OtpData = ret.Datas[EncodeType.OTP];
                        break;
                    case ChipSeries.NYD_BA:
                        var nba = new NY3BAEncoder(rawData);
                        ret = nba.CompressData(nY3EncodingConfigure.Factor, false, QIoType.First, 0, OptionType.Fourth_1nd, nY3EncodingConfigure.EnableQio, null, nY3EncodingConfigure.Token);
                        encodingResult.EvData = ret.Datas[EncodeType.EV];
                        encodingResult.OtpData = ret.Datas[EncodeType.OTP];
                        break;
                    case ChipSeries.NYD_CA:
                        var nca = new NY3CAEncoder(rawData);
                        ret = nca.CompressData(nY3EncodingConfigure.Factor, false, QIoType.First, 0, OptionType.Fourth_1nd, nY3EncodingConfigure.EnableQio, null, nY3EncodingConfigure.Token);
                        encodingResult.EvData = ret.Datas[EncodeType.EV];
                        encodingResult.OtpData = ret.Datas[EncodeType.OTP];
                        break;
                    case ChipSeries.NYD_DA:
                        var nda = new NY3DAEncoder(rawData);
                        ret = nda.CompressData(nY3EncodingConfigure.Factor, false, QIoType.First, 0, OptionType.Fourth_1nd, nY3EncodingConfigure.EnableQio, null, nY3EncodingConfigure.Token);
                        encodingResult.EvData = ret.Datas[EncodeType.EV];
                        encodingResult.OtpData = ret.Datas[EncodeType.OTP];
                        break;
                    // These three series share NY3ACEncoder and, like NYN_AA, always use Factor12
                    // regardless of the configured Factor.
                    case ChipSeries.NY22V_ACL02:
                    case ChipSeries.NY22V_ACL02P:
                    case ChipSeries.NYN_ACL02P:
                        var nac = new NY3ACEncoder(rawData);
                        ret = nac.CompressData(VoiceEncodingFactor.Factor12, false, QIoType.First, 0, OptionType.Fourth_1nd, nY3EncodingConfigure.EnableQio, null, nY3EncodingConfigure.Token);
                        encodingResult.EvData = ret.Datas[EncodeType.EV];
                        encodingResult.OtpData = ret.Datas[EncodeType.OTP];
                        // Only the AC, AB, BB and LA groups copy the alignment address count. In
                        // the other cases this method does not set it.
                        encodingResult.AlignmentAddressCount = ret.AlignmentAddressCount;
                        break;
                    case ChipSeries.NY22V_ABL02:
                    case ChipSeries.NY22V_ABL02P:
                    case ChipSeries.NYN_ABL02P:
                        var nab = new NY3ABEncoder(rawData);
                        ret = nab.CompressData(nY3EncodingConfigure.Factor, false, QIoType.First, 0, OptionType.Fourth_1nd, nY3EncodingConfigure.EnableQio, null, nY3EncodingConfigure.Token);
                        encodingResult.EvData = ret.Datas[EncodeType.EV];
                        encodingResult.OtpData = ret.Datas[EncodeType.OTP];
                        encodingResult.AlignmentAddressCount = ret.AlignmentAddressCount;
                        break;
                    case ChipSeries.NY22V_BBL02:
                    case ChipSeries.NY22V_BBL02P:
                    case ChipSeries.NYD_H_BBL02P:
                        var nbb = new NY3BBEncoder(rawData);
                        ret = nbb.CompressData(nY3EncodingConfigure.Factor, false, QIoType.First, 0, OptionType.Fourth_1nd, nY3EncodingConfigure.EnableQio, null, nY3EncodingConfigure.Token);
                        encodingResult.EvData = ret.Datas[EncodeType.EV];
                        encodingResult.OtpData = ret.Datas[EncodeType.OTP];
                        encodingResult.AlignmentAddressCount = ret.AlignmentAddressCount;
                        break;
                    case ChipSeries.NY22V_CBL02:
                    case ChipSeries.NY22V_CBL02P:
                    case ChipSeries.NYN_CBL02P:
                    case ChipSeries.NYN_BAT_CBL02P:
                        // Only the CB and PE groups report progress during encoding. They report 0
                        // before constructing the encoder and 5 once it exists. CompressData then
                        // receives a handler over TotalProgress bounded by 5 and 99, and the
                        // finally block reports 100.
                        nY3EncodingConfigure.TotalProgress.ProgressChange(0);
                        var ncb = new NY3CBEncoder(rawData);
                        nY3EncodingConfigure.TotalProgress.ProgressChange(5);
                        ret = ncb.CompressData(nY3EncodingConfigure.Factor, false, QIoType.First, 0, OptionType.Fourth_1nd,
                            nY3EncodingConfigure.EnableQio,
                            new RangeProgressHandler(new OnceProgressHandler(nY3EncodingConfigure.TotalProgress), 5, 99),
                            nY3EncodingConfigure.Token);
                        encodingResult.EvData = ret.Datas[EncodeType.EV];
                        encodingResult.OtpData = ret.Datas[EncodeType.OTP];
                        break;
                    // NYN_PEBL02P follows the same progress steps as the CB group, using 0, then
                    // 5, then a handler bounded by 5 and 99, then 100 from finally.
                    case ChipSeries.NYN_PEBL02P:
                        nY3EncodingConfigure.TotalProgress.ProgressChange(0);
                        var npe = new NY3PEEncoder(rawData);

                        nY3EncodingConfigure.TotalProgress.ProgressChange(5);
                        ret = npe.CompressData(nY3EncodingConfigure.Factor, false, QIoType.First, 0, OptionType.Fourth_1nd,
                        nY3EncodingConfigure.EnableQio,
                        new RangeProgressHandler(new OnceProgressHandler(nY3EncodingConfigure.TotalProgress), 5, 99),
                        nY3EncodingConfigure.Token);
                        encodingResult.EvData = ret.Datas[EncodeType.EV];
                        encodingResult.OtpData = ret.Datas[EncodeType.OTP];
                        break;
                    case ChipSeries.NY22V_DBL02:
                    case ChipSeries.NY22V_DBL02P:
                    case ChipSeries.NY23V5_D_DBL02P:
                        var ndb = new NY3DBEncoder(rawData);
                        // The DB and LA groups take QIoType and OptionType from the configuration.
                        // All other cases pin them to QIoType.First and OptionType.Fourth_1nd.
                        ret = ndb.CompressData(nY3EncodingConfigure.Factor, false, nY3EncodingConfigure.QIoType, 0, nY3EncodingConfigure.OptionType, nY3EncodingConfigure.EnableQio, null, nY3EncodingConfigure.Token);
                        encodingResult.EvData = ret.Datas[EncodeType.EV];
                        encodingResult.OtpData = ret.Datas[EncodeType.OTP];
                        break;
                    case ChipSeries.NY22V_LAL02:
                        var nla = new NY3LAEncoder(rawData);
                        ret = nla.CompressData(nY3EncodingConfigure.Factor, false, nY3EncodingConfigure.QIoType, 0, nY3EncodingConfigure.OptionType, nY3EncodingConfigure.EnableQio, null, nY3EncodingConfigure.Token);
                        encodingResult.EvData = ret.Datas[EncodeType.EV];
                        encodingResult.OtpData = ret.Datas[EncodeType.OTP];
                        encodingResult.AlignmentAddressCount = ret.AlignmentAddressCount;
                        break;
                    default:
                        throw new Exception("NY3 not support this function.");

                }
                if (encodingResult.Code != EncodingResultCode.OK)
                {
                    throw new Exception(encodingResult.Message);
                }
                return encodingResult;
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                // If source was already read, the result is built from it; otherwise the
                // configured file path identifies the failed file.
                return source != null ? new NY3EncodingResult(ex.Code, source, ex.InnerException, ex.Parameter) : new NY3EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter);
            }
            catch (Exception ex)
            {
                // Exceptions from an encoder, a failed data lookup or the default case all end up
                // here as UNKNOWN_FILE_TYPE with the exception attached. For example, an unlisted
                // series returns that code together with the "NY3 not support this function."
                // exception.
                return source != null ? new NY3EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, source, ex) : new NY3EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, ex);
            }
            finally
            {
                // This runs on every exit from the try, whether it succeeded, failed or hit an
                // unlisted series. TotalProgress therefore ends at 100 even for series that
                // reported no earlier progress.
                nY3EncodingConfigure.TotalProgress.ProgressChange(100);
            }
        }
    }
}
