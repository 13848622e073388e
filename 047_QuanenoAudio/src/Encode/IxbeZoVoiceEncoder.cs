/*
 * Turns a raw audio file into an encoded voice image and also estimates ROM size and checks
 * whether an input is supported. The public Encode validates the input. It then either splits a
 * WAV file or sends the whole source through the private Encode, which applies an optional
 * noise-filter EQ and then calls Encode_V5PX. Encode_V5PX works out QIO/Mark data and runs the
 * sample encoder. It then assembles an optional four-word header, the sound bytes and a QIO
 * trailer, and exports the result. Progress is passed down as nested ranges, and the cancellation
 * token is checked between stages.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Utils;
using Quaneno.Audio.Encode.Core.IxbeZo;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Audio.Encode.IxbeZo;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using File = System.IO.File;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Encoder for the IxbeZo target types (V5PX, AD, SR). Failures inside the pipeline travel as
    /// FaultException&lt;EncodingResultCode&gt; and are turned into EncodingResult objects at the
    /// public entry points.
    /// </summary>
    internal class IxbeZoVoiceEncoder : AbstractVoiceEncoder
    {
        /// <summary>
        /// Returns a result object for every failure after the configure check. A configure of the
        /// wrong type is the only case that throws to the caller.
        /// </summary>
        public override IEncodingResult Encode(IEncodingConfigure configure)
        {
            // The as-cast gives null for any other configure type. This check sits outside the
            // try, so that exception is not caught and converted by the handlers below.
            AbstractIxbeZoEncodingConfigure encodingConfigure = configure as AbstractIxbeZoEncodingConfigure;
            if (encodingConfigure == null)
            {
                throw new Exception("set configure not support this function.");
            }

            // Declared outside the try so that the catch blocks can tell whether reading
            // succeeded. They build a result from the source object if it exists and from the file
            // path if it does not.
            IRawAudioSource audioSource = null;
            try
            {
                audioSource = ReadRawAudioSource(encodingConfigure);
                // Support checking returns a result rather than throwing. Any non-OK code is
                // rethrown as a fault, so the catch below produces the returned EncodingResult.
                IEncodingResult verifyFileSupportResult = VerifyFileSupportResult(new IxbeZoFileConfig(audioSource, encodingConfigure.TargetFileType));
                if (verifyFileSupportResult.Code != EncodingResultCode.OK)
                {
                    if (verifyFileSupportResult.Exception != null)
                    {
                        // A null Parameter array becomes empty before the tuples are flattened
                        // into the object[] that the fault carries.
                        throw new FaultException<EncodingResultCode>(verifyFileSupportResult.Code, verifyFileSupportResult.Exception, ((verifyFileSupportResult.Parameter ?? new Tuple<string, string>[0])).Cast<object>().ToArray());
                    }
                    throw new FaultException<EncodingResultCode>(verifyFileSupportResult.Code);
                }
                else
                {
                    // Maps the inner 0–100 progress onto 0–99 of the total. The last step to 100
                    // comes only from the finally block.
                    RangeProgressHandler progressHandler = new RangeProgressHandler(new OnceProgressHandler(encodingConfigure.TotalProgress), 0, 99);
                    // Splitting applies only to WAV sources. Any other file type goes down the
                    // single-source path even when Split is set.
                    if (encodingConfigure.Split && audioSource.FileType.Equals(FileType.WAV_FILE_FORMAT))
                    {
                        // The private Encode overload is handed over as the callback applied to
                        // each split part.
                        return SplitEncode(audioSource, encodingConfigure, progressHandler, Encode);
                    }
                    else
                    {
                        return Encode(new EncodeAudioSource(audioSource), encodingConfigure, progressHandler);
                    }
                }
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                // Keeps the fault's code, inner exception and parameters. If the source was never
                // read, the configured file path identifies the file instead.
                return audioSource != null ? new EncodingResult(ex.Code, audioSource, null, ex.InnerException, ex.Parameter)
                    : new EncodingResult(ex.Code, encodingConfigure.FilePath, ex.InnerException, ex.Parameter);
            }
            catch (Exception ex)
            {
                // Any other exception is reported as CANCEL_ENCODING when cancellation was
                // requested and as UNKNOWN_ERROR otherwise. The inner exception is preferred when
                // present.
                return audioSource != null ? new EncodingResult((encodingConfigure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNKNOWN_ERROR), audioSource, null, ex.InnerException ?? ex)
                    : new EncodingResult((encodingConfigure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNKNOWN_ERROR), encodingConfigure.FilePath, ex.InnerException ?? ex);
            }
            finally
            {
                // Runs on every exit path, including the early returns from the catch blocks, so
                // the total progress always ends at 100.
                encodingConfigure.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// Splits the given progress range into two stages. When the noise-filter EQ is on, it
        /// takes 0–10 and the V5PX encoding takes 10–100; without it, the encoding takes the whole
        /// 0–100.
        /// </summary>
        private EncodingResult Encode(EncodeAudioSource source, AbstractIxbeZoEncodingConfigure configure, IProgressHandler handler)
        {
            // 偵檢是否啟用Nse濾波功能
            int totalParts = 0;
            if (configure.NoiseFilterEq)
            {
                // 取消鈕檢查
                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // With the outer 0–99 mapping, the filter reporting 50% shows as 5 here, which is
                // about 5 of the total.
                RangeProgressHandler noiseFilterEqHandler = new RangeProgressHandler(handler, totalParts, totalParts + 10);
                totalParts += 10;
                // Carries the cancellation token into the filter and forwards each reported
                // percentage into the 0–10 slice.
                AlgorithmConfigure algorithmConfig = new AlgorithmConfigure(configure.Token);
                algorithmConfig.ProgressChange += (progress, state) =>
                {
                    noiseFilterEqHandler.ProgressChange(state.ProgressPercentage);
                };

                // 進行頻率處理
                source.SampleDatas = Algorithm.NoiseFilterEQ(source.SampleDatas, source.Format.SamplesPerSecond, VoiceEncodingNoiseFilterEqFactory.GetVoiceEncodingNoiseFilterEqDbList(Quaneno.Core.ChipSeries.LC87F5BC8A, configure.NoiseFilterEqValue), algorithmConfig);
            }

            // 取消鈕檢查
            if (configure.Token.IsCancellationRequested)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            // totalParts is 10 if the filter ran and 0 otherwise, so this handler covers whatever
            // part of the range is left.
            return Encode_V5PX(source, configure, new RangeProgressHandler(handler, totalParts, 100));
        }

        /// <summary>
        /// Builds the file description, resolves QIO tables, encodes the samples and lays out the
        /// output bytes. The finally block reports 100 on the given handler whichever way the
        /// method exits.
        /// </summary>
        private EncodingResult Encode_V5PX(EncodeAudioSource source, AbstractIxbeZoEncodingConfigure configure, IProgressHandler handler)
        {
            try
            {
                // QIO is on only when software or hardware QIO is enabled, the source is a sync
                // file or has marks, and Split is off. Channel lists are copied only for sync
                // files; otherwise they are empty. QIOEncodeFormat is a flag combination, so
                // enabling both gives Software|Hardware.
                V5pxFileInfo fileInfo = new V5pxFileInfo
                {
                    SamplesPerSecond = source.Format.SamplesPerSecond,
                    Factor = configure.Factor,
                    NoiseFilterEq = configure.NoiseFilterEq,
                    NoiseFilterEqValue = configure.NoiseFilterEqValue,
                    HasHeader = configure.HasHeader,
                    HasQio = (configure.SoftwareQioConfigure.Enable || configure.HardwareQioConfigure.Enable) && ((source.FileType == FileType.SYNC_FILE_TYPE || source.Marks.Count > 0) && configure.Split == false),//在啟用QIO的情況下，ad檔或是檔案有Mark時才啟用QIO
                    HasMarkOnly = (configure.SoftwareQioConfigure.Enable || configure.HardwareQioConfigure.Enable) && ((source.FileType != FileType.SYNC_FILE_TYPE && source.Marks.Count > 0) && configure.Split == false),//在啟用QIO的情況下，可以有啟用Mark功能，但QIO未使用。
                    SoftwareQioUsedChannel = configure.SoftwareQioConfigure.Enable && source.FileType == FileType.SYNC_FILE_TYPE ? configure.SoftwareQioConfigure.IoUsedChannel : new List<int>(),
                    SoftwareQioMaskChannel = configure.SoftwareQioConfigure.Enable && source.FileType == FileType.SYNC_FILE_TYPE ? configure.SoftwareQioConfigure.IoMaskChannel : new List<int>(),
                    IsSpeech = configure.TargetFileType == TargetFileType.V5PX,
                    QIOEncodeFormat = (configure.SoftwareQioConfigure.Enable && ((source.FileType == FileType.SYNC_FILE_TYPE || source.Marks.Count > 0) && configure.Split == false) ? QIOEncodeFormatType.Software : QIOEncodeFormatType.NotUsed)
                        | (configure.HardwareQioConfigure.Enable && ((source.FileType == FileType.SYNC_FILE_TYPE || source.Marks.Count > 0) && configure.Split == false) ? QIOEncodeFormatType.Hardware : QIOEncodeFormatType.NotUsed),
                    HardwareQioUsedChannel = configure.HardwareQioConfigure.Enable && source.FileType == FileType.SYNC_FILE_TYPE ? configure.HardwareQioConfigure.IoUsedChannel : new List<int>(),
                    HardwareQioMaskChannel = configure.HardwareQioConfigure.Enable && source.FileType == FileType.SYNC_FILE_TYPE ? configure.HardwareQioConfigure.IoMaskChannel : new List<int>()
                };
                //套上QIO的情況下，若為軟體+硬體雙軌模式，使用硬體QIO前一個ROMSize空間不需要填充。
                byte fillChannel = (fileInfo.QIOEncodeFormat & QIOEncodeFormatType.Hardware) != 0 ? (byte)1 : (byte)0;
                // These stay null when HasQio is false. Every later read of qio1 or qio2 is
                // guarded by HasQio, directly or through a zero finalOffsetQIO1.
                ushort[] qio1 = null;
                ushort[] qio2 = null;
                bool[] qio = null;
                //取得QIO/Mark的資訊
                if (fileInfo.HasQio)
                {
                    try
                    {
                        // Receives both the original and the processed sample lengths together
                        // with the sample rate. Each QioConfigure is enabled only if its flag is
                        // set in QIOEncodeFormat. The tuple returns two ushort tables and a bool
                        // array, and the bool array is later handed to the encoder.
                        var result = NY5.QioConverter.Execute(source.Syncs, source.Marks, source.OriginalSource.SampleDatas.Length
                                                        , source.SampleDatas.Length, source.Format.SamplesPerSecond
                                                        , new QioConfigure((fileInfo.QIOEncodeFormat & QIOEncodeFormatType.Software) != 0
                                                            , fileInfo.SoftwareQioUsedChannel
                                                            , fileInfo.SoftwareQioMaskChannel
                                                            , configure.SoftwareQioConfigure.FillChannel
                                                            , configure.SoftwareQioConfigure.MaximumLevelFunction
                                                            , configure.SoftwareQioConfigure.MinimumLevelFunction)
                                                        , new QioConfigure((fileInfo.QIOEncodeFormat & QIOEncodeFormatType.Hardware) != 0
                                                            , fileInfo.HardwareQioUsedChannel
                                                            , fileInfo.HardwareQioMaskChannel
                                                            , configure.HardwareQioConfigure.FillChannel
                                                            , configure.HardwareQioConfigure.MaximumLevelFunction
                                                            , configure.HardwareQioConfigure.MinimumLevelFunction), configure.Token);
                        // Null tables become empty arrays so that the length tests below and the
                        // byte layout never meet null.
                        qio1 = result.Item1 ?? new ushort[0];
                        qio2 = result.Item2 ?? new ushort[0];
                        qio = result.Item3;

                        //檢查QIO頻道長度
                        switch (fileInfo.QIOEncodeFormat)
                        {
                            // Software only: an empty first table turns QIO off entirely.
                            case QIOEncodeFormatType.Software:
                                //只有軟體QIO就移除QIO Encode 功能
                                if (qio1.Length == 0)
                                {
                                    fileInfo.HasQio = false;
                                    fileInfo.QIOEncodeFormat = QIOEncodeFormatType.NotUsed;
                                    fileInfo.SoftwareQioUsedChannel = new List<int>();
                                }
                                break;
                            // Hardware only: this case also tests qio1, and an empty qio1 turns
                            // QIO off.
                            case QIOEncodeFormatType.Hardware:
                                if (qio1.Length == 0)
                                {
                                    //只有硬體QIO就移除QIO Encode 功能
                                    fileInfo.HasQio = false;
                                    fileInfo.QIOEncodeFormat = QIOEncodeFormatType.NotUsed;
                                    fileInfo.HardwareQioUsedChannel = new List<int>();
                                }
                                break;
                            // Both enabled: the format is narrowed to whichever tables hold data.
                            // If both are non-empty, the flags and tables stay as they are.
                            case QIOEncodeFormatType.Software | QIOEncodeFormatType.Hardware:
                                //軟硬雙軌QIO
                                if (qio1.Length == 0 && qio2.Length != 0)
                                {
                                    //只有硬體QIO時，變更為只有硬體QIO
                                    qio1 = qio2;
                                    // After the move, only the hardware data remains in qio1 and
                                    // qio2 is empty. This keeps the single-table layout used by
                                    // the Hardware case.
                                    qio2 = new ushort[0];
                                    fileInfo.QIOEncodeFormat = QIOEncodeFormatType.Hardware;
                                    fileInfo.SoftwareQioUsedChannel = new List<int>();
                                }
                                else if (qio1.Length == 0 && qio2.Length == 0)
                                {
                                    //軟硬QIO都沒有就取消使用QIO並移除QIO頻道設定
                                    fileInfo.HasQio = false;
                                    fileInfo.QIOEncodeFormat = QIOEncodeFormatType.NotUsed;
                                    fileInfo.SoftwareQioUsedChannel = new List<int>();
                                    fileInfo.HardwareQioUsedChannel = new List<int>();
                                }
                                else if (qio2.Length == 0)
                                {
                                    //只有軟體QIO移除硬體QIO頻道設定
                                    fileInfo.QIOEncodeFormat = QIOEncodeFormatType.Software;
                                    fileInfo.HardwareQioUsedChannel = new List<int>();
                                }
                                break;
                        }

                        //Mark的索引編號清單
                        if (fileInfo.HasQio)
                        {
                            // MarkIndex ends up as the distinct mark numbers in ascending order;
                            // for example, marks 3, 1, 3 give [1, 3].
                            foreach (var item in source.Marks)
                            {
                                if (!fileInfo.MarkIndex.Contains((int)item.Number))
                                {
                                    fileInfo.MarkIndex.Add((int)item.Number);
                                }
                            }
                            fileInfo.MarkIndex.Sort();
                        }
                    }
                    catch
                    {
                        // Any exception from the converter or the adjustments above is returned as
                        // QIO_ENCODING_ERROR rather than thrown. The public Encode passes this
                        // result through as it is.
                        return new EncodingResult(EncodingResultCode.QIO_ENCODING_ERROR, configure.FilePath);
                    }
                }

                // Checked before the encoder runs so that a cancelled job does not start the
                // longest stage.
                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                //轉檔
                var encodeResult = EncoderIxbeZo.Encode_V5PX(source.SampleDatas, fileInfo.HasQio ? qio : null, configure, handler, configure.Token);

                // A cancellation seen after encoding returns a result instead of throwing, which
                // skips the header and export work.
                if (configure.Token.IsCancellationRequested)
                {
                    return new EncodingResult(EncodingResultCode.CANCEL_ENCODING, source.FilePath);
                }

                // For SR targets, more than 512 encoded bytes is an error. The fault thrown here
                // is converted by the public Encode's catch.
                if (configure.TargetFileType == TargetFileType.SR && encodeResult.Count > 512)//SR聲音大小必須要小於512byte
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath);
                }

                //計算QIO佔有空間
                int finalOffsetQIO1 = fileInfo.HasQio ? (encodeResult.Count - (configure.HasEndCode ? 0 : 2)) / 2 + (qio2.Length != 0 ? 3 : 0) : 0;//最後一個QIO位置
                // finalOffsetQIO1 counts 16-bit words from the start of the sound data to the
                // first QIO table. It is the sound length without the two end-code bytes, plus 3
                // words for the second-table pointer when qio2 has data. Example: 1000 bytes
                // without end code and both tables give 998/2 + 3 = 502. readIndex is where the
                // second table starts; with 40 words in qio1 that is 542.
                int readIndex = finalOffsetQIO1 != 0 && qio2.Length != 0 ? finalOffsetQIO1 + qio1.Length : 0;//多軌QIO位置
                var frameData = new List<byte>();
                byte[] qio2Array = new byte[0];

                //填入Header內容
                if (fileInfo.HasHeader)
                {
                    #region 產生取樣頻率、QIO為RomSize
                    //Step 1 - 算取樣頻率：根據用戶選擇的目標檔格式以及音源取樣頻率，計算出取樣頻率設定，
                    int samplingMclkHz = 8 * 1000000;//起始為8MHz，每次減半
                    // Maps each frequency setting (0–3) to whether its divisor fits, the divisor,
                    // and the sample rate that divisor actually gives.
                    var divSetResult = new Dictionary<byte, Tuple<bool, int, double>>();
                    // The clock starts at 8 MHz and halves for each setting: 8, 4, 2, then 1 MHz.
                    // The halving runs even for iterations skipped by continue.
                    for (byte frequencySetValue = 0; frequencySetValue < 4; frequencySetValue++, samplingMclkHz /= 2)
                    {
                        // At 16000 Hz the divisors are 499, 249, 124 and 62. At 1 MHz, 62.5 rounds
                        // away from zero to 63, minus 1 gives 62, which yields 1e6/63 ≈ 15873 Hz.
                        var targetFreqDiv_WPERIV = (int)Math.Round(samplingMclkHz / (double)source.Format.SamplesPerSecond, MidpointRounding.AwayFromZero) - 1;
                        var target_SAMPL_B2 = samplingMclkHz / (double)(targetFreqDiv_WPERIV + 1);
                        // For V5PX, only the 1 MHz entry (setting 3) is kept, so its divisor alone
                        // decides whether a rate fits.
                        if (configure.TargetFileType == TargetFileType.V5PX && samplingMclkHz != 1 * 1000000)
                        {
                            //PX聲音檔取樣頻率起始值8,000,000 Hz最後一個數值是1,000,000 Hz
                            continue;
                        }
                        // A divisor is usable only from 1 to 255, because it has to fit the low
                        // byte of the first header word. At 16000 Hz the 8 MHz divisor of 499 is
                        // rejected.
                        divSetResult.Add(frequencySetValue, new Tuple<bool, int, double>(targetFreqDiv_WPERIV >= 1 && targetFreqDiv_WPERIV <= 0xFF, targetFreqDiv_WPERIV, target_SAMPL_B2));
                    }
                    var mathSR = double.MaxValue;
                    // 0b00001111 is a sentinel that no key from 0–3 can equal. The chosen key goes
                    // into the high byte of the first header word and its divisor into the low
                    // byte. For 16000 Hz V5PX this gives 3<<8 | 62 = 0x033E.
                    byte frequencySetValueResult = 0b00001111;
                    foreach (var item in divSetResult)
                    {
                        if (item.Value.Item1)
                        {
                            // Picks the valid setting whose actual rate is closest to the source
                            // rate. Because the comparison is strict, ties keep the entry visited
                            // first, so 16000 Hz non-V5PX with two exact matches keeps setting 1.
                            var thisSR = Math.Abs(source.Format.SamplesPerSecond - item.Value.Item3);
                            if (mathSR > thisSR)
                            {
                                mathSR = thisSR;
                                frequencySetValueResult = item.Key;
                            }
                        }
                    }

                    //取消鈕檢查
                    if (configure.Token.IsCancellationRequested)
                    {
                        // Cancellation during header building returns a CANCEL_ENCODING result
                        // instead of throwing.
                        return new EncodingResult(EncodingResultCode.CANCEL_ENCODING, source.FilePath);
                    }

                    //出現告知找不到符合的取樣頻率，回傳錯誤
                    if (frequencySetValueResult == 0b00001111)
                    {
                        //Cannot find an available frequency setting.
                        return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, source.FilePath);
                    }
                    //Step 2 - 寫取樣頻率資訊
                    frameData.AddRange(BitConverter.GetBytes((ushort)(frequencySetValueResult << 8 | divSetResult[frequencySetValueResult].Item2)));
                    //Step 3 - QIO為RomSize (軟+硬QIO時是使用硬體的資料,需兩個位置)
                    frameData.AddRange(BitConverter.GetBytes((ushort)(((fileInfo.HasQio ? 1 : 0) << 9) | ((finalOffsetQIO1 & 0b0000_0000_1111) << 4) | fillChannel)));
                    // The QIO offset is split across three words: bits 0–3 go into bits 4–7 of the
                    // second word, bits 4–11 into the low byte of this word, and bits 12–21 into
                    // the fourth word. The second word also carries HasQio at bit 9 and
                    // fillChannel at bit 0, and this word carries the QIO mode from bit 8.
                    // Example: 502 = 0x1F6 gives 0x60 in the second word and 0x1F here.
                    frameData.AddRange(BitConverter.GetBytes((ushort)((finalOffsetQIO1 >> 4) & 0b0000_1111_1111 | (GenerateQioMode(fileInfo.QIOEncodeFormat)<<8))));
                    // Masks to 10 bits, so together the three parts hold offsets up to 22 bits.
                    frameData.AddRange(BitConverter.GetBytes((ushort)((finalOffsetQIO1 >> 12) & 0b0011_1111_1111)));
                    #endregion
                }

                /*** 保留，無需移除，因為軟體使用QIO會用到 ***/
                //移除Sound聲音檔最後兩個bytes為00
                if (!configure.HasEndCode)
                {
                    // Drops the two trailing end-code bytes. This assumes the encoder returned at
                    // least two bytes. The QIO offset computed above already leaves out these
                    // two bytes.
                    encodeResult.RemoveRange(encodeResult.Count - 2, 2);
                }

                //填入Sound聲音檔到連線內容上
                frameData.AddRange(encodeResult);

                //輸出QIO Encode資料時需要將結果獨立填充到最後output內容的結尾
                if (fileInfo.HasQio)
                {
                    //填入上方Header資料
                    if (fileInfo.HasHeader)
                    {
                        // The pointer to the second table is written only when both tables exist,
                        // and it goes directly after the sound data. These are the three words
                        // that the +3 in finalOffsetQIO1 reserved.
                        if (readIndex != 0)
                        {
                            // Each piece is written as a full ushort: bits 0–7 here, then bits
                            // 8–15. Example: 542 = 0x21E gives 0x1E and 0x02.
                            frameData.AddRange(BitConverter.GetBytes((ushort)(readIndex & 0b0000_0000_1111_1111)));
                            frameData.AddRange(BitConverter.GetBytes((ushort)((readIndex >> 8) & 0b0000_0000_1111_1111)));
                            // The last word puts bits 16–19 in its low nibble and bits 20–21 at
                            // bits 6–7. The shift binds tighter than the & here.
                            frameData.AddRange(BitConverter.GetBytes((ushort)(((readIndex >> 20 & 0b0000000011) << 6) + (readIndex >> 16 & 0b0000001111))));
                        }
                    }

                    //將qio1與qio2(若有)依序填入Array to Byte
                    qio2Array = new byte[(qio1.Length + qio2.Length) * 2];
                    // Buffer.BlockCopy counts bytes, so each ushort length is doubled. The result
                    // is the qio1 words followed by the qio2 words, in the machine's byte order.
                    Buffer.BlockCopy(qio1, 0, qio2Array, 0, qio1.Length * 2);
                    if (qio2.Length != 0)
                    {
                        Buffer.BlockCopy(qio2, 0, qio2Array, qio1.Length * 2, qio2.Length * 2);
                    }
                    // The combined tables form the tail of the output. The same array is also
                    // passed to the exporter separately.
                    frameData.AddRange(qio2Array);
                }

                // Final cancellation check before export. An empty frame buffer is treated as an
                // encoding failure.
                if (configure.Token.IsCancellationRequested)
                {
                    return new EncodingResult(EncodingResultCode.CANCEL_ENCODING, source.FilePath);
                }
                else if (frameData.Count == 0)
                {
                    //Sound Encoding Error
                    return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, source.FilePath);
                }

                Dictionary<ToolId, ProductVersion> minVersions = new Dictionary<ToolId, ProductVersion>();
                // A minimum encode-tool version is recorded whenever QIO output includes the
                // hardware part, either alone or in dual mode.
                if (fileInfo.HasQio && fileInfo.QIOEncodeFormat != QIOEncodeFormatType.Software)
                {
                    minVersions.Add(ToolId.QUANENO_AUDIO_ENCODE, new ProductVersion("0", "130", "0", "00"));
                }

                // The exporter gets the fileInfo after the QIO adjustments above, the full frame
                // bytes and the QIO bytes. Its output is keyed by the original, unfiltered source.
                var encResult = new EncodingResult(EncodingResultCode.OK, source.OriginalSource
                    , new Dictionary<IRawAudioSource, IEncodedSource>() {
                            { source.OriginalSource, FileOutputer.ExportV5PX(source, fileInfo, frameData.ToArray(), qio2Array, configure, minVersions) }
                    }
                )
                {
                    // The size counts the header, the sound bytes and any QIO trailer.
                    SizeInByte = frameData.Count
                };

                var encodingResult = encResult;
                // The same minimum versions are copied into the result's MinVersion as well as
                // being passed to the exporter.
                foreach (var item in minVersions)
                {
                    encodingResult.MinVersion.Add(item.Key, item.Value);
                }
                return encodingResult;
            }
            finally
            {
                // Completes this handler's range on every exit, including cancellation returns and
                // thrown faults.
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Maps the QIO format to the mode value stored in the third header word: dual gives 3,
        /// hardware gives 1, software gives 0.
        /// </summary>
        private static byte GenerateQioMode(QIOEncodeFormatType type)
        {
            var qioEncodeFormatTypeMode = new Dictionary<QIOEncodeFormatType, byte>
            {
                { QIOEncodeFormatType.Software|QIOEncodeFormatType.Hardware, 3},
                { QIOEncodeFormatType.Hardware, 1},
                { QIOEncodeFormatType.Software, 0}
            };
            // Any other value, including NotUsed, falls back to the software entry, so it is
            // written as mode 0.
            return qioEncodeFormatTypeMode[qioEncodeFormatTypeMode.ContainsKey(type) ? type : QIOEncodeFormatType.Software];
        }

        /// <summary>
        /// Encodes through an external process. It writes the samples as a WAV and optional QIO
        /// indices to a temporary folder, runs the executable, and parses its text output into
        /// permuted frame data. It returns either the frame list or an error result, never both.
        /// </summary>
        private static Tuple<List<byte>, EncodingResult> EXECUTABLE(short[] sampleDatas, IRawAudioSource rawAudioSource, AbstractIxbeZoEncodingConfigure configure, IQioEncodedAudioSourceInfo fileInfo, IList<bool> qio)
        {
            // A missing executable gives a VOICE_ENCODING_ERROR result before any temporary files
            // are created.
            if (!File.Exists(Executable.IXBEZO_ENCODE_EXECUTABLE_FILE_PATH))
            {
                return Tuple.Create<List<byte>, EncodingResult>(null, new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, rawAudioSource.FilePath, null));
            }

            // Factors PO1–P13 become the command-line strings "1"–"13". An unmapped factor falls
            // back to P13's "13".
            var factorMapping = new Dictionary<VoiceEncodingFactor, string>()
            {
                {
                    VoiceEncodingFactor.PO1,
                    "1"
                },
                {
                    VoiceEncodingFactor.PO2,
                    "2"
                },
                {
                    VoiceEncodingFactor.PO3,
                    "3"
                },
                {
                    VoiceEncodingFactor.PO4,
                    "4"
                },
                {
                    VoiceEncodingFactor.PO5,
                    "5"
                },
                {
                    VoiceEncodingFactor.PO6,
                    "6"
                },
                {
                    VoiceEncodingFactor.PO7,
                    "7"
                },
                {
                    VoiceEncodingFactor.PO8,
                    "8"
                },
                {
                    VoiceEncodingFactor.P09,
                    "9"
                },
                {
                    VoiceEncodingFactor.P10,
                    "10"
                },
                {
                    VoiceEncodingFactor.P11,
                    "11"
                },
                {
                    VoiceEncodingFactor.P12,
                    "12"
                },
                {
                    VoiceEncodingFactor.P13,
                    "13"
                }
            };
            // Target types become the numbers 0–2 for the command line. Any other type is sent as
            // V5PX's 0.
            var targetTypeMapping = new Dictionary<TargetFileType, int>
            {
                { TargetFileType.V5PX, 0 },
                { TargetFileType.AD, 1 },
                { TargetFileType.SR, 2 }
            };
            // All temporary paths share one folder so that a single directory delete cleans them
            // up.
            string tempDirectoryPath = TempFileManager.CreateTempDirectory();
            string wavFilePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectoryPath, EnumEx.GetFileTypeExtension(FileType.WAV_FILE_FORMAT));
            string txtFilePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectoryPath, "hex");
            string tmpFilePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectoryPath, "hex");
            string asmdFilePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectoryPath, "hex");
            // Stays empty when QIO is off, so the last command-line argument is an empty quoted
            // string.
            string qioFilePath = string.Empty;
            List<byte> frameData;

            #region 進行QIO比對，取得QIO Bits檔的路徑
            if (fileInfo.HasQio)
            {
                qioFilePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectoryPath, "hex");
                bool[] rawSequence = qio.ToArray();
                using (BinaryWriter qioWriter = new BinaryWriter(new FileStream(qioFilePath, FileMode.Create)))
                {
                    // Reserves four bytes for the count, which is only known after the scan.
                    qioWriter.Write(0);
                    uint count = 0U;
                    for (int i = 0; i < rawSequence.Length; i++)
                    {
                        if (rawSequence[i])
                        {
                            qioWriter.Write(i);
                            count += 1U;
                        }
                    }
                    // Seeks back to overwrite the placeholder. For flags [F, T, F, T], the file
                    // holds the int32 values 2, 1, 3.
                    qioWriter.BaseStream.Position = 0L;
                    qioWriter.Write(count);
                }
            }
            #endregion

            using (Process encodeProcess = new Process())
            {
                // The seven quoted arguments are, in order: the target number, the WAV path, the
                // tmp path, the factor string, the txt path, the asmd path and the QIO path. Only
                // the txt output is read back by this method.
                encodeProcess.StartInfo.Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\" \"{4}\" \"{5}\" \"{6}\"", new object[]
                {
                    targetTypeMapping[targetTypeMapping.ContainsKey(configure.TargetFileType) ? configure.TargetFileType : TargetFileType.V5PX],
                    wavFilePath,
                    tmpFilePath,
                    factorMapping[factorMapping.ContainsKey(configure.Factor) ? configure.Factor : VoiceEncodingFactor.P13],
                    txtFilePath,
                    asmdFilePath,
                    qioFilePath //驗證是否啟用QIO功能
                });
                encodeProcess.StartInfo.FileName = Executable.IXBEZO_ENCODE_EXECUTABLE_FILE_PATH;
                encodeProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                encodeProcess.StartInfo.CreateNoWindow = true;
                encodeProcess.StartInfo.UseShellExecute = false;

                // The given samples replace the source's samples in the WAV. The file must be
                // written before Start so that the process can read it.
                new WavFile(rawAudioSource)
                {
                    SampleDatas = sampleDatas
                }.ToWaveFile(wavFilePath);
                encodeProcess.Start();
                // Blocks without a timeout until the encoder exits.
                encodeProcess.WaitForExit();
                // A missing text output counts as failure. The temporary folder is deleted before
                // the error is returned.
                if (!File.Exists(txtFilePath))
                {
                    IOUtils.SafeDeleteDirectory(tempDirectoryPath);
                    return Tuple.Create<List<byte>, EncodingResult>(null, new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, rawAudioSource.FilePath, null));
                }
                // Frames are parsed using the target type and end-code setting, then reordered by
                // Permutation into the final byte list.
                frameData = EncoderIxbeZo.Permutation(ConvertToFrameDatas(File.ReadAllBytes(txtFilePath), configure.TargetFileType, configure.HasEndCode));
            }
            // Deletes the temporary folder only after the text file has been read into memory.
            IOUtils.SafeDeleteDirectory(tempDirectoryPath);
            return Tuple.Create<List<byte>, EncodingResult>(frameData, null);
        }

        public override IEncodingResult SPI_Encode(IEncodingConfigure configure)
        {
            // Always throws, whatever configure is passed.
            throw new Exception("NY5+ not support this function.");
        }

        public override int GetTargetROMSize(IFileRomSizeConfig configure)
        {
            // Hands three conversion steps to the base GetTargetROMSize. The third step estimates
            // size from the source's sample count and adds the result of the sample-count
            // overload.
            return GetTargetROMSize(configure as IxbeZoFileRomSizeConfig,
                (source, config) => new IxbeZoFileConfig(source), 		//Step1: 轉換為ISampleCountRomSizeConfig物件
                (sampleCount, sampleRate, config) => new IxbeZoSampleCountRomSizeConfig(sampleCount, config.Factor), //Step2: 呼叫GetTargetROMSize(ISampleCountRomSizeConfig configure)取得大小
                (source, config) => {                                   //Step3: 將取得的大小依照轉換因數轉換轉換為實際值
                    //因為規格書建議值跳動太大，故在此做修正(補上去的值為經過轉檔後產生，用範例跑一輪正規化迴歸模型產生)
                    double factor;
                    // Reads the factor from the outer configure parameter, not from the lambda's
                    // config. Unmapped factors use 0.6, the same value as P13.
                    switch(configure.Factor)
                    {
                        case VoiceEncodingFactor.P13:
                            factor = 0.6;
                            break;
                        case VoiceEncodingFactor.P12:
                            factor = 0.7;
                            break;
                        case VoiceEncodingFactor.P11:
                            factor = 0.8;
                            break;
                        case VoiceEncodingFactor.P10:
                            factor = 0.9;
                            break;
                        case VoiceEncodingFactor.P09:
                            factor = 1;
                            break;
                        case VoiceEncodingFactor.PO8:
                            factor = 1.01;
                            break;
                        case VoiceEncodingFactor.PO7:
                            factor = 1.02;
                            break;
                        case VoiceEncodingFactor.PO6:
                            factor = 1.03;
                            break;
                        case VoiceEncodingFactor.PO5:
                            factor = 1.04;
                            break;
                        case VoiceEncodingFactor.PO4:
                            factor = 1.05;
                            break;
                        case VoiceEncodingFactor.PO3:
                            factor = 1.06;
                            break;
                        case VoiceEncodingFactor.PO2:
                            factor = 1.07;
                            break;
                        case VoiceEncodingFactor.PO1:
                            factor = 1.08;
                            break;
                        default:
                            factor = 0.6;
                            break;
                    }

                    // Counts blocks of three samples. Each block takes 5 units, with 15 more per
                    // 26 blocks; dividing by 8 converts the total to bytes before scaling.
                    // Example: 3000 samples with P13 give (5000 + 576.92) / 8 × 0.6 ≈ 418.27,
                    // which rounds up to 419.
                    double blockCount = source.Format.SampleCount / 3d;
                    return (int)Math.Ceiling((((blockCount * 5d) + ((blockCount / 26d) * 15d)) / 8d) *  factor) + GetTargetROMSize(new IxbeZoSampleCountRomSizeConfig(source.Format.SampleCount, configure.Factor));
                });
        }

        public override int GetTargetROMSize(ISampleCountRomSizeConfig configure)
        {
            // Scales the sample count by the factor's vector entry, rounds up, adds 4 and doubles.
            // Example: an entry of 0.5 with 1000 samples gives (500 + 4) × 2 = 1008.
            return ((int)Math.Ceiling(Constants.TargetRomSizeFactorVector[configure.Factor] * configure.SampleCount) + 4 /* Machine code -> ssp_init.asm */) * 2;
        }

        protected override void IsSupportedSampleRate(int sampleRate)
        {
            try
            {
                // Accepted rates run from 4000 to 62500 Hz inclusive. The limits are reported in
                // kHz as parameters.
                if (sampleRate < 4000 || sampleRate > 62500)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE,
                        new Tuple<string, string>("MINIMUM_SAMPLE_RATE", "4.0"), new Tuple<string, string>("MAXIMUM_SAMPLE_RATE", "62.5"));
                }
            }
            catch (Exception ex)
            {
                // The fault thrown above is caught here and wrapped once more. Callers therefore
                // get an outer NOT_SURPORT_SAMPLE_RATE fault whose inner exception is the first
                // fault.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, ex,
                    new Tuple<string, string>("MINIMUM_SAMPLE_RATE", "4.0"), new Tuple<string, string>("MAXIMUM_SAMPLE_RATE", "62.5"));
            }
        }

        /// <summary>
        /// Returns true or throws an Exception carrying a result's Message; it never returns false.
        /// Fault codes are kept, and any other exception is reported as UNKNOWN_FILE_TYPE.
        /// </summary>
        public override bool VerifyFileSupport(IFileConfig configure)
        {
            IRawAudioSource rawAudioSource = null;
            bool result;
            try
            {
                rawAudioSource = ReadRawAudioSource(configure);
                this.IsQuanenoSupportedAudioFile(configure, rawAudioSource);
                result = true;
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                // The fault's code, inner exception and parameters shape the message, built from
                // the source if it was read and from the file path if not.
                throw new Exception((rawAudioSource != null ? new EncodingResult(ex.Code, rawAudioSource, null, ex.InnerException, ex.Parameter)
                    : new EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter)).Message);
            }
            catch (Exception exception)
            {
                throw new Exception((rawAudioSource != null ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, rawAudioSource, null, exception)
                    : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, exception)).Message);
            }
            return result;
        }

        /// <summary>
        /// Runs the same checks as VerifyFileSupport but returns an OK or failure result instead of
        /// throwing. The public Encode relies on this.
        /// </summary>
        public override IEncodingResult VerifyFileSupportResult(IFileConfig configure)
        {
            IRawAudioSource rawAudioSource = null;
            IEncodingResult result;
            try
            {
                rawAudioSource = ReadRawAudioSource(configure);
                this.IsQuanenoSupportedAudioFile(configure, rawAudioSource);
                result = new EncodingResult(EncodingResultCode.OK, rawAudioSource);
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                result = (rawAudioSource != null ? new EncodingResult(ex.Code, rawAudioSource, null, ex.InnerException, ex.Parameter)
                    : new EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter));
            }
            catch (Exception exception)
            {
                result = (rawAudioSource != null ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, rawAudioSource, null, exception)
                    : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, exception));
            }
            return result;
        }

        /// <summary>
        /// Reads records of int32 values until the first one is non-zero. Each record holds a
        /// last-frame flag, a mode, magnification, scale, a count, and then that many samples,
        /// except for mute frames. Data that ends early makes ReadInt32 throw.
        /// </summary>
        private static List<FrameData> ConvertToFrameDatas(byte[] data, TargetFileType type, bool hasEndCode)
        {
            var result = new List<FrameData>();
            using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
            {
                bool isLastFrame = false;
                while (!isLastFrame)
                {
                    // The flag is read first, so the record that sets it is still parsed and added
                    // before the loop stops.
                    isLastFrame = (binaryReader.ReadInt32() != 0);
                    FrameData frameData = new FrameData();
                    int mode = binaryReader.ReadInt32();
                    // Mode 0 is a mute P13 frame, 4 is PCM4, 5 is PCM5 and 10 is P13. Any other
                    // value leaves Mode at its default.
                    switch (mode)
                    {
                        case 0:
                            frameData.Mode = VoiceEncodingFactor.P13;
                            frameData.IsMuteMode = true;
                            break;
                        case 4:
                            frameData.Mode = VoiceEncodingFactor.PCM4;
                            break;
                        case 5:
                            frameData.Mode = VoiceEncodingFactor.PCM5;
                            break;
                        case 10:
                            frameData.Mode = VoiceEncodingFactor.P13;
                            break;
                    }
                    frameData.Magnification = (byte)binaryReader.ReadInt32();
                    frameData.Scale = (byte)binaryReader.ReadInt32();
                    int dataCount = binaryReader.ReadInt32();
                    // A mute frame reads no sample values from the stream; it is filled with count
                    // zeros instead.
                    if (frameData.IsMuteMode)
                    {
                        frameData.DataList.AddRange(Enumerable.Repeat<short>(0, dataCount));
                    }
                    else
                    {
                        while (dataCount != 0)
                        {
                            //解析資料:靜音、置於AD頭還是尾、...
                            frameData.DataList.Add((short)binaryReader.ReadInt32());
                            dataCount--;
                        }
                    }
                    result.Add(frameData);
                }
                // Every frame except the last records its successor's mode and gets the control
                // code for its own mode. Mute P13 frames get none.
                for (int i = 0; i < result.Count - 1; i++)
                {
                    result[i].NextMode = result[i + 1].Mode;
                    if (result[i].Mode == VoiceEncodingFactor.PCM4)
                    {
                        //解析完成後:進行添加
                        EncoderIxbeZo.AddBit4CtrlCode(result[i]);
                    }
                    if (result[i].Mode == VoiceEncodingFactor.PCM5)
                    {
                        //解析完成後:進行添加
                        EncoderIxbeZo.AddBit5CtrlCode(result[i]);
                    }
                    if (result[i].Mode == VoiceEncodingFactor.P13 && !result[i].IsMuteMode)
                    {
                        //解析完成後:進行添加
                        EncoderIxbeZo.AddPCMCtrlCode(result[i]);
                    }
                }
                // Only AD targets treat the last frame specially. Without an end code, it gets the
                // same control code as the earlier frames; with one, it gets an extra 0 sample.
                if (type == TargetFileType.AD)
                {
                    if (!hasEndCode)
                    {
                        if (result.Last<FrameData>().Mode == VoiceEncodingFactor.PCM4)
                        {
                            //解析完成後:進行添加
                            EncoderIxbeZo.AddBit4CtrlCode(result.Last<FrameData>());
                        }
                        if (result.Last<FrameData>().Mode == VoiceEncodingFactor.PCM5)
                        {
                            //解析完成後:進行添加
                            EncoderIxbeZo.AddBit5CtrlCode(result.Last<FrameData>());
                        }
                    }
                    else
                    {
                        result.Last<FrameData>().DataList.Add(0);
                    }
                }
                // For every target, a PCM4 or PCM5 last frame also gets an end code. An AD frame
                // without an end-code setting therefore gets both a control code and an end code.
                if (result.Last<FrameData>().Mode == VoiceEncodingFactor.PCM4)
                {
                    //解析完成後:進行添加
                    EncoderIxbeZo.AddBit4EndCode(result.Last<FrameData>());
                }
                if (result.Last<FrameData>().Mode == VoiceEncodingFactor.PCM5)
                {
                    //解析完成後:進行添加
                    EncoderIxbeZo.AddBit5EndCode(result.Last<FrameData>());
                }
            }
            return result;
        }

        protected override void IsQuanenoSupportedAudioFile(IFileConfig configure, IRawAudioSource source)
        {
            try
            {
                base.IsQuanenoSupportedAudioFile(configure, source);
                // A configure that is not an IxbeZoFileConfig is treated as V5PX. V5PX needs at
                // least 85 samples; other targets need at least 7.
                TargetFileType targetFileType = (configure as IxbeZoFileConfig) != null ? (configure as IxbeZoFileConfig).TargetFileType : TargetFileType.V5PX;
                IsSupportedSampleCount(source.Format.SampleCount, (targetFileType != TargetFileType.V5PX) ? 7 : 85);
            }
            catch (FaultException<EncodingResultCode> inner)
            {
                // Faults from the base check or the sample-count check are rewrapped as faults.
                // Any other exception becomes FILE_TYPE_ERR.
                throw new FaultException<EncodingResultCode>(inner);
            }
            catch (Exception inner2)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.FILE_TYPE_ERR, inner2);
            }
        }

        /// <summary>
        /// Fails when sampleCount is below minimumSampleCount, so 84 samples fail for V5PX and 85
        /// pass. The minimum is reported as the SAMPLE_COUNT parameter.
        /// </summary>
        private static void IsSupportedSampleCount(int sampleCount, int minimumSampleCount)
        {
            try
            {
                if (sampleCount < minimumSampleCount)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.SHORT_SAMPLE,
                        new Tuple<string, string>("SAMPLE_COUNT", string.Format("{0}", minimumSampleCount)));
                }
            }
            catch (Exception ex)
            {
                // The fault thrown above lands here as well, so callers get a SHORT_SAMPLE fault
                // wrapping the first one.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.SHORT_SAMPLE, ex,
                    new Tuple<string, string>("SAMPLE_COUNT", string.Format("{0}", minimumSampleCount)));
            }
        }
    }
}
