/*
 * Works out what kind of audio an input stream holds from its bytes and loads it into an
 * AudioSourceResult, with AudioReadConfigure.FileType limiting which readers may run. Execute
 * copies the whole stream into a memory buffer for sniffing, then tries MP3 (an ID3 tag or a frame
 * sync), then a RIFF header whose form type picks the TELREVAN, WAV or MIVIRIA readers. Any
 * exception in that sniffing sends the buffered bytes through Cryptor.Decrypt to look for NYW or
 * older encoded RIFF files. The format readers are given the original stream, not the buffer, and
 * report failure as result codes instead of throwing. Afterwards the stream is closed only when
 * ReleaseStream is set, and progress is set to 100 on each path through the main try.
 */
namespace Quaneno.Audio.Core
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Speech.AudioFormat;
    using System.Text;
    using Quaneno.Audio.Encode;
    using Quaneno.Audio.Factory;
    using Quaneno.Audio.Idb2.Wave;
    using Quaneno.Audio.Idb3;
    using Quaneno.Audio.Mp3;
    using Quaneno.Audio.Wave;
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;
    using WaveFileReader = Quaneno.Audio.Wave.WaveFileReader;
    using WaveFormatEncoding = NAudio.Wave.WaveFormatEncoding;

    /// <summary>
    /// 音源ファイルを読み込むアクションです。
    /// </summary>
    internal class ReadAudioFileAction
    {
        /// <summary>
        /// 音源のストリームを取得します。
        /// </summary>
        protected Stream Stream
        {
            // Set only by the constructor. Execute reads from this stream and closes it when
            // ReleaseStream is set, so a caller that goes on using the stream must set
            // ReleaseStream to false.
            get;
        }

        /// <summary>
        /// 音源の読み込み設定を取得します。
        /// </summary>
        protected AudioReadConfigure Configure
        {
            // May be null; Execute then falls back to a default AudioReadConfigure.
            get;
        }

        /// <summary>
        /// 入力したストリームと設定情報で初期化する。
        /// </summary>
        /// <param name="stream">音源のストリーム</param>
        /// <param name="configure">音源の読み込み設定</param>
        internal ReadAudioFileAction(Stream stream, AudioReadConfigure configure)
        {
            // If the stream does not support Length or Position, the first copy step in Execute
            // throws, and Execute reports that as UNKNOWN_FILE_TYPE.
            this.Stream = stream;
            this.Configure = configure;
        }

        /// <summary>
        /// 音源ファイルの読み込みを実行する。
        /// キャンセルは、トークンソースのキャンセルメソッド実行後に実行できます。
        /// </summary>
        /// <returns>読み込み結果</returns>
        internal AudioSourceResult Execute()
        {
            // The default accepts any type (FileType.None), closes the stream, has an empty
            // FileName and loads the samples (IsReadFormat false).
            var configure = this.Configure ?? new AudioReadConfigure();
            MemoryStream clone;
            // path stays empty if the copy fails before it is set, so that early failure result
            // carries no file name.
            long position = 0;
            string path = string.Empty;
            try
            {
                position = this.Stream.Position;
                // The whole stream is buffered from offset 0 whatever its current position, so the
                // sniffing below always sees the file header. A 1 MB file therefore holds another
                // 1 MB in memory.
                var bytes = new byte[this.Stream.Length];
                this.Stream.Position = 0;
                this.Stream.Read(bytes, 0, bytes.Length);
                // The caller's position is put back because the readers below take this.Stream
                // itself and start reading where the caller left it.
                this.Stream.Position = position;
                clone = new MemoryStream(bytes);
                // A FileStream supplies its own name; any other stream uses the configured
                // FileName. The name appears only in failure results and in the built sources.
                path = (this.Stream as FileStream)?.Name ?? configure.FileName;
            }
            catch
            {
                // This catch lies outside the try/finally below, so it closes the stream itself
                // and reports no progress.
                if (configure.ReleaseStream)
                {
                    this.Stream.Close();
                }

                return new AudioSourceResult(EncodingResultCode.UNKNOWN_FILE_TYPE, path);
            }

            // Any exception escaping this block, including from header parsing, goes to the
            // decryption fallback in the catch below. The finally then closes the stream and
            // reports progress, after the return value has already been built.
            try
            {
                // Mp3ファイルならばMp3として読み込み
                if (FileTypeVerify(FileType.MP3, configure.FileType))
                {
                    // Only three bytes are needed: they hold either an ID3 tag marker or the start
                    // of an MP3 frame header.
                    clone.Position = 0;
                    var data = new byte[3];
                    clone.Read(data, 0, data.Length);
                    // Cancellation is checked only between stages like this one; a reader that has
                    // already started runs to its end.
                    if (configure.Token.IsCancellationRequested)
                    {
                        return new AudioSourceResult(EncodingResultCode.CANCEL_ENCODING, path);
                    }

                    // An ID3-tagged stream is committed to MP3. Whatever ReadMP3 returns,
                    // NOT_MP3_FILE included, is returned without trying the RIFF checks.
                    if (Encoding.ASCII.GetString(data) == "ID3")
                    {
                        // ID3によるヘッダに"ID3"がついている
                        try
                        {
                            // ReadMP3 reads this.Stream from the caller's restored position, not
                            // the buffered copy.
                            return ReadMP3(this.Stream, configure.IsReadFormat, configure.FileName);
                        }
                        catch
                        {
                            return new AudioSourceResult(EncodingResultCode.NOT_MP3_FILE, path);
                        }
                    }

                    if (configure.Token.IsCancellationRequested)
                    {
                        return new AudioSourceResult(EncodingResultCode.CANCEL_ENCODING, path);
                    }

                    // MP3 frame sync: the first byte is 0xFF and the top three bits of the second
                    // byte are set. For example, FF FB passes because 0xFB & 0xE0 is 0xE0. Unlike
                    // the ID3 case, a failed read here falls through to the RIFF checks.
                    if (data[0] == (byte)0xFF && (data[1] & 0xE0) == 0xE0)
                    {
                        // Mp3ヘッダ判定
                        var result = ReadMP3(this.Stream, configure.IsReadFormat, configure.FileName);
                        if (result.IsReadOk)
                        {
                            return result;
                        }
                    }

                    if (configure.Token.IsCancellationRequested)
                    {
                        return new AudioSourceResult(EncodingResultCode.CANCEL_ENCODING, path);
                    }
                }

                // With FileType set to WAV, RIFF sniffing is skipped and ReadWAV alone decides;
                // failure comes back as NOT_WAV_FILE or one of its format codes.
                if (configure.FileType == FileType.WAV)
                {
                    // WAVファイルの場合
                    if (configure.Token.IsCancellationRequested)
                    {
                        return new AudioSourceResult(EncodingResultCode.CANCEL_ENCODING, path);
                    }

                    return ReadWAV(this.Stream, configure.IsReadFormat, configure.FileName);
                }

                // 15 bytes: the Quaneno form type "MIVIRIA" is three characters longer than a
                // four-character RIFF form type such as "WAVE".
                var recordHeader = new byte[15];
                clone.Position = 0;
                clone.Read(recordHeader, 0, recordHeader.Length);
                // The header bytes are a separate copy, so editing them leaves the buffer and the
                // stream unchanged.
                var riffMemory = new MemoryStream(recordHeader);
                // The RIFF size field at bytes 4..7 of the copied header is overwritten with 8, so
                // that ReadHeader can parse the short buffer whatever size the file declares.
                var writer = new BinaryWriter(riffMemory) { BaseStream = { Position = 4, }, };
                writer.Write(8);
                riffMemory.Position = 0;
                // If ReadHeader throws on data that is not RIFF, the exception reaches the outer
                // catch and its decryption fallback.
                var riffHeader = RiffFileManager.ReadHeader(riffMemory);
                // A header without a format id, or with an id other than WAVE or MIVIRIA, falls to
                // UNKNOWN_FILE_TYPE below.
                if (riffHeader.FormatId != null)
                {
                    switch (riffHeader.FormatId)
                    {
                        // With FileType None, TELREVAN is tried first and WAV second. With
                        // FileType TELREVAN, a failure other than OLD_QIO_FORMAT ends in
                        // UNKNOWN_FILE_TYPE, because the WAV check below then fails.
                        case "WAVE":
                            // TELREVAN
                            if (FileTypeVerify(FileType.TELREVAN, configure.FileType))
                            {
                                if (configure.Token.IsCancellationRequested)
                                {
                                    return new AudioSourceResult(EncodingResultCode.CANCEL_ENCODING, path);
                                }

                                var result = ReadTELREVAN(this.Stream, configure.IsReadFormat, configure.FileName);
                                // OLD_QIO_FORMAT is returned as it is, so the caller can report an
                                // old format instead of retrying the data as plain WAV. Any other
                                // TELREVAN failure falls through to the WAV reader.
                                if (result.IsReadOk || result.Code == EncodingResultCode.OLD_QIO_FORMAT)
                                {
                                    return result;
                                }
                            }

                            // WAV
                            if (FileTypeVerify(FileType.WAV, configure.FileType))
                            {
                                if (configure.Token.IsCancellationRequested)
                                {
                                    return new AudioSourceResult(EncodingResultCode.CANCEL_ENCODING, path);
                                }

                                // The TELREVAN attempt has moved the stream; the WAV reader starts
                                // again from the caller's position.
                                this.Stream.Position = position;
                                return ReadWAV(this.Stream, configure.IsReadFormat, configure.FileName);
                            }

                            // Reached for a WAVE file when FileType names neither TELREVAN nor
                            // WAV, or when TELREVAN was requested and its read failed.
                            return new AudioSourceResult(EncodingResultCode.UNKNOWN_FILE_TYPE, path);

                        case "MIVIRIA":
                            // NQAのファイルの場合
                            QuanenoRiffBaseFileReader reader = new QuanenoRiffBaseFileReader(new MemoryStream(clone.ToArray()));
                            var fileType = reader.Info?.FileType;
                            if (fileType != null)
                            {
                                reader.Close();
                                // The requested FileType is matched against the type stored inside
                                // the MIVIRIA data, not against MIVIRIA itself. With FileType
                                // None, any embedded type passes.
                                if (FileTypeVerify(reader.Info.FileType.FileType, configure.FileType))
                                {
                                    // Quanenoで読み込むことを許容している場合
                                    try
                                    {
                                        if (configure.Token.IsCancellationRequested)
                                        {
                                            return new AudioSourceResult(EncodingResultCode.CANCEL_ENCODING, path);
                                        }

                                        // 抑揚つきファイルかを判定する
                                        using (var encodedReader = ReaderFactory.GetEncodedAudioSourceReader(this.Stream, reader.Info.FileType.FileType))
                                        {
                                            // A null encoded reader passes the stream on to the
                                            // raw reader below.
                                            if (encodedReader != null)
                                            {
                                                // The source is taken inside the using block, and
                                                // the reader is disposed only after the result has
                                                // been built.
                                                return new AudioSourceResult(encodedReader.EncodedSource);
                                            }
                                        }

                                        if (configure.Token.IsCancellationRequested)
                                        {
                                            return new AudioSourceResult(EncodingResultCode.CANCEL_ENCODING, path);
                                        }

                                        // Only the raw reader receives IsReadFormat; the encoded
                                        // reader above is called without it.
                                        using (var rawReader = ReaderFactory.GetRawAudioSourceReader(this.Stream, reader.Info.FileType.FileType, configure.IsReadFormat))
                                        {
                                            // 抑揚なしファイルかを判定する
                                            if (rawReader != null)
                                            {
                                                return new AudioSourceResult(rawReader.RawAudioSource);
                                            }
                                        }

                                        if (configure.Token.IsCancellationRequested)
                                        {
                                            return new AudioSourceResult(EncodingResultCode.CANCEL_ENCODING, path);
                                        }

                                        // 特殊型
                                        return new AudioSourceResult(EncodingResultCode.UNKNOWN_FILE_TYPE, path);
                                    }
                                    catch (FaultException<FileFormatErrorCode> e)
                                    {
                                        // Only the OLD and NEW codes get their own result codes;
                                        // any other FileFormatErrorCode becomes UNKNOWN_FILE_TYPE.
                                        // Exceptions of other types are not caught here and go on
                                        // to the decryption fallback.
                                        switch (e.Code)
                                        {
                                            case FileFormatErrorCode.OLD: return new AudioSourceResult(EncodingResultCode.FILE_FORMAT_OLD, path);
                                            case FileFormatErrorCode.NEW: return new AudioSourceResult(EncodingResultCode.FILE_FORMAT_NEW, path);
                                        }

                                        return new AudioSourceResult(EncodingResultCode.UNKNOWN_FILE_TYPE, path);
                                    }
                                }
                            }

                            // Reached when the probe finds no file type, or when the embedded type
                            // does not match FileType.
                            return new AudioSourceResult(EncodingResultCode.UNKNOWN_FILE_TYPE, path);
                    }
                }

                // Mp3ファイルか、RIFFファイルでの合致するフォーマットのファイルが見つからない場合は未知のファイルとする
                return new AudioSourceResult(EncodingResultCode.UNKNOWN_FILE_TYPE, path);
            }
            catch
            {
                try
                {
                    // The fallback treats the buffered bytes as encrypted: it decrypts them into a
                    // new buffer and checks that buffer for a RIFF header. this.Stream itself is
                    // not decrypted here; the NYW and past readers still receive the original
                    // stream.
                    var decryptStream = new MemoryStream();
                    Cryptor.Decrypt(new MemoryStream(clone.ToArray()), decryptStream, null);
                    if (RiffFileManager.TryGetRiffFileHeader(new MemoryStream(decryptStream.ToArray()), out var ryfHeader))
                    {
                        if (configure.Token.IsCancellationRequested)
                        {
                            return new AudioSourceResult(EncodingResultCode.CANCEL_ENCODING, path);
                        }

                        // Form types are compared in lower case, so "NYW " and "nyw " both match;
                        // the trailing space is part of the four-character id.
                        if (ryfHeader.FormatId.ToLower() == "nyw ")
                        {
                            // NYWファイルの場合
                            if (FileTypeVerify(FileType.NYW, configure.FileType))
                            {
                                return ReadNYW(this.Stream, configure.IsReadFormat, configure.FileName);
                            }

                            return new AudioSourceResult(EncodingResultCode.UNKNOWN_FILE_TYPE, path);
                        }

                        if (configure.Token.IsCancellationRequested)
                        {
                            return new AudioSourceResult(EncodingResultCode.CANCEL_ENCODING, path);
                        }

                        // RYFファイルとみなして暗号化されているファイルの場合
                        using (var reader = ReaderFactory.GetPastEncodedAudioSourceReader(this.Stream, ryfHeader.FormatId.ToLower()))
                        {
                            // The lower-cased form type picks the reader, and FileTypeVerify
                            // checks the type that reader reports. A requested FileType that
                            // differs therefore gives UNKNOWN_FILE_TYPE even after a successful
                            // read.
                            return reader != null && FileTypeVerify(reader.EncodedSource.FileType, configure.FileType)
                                ? new AudioSourceResult(reader.EncodedSource)
                                : new AudioSourceResult(EncodingResultCode.UNKNOWN_FILE_TYPE, path);
                        }
                    }

                    // The decrypted data has no RIFF header either.
                    return new AudioSourceResult(EncodingResultCode.UNKNOWN_FILE_TYPE, path);
                }
                catch (Exception)
                {
                    // Errors from decryption or from the fallback readers are reported as
                    // UNKNOWN_FILE_TYPE and are not rethrown.
                    return new AudioSourceResult(EncodingResultCode.UNKNOWN_FILE_TYPE, path);
                }
            }
            finally
            {
                // Runs after the return value is built, so every reader has finished with the
                // stream before it is closed. This includes the cancellation returns.
                if (configure.ReleaseStream)
                {
                    this.Stream.Close();
                }

                // Progress reaches 100 whatever the outcome: success, cancellation or unknown
                // type.
                configure.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// NYWを読み込みます。
        /// </summary>
        /// <param name="stream">ストリーム</param>
        /// <param name="isReadFormat">フォーマットを先頭から読み込むフォーマットモードの有無</param>
        /// <param name="fileName">ファイル名</param>
        /// <returns>読み込み結果</returns>
        private static AudioSourceResult ReadNYW(Stream stream, bool isReadFormat = false, string fileName = "")
        {
            // path is the FileStream's name when the stream is one, otherwise the given file name.
            // Each Read method works it out the same way.
            var path = (stream as FileStream)?.Name ?? fileName;
            try
            {
                // The reader is disposed after NywFile has been built from it. Any exception from
                // either becomes NOT_NYW_FILE.
                using (var reader = new NywFilePastReader(stream, isReadFormat, false))
                {
                    return new AudioSourceResult(new NywFile(reader));
                }
            }
            catch
            {
                // NYW形式ではない
                return new AudioSourceResult(EncodingResultCode.NOT_NYW_FILE, path);
            }
        }

        /// <summary>
        /// NYQを読み込みます。
        /// </summary>
        /// <param name="stream">ストリーム</param>
        /// <param name="isReadFormat">フォーマットを先頭から読み込むフォーマットモードの有無</param>
        /// <param name="fileName">ファイル名</param>
        /// <returns>読み込み結果</returns>
        private static AudioSourceResult ReadTELREVAN(Stream stream, bool isReadFormat = false, string fileName = "")
        {
            var path = (stream as FileStream)?.Name ?? fileName;
            try
            {
                using (var reader = new TelrevanFilePastReader(stream, isReadFormat, false))
                {
                    return new AudioSourceResult(new TelrevanFile(reader));
                }
            }
            catch (FaultException<EncodingResultCode> e)
            {
                // 旧QIO形式の場合
                if (e.Code == EncodingResultCode.OLD_QIO_FORMAT)
                {
                    return new AudioSourceResult(EncodingResultCode.OLD_QIO_FORMAT, path);
                }

                // Every EncodingResultCode carried by the fault other than OLD_QIO_FORMAT
                // collapses into NOT_TELREVAN_FILE.
                return new AudioSourceResult(EncodingResultCode.NOT_TELREVAN_FILE, path);
            }
            catch
            {
                // NYQ形式ではない
                return new AudioSourceResult(EncodingResultCode.NOT_TELREVAN_FILE, path);
            }
        }

        /// <summary>
        /// WAVを読み込みます。
        /// </summary>
        /// <param name="stream">ストリーム</param>
        /// <param name="isReadFormat">フォーマットを先頭から読み込むフォーマットモードの有無</param>
        /// <param name="fileName">ファイル名</param>
        private static AudioSourceResult ReadWAV(Stream stream, bool isReadFormat = false, string fileName = "")
        {
            var path = (stream as FileStream)?.Name ?? fileName;
            try
            {
                // The checks below run in order and stop at the first failure. For example, 8-bit
                // mono PCM passes the encoding and channel checks and returns OVER_16BIT.
                using (var waveFileReader = new WaveFileReader(stream))
                {
                    //// PCMかIEEEFLOAT(32bit)以外はサポートしない
                    if (new[] { WaveFormatEncoding.Pcm, WaveFormatEncoding.IeeeFloat }.All(waveFormat => waveFileReader.WaveFormat.Encoding != waveFormat))
                    {
                        return new AudioSourceResult(EncodingResultCode.NOT_PCM_FILE, path);
                    }

                    //// モノラルかステレオ以外はサポートしない
                    if (new[] { 1, 2 }.All(channel => waveFileReader.WaveFormat.Channels != channel))
                    {
                        // Returned for any channel count other than 1 or 2; stereo passes.
                        return new AudioSourceResult(EncodingResultCode.NOT_MONO, path);
                    }

                    //// PCMの場合は16bit、24bit、32bit以外はサポートしない
                    if (waveFileReader.WaveFormat.Encoding == WaveFormatEncoding.Pcm && new[] { 16, 24, 32 }.All(bitsPerSample => waveFileReader.WaveFormat.BitsPerSample != bitsPerSample))
                    {
                        return new AudioSourceResult(EncodingResultCode.OVER_16BIT, path);
                    }

                    //// IEEEFLOATの場合は32bit、64bit以外はサポートしない
                    if (waveFileReader.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat && new[] { 32, 64 }.All(bitsPerSample => waveFileReader.WaveFormat.BitsPerSample != bitsPerSample))
                    {
                        return new AudioSourceResult(EncodingResultCode.OVER_32BIT, path);
                    }

                    // PCMかIEEEFLOATに対応しているWAVのみ処理
                    if (waveFileReader.WaveFormat.Encoding == WaveFormatEncoding.Pcm)
                    {
                        // After the checks above, this branch takes every PCM file except 16-bit
                        // mono, for example 16-bit stereo or 24-bit mono, and converts it. 16-bit
                        // mono is read as it is in the else branch.
                        if (new[] { 8, 24, 32 }.Any(bitsPerSample => waveFileReader.WaveFormat.BitsPerSample == bitsPerSample) || waveFileReader.WaveFormat.Channels == 2)
                        {
                            // PCM, 8bitか24bitか32bitかステレオの場合、16bit、モノラルに変更する
                            SamplerChunk sampler = null;
                            // The first smpl chunk that parses supplies the loop data. Chunks that
                            // throw while parsing are skipped, and if none parses the loop fields
                            // stay 0.
                            foreach (var extraChunk in waveFileReader.ExtraChunks.Where(extraChunk => extraChunk.IdentifierAsString == "smpl"))
                            {
                                try
                                {
                                    sampler = new SamplerChunk(waveFileReader.GetChunkData(extraChunk));
                                    break;
                                }
                                catch
                                {
                                    // 何もしない
                                }
                            }

                            // The smpl chunk has to be read before this Close. After it, the
                            // conversion rereads the whole stream from offset 0, not from the
                            // caller's position.
                            waveFileReader.Close();

                            using (var memoryStream = new MemoryStream())
                            {
                                stream.Position = 0;
                                // The converted file is written to memory and parsed again, so
                                // Format describes the converted audio while CuePoints still come
                                // from the original reader.
                                WaveFileHandler.ChangeToQuanenoSupportedWaveFile(stream, memoryStream);
                                memoryStream.Position = 0;
                                using (WaveFileReader reader = new WaveFileReader(memoryStream))
                                {
                                    var data = new short[0];
                                    // Samples are loaded only when the conversion produced 16-bit
                                    // mono and format mode is off. Otherwise SampleDatas is an
                                    // empty array and only Format is filled.
                                    if (reader.WaveFormat.Channels == 1 && reader.WaveFormat.BitsPerSample == 16 && !isReadFormat)
                                    {
                                        // Length divided by BlockAlign is the frame count: with
                                        // BlockAlign 2, a Length of 88200 gives 44100 entries.
                                        data = new short[reader.Length / reader.BlockAlign];
                                        reader.Read(data, data.Length);
                                    }

                                    // Only the first sample loop is used, and MidiUnityNote is
                                    // also left at 0 when the smpl chunk has no loops.
                                    return new AudioSourceResult(new WavFile
                                    {
                                        HasLoopSection = sampler != null && sampler.SampleLoops.Count != 0,
                                        LoopStart = (sampler != null && sampler.SampleLoops.Count != 0) ? sampler.SampleLoops.First().Start : 0,
                                        LoopEnd = (sampler != null && sampler.SampleLoops.Count != 0) ? sampler.SampleLoops.First().End : 0,
                                        MidiUnityNote = sampler != null && sampler.SampleLoops.Count != 0 ? sampler.MidiUnityNote : 0,
                                        SampleDatas = data,
                                        Format = new AudioSourceFormat(
                                            reader.WaveFormat.Encoding == WaveFormatEncoding.Pcm
                                                ? EncodingFormat.Pcm
                                                : EncodingFormat.ULaw,
                                            reader.WaveFormat.SampleRate,
                                            reader.WaveFormat.BitsPerSample,
                                            reader.WaveFormat.Channels,
                                            reader.WaveFormat.AverageBytesPerSecond,
                                            reader.WaveFormat.BlockAlign,
                                            (int)(reader.Length / reader.BlockAlign)),
                                        FilePath = path,
                                        RelativeFilePath = Path.GetFileName(path),
                                        CuePoints = waveFileReader.CuePoints,
                                    });
                                }
                            }
                        }
                        else
                        {
                            // 16-bit mono PCM needs no conversion; its samples are loaded directly
                            // unless format mode is on.
                            var data = new short[0];
                            if (waveFileReader.WaveFormat.Channels == 1 && waveFileReader.WaveFormat.Encoding == WaveFormatEncoding.Pcm && waveFileReader.WaveFormat.BitsPerSample == 16 && !isReadFormat)
                            {
                                data = new short[waveFileReader.Length / waveFileReader.BlockAlign];
                                waveFileReader.Read(data, data.Length);
                            }

                            SamplerChunk sampler = null;
                            foreach (var extraChunk in waveFileReader.ExtraChunks.Where(extraChunk => extraChunk.IdentifierAsString == "smpl"))
                            {
                                try
                                {
                                    sampler = new SamplerChunk(waveFileReader.GetChunkData(extraChunk));
                                    break;
                                }
                                catch
                                {
                                    // 何もしない
                                }
                            }

                            // Format copies the header values as they are. Its last argument is
                            // the frame count, Length divided by BlockAlign.
                            return new AudioSourceResult(new WavFile
                            {
                                HasLoopSection = sampler != null && sampler.SampleLoops.Count != 0,
                                LoopStart = (sampler != null && sampler.SampleLoops.Count != 0) ? sampler.SampleLoops.First().Start : 0,
                                LoopEnd = (sampler != null && sampler.SampleLoops.Count != 0) ? sampler.SampleLoops.First().End : 0,
                                MidiUnityNote = sampler != null && sampler.SampleLoops.Count != 0 ? sampler.MidiUnityNote : 0,
                                SampleDatas = data,
                                Format = new AudioSourceFormat(
                                    waveFileReader.WaveFormat.Encoding == WaveFormatEncoding.Pcm
                                        ? EncodingFormat.Pcm
                                        : EncodingFormat.ULaw,
                                    waveFileReader.WaveFormat.SampleRate,
                                    waveFileReader.WaveFormat.BitsPerSample,
                                    waveFileReader.WaveFormat.Channels,
                                    waveFileReader.WaveFormat.AverageBytesPerSecond,
                                    waveFileReader.WaveFormat.BlockAlign,
                                    (int)(waveFileReader.Length / waveFileReader.BlockAlign)),
                                FilePath = path,
                                RelativeFilePath = Path.GetFileName(path),
                                CuePoints = waveFileReader.CuePoints,
                            });
                        }
                    }
                    else
                    {
                        // IEEE float files are not converted. Samples go straight into shorts when
                        // format mode is off, and Format below is rescaled to describe 16-bit
                        // mono.
                        var data = new short[0];
                        if (new[] { 1, 2 }.Any(channel => waveFileReader.WaveFormat.Channels == channel) && waveFileReader.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat && new[] { 32, 64 }.Any(bitsPerSample => waveFileReader.WaveFormat.BitsPerSample == bitsPerSample) && !isReadFormat)
                        {
                            // The array is sized from the original frame size, for example 8 bytes
                            // per frame for 32-bit stereo.
                            data = new short[waveFileReader.Length / waveFileReader.BlockAlign];
                            waveFileReader.Read(data, data.Length);
                        }

                        SamplerChunk sampler = null;
                        foreach (var extraChunk in waveFileReader.ExtraChunks.Where(extraChunk => extraChunk.IdentifierAsString == "smpl"))
                        {
                            try
                            {
                                sampler = new SamplerChunk(waveFileReader.GetChunkData(extraChunk));
                                break;
                            }
                            catch
                            {
                                // 何もしない
                            }
                        }

                        // type is the factor that takes the float frame size down to 2 bytes: 2
                        // for 32-bit mono, 4 for 64-bit mono or 32-bit stereo, and 8 for 64-bit
                        // stereo.
                        var type = 2;
                        if (waveFileReader.WaveFormat.BitsPerSample == 64)
                        {
                            type *= 2;
                        }

                        if (waveFileReader.WaveFormat.Channels == 2)
                        {
                            type *= 2;
                        }

                        // For 64-bit stereo at 44100 Hz: type is 8, bits become 64/(8/2)=16,
                        // channels 1, bytes per second 705600/8=88200 and BlockAlign 16/8=2. IEEE
                        // float maps to Pcm, and the frame count still uses the original
                        // BlockAlign.
                        return new AudioSourceResult(new WavFile
                        {
                            HasLoopSection = sampler != null && sampler.SampleLoops.Count != 0,
                            LoopStart = (sampler != null && sampler.SampleLoops.Count != 0) ? sampler.SampleLoops.First().Start : 0,
                            LoopEnd = (sampler != null && sampler.SampleLoops.Count != 0) ? sampler.SampleLoops.First().End : 0,
                            MidiUnityNote = sampler != null && sampler.SampleLoops.Count != 0 ? sampler.MidiUnityNote : 0,
                            SampleDatas = data,
                            Format = new AudioSourceFormat(
                                waveFileReader.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat
                                    ? EncodingFormat.Pcm
                                    : EncodingFormat.ULaw,
                                waveFileReader.WaveFormat.SampleRate,
                                waveFileReader.WaveFormat.BitsPerSample / (type / (waveFileReader.WaveFormat.Channels == 2 ? 2 : 1)),
                                1,
                                waveFileReader.WaveFormat.AverageBytesPerSecond / type,
                                waveFileReader.WaveFormat.BlockAlign / type,
                                (int)(waveFileReader.Length / waveFileReader.BlockAlign)),
                            FilePath = path,
                            RelativeFilePath = Path.GetFileName(path),
                            CuePoints = waveFileReader.CuePoints,
                        });
                    }
                }
            }
            catch
            {
                // WAV形式ではない
                return new AudioSourceResult(EncodingResultCode.NOT_WAV_FILE, path);
            }
        }

        /// <summary>
        /// Mp3ファイルを読み込み、保持します。
        /// </summary>
        /// <param name="stream">ストリーム</param>
        /// <param name="isReadFormat">フォーマットを先頭から読み込むフォーマットモードの有無</param>
        /// <param name="fileName">ファイル名</param>
        private static AudioSourceResult ReadMP3(Stream stream, bool isReadFormat = false, string fileName = "")
        {
            var path = (stream as FileStream)?.Name ?? fileName;
            try
            {
                // The reader is disposed after its samples and Format have been copied into
                // Mp3File. Any exception becomes NOT_MP3_FILE.
                using (var mp3FileReader2 = new Mp3FileReader(stream, false, true))
                {
                    var data = new short[0];
                    // In format mode SampleDatas stays empty and only Format is kept.
                    if (!isReadFormat)
                    {
                        data = mp3FileReader2.SampleDatas;
                    }

                    return new AudioSourceResult(new Mp3File
                    {
                        SampleDatas = data,
                        Format = mp3FileReader2.Format,
                        FilePath = path,
                    });
                }
            }
            catch
            {
                // Mp3形式ではない
                return new AudioSourceResult(EncodingResultCode.NOT_MP3_FILE, path);
            }
        }

        /// <summary>
        /// ファイルの種類を検証する
        /// </summary>
        /// <param name="sourceFileType">入力元ファイル型</param>
        /// <param name="targetFileType">
        /// 指定しているファイル型
        /// 指定していない場合はFileType.Noneを指定
        /// </param>
        private static bool FileTypeVerify(FileType sourceFileType, FileType targetFileType)
        {
            // FileType.None is a wildcard. FileTypeVerify(MP3, None) and FileTypeVerify(MP3, MP3)
            // are true, and FileTypeVerify(MP3, WAV) is false.
            return targetFileType == FileType.None || targetFileType == sourceFileType;
        }
    }
}
