/*
 * Decodes an MP3 stream to PCM by copying it to a temporary file, running an external decoder
 * process that writes a WAV file beside it, and reading format and samples back from that WAV. All
 * work happens in the constructor; afterwards only Format and SampleDatas remain. The temporary
 * directory is deleted whatever the outcome. Every failure, cancellation included, surfaces as a
 * FaultException carrying an EncodingResultCode.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Utils;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using NAudio.Wave;
using WaveFileReader = Quaneno.Audio.Wave.WaveFileReader;

namespace Quaneno.Audio.Mp3
{
    // MP3 파일 Format, SampleDatas 를 제공하는 클래스
    // MP3 파일에 대한 File IO Instance를 유지하지 않는다.
    internal class Mp3FileReader : IDisposable
    {
        /// <summary>
        /// Opens the file itself and passes disposedStream true, so the stream is closed when
        /// construction ends.
        /// </summary>
        internal Mp3FileReader(string filePath, bool isReadFormat = false) : this(File.OpenRead(filePath), isReadFormat, true) { }
        internal Mp3FileReader(Stream stream, bool isReadFormat = false, bool disposedStream = false, CancellationToken cancellationToken = default)
        {
            long position = 0;
            string tempdir = string.Empty;
            Process process = null;
            try
            {
                position = stream.Position;
                // ID3파일이거나 (ID3 파일 포맷 시작 "ID3")
                var fileIdentifierBytes = new byte[3];
                stream.Read(fileIdentifierBytes, 0, fileIdentifierBytes.Length);
                stream.Position = position;
                // Accepts an ID3 tag header or an MPEG frame sync: first byte 0xFF and the top
                // three bits of the second set, e.g. 0xFF 0xFB passes since 0xFB & 0xE0 is 0xE0.
                if (System.Text.Encoding.ASCII.GetString(fileIdentifierBytes) != "ID3")
                {
                    if (!(fileIdentifierBytes[0] == 0xFF && (fileIdentifierBytes[1] & 0xE0) == 0xE0))
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_MP3_FILE); // MP3 파일이 아닙니다.
                }

                string filePath;
                tempdir = TempFileManager.CreateTempDirectory();
                // Temp 폴더에 Mp3 포맷파일 생성
                filePath = TempFileManager.RequestDirectoryTempFilePath(tempdir, FileType.mp3.GetFileTypeExtension());
                using (BinaryWriter writer = new BinaryWriter(new FileStream(filePath, FileMode.Create, FileAccess.Write)))
                {
                    // Copies the whole stream from offset 0, not from the saved position, so any
                    // bytes before the checked header reach the decoder too.
                    stream.Position = 0;
                    byte[] binaryVnxFile = new byte[stream.Length];
                    stream.Read(binaryVnxFile, 0, binaryVnxFile.Length);
                    writer.Write(binaryVnxFile);
                }

                // Mp3 변환 Temp 폴더에 Wav 포맷파일 생성
                string outputPath = TempFileManager.RequestDirectoryTempFilePath(tempdir, FileType.wav.GetFileTypeExtension());
                {
                    // Paths are quoted so spaces in the temp path stay within one argument;
                    // success is judged later only by whether outputPath exists.
                    process = new Process
                    {
                        StartInfo =
                        {
                            Arguments = "\"" + filePath + "\" \"" + outputPath + "\"",
                            FileName = Executable.MP3_DECODER_EXECUTABLE_FILE_PATH,
                            WindowStyle = ProcessWindowStyle.Hidden,
                            CreateNoWindow = true,
                            UseShellExecute = false
                        }
                    };
                    process.Start();

                    // Cancellation kills a still-running decoder; the checks before and after
                    // WaitForExit turn a cancelled run into NOT_MP3_FILE instead of reading a
                    // partial WAV.
                    using (cancellationToken.Register(() =>
                    {
                        if (!process.HasExited) process.Kill();
                    }))
                    {
                        // 취소 상태 확인함으로서 process가 이미 종료된 상태의 원격 호출을 하지 않음
                        if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_MP3_FILE);
                        process.WaitForExit();
                        if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_MP3_FILE);
                    }
                    process.Close();

                    // mp3 변환 실패를 판단하기 위한 조건
                    if (!File.Exists(outputPath)) throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_MP3_FILE);
                    // wav 임시 파일에서 wav format 추출
                    using (var reader = new WaveFileReader(outputPath))
                    {
                        // The last argument is the frame count, bytes divided by BlockAlign; 400
                        // bytes of 16-bit stereo with BlockAlign 4 give 100.
                        Format = new Core.AudioSourceFormat(System.Speech.AudioFormat.EncodingFormat.Pcm, reader.WaveFormat.SampleRate, reader.WaveFormat.BitsPerSample, reader.WaveFormat.Channels, reader.WaveFormat.AverageBytesPerSecond, reader.WaveFormat.BlockAlign, (int)(reader.Length / reader.BlockAlign));

                        // With isReadFormat set, only the format is read and SampleDatas is an
                        // empty array, not null.
                        short[] samples = new short[] { };
                        if (!isReadFormat)
                        {
                            // The array length is frames times channels, so it holds every
                            // interleaved short, and Read fills that many.
                            samples = new short[reader.Length / reader.BlockAlign * reader.WaveFormat.Channels];
                            // In the 400-byte stereo case this requests 100 * 2 = 200 shorts.
                            reader.Read(samples, samples.Length);
                        }

                        SampleDatas = samples;
                    }
                }
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                process?.Close();
                // A new exception with the same code is thrown, so the original stack trace is not
                // kept.
                throw new FaultException<EncodingResultCode>(ex.Code);
            }
            catch (Exception e)
            {
                process?.Close();
                // Any other error, such as from file IO or the WAV reader, becomes NOT_MP3_FILE
                // with the original as inner exception.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_MP3_FILE, e);
            }
            finally
            {
                IOUtils.SafeDeleteDirectory(tempdir);
                
                // An owned stream is closed; a borrowed one goes back to its start position when
                // that position is still inside the stream.
                if (disposedStream) stream.Close();
                else if (stream != null && stream.Length > position) stream.Position = position;
            }
        }

        public AudioSourceFormat Format { get; internal set; }
        public short[] SampleDatas {get; private set; }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only drops the sample array; no file or process handle is held after construction.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing == false) return;
            SampleDatas = null;
        }
        #endregion
    }
}
