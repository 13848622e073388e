/*
 * Validates audio files before they are added to a project, converts each project file (WAV
 * copied, MP3 decoded by an external MP3Decoder.exe) into a processed temporary WAV tuned to the
 * target chip family, and sizes or re-sizes the encoded voice data against the chip's OTP ROM. A
 * build runs each file through ChangeWavFile or Mp3DecodeToWav, then WaveDecoder, then
 * SetVoiceRomsize. OptimizeVoiceEncode can then walk the files through encoding factors while the
 * total still fits the ROM left after the program. The AudioFile objects are shared state:
 * Duration, RomSize, IsNeedToRebuilded and VoiceEncodingFactor are overwritten along the way.
 * Every temporary path is handed back to the caller in a garbage list for cleanup.
 */
using Mp3Like.Data.ExportInfo;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Audio.Encode.NY4;
using Quaneno.Audio.Encode.NY5;
using Quaneno.Audio.Encode.NY6;
using Quaneno.Audio.Encode.VALRATRA;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Mp3Like.Core;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Speech.AudioFormat;
using System.Threading;

namespace Mp3Like.Service
{
    /// <summary>
    /// Holds no state besides the progress event; each method that needs chip data creates its own
    /// ChipService.
    /// </summary>
    class AudioService
    {
        /// <summary>
        /// The int is a progress percentage; GetBuildWaveFiles raises values from 2 up to 100.
        /// </summary>
        public delegate void ProgressValueChangedEventHandler(object sender, int value);

        /// <summary>
        /// Raised only by GetBuildWaveFiles, synchronously on whatever thread runs the build.
        /// </summary>
        public event ProgressValueChangedEventHandler ProgressValueChanged;

        /// <summary>
        /// Runs the duplicate check first and feeds only the survivors into the format check, so
        /// files already in the project are never opened. Duplicate messages come before format
        /// messages in the returned list.
        /// </summary>
        public List<string> VerifyAudioFiles(List<AudioFile> audioFiles,List<string> addAudioFiles,out List<string> canAddAudioFiles)
        {
            var messages = new List<string>();

            var existMsg = this.VerifyExistAudioFiles(audioFiles, addAudioFiles, out List<string> exceptAlreadExistAudioFiles);
            messages.AddRange(existMsg);

            // Its output list is the final accepted set; a file rejected by either check is absent
            // from canAddAudioFiles.
            var formatMgs = this.VerifyNotSupportAndOutSampleAudioFiles(audioFiles, exceptAlreadExistAudioFiles, out List<string> exceptFormatErrorAudioFiles);
            messages.AddRange(formatMgs);

            canAddAudioFiles = exceptFormatErrorAudioFiles;

            return messages;
        }

        /// <summary>
        /// 校验是否已存在的音频文件
        /// </summary>
        /// <param name="audioFiles"></param>
        /// <param name="addAudioFiles"></param>
        /// <param name="canAddAudioFiles"></param>
        /// <returns></returns>
        public List<string> VerifyExistAudioFiles(List<AudioFile> audioFiles, List<string> addAudioFiles, out List<string> canAddAudioFiles)
        {
            // Splits addAudioFiles into already-present and new paths, keeping input order in both
            // lists; comparison is by full path via HasAudioFile.
            var existingAudioFiles = audioFiles;
            var errorFiles = new List<string>();
            canAddAudioFiles = new List<string>();
            foreach (var file in addAudioFiles)
            {
                if (this.HasAudioFile(existingAudioFiles, file))
                {
                    errorFiles.Add(file);
                }
                else
                {
                    canAddAudioFiles.Add(file);
                }
            }
            var result = new List<string>();
            // An empty result means every file was new; callers can test Count == 0 instead of
            // null.
            if (errorFiles.Count == 0)
            {
                return result;
            }
            string m;
            // One duplicate uses message 3 with the full path; two or more use message 4 with the
            // paths joined by GetConnectedNames.
            if (errorFiles.Count == 1)
            {
                m = string.Format(MessageDictionary.GetMessage(3), errorFiles[0]);
            }
            else
            {             
                m = string.Format(MessageDictionary.GetMessage(4), this.GetConnectedNames(errorFiles));
            }
            result.Add(m);
            return result;
        }

