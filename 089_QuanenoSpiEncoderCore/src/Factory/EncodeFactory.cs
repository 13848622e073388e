/*
 * Checks whether voice, tone, voice-recognition, LED-strip, user-defined and action source files
 * can be used for a given chip series, and loads them. Parsed results are kept in static per-kind
 * records keyed by file path. Each check calls Search first and reuses the cached Source on a hit;
 * on a miss it parses the file and calls Add with the key that Search returned as Item1. Failures
 * come back either as FaultException<ErrorCode>, which keeps its code, or as a plain Exception
 * whose message is built from an ErrorCode.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Action;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;
using Quaneno.QFile;
using Quaneno.Signal;
using Quaneno.Signal.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core.Factory
{
    public static class EncodeFactory
    {
        /// <summary>
        /// Per-kind records shared by every caller in the process. A path checked once is answered
        /// from here on later checks without being parsed again.
        /// </summary>
        internal static readonly ResourceLog<IRawAudioSource> AudioSourceRecord = new ResourceLog<IRawAudioSource>(500);

        internal static readonly ResourceLog<CvrFileResult> CyberonVoiceRecognitionSourceRecord =
            new ResourceLog<CvrFileResult>(20);

        internal static readonly ResourceLog<LEDStripFile> LEDStripSourceRecord = new ResourceLog<LEDStripFile>(500);

        internal static readonly ResourceLog<VioFile> ActionSourceRecord = new ResourceLog<VioFile>(500);

        internal static readonly ResourceLog<byte[]> UserDefinedSourceRecord = new ResourceLog<byte[]>(100);

        /// <summary>
        /// 来源为Tone类型文件记录
        /// </summary>
        public static readonly ResourceLog<QmdInfoResult> ToneSourceRecord = new ResourceLog<QmdInfoResult>(10);

        /// <summary>
        /// 文件串流记录 主要用于Tool模块 用于表达对资源档进行Serializable的过程中的过渡文件直接保存在内存中
        /// </summary>
        public static Stream ResourceLogStream { get; } = new MemoryStream();


        /// <summary>
        /// This is expression-bodied, so every read returns a new array that a caller may change
        /// freely. The two array fields below are single shared instances, so a write to them is
        /// seen by every reader.
        /// </summary>
        public static VoiceEncodingAlgorithm[] NX1_SUPPORT_QIO_ALGORITHM =>
            new[]
            {
                VoiceEncodingAlgorithm.Nominal, VoiceEncodingAlgorithm.Subband,
                VoiceEncodingAlgorithm.IMA, VoiceEncodingAlgorithm.ADPCM,
                VoiceEncodingAlgorithm.Word, VoiceEncodingAlgorithm.Motor
            };

        /// <summary>
        /// 支持使用Subband音频压缩演算法的NX1
        /// </summary>
        public static VoiceEncodingAlgorithm[] NX1_SUBBAND_ALGORITHM =
        {
            VoiceEncodingAlgorithm.Nominal, VoiceEncodingAlgorithm.Subband
        };

        public static VoiceEncodingAlgorithm[] NX1_SUPPORT_LOOP_ALGORITHM =
            {VoiceEncodingAlgorithm.Nominal, VoiceEncodingAlgorithm.Subband};


        /// <summary>
        /// Builds the support configuration for the chip series and file path, then lets the voice
        /// encoder decide whether the file is supported. Nothing is cached for voice files.
        /// </summary>
        public static bool IsSupportVoiceFile(string path, ChipSeries chipSeries)
        {
            try
            {
                return VoiceEncodeManager.IsFileSupport(
                    ProjectFactory.VoiceFileSupportConfig(chipSeries, path));
            }
            catch (Exception exception)
            {
                // Any failure is rethrown as a plain Exception with the same message, and the
                // original is kept as the inner exception.
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Returns normally when the tone file is usable and throws otherwise. The chip family is
        /// resolved first, the file's info comes from the cache or from the MIDI converter, and
        /// then that family must appear in the file's supported families.
        /// </summary>
        public static void IsSupportToneFile(string filePath, ChipSeries chipSeries, bool haschipSeries = true)
        {
            try
            {
                var chipFamily = chipSeries.GetChipFamily();

                var result = ToneSourceRecord.Search(filePath);

                QmdInfoResult inforesult;
                bool success;

                // A cached entry counts as success without parsing the file again.
                if (result.Item2 != null)
                {
                    inforesult = result.Item2.Source;
                    success = true;
                }

                else
                {
                    success = MIDIConverterManager.TryQmdInfoProvider(filePath, out inforesult);
                }

                if (!success)
                {
                    // The converter's own message is preferred when it gives one; otherwise the
                    // generic E000B text is used.
                    if (!string.IsNullOrEmpty(inforesult?.Message))
                    {
                        throw new Exception(inforesult?.Message);
                    }

                    throw new Exception(ErrorCode.E000B.GetMaessage());

                }

                // This runs on both the cache-hit and the parsed path, always with the key from
                // the earlier Search.
                ToneSourceRecord.Add(result.Item1, inforesult);

                // With haschipSeries false, only readability is checked. Otherwise a family
                // missing from SupportChipFamilyInformation raises E000C, whose message includes
                // the series description.
                if (haschipSeries && !inforesult.SupportChipFamilyInformation.ContainsKey(chipFamily))
                {
                    throw new FaultException<ErrorCode>(ErrorCode.E000C,
                        new Exception(ErrorCode.E000C.GetMaessage(chipSeries.GetDescription())));

                }
            }

            catch (FaultException<ErrorCode> ex)
            {
                // The fault is rebuilt with the same Code and inner exception, so callers can
                // still branch on the code. Every other exception is rewrapped by message below.
                throw new FaultException<ErrorCode>(ex.Code, ex.InnerException);
            }

            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }


        /// <summary>
        /// Validates a voice-recognition model file and returns its pack binary with an encrypted
        /// info chunk appended. It also returns the adapt switch and the checksum and user taken
        /// from the model. Nothing is cached here.
        /// </summary>
        internal static CvrFileResult IsSupportCvrFile(string filePath, SwitchType adapt = SwitchType.DISABLE)
        {
            try
            {
                // At least 4 bytes are needed so that ReadUInt32 can read the signature.
                if (!File.Exists(filePath) || new FileInfo(filePath).Length < 4)
                {
                    throw new Exception(ErrorCode.E000E.GetMaessage(Path.GetFileName(filePath)));

                }

                // The file must start with this fixed 32-bit value, read little-endian. The using
                // block closes the file before the model reader opens it again.
                using (var br = new BinaryReader(new FileStream(filePath, FileMode.Open)))
                {
                    if (br.ReadUInt32() != 0x04034B50)
                    {
                        throw new Exception(ErrorCode.E000E.GetMaessage(Path.GetFileName(filePath)));
                    }
                }

                var reader = new CyberonZipModelReader();
                // The third argument is true exactly when adaptation is disabled.
                var info = reader.Read(filePath, null,
                    adapt == SwitchType.DISABLE);

                if (!info.Success)
                {
                    // These two reader errors are reported as an unusable file (E000E). Any other
                    // reader failure becomes a fault with code E0023 that names the full path.
                    if (info.ErrorCode == CyberonVrFileErrorCode.E20002 ||
                        info.ErrorCode == CyberonVrFileErrorCode.E20003)
                    {
                        throw new Exception(ErrorCode.E000E.GetMaessage(Path.GetFileName(filePath)));
                    }

                    throw new FaultException<ErrorCode>(ErrorCode.E0023,
                        new Exception(ErrorCode.E0023.GetMaessage(filePath)));
                }

                var pack = reader.GetPackBinary(info);

                if (pack == null)
                {
                    throw new Exception(ErrorCode.E000E.GetMaessage(Path.GetFileName(filePath)));
                }

                using (var ms = new MemoryStream())
                {
                    var serializer = new RiffFileWriter(ms);
                    // Eight zero bytes are written first. They are dropped again when the chunk is
                    // appended to the pack below.
                    serializer.Write(new byte[8], 0, 8);

                    var file = new QuanenoRiffCyberonVoiceRecognitionInfo
                    {
                        CyberonVoiceRecognitionFileChecksum = $"{info.FileChecksum & 0x00FFFFFF:X6}",
                        CyberonVoiceRecognitionFileUser = info.UserName,
                        CyberonVoiceRecognitionFileRAMSaving = SwitchType.ENABLE,
                        CyberonVoiceRecognitionFileAdapt = adapt,
                    };

                    serializer.WriteChunkBy(file.GetChunkId(), file);
                    serializer.Close();

                    // MemoryStream.ToArray still works after the writer has closed the stream.
                    var data = ms.ToArray();

                    // Only bytes from offset 16 onward are encrypted, in place. For example, with
                    // 100 bytes of data, bytes 16 to 99 (84 bytes) are encrypted and bytes 8 to 15
                    // stay plain.
                    var buffer = new byte[data.Length - 16];
                    Buffer.BlockCopy(data, 16, buffer, 0, buffer.Length);

                    Cryptor.Encrypt(buffer);
                    Buffer.BlockCopy(buffer, 0, data, 16, buffer.Length);

                    // The result is the pack followed by data from offset 8. For example, with a
                    // 1000-byte pack and 100 bytes of data, the result is 1092 bytes.
                    var buffer2 = new byte[pack.Length + data.Length - 8];
                    Buffer.BlockCopy(pack, 0, buffer2, 0, pack.Length);
                    Buffer.BlockCopy(data, 8, buffer2, pack.Length, data.Length - 8);
                    pack = buffer2;
                }


                // The checksum keeps the low 24 bits as six uppercase hex digits, so 0x12ABCDEF
                // gives "ABCDEF". The returned switch is DISABLE when the model already has adapt
                // data and ENABLE otherwise.
                return new CvrFileResult(
                    pack,
                    info.HasAdaptData ? SwitchType.DISABLE : SwitchType.ENABLE,
                    $"{info.FileChecksum & 0x00FFFFFF:X6}",
                    info.UserName
                );
            }
            catch (FaultException<ErrorCode> ex)
            {
                throw new FaultException<ErrorCode>(ex.Code, ex.InnerException);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// Returns true when the file reads as an LED-strip signal file and throws otherwise.
        /// progressChange receives the read progress as a percentage together with its user state.
        /// </summary>
        internal static bool IsSupportCsvFile(string filePath, Action<int, object> progressChange)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    throw new Exception(ErrorCode.E005E.GetMaessage(Path.GetFileName(filePath)));
                }

                var result = LEDStripSourceRecord.Search(filePath);


                LEDStripFile file = null;

                if (result.Item2 != null)
                {
                    file = result.Item2.Source;
                    // On a cache hit, 100 percent is reported at once, because no read takes
                    // place.
                    progressChange(100, null);
                }
                else
                {
                    var configure = new SignalReadConfigure(default)
                    {
                        FileType = Quaneno.Core.FileType.LEDStrip
                    };

                    // Every progress event of the read is forwarded to the caller's callback.
                    configure.ProgressChange += ((sender, e) => { progressChange(e.ProgressPercentage, e.UserState); });

                    // The as cast yields null when the reader returns some other signal file type,
                    // and that null is rejected just below with E005E.
                    file = SignalFileManager.Read(filePath, configure).SignalFile as LEDStripFile;
                }

                if (file == null)
                {
                    throw new Exception(ErrorCode.E005E.GetMaessage(Path.GetFileName(filePath)));
                }

                return true;
            }

            catch (FaultException<ErrorCode> ex)
            {
                throw new FaultException<ErrorCode>(ex.Code, ex.InnerException);
            }

            catch (Exception exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }

        /// <summary>
        /// With readData true, the file's bytes are returned, taken from the cache or read from
        /// disk and cached on first read. With readData false, only the file's length is checked
        /// and an empty array is returned.
        /// </summary>
        public static byte[] IsSupportUserDefinedFile(string filePath, bool readData = true)
        {
            try
            {
                if (readData)
                {
                    var result = UserDefinedSourceRecord.Search(filePath);

                    byte[] data;
                    if (result.Item2 != null)
                    {
                        data = result.Item2.Source;
                    }

                    else
                    {
                        data = File.ReadAllBytes(filePath);
                        // An empty file is refused and is not cached.
                        if (data.Length == 0)
                        {
                            throw new Exception(ErrorCode.E0020.GetMaessage(filePath));
                        }

                        UserDefinedSourceRecord.Add(result.Item1, data);
                    }

                    return data;
                }

                // This path neither reads the file nor touches the cache.
                var fileInfo = new FileInfo(filePath);

                if (fileInfo.Length == 0)
                {
                    throw new Exception(ErrorCode.E0020.GetMaessage(filePath));
                }

                return new byte[0];
            }
            catch
            {
                // Every failure, including a missing file or the E0020 thrown above, ends as a
                // plain E0020 message that names the path. The original exception is not kept.
                throw new Exception(ErrorCode.E0020.GetMaessage(filePath));
            }
        }

        /// <summary>
        /// Passes when Read succeeds. Any failure is reported as E0010 with only the file name.
        /// </summary>
        public static void IsSupportActionFile(string value)
        {
            try
            {
                Read(value);
            }
            catch
            {
                throw new Exception(ErrorCode.E0010.GetMaessage(Path.GetFileName(value)));
            }
        }

        /// <summary>
        /// Returns the cached VioFile for the path, or builds one from the file and caches it. Any
        /// exception from the lookup or from construction is replaced by E0010.
        /// </summary>
        public static VioFile Read(string filePath)
        {
            try
            {
                var result = ActionSourceRecord.Search(filePath);

                if (result.Item2 != null)
                {
                    return result.Item2.Source;
                }

                var source = new VioFile(filePath);
                ActionSourceRecord.Add(result.Item1, source);

                return source;
            }
            catch
            {
                throw new Exception(ErrorCode.E0010.GetMaessage(Path.GetFileName(filePath)));
            }
        }
    }
}