        /// <summary>
        /// 校验不支持的音频类型文件，超出采样点的wav文件
        /// </summary>
        /// <param name="audioFiles"></param>
        /// <param name="addAudioFiles"></param>
        /// <param name="canAddAudioFiles"></param>
        /// <returns></returns>
        public List<string> VerifyNotSupportAndOutSampleAudioFiles(List<AudioFile> audioFiles, List<string> addAudioFiles, out List<string> canAddAudioFiles)
        {
            // Read failures and too-short WAVs are collected separately, so one bad file does not
            // stop the others from being checked.
            var errorFiles = new List<string>();
            var errorMessages = new List<string>();
            canAddAudioFiles = new List<string>();
            foreach (var audioFile in addAudioFiles)
            {
                // Only a .wav extension (any letter case) is inspected; every other extension, MP3
                // included, is accepted without being opened.
                if (string.Compare(Path.GetExtension(audioFile), ".wav", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    var fc = new AudioReadConfigure
                    {
                        FileType = FileType.Wav,
                    };
                    var source = AudioManager.Read(audioFile, fc);
                    // An unreadable WAV contributes the reader's own message and is dropped from
                    // the accepted list.
                    if (source.IsReadOk == false)
                    {
                        errorMessages.Add(source.Message);
                        continue;
                    }
                    var wavFile = source.AudioSource as WavFile;
                    // A WAV with fewer than 256 samples is rejected; a source that is not a
                    // WavFile skips this test and is accepted.
                    if (wavFile != null && wavFile.SampleDatas.Length < 256)
                    {
                        // Only the file name is kept for the message, unlike the full paths used
                        // by the duplicate check.
                        errorFiles.Add(Path.GetFileName(audioFile));
                        continue;
                    }
                }
                canAddAudioFiles.Add(audioFile);
            }
            var messages = new List<string>();
            if (errorFiles.Count != 0)
            {
                string m;
                // Message 5 for one short file, message 6 for several, mirroring the duplicate
                // check.
                if (errorFiles.Count == 1)
                {
                    m = string.Format(MessageDictionary.GetMessage(5), errorFiles[0]);
                }
                else
                {
                    m = string.Format(MessageDictionary.GetMessage(6), this.GetConnectedNames(errorFiles));
                }
                messages.Add(m);
            }

            // Read-error messages are appended after the short-file message, so that message, when
            // present, is always first.
            if (errorMessages.Count != 0)
            {
                messages.AddRange(errorMessages);
            }
            
            return messages;
        }

        /// <summary>
        /// Joins names in English list form: ["a","b","c"] builds "a, b, ", trims the last two
        /// characters to "a, b", then appends " and c". Two names give "a and b"; an empty list
        /// gives an empty string.
        /// </summary>
        private string GetConnectedNames(List<string> audioNames)
        {
            var connectedNames = string.Empty;
            if (audioNames.Count == 0)
            {
                return connectedNames;
            }
            if (audioNames.Count == 1)
            {
                connectedNames = audioNames[0];
            }
            else
            {
                for (int i = 0; i < audioNames.Count - 1; i++)
                {
                    connectedNames += audioNames[i] + ", ";
                }
                // Removes the trailing ", " left by the loop before the final name is attached
                // with " and ".
                connectedNames = connectedNames.Remove(connectedNames.Length - 2);
                connectedNames = connectedNames + " and " + audioNames[audioNames.Count - 1];
            }
            return connectedNames;
        }

        /// <summary>
        /// 是否含有已知的文件
        /// </summary>
        /// <param name="audioFiles"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool HasAudioFile(List<AudioFile> audioFiles, string filePath)
        {
            // Matches on the full stored path with an ordinal, case-insensitive comparison, so
            // "C:\A.wav" and "c:\a.WAV" count as the same file.
            return audioFiles.Any(audioFile => string.Compare(audioFile.FilePath, filePath, StringComparison.OrdinalIgnoreCase)==0);
        }

        /// <summary>
        /// 获取确认生成的临时wav源文件
        /// </summary>
        /// <param name="action"></param>
        /// <param name="config"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool GetBuildWaveFiles(Action<ExportAudioInfo> action, ProjectConfig config, CancellationToken token)
        {
            // Converts every project file in list order and reports the results through action.
            // Any conversion or decode failure stops the whole build immediately.
            var garbageFiles = new List<string>();
            var errorMessages = new List<string>();
            var outputWaveFiles = new Dictionary<string, string>();
            var cancellationToken = token;
            ChipService chipService = new ChipService();
            // Progress starts at 2 so the bar moves before the first file finishes.
            var progress = 2;
            this.ProgressValueChanged?.Invoke(this, progress);
            try
            {
                // GetTempFileName creates an empty file; ChangeExtension only gives a new path
                // string. Both paths are listed as garbage so the caller can remove either one.
                var desWavFilePath = Path.GetTempFileName();
                garbageFiles.Add(desWavFilePath);
                desWavFilePath = Path.ChangeExtension(desWavFilePath, ".wav");
                garbageFiles.Add(desWavFilePath);
                // The chip family chosen from the OTP id decides the resample rate, the algorithm
                // and the ROM sizing used for every file.
                var nyChipFamily = chipService.GetNyChipFamily(config.OtpId);
                var audioFiles = config.AudioFiles;
                var toolConfigFile = config.ToolConfig;
                var i = 1;

                // Splits 90 points over the files, rounding up: 7 files give ceil(12.86) = 13
                // points each, so progress reaches 2 + 7 × 13 = 93 before the final jump to 100.
                var percentage = (audioFiles.Count <= 0) ? 0 : (int)Math.Ceiling((90.0 / audioFiles.Count));
                foreach (var audioFile in audioFiles)
                {
                    var srcWavFilePath = Path.GetTempFileName();
                    garbageFiles.Add(srcWavFilePath);
                    srcWavFilePath = Path.ChangeExtension(srcWavFilePath, ".wav");
                    garbageFiles.Add(srcWavFilePath);

                    // The index i starts at 1 and rises per file, so output names follow list
                    // order.
                    var outputWaveFile = FileUtility.GetOutputAudioFilePath(i, audioFile.FileName, Path.GetTempPath());

                    // Keyed by source path; Dictionary.Add throws on a repeated path, and the
                    // catch below turns that into an error message.
                    outputWaveFiles.Add(audioFile.FilePath, outputWaveFile);

                    // A WAV is rewritten to the temp path and an MP3 is decoded into it. Any other
                    // type leaves the temp file empty, and WaveDecoder then reports the read
                    // failure.
                    switch (audioFile.AudioType)
                    {
                        case AudioTypes.Wave:
                            this.ChangeWavFile(audioFile.FilePath, ref srcWavFilePath);
                            break;
                        case AudioTypes.Mp3:
                            string errorMessage;
                            bool convertResult = this.Mp3DecodeToWav(audioFile, srcWavFilePath, cancellationToken, out errorMessage);
                            if (convertResult == false)
                            {
                                errorMessages.Add(errorMessage);
                                // Returning here still runs the finally block, so action receives
                                // the error, but progress never reaches 100.
                                return false;
                            }
                            break;
                        default: 
                            break;
                    }

                    // Produces the resampled, processed WAV at outputWaveFile and updates
                    // audioFile.Duration.
                    var result = this.WaveDecoder(audioFile, nyChipFamily, toolConfigFile,srcWavFilePath, outputWaveFile, cancellationToken, out string message);
                    if (result == false)
                    {
                        errorMessages.Add(message);
                        return false;
                    }

                    // Records the estimated ROM size for families that support it, so this size
                    // matches the processed output rather than the source.
                    this.SetVoiceRomsize(audioFile, outputWaveFile, nyChipFamily);

                    // Progress rises only after a file has fully succeeded.
                    progress = progress + percentage;
                    this.ProgressValueChanged?.Invoke(this, progress);

                    i++;
                }

                // Re-reads every output after the loop and collects the source paths (dictionary
                // keys) of outputs left with fewer than 256 samples, joined by ", ".
                string newErrorMessage = string.Empty;
                newErrorMessage = outputWaveFiles
                    .Where(outputWaveFile => {
                        var path = outputWaveFile.Value;
                        var waveFile = AudioManager.Read(path, new AudioReadConfigure { FileType = FileType.Wav }).AudioSource as WavFile;
                        // Only existing outputs that parse as a WavFile and are under 256 samples
                        // are flagged.
                        return File.Exists(path) && waveFile != null && waveFile.SampleDatas.Length < 256;
                    }).Select(outputWaveFile => outputWaveFile.Key)
                    .Aggregate(newErrorMessage, (current, outputWaveFile) => current + outputWaveFile + ", ");
                if (!string.IsNullOrEmpty(newErrorMessage))
                {
                    // Strips the trailing ", " before inserting the list into message 17; adding
                    // this message makes the final return false even though all conversions ran.
                    newErrorMessage = newErrorMessage.Remove(newErrorMessage.Length - 2, 2);
                    newErrorMessage = string.Format(MessageDictionary.GetMessage(17), newErrorMessage);
                    errorMessages.Add(newErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a duplicate key from outputWaveFiles.Add, ends the
                // build with its message and a false result.
                errorMessages.Add(ex.Message);
                return false;
            }
            finally
            {
                // Runs on success, early return and exception alike, so the caller always gets the
                // outputs made so far and every temp path to clean up.
                var data = new ExportAudioInfo
                {
                    ErrorMessages = errorMessages,
                    WaveFiles = outputWaveFiles,
                    Garbage = garbageFiles,
                };
                action.Invoke(data);
            }
            // Reached only when the try block finished without returning.
            progress = 100;
            this.ProgressValueChanged?.Invoke(this, progress);
            // True only when no per-file failure and no short-output message was recorded.
            return errorMessages.Count==0;
        }

        /// <summary>
        /// Unlike GetBuildWaveFiles, this does not stop on a failure: the file is skipped, its
        /// message is appended to errorMessages, and processing goes on. No progress is reported
        /// and no ROM sizes are set here.
        /// </summary>
        public Dictionary<string, string> GetOutputWaveFiles(ProjectConfig config, bool isOutAll, CancellationToken token,ref List<string> errorMessages, ref List<string> garbages)
        {
            var outputWaveFiles = new Dictionary<string, string>();
            var cancellationToken = token;

            var audioFiles = config.AudioFiles;

            var otpId = config.OtpId;
            ChipService chipService = new ChipService();
            var nyChipFamily = chipService.GetNyChipFamily(otpId);

            var toolConfigFile = config.ToolConfig;
            foreach (var audioFile in audioFiles)
            {
                // Temp paths are created and listed as garbage for every file, even files the
                // condition below skips.
                var srcWavFilePath = Path.GetTempFileName();
                garbages.Add(srcWavFilePath);
                srcWavFilePath = Path.ChangeExtension(srcWavFilePath, ".wav");
                garbages.Add(srcWavFilePath);

                var desWavFilePath = Path.GetTempFileName();
                garbages.Add(desWavFilePath);
                desWavFilePath = Path.ChangeExtension(desWavFilePath, ".wav");
                garbages.Add(desWavFilePath);

                // A file is rebuilt when it has no ROM size yet, is flagged for rebuild, or
                // isOutAll is set; other files get no entry in the result.
                if (audioFile.RomSize == 0L || audioFile.IsNeedToRebuilded || isOutAll)
                {
                    // The entry is added before conversion, so a file whose decode fails still
                    // maps to an output path that may be empty or partial.
                    outputWaveFiles.Add(audioFile.FilePath, desWavFilePath);

                    switch (audioFile.AudioType)
                    {
                        case AudioTypes.Wave:
                            this.ChangeWavFile(audioFile.FilePath, ref srcWavFilePath);
                            break;
                        case AudioTypes.Mp3:
                            string errorMessage;
                            var convertResult = this.Mp3DecodeToWav(audioFile, srcWavFilePath, cancellationToken,out errorMessage);
                            if (convertResult == false)
                            {
                                // errorMessages may be null; messages are then silently discarded.
                                errorMessages?.Add(errorMessage);
                                continue;
                            }
                            break;
                        default:
                            break;
                    }

                    var decodeResult = this.WaveDecoder(audioFile, nyChipFamily, toolConfigFile, srcWavFilePath, desWavFilePath, cancellationToken,out string decodeErrorMessage);
                    if (decodeResult==false)
                    {
                        errorMessages?.Add(decodeErrorMessage);
                    }
                }
            }

            return outputWaveFiles;
        }

        /// <summary>
        /// Runs MP3Decoder.exe with the source and destination paths as quoted arguments and judges
        /// success from the first line of its error and output streams. Calling it on a non-MP3
        /// AudioFile throws NotSupportedException.
        /// </summary>
        public bool Mp3DecodeToWav(AudioFile audioFile, string desFilePath, CancellationToken token,out string errorMessage)
        {
            errorMessage = string.Empty;

            if (audioFile.AudioType != AudioTypes.Mp3)
            {
                throw new NotSupportedException("This audio type not supported.");
            }
            
            using (var process = new Process())
            {
                // Streams are redirected so the decoder's text can be read; with shell execution
                // off, no console window appears.
                var processStartInfo = new ProcessStartInfo
                {
                    FileName = "MP3Decoder.exe",
                    Arguments = "\"" + audioFile.FilePath + "\" \"" + desFilePath + "\"",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };

                process.StartInfo = processStartInfo;
                process.Start();
                
                // Only the first line of standard error is read; later lines are ignored.
                using (var errorStream = process.StandardError)
                {
                    var value = errorStream.ReadLine();
                    if (string.IsNullOrEmpty(value)  == false)
                    {
                        // A line starting with "mp3:" (any case) is a progress report, not an
                        // error: "MP3: 12.5 seconds decoded." is lowercased and stripped to
                        // "12.5".
                        if (value.ToLower().StartsWith("mp3:"))
                        {
                            value = value.ToLower().Replace("mp3:", "");
                            value = value.ToLower().Replace("seconds decoded.", "");
                            value = value.Trim();
                            double seconds;
                            // Duration is overwritten only when its integer part is 0 or -1, so a
                            // known duration such as 3.7 s is kept, while 0.4 s (truncating to 0)
                            // is replaced.
                            if (StringUtils.TryParseDouble(value, out seconds) && ((int)audioFile.Duration == 0 || (int)audioFile.Duration == -1))
                            {
                                audioFile.Duration = seconds;
                            }
                        }
                        else
                        {
                            // Any other non-empty first line is taken as the failure text.
                            errorMessage = value;
                        }
                    }
                }

                // Any first line on standard output also counts as an error and replaces a
                // standard-error message.
                using (var ouputStrem = process.StandardOutput)
                {
                    var value = ouputStrem.ReadLine();
                    if (string.IsNullOrEmpty(value) == false)
                    {
                        errorMessage = value;
                    }
                }
                // Waits for the decoder to exit, so the destination file is complete before the
                // caller reads it.
                process.WaitForExit();
            }
            // Success means no error text was captured; the exit code is not checked.
            return string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// Reads the source WAV, runs it through Algorithm.SoundProcess with resampling, noise,
        /// optimize, speaker, volume and QBass stages, and writes the result to desFilePath at the
        /// new rate. All failures return false with errorMessage set instead of throwing.
        /// </summary>
        public bool WaveDecoder(AudioFile audioFile, NyChipFamily chipFamily, ToolConfigFile toolConfigFile, string srcFilePath, string desFilePath, CancellationToken token,out string errorMessage)
        {
            var nyChipFamily = chipFamily;

            errorMessage = string.Empty;

            try
            {
                var fc = new AudioReadConfigure
                {
                    FileType = FileType.Wav,
                };
                var source = AudioManager.Read(srcFilePath, fc);
                // A failed read and a non-WavFile source both give message 8 with the project file
                // path, not the temp path.
                if (source.Code != EncodingResultCode.Success)
                {
                    var m = MessageDictionary.GetMessage(8);
                    errorMessage = string.Format(m, audioFile.FilePath);
                    return false;
                }
                var wavFile = source.AudioSource as WavFile;
                if (wavFile == null)
                {
                    var m = MessageDictionary.GetMessage(8);
                    errorMessage = string.Format(m, audioFile.FilePath);
                    return false;
                }                  

                var sampleDatas = wavFile.SampleDatas;
                var sampleRate = wavFile.Format.SamplesPerSecond;

                // Resample rate example: on Nx1A with Middle quality and MiddleBandwidth 8,
                // GetQualitySampleRate gives 16000. GetSupportSampleRate keeps it unless the
                // family is Ny2A, where it is clamped to 12000. Volume is GetVolumeIndex of the
                // loudness, and normalizing to 100 is always on.
                var configure = new SoundConfigure(token)
                {
                    SampleRate = sampleRate,
                    ReSample =
                        {
                            Enabled = true,
                            SampleRate = GetSupportSampleRate(nyChipFamily, this.GetQualitySampleRate(nyChipFamily,audioFile.Quality, toolConfigFile)),
                        },
                    Noise = { Enabled = true },
                    Optimize = { Enabled = true },
                    Speaker =
                    {
                        Enabled = true,
                        SpeakerType = new SpeakerService().GetSpkType(toolConfigFile.Speaker),
                    },
                    VolumeControl =
                    {
                        Enabled = true,
                        Normalize = true,
                        NormalizeValue = 100,
                        Volume = this.GetVolumeIndex(audioFile.LoudnessValue),
                    },
                    QBass = { Enabled = toolConfigFile.IsQBassEnabled }
                };

                // Only the Nx1A and Nx1EF families switch the processing algorithm to AQB; other
                // families keep the configuration's default.
                if (
                    chipFamily == NyChipFamily.Nx1A ||
                    chipFamily == NyChipFamily.Nx1EF
                    )
                {
                    configure.Algorithm = VoiceEncodingAlgorithm.AQB;
                }

                // The input rate passed here is the source file's own rate; the configuration
                // carries the target rate.
                var resampleData = Algorithm.SoundProcess(sampleDatas, configure.SampleRate, configure);

                // Empty processed data is treated as a failed read and reported with message 8.
                if (resampleData.Length == 0)
                {
                    var m = MessageDictionary.GetMessage(8);
                    errorMessage = string.Format(m, audioFile.FilePath);
                    return false;
                }

                // Duration comes from the processed data: 48000 elements at a 16000 Hz target rate
                // give 3.0 seconds, replacing any value from the MP3 decoder.
                audioFile.Duration = (double)resampleData.Length / configure.ReSample.SampleRate;

                // The WavFile is disposed once it has been written, so desFilePath is complete
                // when this method returns true.
                using (var waveFile = new WavFile(configure.ReSample.SampleRate, resampleData))
                {
                    waveFile.ToWaveFile(desFilePath);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Exception text is prefixed with the project path so the user can tell which file
                // failed.
                errorMessage = audioFile.FilePath + " - " + ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Nx1A, Nx1EF, Ny2A and Ny3B return at once, leaving RomSize and IsNeedToRebuilded
        /// unchanged; all other families get a new size and the rebuild flag cleared.
        /// </summary>
        public void SetVoiceRomsize(AudioFile audioFile, string desFilePath, NyChipFamily chip)
        {
            if (chip == NyChipFamily.Nx1A	||
                chip == NyChipFamily.Nx1EF	||
                chip == NyChipFamily.Ny2A	||
                chip == NyChipFamily.Ny3B)
            {
                return;
            }

            // The OTP size output is discarded here; only the word count is stored.
            audioFile.RomSize = this.GetVoiceRomSize(desFilePath,
                        audioFile.Quality,
                        chip,
                        out long otpRomSize);

            // Clearing the flag lets GetOutputWaveFiles skip this file later unless RomSize is 0
            // or isOutAll is set.
            audioFile.IsNeedToRebuilded = false;

        }

        /// <summary>
        /// Dispatches to a family-specific size estimate in words; otpRomSize is always 0 from this
        /// method.
        /// </summary>
        public long GetVoiceRomSize(string voiceFilePath, QualityTypes qualityTypes, NyChipFamily chipFamily, out long otpRomSize)
        {
            otpRomSize = 0L;

            switch (chipFamily)
            {
                case NyChipFamily.Ny4A:
                    return this.GetNy4ARomSize(voiceFilePath);
                case NyChipFamily.IxbeZo:
                    return this.GetIxbeZoRomSize(voiceFilePath);
                case NyChipFamily.Ny6A:
                    return this.GetNy6ARomSize(voiceFilePath);
                case NyChipFamily.Ny7A:
                    return this.GetNy7ARomSize(voiceFilePath);
                // Ny5A and every family not named above use the NY5 sizing.
                default:
                    return this.GetNy5ARomSize(voiceFilePath);
            }
        }

        private long GetNy2RomSize(string voiceFilePath)
        {
            var encodingResult = VoiceEncodeManager.Encode(new NY2EncodingConfigure(voiceFilePath, VoiceEncodingFactor.vf6, true)) as NY3EncodingResult;
            return encodingResult.EvData.Count;
        }

        private int GetNy2Alignment()
        {
            return 32;
        }

        private long GetNy3BRomSize(string voiceFilePath, out long otpRomSize)
        {
            var chipSeries = ChipSeries.NX2Series;
            var encodingResult = VoiceEncodeManager.Encode(new NY3EncodingConfigure(
                 voiceFilePath,
                 chipSeries,
                 VoiceEncodingFactor.vf6,
                 QIoType.Adaptive
                 , OptionType.VADMin, true)) as NY3EncodingResult;
            var romSizeInWord = encodingResult.EvData.Count;
            otpRomSize = encodingResult.OtpData.Count;
            return romSizeInWord;
        }

        /// <summary>
        /// NY4 sizing at factor vf6 with the normal frame size; the value is the library's ROM
        /// estimate in words.
        /// </summary>
        private long GetNy4ARomSize(string voiceFilePath)
        {
            var fileConfigure = new NY4FileRomSizeConfig(voiceFilePath, VoiceEncodingFactor.vf6, NY4VoiceFrameSize.Normal, false, false);
            return VoiceEncodeManager.GetTargetROMSizeInWord(fileConfigure);
        }

        /// <summary>
        /// These size helpers match what the ladders below use for the same family, but at fixed
        /// factors: vf6 for NY5, IxbeZo and NY4.
        /// </summary>
        private long GetNy5ARomSize(string voiceFilePath)
        {
            var fileConfigure = new NY5FileRomSizeConfig(voiceFilePath, VoiceEncodingFactor.vf6, false, false);
            return VoiceEncodeManager.GetTargetROMSizeInWord(fileConfigure);
        }

        private long GetIxbeZoRomSize(string voiceFilePath)
        {
            var fileConfigure = new IxbeZoFileRomSizeConfig(voiceFilePath, VoiceEncodingFactor.vf6, false, false);
            return VoiceEncodeManager.GetTargetROMSizeInWord(fileConfigure);
        }

        /// <summary>
        /// NY6 sizing is done at vfBQ, the same factor Ny6OptimizeVoiceEncode uses for its
        /// baseline.
        /// </summary>
        private long GetNy6ARomSize(string voiceFilePath)
        {
            var fileConfigure = new NY6FileRomSizeConfig(voiceFilePath, VoiceEncodingFactor.vfBQ, false, false, true);
            return VoiceEncodeManager.GetTargetROMSizeInWord(fileConfigure);
        }

        private long GetNy7ARomSize(string voiceFilePath)
        {
            // NY7 sizing is done at vfSpeechStandard, matching the baseline in
            // Ny7OptimizeVoiceEncode.
            var fileConfigure = new NY7FileRomSizeConfig(voiceFilePath, VoiceEncodingFactor.vfSpeechStandard, false, false);
            return VoiceEncodeManager.GetTargetROMSizeInWord(fileConfigure);
        }

        /// <summary>
        /// Re-saves a WAV through the audio library to changedWavFilePath. The ref parameter is not
        /// reassigned, so the caller's path stays the same.
        /// </summary>
        public void ChangeWavFile(string wavFilePath, ref string changedWavFilePath)
        {
            var fc = new AudioReadConfigure
            {
                FileType = FileType.Wav,
            };
            var sourceResult = AudioManager.Read(wavFilePath, fc);
            // If the source cannot be read, nothing is written and the target path stays as it
            // was.
            if (!sourceResult.IsReadOk) return;
            var wavFile = sourceResult.AudioSource as IRawAudioSource;
            wavFile.ToWaveFile(changedWavFilePath);
        }

        /// <summary>
        /// 获取取样率
        /// </summary>
        /// <param name="chipFamily"></param>
        /// <param name="type"></param>
        /// <param name="toolConfigFile"></param>
        /// <returns></returns>
        private int GetQualitySampleRate(NyChipFamily chipFamily, QualityTypes type, ToolConfigFile toolConfigFile)
        {
            // Nx1A and Nx1EF derive the rate from configured bandwidths; other families take
            // configured sample rates directly.
            if (
                chipFamily == NyChipFamily.Nx1A ||
                chipFamily == NyChipFamily.Nx1EF
                )
            {
                return this.GetNx1QualitySampleRate(type, toolConfigFile);
            }

            return this.GetDefaultQualitySampleRate(type, toolConfigFile);
        }

        private int GetNx1QualitySampleRate(QualityTypes type, ToolConfigFile toolConfigFile)
        {
            switch (type)
            {
                case QualityTypes.Middle:
                    // The bandwidth is in kHz and doubled to a sample rate: LowBandwidth 4.4 gives
                    // 4.4 × 1000 × 2 = 8800 Hz. High or any other quality uses HighBandwidth.
                    return (int)(toolConfigFile.MiddleBandwidth * 1000 * 2);
                case QualityTypes.Low:
                    return (int)(toolConfigFile.LowBandwidth * 1000 * 2);
                default:
                    return (int)(toolConfigFile.HighBandwidth * 1000 * 2);
            }
        }

        private int GetDefaultQualitySampleRate(QualityTypes type, ToolConfigFile toolConfigFile)
        {
            switch (type)
            {
                // Any quality other than Middle or Low falls back to HighSampleRate.
                case QualityTypes.Middle:
                    return toolConfigFile.MiddleSampleRate;
                case QualityTypes.Low:
                    return toolConfigFile.LowSampleRate;
                default:
                    return toolConfigFile.HighSampleRate;
            }
        }


        private int GetSupportSampleRate(NyChipFamily chipFamily, int sampleRate)
        {
            // Only Ny2A restricts the rate; every other family uses the requested rate unchanged.
            if (chipFamily == NyChipFamily.Ny2A)
            {
                return this.GetNy2SupportSampleRate(sampleRate);
            }
            else
            {
                return sampleRate;
            }

        }

        /// <summary>
        /// Clamps the rate into 4300–12000: 16000 becomes 12000, 4000 becomes 4300, and 8000 stays
        /// 8000.
        /// </summary>
        private int GetNy2SupportSampleRate(int sampleRate)
        {
            if (sampleRate > 12000)
            {
                return 12000;
            }
            else if ( sampleRate < 4300)
            {
                return 4300;
            }
            else
            {
                return sampleRate;
            }
        }

        /// <summary>
        /// 获取音量大小值
        /// </summary>
        /// <param name="loudnessValue"></param>
        /// <returns></returns>
        private int GetVolumeIndex(int loudnessValue)
        {
            // Maps loudness to a volume index in steps of 2 around 7: loudness 0 gives 7, 3 gives
            // 13, and -2 gives 3.
            return 7 + (loudnessValue * 2);
        }

        public void OptimizeVoiceEncode(
            ProjectConfig projectConfig,
            Dictionary<string, string> outputWaveFiles,
            long programRomSize,
            ref List<string> garbages
            )
        {
            // Dispatches the fit-to-ROM ladder by chip family; families without a case leave every
            // AudioFile unchanged.
            var config = projectConfig;
            var otpId = config.OtpId;
            var audioFiles = config.AudioFiles;
            ChipService chipService = new ChipService();
            var nyChipFamily = chipService.GetNyChipFamily(otpId);

            // outputWaveFiles must hold an entry for every project file, because each ladder
            // indexes it by FilePath and a missing key throws.
            switch (nyChipFamily)
            {
                case NyChipFamily.Ny5A:
                    this.Ny5OptimizeVoiceEncode(otpId, audioFiles, outputWaveFiles, programRomSize, ref garbages);
                    break;
                case NyChipFamily.IxbeZo:
                    this.IxbeZoOptimizeVoiceEncode(otpId, audioFiles, outputWaveFiles, programRomSize, ref garbages);
                    break;
                case NyChipFamily.Ny6A:
                    this.Ny6OptimizeVoiceEncode(otpId, audioFiles, outputWaveFiles, programRomSize, ref garbages);
                    break;
                case NyChipFamily.Ny4A:
                    this.Ny4OptimizeVoiceEncode(otpId, audioFiles, outputWaveFiles, programRomSize, ref garbages);
                    break;
                case NyChipFamily.Ny7A:
                    this.Ny7OptimizeVoiceEncode(otpId, audioFiles, outputWaveFiles, programRomSize, ref garbages);
                    break;
            }
        }

        /// <summary>
        /// VALRATRA tries a single step: baseline sizes at vfSpeechStandard, then one round at vfLow.
        /// </summary>
        private void Ny7OptimizeVoiceEncode(
            NyOtpId nyOtpId,
            List<AudioFile> audioFiles,
            Dictionary<string, string> outputWaveFiles,
            long programRomSize,
            ref List<string> garbages
            )
        {
            // The budget is the OTP ROM size minus the program size; if the program is larger,
            // remainder is negative and no swap can pass the check.
            var otpRomsize = this.GetOtpRomsize(nyOtpId);

            bool isOptimize = false;

            long romsizeSum = 0;

            var remainder = otpRomsize - programRomSize;

            string wavFilePath;

            // The baseline sum is measured at vfSpeechStandard for all files, not taken from their
            // stored RomSize values.
            var decodingPrecision = VoiceEncodingFactor.vfSpeechStandard;
            if (audioFiles != null)
            {
                foreach (var audioFile in audioFiles)
                {

                    // Throws KeyNotFoundException if the file was left out when the outputs were
                    // built.
                    wavFilePath = outputWaveFiles[audioFile.FilePath];
                    var vrc = new NY7FileRomSizeConfig(wavFilePath, decodingPrecision, false, false);

                    romsizeSum += VoiceEncodeManager.GetTargetROMSizeInWord(vrc);
                }
            }

            // Runs exactly one round: either a rejected swap sets isOptimize, or the check after
            // the loop sets it.
            while (!isOptimize)
            {
                decodingPrecision = VoiceEncodingFactor.vfLow;
                if (audioFiles != null)
                {
                    foreach (var audioFile in audioFiles)
                    {
                        wavFilePath = outputWaveFiles[audioFile.FilePath];
                        var vrc = new NY7FileRomSizeConfig(wavFilePath, decodingPrecision, false, false);

                        var sourceFileROMSize = VoiceEncodeManager.GetTargetROMSizeInWord(vrc);

                        // The encoder side file path is recorded as garbage before the check, so
                        // rejected files are listed too.
                        garbages.Add(Path.ChangeExtension(wavFilePath, ".v7x"));

                        // Swapping this file's stored size for the vfLow size must keep the total
                        // within the budget. The first file that would overflow ends the round,
                        // and later files are not touched.
                        if (romsizeSum - audioFile.RomSize + sourceFileROMSize > remainder)
                        {
                            isOptimize = true;
                            break;
                        }

                        // An accepted swap updates the running sum, the file's size and its factor
                        // together, so the next file is checked against the new total.
                        romsizeSum = romsizeSum - audioFile.RomSize;
                        romsizeSum = romsizeSum + sourceFileROMSize;
                        audioFile.RomSize = sourceFileROMSize;
                        audioFile.VoiceEncodingFactor = decodingPrecision;

                    }
                }

                if (!isOptimize)
                {
                    isOptimize = true;
                }
            }
        }

        private void Ny6OptimizeVoiceEncode(
            NyOtpId nyOtpId, 
            List<AudioFile> audioFiles, 
            Dictionary<string, string> outputWaveFiles,
            long programRomSize,
            ref List<string> garbages
            )
        {
            var otpRomsize = this.GetOtpRomsize(nyOtpId);

            bool isOptimize = false;

            long romsizeSum = 0;

            var remainder = otpRomsize - programRomSize;

            string wavFilePath;

            // The baseline is measured at vfBQ; the single round below uses vfLow, with the same
            // swap rule as the NY7 ladder.
            var decodingPrecision = VoiceEncodingFactor.vfBQ;
            if (audioFiles != null)
            {
                foreach (var audioFile in audioFiles)
                {

                    wavFilePath = outputWaveFiles[audioFile.FilePath];
                    var vrc = new NY6FileRomSizeConfig(wavFilePath, decodingPrecision, false, false, true);

                    romsizeSum += VoiceEncodeManager.GetTargetROMSizeInWord(vrc);
                }
            }

            while (!isOptimize)
            {
                decodingPrecision = VoiceEncodingFactor.vfLow;
                if (audioFiles != null)
                {
                    foreach (var audioFile in audioFiles)
                    {
                        wavFilePath = outputWaveFiles[audioFile.FilePath];
                        var vrc = new NY6FileRomSizeConfig(wavFilePath, decodingPrecision, false, false, true);

                        var sourceFileROMSize = VoiceEncodeManager.GetTargetROMSizeInWord(vrc);

                        garbages.Add(Path.ChangeExtension(wavFilePath, ".v6x"));

                        if (romsizeSum - audioFile.RomSize + sourceFileROMSize > remainder)
                        {
                            isOptimize = true;
                            break;
                        }

                        romsizeSum = romsizeSum - audioFile.RomSize;
                        romsizeSum = romsizeSum + sourceFileROMSize;
                        audioFile.RomSize = sourceFileROMSize;
                        audioFile.VoiceEncodingFactor = decodingPrecision;

                    }
                }

                // decodingPrecision is always vfLow at this point, so the loop ends after one
                // round whether or not a swap was rejected.
                if (decodingPrecision == VoiceEncodingFactor.vfLow)
                {
                    break;
                }
            }
        }

        private void Ny5OptimizeVoiceEncode(
            NyOtpId nyOtpId, 
            List<AudioFile> audioFiles, 
            Dictionary<string, string> outputWaveFiles,
            long programRomSize,
            ref List<string> garbages
            )
        {
            var otpRomsize = this.GetOtpRomsize(nyOtpId);

            bool isOptimize = false;

            // Factors are stepped by their numeric value: the baseline uses value 5, and the
            // rounds use 6 through 13.
            var decodingPrecisionNumber = 5;

            long romsizeSum = 0;

            var remainder = otpRomsize - programRomSize;

            string wavFilePath;

            // Enum.Parse accepts a numeric string and returns the enum member with that underlying
            // value.
            var decodingPrecision = (VoiceEncodingFactor)Enum.Parse(typeof(VoiceEncodingFactor), Convert.ToString(decodingPrecisionNumber));
            if (audioFiles != null)
            {
                foreach (var audioFile in audioFiles)
                {

                    wavFilePath = outputWaveFiles[audioFile.FilePath];
                    var vrc = new NY5FileRomSizeConfig(wavFilePath, decodingPrecision, false, false);

                    romsizeSum += VoiceEncodeManager.GetTargetROMSizeInWord(vrc);
                }
            }

            // The first round starts one step past the baseline factor.
            decodingPrecisionNumber += 1;
            while (!isOptimize)
            {
                decodingPrecision = (VoiceEncodingFactor)Enum.Parse(typeof(VoiceEncodingFactor), Convert.ToString(decodingPrecisionNumber));
                if (audioFiles != null)
                {
                    foreach (var audioFile in audioFiles)
                    {
                        wavFilePath = outputWaveFiles[audioFile.FilePath];
                        var vrc = new NY5FileRomSizeConfig(wavFilePath, decodingPrecision, false, false);

                        var sourceFileROMSize = VoiceEncodeManager.GetTargetROMSizeInWord(vrc);

                        // The side file path is collected for cleanup on every size attempt,
                        // whether or not the swap is accepted.
                        garbages.Add(Path.ChangeExtension(wavFilePath, ".v5x"));

                        // Example: with remainder 57536 and sum 60000, a file stored at 20000 that
                        // measures 17000 gives 57000 ≤ 57536, so it is accepted and the sum
                        // becomes 57000. A later file that would push the sum past 57536 stops the
                        // whole ladder.
                        if (romsizeSum - audioFile.RomSize + sourceFileROMSize > remainder)
                        {
                            isOptimize = true;
                            break;
                        }

                        // Files earlier in the list reach each new factor first, and a rejection
                        // keeps all swaps already made in that round.
                        romsizeSum = romsizeSum - audioFile.RomSize;
                        romsizeSum = romsizeSum + sourceFileROMSize;
                        audioFile.RomSize = sourceFileROMSize;
                        audioFile.VoiceEncodingFactor = decodingPrecision;

                    }
                }

                decodingPrecisionNumber += 1;
                // After the round at 13 the counter becomes 14, so at most eight rounds (6 through
                // 13) run.
                if (decodingPrecisionNumber > 13)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Encoding ladder for IxbeZo: same as NY5 but uses IxbeZo sizing, and the encoder output
        /// uses the .v5px extension.
        /// </summary>
        private void IxbeZoOptimizeVoiceEncode(
            NyOtpId nyOtpId, 
            List<AudioFile> audioFiles, 
            Dictionary<string, string> outputWaveFiles,
            long programRomSize,
            ref List<string> garbages
            )
        {
            // Same ladder as NY5: a baseline at factor value 5, then rounds at 6 through 13,
            // stopping at the first swap that would exceed the budget.
            var otpRomsize = this.GetOtpRomsize(nyOtpId);

            bool isOptimize = false;

            var decodingPrecisionNumber = 5;

            long romsizeSum = 0;

            var remainder = otpRomsize - programRomSize;

            string wavFilePath;

            var decodingPrecision = (VoiceEncodingFactor)Enum.Parse(typeof(VoiceEncodingFactor), Convert.ToString(decodingPrecisionNumber));
            if (audioFiles != null)
            {
                foreach (var audioFile in audioFiles)
                {

                    wavFilePath = outputWaveFiles[audioFile.FilePath];
                    var vrc = new IxbeZoFileRomSizeConfig(wavFilePath, decodingPrecision, false, false);

                    romsizeSum += VoiceEncodeManager.GetTargetROMSizeInWord(vrc);
                }
            }

            decodingPrecisionNumber += 1;
            while (!isOptimize)
            {
                decodingPrecision = (VoiceEncodingFactor)Enum.Parse(typeof(VoiceEncodingFactor), Convert.ToString(decodingPrecisionNumber));
                if (audioFiles != null)
                {
                    foreach (var audioFile in audioFiles)
                    {
                        wavFilePath = outputWaveFiles[audioFile.FilePath];
                        // Sizing uses the IxbeZo configuration, so sizes differ from the NY5
                        // ladder even for the same WAV.
                        var vrc = new IxbeZoFileRomSizeConfig(wavFilePath, decodingPrecision, false, false);
                        var sourceFileROMSize = VoiceEncodeManager.GetTargetROMSizeInWord(vrc);

                        garbages.Add(Path.ChangeExtension(wavFilePath, ".v5px"));

                        if (romsizeSum - audioFile.RomSize + sourceFileROMSize > remainder)
                        {
                            isOptimize = true;
                            break;
                        }

                        romsizeSum = romsizeSum - audioFile.RomSize;
                        romsizeSum = romsizeSum + sourceFileROMSize;
                        audioFile.RomSize = sourceFileROMSize;
                        audioFile.VoiceEncodingFactor = decodingPrecision;

                    }
                }

                decodingPrecisionNumber += 1;
                if (decodingPrecisionNumber > 13)
                {
                    break;
                }
            }
        }

        private void Ny4OptimizeVoiceEncode(
            NyOtpId nyOtpId, 
            List<AudioFile> audioFiles, 
            Dictionary<string, string> outputWaveFiles,
            long programRomSize,
            ref List<string> garbages
            )
        {
            // Same ladder as NY5 but sized with the NY4 configuration, always using the normal
            // frame size.
            var otpRomsize = this.GetOtpRomsize(nyOtpId);

            bool isOptimize = false;

            var decodingPrecisionNumber = 5;

            long romsizeSum = 0;

            var remainder = otpRomsize - programRomSize;

            string wavFilePath;

            var decodingPrecision = (VoiceEncodingFactor)Enum.Parse(typeof(VoiceEncodingFactor), Convert.ToString(decodingPrecisionNumber));
            if (audioFiles != null)
            {
                foreach (var audioFile in audioFiles)
                {
                    wavFilePath = outputWaveFiles[audioFile.FilePath];
                    var vrc = new NY4FileRomSizeConfig(wavFilePath, decodingPrecision, NY4VoiceFrameSize.Normal, false, false);

                    romsizeSum += VoiceEncodeManager.GetTargetROMSizeInWord(vrc);
                }
            }

            decodingPrecisionNumber += 1;
            while (!isOptimize)
            {
                decodingPrecision = (VoiceEncodingFactor)Enum.Parse(typeof(VoiceEncodingFactor), Convert.ToString(decodingPrecisionNumber));
                if (audioFiles != null)
                {
                    foreach (var audioFile in audioFiles)
                    {
                        wavFilePath = outputWaveFiles[audioFile.FilePath];
                        var vrc = new NY4FileRomSizeConfig(wavFilePath, decodingPrecision, NY4VoiceFrameSize.Normal, false, false);

                        var sourceFileROMSize = VoiceEncodeManager.GetTargetROMSizeInWord(vrc);

                        // The side file path is recorded with the .v4x extension, whether or not
                        // the swap is accepted.
                        garbages.Add(Path.ChangeExtension(wavFilePath, ".v4x"));

                        if (romsizeSum - audioFile.RomSize + sourceFileROMSize > remainder)
                        {
                            isOptimize = true;
                            break;
                        }

                        romsizeSum = romsizeSum - audioFile.RomSize;
                        romsizeSum = romsizeSum + sourceFileROMSize;
                        audioFile.RomSize = sourceFileROMSize;
                        audioFile.VoiceEncodingFactor = decodingPrecision;

                    }
                }

                decodingPrecisionNumber += 1;
                if (decodingPrecisionNumber > 13)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Asks the library which AQB subband bandwidths a given high clock supports and returns
        /// the allowed ones in kHz.
        /// </summary>
        public List<double> GetBanwidthSupportList(HighClockFrequencyType highClockFrequencyType)
        {
            var highFrequencyValue = this.GetHighClockFrequencyValue(highClockFrequencyType);
            var dict = Rule.SupportSubbandBandwidthByHighClockFrequency(VoiceEncodingAlgorithm.AQB, highFrequencyValue);
            var banwidthSupportList = new List<double>();

            foreach (var voiceEncodingBandwidth in dict)
            {
                if (voiceEncodingBandwidth.Value == true)
                {
                    banwidthSupportList.Add(this.GetVoiceEncodingBandwidth(voiceEncodingBandwidth.Key));
                }
            }
            // Sorting ascending and then reversing gives descending order, for example [16, 12,
            // 8].
            banwidthSupportList.Sort();
            banwidthSupportList.Reverse();
            return banwidthSupportList;
        }

        /// <summary>
        /// Maps each listed clock type to its value (MHz12 gives 12000); any unlisted type gives 0.
        /// </summary>
        public int GetHighClockFrequencyValue(HighClockFrequencyType type)
        {
            switch (type)
            {
                case HighClockFrequencyType.MHz12:
                    return 12000;
                case HighClockFrequencyType.MHz16:
                    return 16000;
                case HighClockFrequencyType.MHz24:
                    return 24000;
                case HighClockFrequencyType.MHz32:
                    return 32000;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Each call creates a fresh ChipService; the size comes from it unchanged.
        /// </summary>
        private int GetOtpRomsize(NyOtpId nyOtpId)
        {
            ChipService chipService = new ChipService();
            return chipService.GetOtpRomsize(nyOtpId);
        }

        /// <summary>
        /// Uses exact double equality, so only the same literals that
        /// GetVoiceEncodingBandwidth(VoiceEncodingBandwidth) returns will match; for example 7.6
        /// maps back to B7dot6KHz.
        /// </summary>
        public VoiceEncodingBandwidth GetVoiceEncodingBandwidth(double value)
        {
            if (value == 16)
            {
                return VoiceEncodingBandwidth.B16KHz;
            }
            if (value == 14)
            {
                return VoiceEncodingBandwidth.B14KHz;
            }
            if (value == 12)
            {
                return VoiceEncodingBandwidth.B12KHz;
            }
            if (value == 10)
            {
                return VoiceEncodingBandwidth.B10KHz;
            }
            if (value == 8)
            {
                return VoiceEncodingBandwidth.B8KHz;
            }
            if (value == 7.6)
            {
                return VoiceEncodingBandwidth.B7dot6KHz;
            }
            if (value == 7.2)
            {
                return VoiceEncodingBandwidth.B7dot2KHz;
            }
            if (value == 6.8)
            {
                return VoiceEncodingBandwidth.B6dot8KHz;
            }
            if (value == 6.4)
            {
                return VoiceEncodingBandwidth.B6dot4KHz;
            }
            if (value == 6)
            {
                return VoiceEncodingBandwidth.B6KHz;
            }
            if (value == 5.6)
            {
                return VoiceEncodingBandwidth.B5dot6KHz;
            }
            if (value == 5.2)
            {
                return VoiceEncodingBandwidth.B5dot2KHz;
            }
            if (value == 4.8)
            {
                return VoiceEncodingBandwidth.B4dot8KHz;
            }
            if (value == 4.4)
            {
                return VoiceEncodingBandwidth.B4dot4KHz;
            }
            if (value == 4)
            {
                return VoiceEncodingBandwidth.B4KHz;
            }
            // Any value not listed, such as 9 or 7.60001, falls back to B8KHz.
            return VoiceEncodingBandwidth.B8KHz;
        }

        /// <summary>
        /// The inverse mapping in kHz; an enum value without a case returns 0.
        /// </summary>
        public double GetVoiceEncodingBandwidth(VoiceEncodingBandwidth type)
        {
            switch (type)
            {
                case VoiceEncodingBandwidth.B4KHz:
                    return 4;
                case VoiceEncodingBandwidth.B4dot4KHz:
                    return 4.4;
                case VoiceEncodingBandwidth.B4dot8KHz:
                    return 4.8;
                case VoiceEncodingBandwidth.B5dot2KHz:
                    return 5.2;
                case VoiceEncodingBandwidth.B5dot6KHz:
                    return 5.6;
                case VoiceEncodingBandwidth.B6KHz:
                    return 6;
                case VoiceEncodingBandwidth.B6dot4KHz:
                    return 6.4;
                case VoiceEncodingBandwidth.B6dot8KHz:
                    return 6.8;
                case VoiceEncodingBandwidth.B8KHz:
                    return 8;
                case VoiceEncodingBandwidth.B7dot6KHz:
                    return 7.6;
                case VoiceEncodingBandwidth.B7dot2KHz:
                    return 7.2;
                case VoiceEncodingBandwidth.B10KHz:
                    return 10;
                case VoiceEncodingBandwidth.B12KHz:
                    return 12;
                case VoiceEncodingBandwidth.B14KHz:
                    return 14;
                case VoiceEncodingBandwidth.B16KHz:
                    return 16;
                default:
                    return 0;
            }
        }
    }
}
