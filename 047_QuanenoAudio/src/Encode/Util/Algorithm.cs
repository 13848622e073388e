/*
 * Runs audio operations in a separate decoder executable and exchanges data with it through named
 * memory-mapped files and named semaphores. Each public method fills a SoundConfigure with a
 * FunctionType and its parameters. MemoryMappedConfigure then picks unique names, creates the
 * input and config maps, writes the settings and the input payload, and creates the input
 * semaphore. The decoder starts with those names as quoted arguments. TryReadData blocks on the
 * input semaphore, reads a length-prefixed result from the output map by name, and releases the
 * output semaphore. A cancellation registration releases the input semaphore and kills the
 * process, and every method disposes the maps and semaphores in finally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Encode.Util
{
    /// <summary>
    /// Most methods are extension methods on short[] sample buffers, and all of them repeat the
    /// same sequence, whose order matters. Names must exist before CreateNew uses them, maps before
    /// views, and views before the payload write. Semaphore names must exist before CreateStartInfo
    /// puts them on the command line and before TryReadData waits.
    /// </summary>
    public static class Algorithm
    {
        #region IIRFilterResponse

        /// <summary>
        /// Sends the filter definitions to the decoder and returns its raw output bytes. An empty
        /// configures array returns (false, null) before any map or process is created. The input
        /// map is sized by configure.FilterSize and filled by FilterWrite instead of samples. There
        /// is no catch, so exceptions reach the caller after finally has disposed the maps.
        /// </summary>
        public static Tuple<bool, byte[]> FilterConvert(int originalSamplesPerSecond, CancellationToken cancellationToken = default,
            params FilterConfigure[] configures)
        {
            if (configures.Length < 1) return Tuple.Create(false, default(byte[]));

            // The cancellation token travels inside SoundConfigure, and
            // MemoryMappedConfigure.Token reads it back for the registration and for the checks in
            // TryReadData.
            var configure = new SoundConfigure(cancellationToken, configures)
            {
                Function = FunctionType.IIR_FILTER_PARAMETERS,
                SampleRate = originalSamplesPerSecond
            };
            var memoryMappedConfig = new MemoryMappedConfigure(configure);
            try
            {
                // The prefix plus a random name is the base for every map and semaphore name in
                // this call. The helpers append another random part and retry until the name is
                // unused.
                var directory = "IIRFilterParameters_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                // Must follow GetMemoryMappedFileName, because CreateNew uses the names it set.
                // Only the input and config maps are created here; the output map is opened later
                // by name.
                memoryMappedConfig.CreateNew(configure.FilterSize);
                // Opening the views also serializes the SoundConfigure into the config map.
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.FilterWrite(configure.FilterConfigures);

                // Runs after the data is written and before the process starts, so the input
                // semaphore already exists when the decoder opens it by name. Its count starts at
                // 0, so the wait in TryReadData blocks until it is released.
                memoryMappedConfig.GetSemaphoreName(directory);

                // A further unique name, passed as the last command-line argument; no map is
                // created under it in this class.
                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                // Standard output is not redirected here, so this call reports no progress.
                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, false,	
                        string.Empty, memoryMappedFileName)
                };

                process.Start();

                // Registered after Start, so ProcessKill never acts on an unstarted process. If
                // the token is already cancelled, Register runs the callback at once, and
                // TryReadData's first check returns false.
                using var register = configure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                });

                // Blocks until the decoder signals. On false, whether from cancellation or a
                // failed read, the method returns without waiting for the process.
                if (!TryReadData(memoryMappedConfig, out byte[] data)) return Tuple.Create(false, default(byte[]));

                // The wait happens only after TryReadData has released the output semaphore.
                process.WaitForExit();
                return Tuple.Create(true, data);
            }
            finally
            {
                memoryMappedConfig?.Dispose();
            }
        }

        /// <summary>
        /// Same exchange as FilterConvert under IIR_FILTER_SPECTRUM, but the returned bytes are
        /// reinterpreted as doubles. Unlike FilterConvert, it does not check for an empty
        /// configures array first.
        /// </summary>
        public static Tuple<bool, double[]> FilterSpectrum(int originalSamplesPerSecond, CancellationToken cancellationToken = default,
            params FilterConfigure[] configures)
        {
            var configure = new SoundConfigure(cancellationToken, configures)
            {
                Function = FunctionType.IIR_FILTER_SPECTRUM,
                SampleRate = originalSamplesPerSecond
            };
            var memoryMappedConfig = new MemoryMappedConfigure(configure);
            try
            {
                var directory = "IIRFilterParameters_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                memoryMappedConfig.CreateNew(configure.FilterSize);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.FilterWrite(configure.FilterConfigures);

                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, false,
                        string.Empty, memoryMappedFileName)
                };

                process.Start();

                using var register = configure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                });

                if (!TryReadData(memoryMappedConfig, out byte[] data)) return Tuple.Create(false, default(double[]));

                // Eight bytes per double. Trailing bytes that do not make up a whole double are
                // dropped, for example 20 bytes → 2 values. A failed read has already returned
                // above.
                var result = new double[data.Length / 8];
                Buffer.BlockCopy(data, 0, result, 0, result.Length * 8);

                process.WaitForExit();
                return Tuple.Create(true, result);
            }
            finally
            {
                memoryMappedConfig?.Dispose();
            }
        }
        #endregion

        #region DC Remove
        /// <summary>
        /// Runs DC_REMOVE on the samples and returns the decoder's output samples, forwarding
        /// progress read from the decoder's standard output. Any exception inside the try,
        /// including a failed read, yields an empty array instead of propagating. TotalProgress is
        /// set to 100 in finally whether the call succeeded, failed or was cancelled.
        /// </summary>
        public static short[] RemoveDC(this short[] sampleData, int originalSamplesPerSecond, AlgorithmConfigure configure = null)
        {
            // The output handler lambda captures this variable. Setting it to false in finally
            // stops any progress lines that arrive later from being forwarded after the call has
            // ended.
            var output = true;
            configure ??= new AlgorithmConfigure();

            // Decoder percentages go through rangeHandler, built with bounds 0 and 99 over a
            // handler wrapping TotalProgress. The final 100 is sent to TotalProgress directly in
            // finally.
            var noneHandler = new OnceProgressHandler(configure.TotalProgress);
            var rangeHandler = new RangeProgressHandler(noneHandler, 0, 99);
            rangeHandler.ProgressChange(0);
            // Starts at -1 so that a first reported value of 0 is still accepted, because
            // OutputDataReceived requires each value to be strictly greater than the last one.
            var progressValue = -1;

            var soundConfigure = new SoundConfigure(configure.Token) { Function = FunctionType.DC_REMOVE };

            var memoryMappedConfig = new MemoryMappedConfigure(soundConfigure);
            try
            {
                var directory = "RemoveDC_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                // The size matches the layout SampleDataWrite produces: two ints (8 bytes), then 2
                // bytes per sample. For example, 1000 samples need 2008 bytes.
                memoryMappedConfig.CreateNew(sampleData.Length * 2 + 8);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.SampleDataWrite(sampleData, originalSamplesPerSecond);
                
                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, true,
                        string.Empty, memoryMappedFileName)
                };

                // The lambda captures progressValue and passes it by ref, so each accepted line
                // raises the stored value that the next line is compared against.
                process.OutputDataReceived += (sender, e) => OutputDataReceived(e, rangeHandler, ref progressValue, output);
                // With redirection on, standard error is read and discarded, so the decoder cannot
                // block on a full error pipe.
                process.ErrorDataReceived += (sender, e) => { };

                process.Start();
                // Asynchronous reads can only begin after Start; called earlier, they throw.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                using (var register = soundConfigure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                }))
                {
                    // A read failure after a successful signal returns an empty array here, because
                    // TryReadData then returns false.
                    if (!TryReadData(memoryMappedConfig, out short[] data)) return new short[] { };

                    process.WaitForExit();
                    return data;
                }
            }
            catch { return new short[] { }; }
            finally
            {
                memoryMappedConfig?.Dispose();

                output = false;

                configure.TotalProgress.ProgressChange(100);
            }
        }
        #endregion

        #region NoiseFilterEQ
        /// <summary>
        /// Runs PRE_EMPHASIS with the gain given as text. dB is parsed with the en-US culture, so a
        /// period is the decimal separator under any current culture; for example, "-3.5" becomes
        /// -3.5f. The parse sits outside the try, so a malformed or null dB throws to the caller
        /// before any map exists and before progress reaches 100. Later failures return an empty
        /// array.
        /// </summary>
        public static short[] NoiseFilterEQ(this short[] sampleData, int originalSamplesPerSecond, string dB = "0.0", AlgorithmConfigure configure = null)
        {
            var output = true;
            configure ??= new AlgorithmConfigure();

            var noneHandler = new OnceProgressHandler(configure.TotalProgress);
            var rangeHandler = new RangeProgressHandler(noneHandler, 0, 99);
            rangeHandler.ProgressChange(0);
            int progressValue = -1;

            var soundConfigure = new SoundConfigure(configure.Token)
            {
                Function = FunctionType.PRE_EMPHASIS,
                EqualizerdB = float.Parse(dB, new CultureInfo("en-US"))
            };
            var memoryMappedConfig = new MemoryMappedConfigure(soundConfigure);
            try
            {
                var directory = "NoiseFilterEQ_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                memoryMappedConfig.CreateNew(sampleData.Length * 2 + 8);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.SampleDataWrite(sampleData, originalSamplesPerSecond);

                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, true,
                        string.Empty, memoryMappedFileName)
                };

                process.OutputDataReceived += (sender, e) => OutputDataReceived(e, rangeHandler, ref progressValue, output);
                process.ErrorDataReceived += (sender, e) => { };

                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                using (var register = soundConfigure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                }))
                {
                    if (!TryReadData(memoryMappedConfig, out short[] data)) return new short[] { };

                    process.WaitForExit();
                    return data;
                }
            }
            catch { return new short[] { }; }
            finally
            {
                memoryMappedConfig?.Dispose();

                output = false;
                
                configure.TotalProgress.ProgressChange(100);
            }
        }
        #endregion

        #region ReSampleRate
        /// <summary>
        /// Converts the samples from originalSamplesPerSecond to targetSamplesPerSecond with
        /// RESAMPLE_ONLY. Unlike RemoveDC there is no catch, so exceptions reach the caller, though
        /// finally still disposes the maps and reports 100. A failed or cancelled read returns an
        /// empty array.
        /// </summary>
        public static short[] ReSampleRate(this short[] sampleData, int originalSamplesPerSecond, int targetSamplesPerSecond, AlgorithmConfigure configure = null)
        {
            var output = true;
            configure ??= new AlgorithmConfigure();

            var noneHandler = new OnceProgressHandler(configure.TotalProgress);
            var rangeHandler = new RangeProgressHandler(noneHandler, 0, 99);
            rangeHandler.ProgressChange(0);
            int progressValue = -1;

            // ReSample is filled through a nested initializer, which only assigns Enabled and
            // SampleRate on the object the property already holds.
            var soundConfigure = new SoundConfigure(configure.Token)
            {
                Function = FunctionType.RESAMPLE_ONLY,
                SampleRate = originalSamplesPerSecond,
                ReSample = { Enabled = true, SampleRate = targetSamplesPerSecond }
            };
            var memoryMappedConfig = new MemoryMappedConfigure(soundConfigure);
            try
            {
                var directory = "ReSampleRate_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                memoryMappedConfig.CreateNew(sampleData.Length * 2 + 8);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.SampleDataWrite(sampleData, originalSamplesPerSecond);
                
                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, true,
                        string.Empty, memoryMappedFileName)
                };

                process.OutputDataReceived += (sender, e) => OutputDataReceived(e, rangeHandler, ref progressValue, output);
                process.ErrorDataReceived += (sender, e) => { };

                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                using (var register = soundConfigure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                }))
                {
                    if (!TryReadData(memoryMappedConfig, out short[] data)) return new short[] { };

                    process.WaitForExit();
                    return data;
                }

            }
            finally
            {
                memoryMappedConfig?.Dispose();

                output = false;
                
                configure.TotalProgress.ProgressChange(100);
            }
        }
        #endregion

        /// <summary>
        /// Returns the FFT_SPECTRUM result as doubles, 8 bytes each, with trailing partial bytes
        /// dropped. When ranges is given, a temporary file receives an int count followed by two
        /// ints per pair. For example, [(0,100),(200,300)] is written as 2, 0, 100, 200, 300. Its
        /// path becomes the first extra argument, and the file is deleted in finally.
        /// </summary>
        public static Tuple<bool, double[]> FFTSpectrum(this short[] sampleData, int originalSamplesPerSecond, List<Tuple<int, int>> ranges = null,
            CancellationToken cancellationToken = default)
        {
            // A temporary path is requested only when ranges are supplied; otherwise string.Empty
            // is passed to the decoder in its place.
            string argument2 = ranges != null ? TempFileManager.RequestTempFilePath("tmp") : string.Empty;

            var configure = new SoundConfigure(cancellationToken)
            {
                Function = FunctionType.FFT_SPECTRUM,
                SampleRate = originalSamplesPerSecond
            };
            var memoryMappedConfig = new MemoryMappedConfigure(configure);
            try
            {
                var directory = "FFTSpectrum_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                memoryMappedConfig.CreateNew(sampleData.Length * 2 + 8);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.SampleDataWrite(sampleData, originalSamplesPerSecond);

                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                if (ranges != null && !string.IsNullOrEmpty(argument2))
                {
                    // The file is written and closed before the process starts, so the decoder
                    // sees the whole file.
                    using var writer = new BinaryWriter(new FileStream(argument2, FileMode.Create));
                    writer.Write(ranges.Count);
                    foreach (var j in ranges)
                    {
                        writer.Write(j.Item1);
                        writer.Write(j.Item2);
                    }
                }

                using (var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, false,
                        argument2, memoryMappedFileName)
                })
                {
                    process.Start();

                    using var register = configure.Token.Register(() =>
                    {
                        ProcessKill(memoryMappedConfig, process);
                    });

                    if (!TryReadData(memoryMappedConfig, out byte[] data)) return Tuple.Create(false, default(double[]));

                    // Eight bytes per double, as in FilterSpectrum; a failed read has already
                    // returned above.
                    var result = new double[data.Length / 8];
                    Buffer.BlockCopy(data, 0, result, 0, result.Length * 8);

                    process.WaitForExit();
                    return Tuple.Create(true, result);
                }
            }
            finally
            {
                memoryMappedConfig?.Dispose();

                DeleteFile(argument2);
            }
        }
        #region Compressor
        /// <summary>
        /// Runs COMPRESSOR with the given mode. The level stored is compress - 1, so compress 3 is
        /// stored as 2. There is no catch: exceptions propagate after finally disposes the maps,
        /// and a failed or cancelled read returns an empty array. No progress is reported.
        /// </summary>
        public static short[] CompressorProcess(this short[] sampleData, int originalSamplesPerSecond, CompressType type, int compress, CancellationToken cancellationToken = default)
        {
            var configure = new SoundConfigure(cancellationToken)
            {
                Function = FunctionType.COMPRESSOR,
                Compress = { Mode = type, Compress = compress - 1 }
            };
            var memoryMappedConfig = new MemoryMappedConfigure(configure);
            try
            {
                var directory = "CompressorProcess_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                memoryMappedConfig.CreateNew(sampleData.Length * 2 + 8);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.SampleDataWrite(sampleData, originalSamplesPerSecond);
                
                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, false,
                        string.Empty, memoryMappedFileName)
                };

                process.Start();

                using var register = configure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                });

                if (!TryReadData(memoryMappedConfig, out short[] data)) return new short[] { };

                process.WaitForExit();
                return data;
            }
            finally
            {
                memoryMappedConfig?.Dispose();
            }
        }
        #endregion

        #region QBass
        /// <summary>
        /// Runs QBASS with the given center frequency and bass amount. The temporary settings path
        /// is only handed to the decoder as an argument and deleted in finally; nothing is written
        /// to it here.
        /// </summary>
        public static short[] QBassProcess(this short[] sampleData, int originalSamplesPerSecond, int centerFrequency, double bass, CancellationToken cancellationToken = default)
        {
            var settingFilePath = TempFileManager.RequestTempFilePath("tmp");

            var configure = new SoundConfigure(cancellationToken)
            {
                Function = FunctionType.QBASS,
                QBass = { CenterFreq = centerFrequency, OrigBass = -100.0, QBASS = bass, Enabled = true }
            };
            var memoryMappedConfig = new MemoryMappedConfigure(configure);
            try
            {
                var directory = "QBass_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                memoryMappedConfig.CreateNew(sampleData.Length * 2 + 8);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.SampleDataWrite(sampleData, originalSamplesPerSecond);

                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, false,
                        settingFilePath, memoryMappedFileName)
                };

                process.Start();

                using var register = configure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                });

                if (!TryReadData(memoryMappedConfig, out short[] data)) return new short[] { };

                process.WaitForExit();
                return data;
            }
            finally
            {
                memoryMappedConfig?.Dispose();

                DeleteFile(settingFilePath);
            }
        }
        #endregion

        #region QNoise
        /// <summary>
        /// Runs QNOISE with Reduction set to ratio and the other noise fields fixed. The exchange
        /// and the failure handling are the same as in CompressorProcess.
        /// </summary>
        public static short[] QNoiseProcess(this short[] sampleData, int originalSamplesPerSecond, int ratio, CancellationToken cancellationToken = default)
        {
            var configure = new SoundConfigure(cancellationToken)
            {
                Function = FunctionType.QNOISE,
                Noise = { Enabled = true, Suspression = 0, ReductionType = NoiseReductionType.Type1, Reduction = ratio }
            };
            var memoryMappedConfig = new MemoryMappedConfigure(configure);
            try
            {
                var directory = "QNoise_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                memoryMappedConfig.CreateNew(sampleData.Length * 2 + 8);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.SampleDataWrite(sampleData, originalSamplesPerSecond);
                
                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, false,
                        string.Empty, memoryMappedFileName)
                };

                process.Start();

                using var register = configure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                });

                if (!TryReadData(memoryMappedConfig, out short[] data)) return new short[] { };

                process.WaitForExit();
                return data;
            }
            finally
            {
                memoryMappedConfig?.Dispose();
            }
        }
        #endregion
        #region QEqualizer
        /// <summary>
        /// Writes the gain values as raw doubles to a temporary parameters file, passes its path to
        /// FILTER_PROCESS and returns the processed samples. The file is written before the process
        /// starts and deleted in finally.
        /// </summary>
        public static short[] QEqualizerProcess(this short[] sampleData, int originalSamplesPerSecond, double[] gain, bool highAccuracy = true, CancellationToken cancellationToken = default)
        {
            string paramsFile = TempFileManager.RequestTempFilePath("tmp");

            var configure = new SoundConfigure(cancellationToken)
            {
                Function = FunctionType.FILTER_PROCESS
            };
            var memoryMappedConfig = new MemoryMappedConfigure(configure);
            try
            {
                // Takes 8 bytes per double; BlockCopy copies each value's in-memory representation
                // unchanged.
                var byteGain = new byte[gain.Length * 8];
                Buffer.BlockCopy(gain, 0, byteGain, 0, byteGain.Length);
                
                // When highAccuracy is false, the two lowest-addressed bytes of each double are
                // trimmed: the first is zeroed and only the top two bits of the second are kept.
                // On a little-endian machine these are the low 14 bits of the 52-bit mantissa.
                // Each gain therefore loses fine precision but keeps its sign, exponent and
                // leading mantissa bits.
                if (!highAccuracy)
                {
                    for (int i = 0; i < byteGain.Length; i += 8)
                    {
                        byteGain[i] = 0;
                        byteGain[i + 1] &= 0xC0;
                    }
                }

                using (var writer = new BinaryWriter(new FileStream(paramsFile, FileMode.Create)))
                {
                    writer.Write(byteGain);
                }

                var directory = "QEqualizer_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                memoryMappedConfig.CreateNew(sampleData.Length * 2 + 8);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.SampleDataWrite(sampleData, originalSamplesPerSecond);
                
                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, false,
                        paramsFile, memoryMappedFileName)
                };
                process.Start();

                using var register = configure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                });

                if (!TryReadData(memoryMappedConfig, out short[] data)) return new short[] { };

                process.WaitForExit();
                return data;
            }
            finally
            {
                memoryMappedConfig?.Dispose();

                DeleteFile(paramsFile);
            }
        }
        #endregion
        #region Amplify
        /// <summary>
        /// Runs AMPLIFY with gain as the volume and optional normalization to normalize_value; the
        /// flags go into VolumeControl unchanged. Exceptions propagate, and a failed or cancelled
        /// read returns an empty array.
        /// </summary>
        public static short[] AmplifyProcess(this short[] sampleData, int originalSamplesPerSecond, int gain, bool normalize_enabled, int normalize_value, CancellationToken cancellationToken = default)
        {
            var configure = new SoundConfigure(cancellationToken)
            {
                Function = FunctionType.AMPLIFY,
                VolumeControl = { Enabled = true, Volume = gain, NormalizeValue = normalize_value, Normalize = normalize_enabled }
            };
            var memoryMappedConfig = new MemoryMappedConfigure(configure);
            try
            {
                var directory = "Amplify_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                memoryMappedConfig.CreateNew(sampleData.Length * 2 + 8);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.SampleDataWrite(sampleData, originalSamplesPerSecond);
                
                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, false,
                        string.Empty, memoryMappedFileName)
                };
                process.Start();

                using var register = configure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                });

                if (!TryReadData(memoryMappedConfig, out short[] data)) return new short[] { };

                process.WaitForExit();
                return data;
            }
            finally
            {
                memoryMappedConfig?.Dispose();
            }
        }
        #endregion

        #region PitchChange
        /// <summary>
        /// Asks the decoder for 25 integers per input rate, one for each offset from -12 to 12, and
        /// returns them as a map of rate to (offset to value). Any exception yields (false, empty
        /// dictionary). That includes a result array that is too short and a duplicate rate in the
        /// list, because Dictionary.Add throws on a duplicate. Progress is forwarded as in RemoveDC
        /// and set to 100 in finally.
        /// </summary>
        public static Tuple<bool, Dictionary<int, Dictionary<int, int>>> CalculatePitchChangeSampleRate(List<int> samplesPerSeconds, CancellationToken cancellationToken = default)
        {
            var output = true;
            var configure = new AlgorithmConfigure(cancellationToken);

            var noneHandler = new OnceProgressHandler(configure.TotalProgress);
            var rangeHandler = new RangeProgressHandler(noneHandler, 0, 99);
            rangeHandler.ProgressChange(0);
            int progressValue = -1;

            var soundConfigure = new SoundConfigure(configure.Token)
            {
                Function = FunctionType.IIRFILTER_PC_SR
            };
            var memoryMappedConfig = new MemoryMappedConfigure(soundConfigure);
            try
            {
                var directory = "CalculatePitchChangeSampleRate_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                // The size matches PitchChangeSampleRateWrite: int, int and ushort (10 bytes),
                // then 2 bytes per rate. For example, 3 rates need 16 bytes.
                memoryMappedConfig.CreateNew(10 + samplesPerSeconds.Count * 2);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.PitchChangeSampleRateWrite(samplesPerSeconds);
                
                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, true,
                        string.Empty, memoryMappedFileName)
                };

                process.OutputDataReceived += (sender, e) => OutputDataReceived(e, rangeHandler, ref progressValue, output);
                process.ErrorDataReceived += (sender, e) => { };

                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                using (var register = soundConfigure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                }))
                {
                    var result = Tuple.Create(false, new Dictionary<int, Dictionary<int, int>>());

                    if (!TryReadData(memoryMappedConfig, out int[] data)) return result;

                    // Values are read in list order, 25 per rate: indexes 0 to 24 belong to the
                    // first rate, 25 to 49 to the second, and so on. For rates [44100, 48000] the
                    // decoder must return at least 50 ints.
                    var offset = 0;
                    var pitchChangeRates = new Dictionary<int, Dictionary<int, int>>();
                    foreach (var sample in samplesPerSeconds)
                    {
                        pitchChangeRates.Add(sample, new Dictionary<int, int>());
                        for (var j = -12; j <= 12; j++)
                        {
                            pitchChangeRates[sample].Add(j, data[offset++]);
                        }
                    }

                    result = Tuple.Create(true, pitchChangeRates);

                    process.WaitForExit();
                    return result;
                }
            }
            catch { return Tuple.Create(false, new Dictionary<int, Dictionary<int, int>>()); }
            finally
            {
                memoryMappedConfig?.Dispose();

                output = false;
                
                configure.TotalProgress.ProgressChange(100);
            }
        }
        #endregion

        /// <summary>
        /// Runs whatever function and settings the caller placed in configure, which also supplies
        /// the cancellation token. As in QBassProcess, the temporary path is only passed as an
        /// argument and deleted afterwards.
        /// </summary>
        public static short[] SoundProcess(this short[] sampleData, int originalSamplesPerSecond, SoundConfigure configure)
        {
            var settingFilePath = TempFileManager.RequestTempFilePath("tmp");

            var memoryMappedConfig = new MemoryMappedConfigure(configure);
            try
            {
                var directory = "QSound_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                memoryMappedConfig.CreateNew(sampleData.Length * 2 + 8);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.SampleDataWrite(sampleData, originalSamplesPerSecond);
                
                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, false,
                        settingFilePath, memoryMappedFileName)
                };

                process.Start();

                using var register = configure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                });

                if (!TryReadData(memoryMappedConfig, out short[] data)) return new short[] { };

                process.WaitForExit();
                return data;
            }
            finally
            {
                memoryMappedConfig?.Dispose();

                DeleteFile(settingFilePath);
            }
        }

        /// <summary>
        /// Returns one flag per input sample, marking the blocks the decoder reports. The decoder's
        /// int array starts with the block length, and each later entry is a block index. Any
        /// exception, such as an empty result array, yields (false, null).
        /// </summary>
        public static Tuple<bool, bool[]> BeatDetection(this short[] sampleData, int originalSamplesPerSecond, AlgorithmConfigure configure = null)
        {
            var output = true;
            configure ??= new AlgorithmConfigure();

            var noneHandler = new OnceProgressHandler(configure.TotalProgress);
            var rangeHandler = new RangeProgressHandler(noneHandler, 0, 99);
            rangeHandler.ProgressChange(0);
            int progressValue = -1;

            var soundConfigure = new SoundConfigure(configure.Token)
            {
                Function = FunctionType.BEAT_DETECTION
            };
            var memoryMappedConfig = new MemoryMappedConfigure(soundConfigure);
            try
            {
                var directory = "BeatDetection_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                memoryMappedConfig.CreateNew(sampleData.Length * 2 + 8);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.SampleDataWrite(sampleData, originalSamplesPerSecond);

                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);
                // Same length as the input; every flag stays false until marked below.
                var result = new bool[sampleData.Length];

                using var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, true,
                        string.Empty, memoryMappedFileName)
                };
                process.OutputDataReceived += (sender, e) => OutputDataReceived(e, rangeHandler, ref progressValue, output);
                process.ErrorDataReceived += (sender, e) => { };

                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                using (var register = soundConfigure.Token.Register(() =>
                {
                    ProcessKill(memoryMappedConfig, process);
                }))
                {
                    // Cancellation or a failed read returns (false, null), not the all-false
                    // array.
                    if (!TryReadData(memoryMappedConfig, out int[] data)) return Tuple.Create(false, default(bool[]));

                    // Each index n marks samples n*divideCnt up to (n+1)*divideCnt - 1. With
                    // divideCnt 512 and an entry of 3, samples 1536 to 2047 are set. Indexes past
                    // the end of result are skipped, so a final partial block is clipped.
                    var divideCnt = data[0];
                    for (int j = 1; j < data.Length; j++)
                        for (int k = data[j] * divideCnt; k < (data[j] + 1) * divideCnt; k++)
                            if (result.Length > k) result[k] = true;

                    process.WaitForExit();
                    return Tuple.Create(true, result);
                }
            }
            catch { return Tuple.Create(false, default(bool[])); }
            finally
            {
                memoryMappedConfig?.Dispose();

                output = false;
                
                configure.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// Returns the decoder's ANIMAL_PITCH_DETECTION output as ints with no further processing.
        /// Progress and failure handling match BeatDetection.
        /// </summary>
        public static Tuple<bool, int[]> AnimalPitchDetection(this short[] sampleData, int originalSamplesPerSecond, AlgorithmConfigure configure = null)
        {
            var output = true;
            configure ??= new AlgorithmConfigure();

            var noneHandler = new OnceProgressHandler(configure.TotalProgress);
            var rangeHandler = new RangeProgressHandler(noneHandler, 0, 99);
            rangeHandler.ProgressChange(0);
            int progressValue = -1;

            var soundConfigure = new SoundConfigure(configure.Token)
            {
                Function = FunctionType.ANIMAL_PITCH_DETECTION
            };
            var memoryMappedConfig = new MemoryMappedConfigure(soundConfigure);
            try
            {
                var directory = "AnimalPitchDetection_" + Path.GetRandomFileName();
                memoryMappedConfig.GetMemoryMappedFileName(directory);

                memoryMappedConfig.CreateNew(sampleData.Length * 2 + 8);
                memoryMappedConfig.CreateViewStream();
                memoryMappedConfig.SampleDataWrite(sampleData, originalSamplesPerSecond);

                memoryMappedConfig.GetSemaphoreName(directory);

                var memoryMappedFileName = GetMemoryMappedFileName(directory);

                using (var process = new Process
                {
                    StartInfo = CreateStartInfo(Quaneno.Audio.Utils.Executable.SOUND_DECODER_EXECUTABLE_FILE_PATH, memoryMappedConfig, true,
                        string.Empty, memoryMappedFileName)
                })
                {
                    process.OutputDataReceived += (sender, e) => OutputDataReceived(e, rangeHandler, ref progressValue, output);
                    process.ErrorDataReceived += (sender, e) => { };

                    process.Start();
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();

                    using (var register = soundConfigure.Token.Register(() =>
                    {
                        ProcessKill(memoryMappedConfig, process);
                    }))
                    {
                        if (!TryReadData(memoryMappedConfig, out int[] data)) return Tuple.Create(false, default(int[]));

                        process.WaitForExit();
                        return Tuple.Create(true, data);
                    }
                }
            }
            catch { return Tuple.Create(false, default(int[])); }
            finally
            {
                memoryMappedConfig?.Dispose();

                output = false;
                
                configure.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// Holds the names and handles of the three maps and two semaphores for one exchange. An
        /// instance serves a single call, with its methods run in this order: names, CreateNew,
        /// CreateViewStream, one payload write, semaphore names. Dispose then releases every handle
        /// that was set.
        /// </summary>
        private class MemoryMappedConfigure
        {
            internal MemoryMappedConfigure(SoundConfigure configure)
            {
                Configure = configure;
            }
            protected SoundConfigure Configure { get; }

            internal Semaphore InputSemaphore { get; set; }
            internal Semaphore OutputSemaphore { get; set; }
            internal string InputMemoryMappedFileName { get; set; }
            internal string OutputMemoryMappedFileName { get; set; }
            internal string ConfigMemoryMappedFileName { get; set; }
            internal string InputSemaphoreName { get; set; }
            internal string OutputSemaphoreName { get; set; }
            internal MemoryMappedFile InputMemoryMappedFile { get; set; }
            internal MemoryMappedFile OutputMemoryMappedFile { get; set; }
            internal MemoryMappedFile ConfigMemoryMappedFile { get; set; }
            internal MemoryMappedViewStream InputViewStream { get; set; }
            internal MemoryMappedViewStream OutputViewStream { get; set; }
            internal MemoryMappedViewStream ConfigViewStream { get; set; }
            internal CancellationToken Token => Configure.Token;

            /// <summary>
            /// Reserves both names but creates only the input semaphore, with initial count 0 and
            /// maximum 1. The output semaphore is opened by name in TryReadData after the read.
            /// </summary>
            internal void GetSemaphoreName(string directory)
            {
                InputSemaphoreName = Algorithm.GetSemaphoreName(directory);
                OutputSemaphoreName = Algorithm.GetSemaphoreName(directory);

                InputSemaphore = new Semaphore(0, 1, InputSemaphoreName);
            }

            internal void GetMemoryMappedFileName(string directory)
            {
                InputMemoryMappedFileName = Algorithm.GetMemoryMappedFileName(directory);
                OutputMemoryMappedFileName = Algorithm.GetMemoryMappedFileName(directory);
                ConfigMemoryMappedFileName = Algorithm.GetMemoryMappedFileName(directory);
            }

            /// <summary>
            /// Creates only the input and config maps; the output map is opened by name in
            /// TryReadData. inputSize must hold the whole payload written afterwards, and
            /// Configure.Size must cover what Configure.Write emits, or the writes throw when they
            /// run past the view.
            /// </summary>
            internal void CreateNew(int inputSize)
            {
                InputMemoryMappedFile = MemoryMappedFile.CreateNew(InputMemoryMappedFileName, inputSize);
                ConfigMemoryMappedFile = MemoryMappedFile.CreateNew(ConfigMemoryMappedFileName, Configure.Size);
            }

            /// <summary>
            /// The null-conditional calls leave the views null if CreateNew has not run.
            /// Configure.Write fills the config map, so this step must follow CreateNew and come
            /// before the process starts.
            /// </summary>
            internal void CreateViewStream()
            {
                InputViewStream = InputMemoryMappedFile?.CreateViewStream();
                ConfigViewStream = ConfigMemoryMappedFile?.CreateViewStream();

                if (ConfigViewStream != null) Configure.Write(ConfigViewStream);
            }

            /// <summary>
            /// Layout: int sample count, int sample rate, then each sample as 2 raw bytes.
            /// Disposing the BinaryWriter also closes InputViewStream, so an instance allows only
            /// one payload write.
            /// </summary>
            internal void SampleDataWrite(short[] sampleDatas, int samplesPerSecond)
            {
                using var writer = new BinaryWriter(InputViewStream);
                writer.Write(sampleDatas.Length);
                writer.Write(samplesPerSecond);
                var sampleBytes = new byte[sampleDatas.Length * 2];
                Buffer.BlockCopy(sampleDatas, 0, sampleBytes, 0, sampleBytes.Length);
                writer.Write(sampleBytes);
            }

            /// <summary>
            /// Writes a placeholder int, the count and each configure's bytes, then seeks back and
            /// overwrites the placeholder with the total number of bytes written. For two
            /// configures of 40 bytes each, the first int becomes 8 + 80 = 88.
            /// </summary>
            internal void FilterWrite(List<FilterConfigure> configures)
            {
                using var writer = new BinaryWriter(InputViewStream);
                writer.Write(0);
                writer.Write(configures.Count);
                foreach (var filterConfigure in configures) writer.Write(filterConfigure.Configure.ToByteArray());
                var length = writer.BaseStream.Position;
                writer.BaseStream.Position = 0;
                writer.Write((int)length);
            }

            /// <summary>
            /// Layout: int (count + 1), int 0, ushort count, then each rate as a ushort. Rates
            /// above 65535 wrap, so 96000 is sent as 30464, while CalculatePitchChangeSampleRate
            /// still keys its dictionary on the original int.
            /// </summary>
            internal void PitchChangeSampleRateWrite(List<int> samplesPerSeconds)
            {
                using var writer = new BinaryWriter(InputViewStream);
                writer.Write(samplesPerSeconds.Count + 1);
                writer.Write(0);
                writer.Write((ushort)samplesPerSeconds.Count);
                foreach (var rate in samplesPerSeconds) writer.Write((ushort)rate);
            }

            /// <summary>
            /// Each handle is null-checked, so Dispose still works when a step failed before that
            /// handle was created. Views are disposed before the maps they belong to.
            /// </summary>
            internal void Dispose()
            {
                InputSemaphore?.Dispose();
                OutputSemaphore?.Dispose();

                InputViewStream?.Dispose();
                OutputViewStream?.Dispose();
                ConfigViewStream?.Dispose();

                InputMemoryMappedFile?.Dispose();
                OutputMemoryMappedFile?.Dispose();
                ConfigMemoryMappedFile?.Dispose();
            }
        }

        /// <summary>
        /// Draws random suffixes until MemoryMappedFile.OpenExisting throws, taking the throw to
        /// mean no map has that name. Any exception ends the loop, not only the not-found case.
        /// </summary>
        private static string GetMemoryMappedFileName(string directory)
        {
            var result = string.Empty;
            var stop = false;
            while (!stop)
            {
                try
                {
                    result = directory + "_" + Path.GetRandomFileName();
                    MemoryMappedFile.OpenExisting(result);
                }
                catch { stop = true; }
            }
            return result;
        }

        /// <summary>
        /// Same retry loop as GetMemoryMappedFileName, checked against existing named semaphores.
        /// </summary>
        private static string GetSemaphoreName(string directory)
        {
            var result = string.Empty;
            var stop = false;
            while (!stop)
            {
                try
                {
                    result = directory + "_" + Path.GetRandomFileName();
                    Semaphore.OpenExisting(result);
                }
                catch { stop = true; }
            }

            return result;
        }

        /// <summary>
        /// Builds the command line from the quoted input, output and config map names, then the
        /// input and output semaphore names, then each extra parameter, quoted and space-separated
        /// through Aggregate. Every call in this class passes two extras, a file path or
        /// string.Empty and one more map name, so the decoder receives seven arguments.
        /// redirectStandard switches on both stdout and stderr redirection, which needs
        /// UseShellExecute false.
        /// </summary>
        private static ProcessStartInfo CreateStartInfo(string exePath, MemoryMappedConfigure config, bool redirectStandard, params object[] paremeter)
        {
            var processStartInfo = new ProcessStartInfo
            {
                RedirectStandardOutput = redirectStandard,
                RedirectStandardError = redirectStandard,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
                UseShellExecute = false,
                FileName = exePath,
                Arguments = "\"" + config.InputMemoryMappedFileName + "\"" + " \"" + config.OutputMemoryMappedFileName + "\"" +
                    " \"" + config.ConfigMemoryMappedFileName + "\" \"" + config.InputSemaphoreName + "\" \"" + config.OutputSemaphoreName + "\"" +
                    paremeter.Aggregate(string.Empty, (current, o) => current + string.Format(" \"{0}\"", o))
            };

            return processStartInfo;
        }

        /// <summary>
        /// Handshake with the decoder: blocks on the input semaphore until the decoder signals (or
        /// cancellation releases it), reads a 4-byte length then that many bytes of T from the
        /// output map, and finally releases the output semaphore so the decoder can exit. Returns
        /// false on cancellation or when the output map cannot be opened or read.
        /// </summary>
        private static bool TryReadData<T>(MemoryMappedConfigure config, out T[] outData) where T : unmanaged
        {
            // The output handles are cleared first, so Dispose only releases what this call opens.
            outData = null;
            config.OutputMemoryMappedFile = null;
            config.OutputViewStream = null;
            config.OutputSemaphore = null;

            // The first check avoids blocking when cancellation has already happened. The second
            // tells a release by ProcessKill apart from the decoder's signal, because either one
            // wakes WaitOne.
            if (config.Token.IsCancellationRequested) return false;
            config.InputSemaphore.WaitOne();
            if (config.Token.IsCancellationRequested) return false;

            var readFailed = false;
            try
            {
                config.OutputMemoryMappedFile = MemoryMappedFile.OpenExisting(config.OutputMemoryMappedFileName);
                // This 4-byte view holds only the length prefix; the payload view starts at offset
                // 4.
                config.OutputViewStream = config.OutputMemoryMappedFile.CreateViewStream(0, 4);

                int nBytes;
                using (var reader = new BinaryReader(config.OutputViewStream))
                {
                    nBytes = reader.ReadInt32();
                }

                // Rounds down to whole elements. For example, 10 bytes read as short give 5
                // elements and 10 raw bytes; read as double, they give 1 element and 8 raw bytes,
                // and the last 2 bytes are ignored.
                var outDataLength = nBytes / Marshal.SizeOf(typeof(T));
                var rawDataLength = (long)outDataLength * Marshal.SizeOf(typeof(T));

                // The view covers only whole elements, so any dropped remainder is never mapped.
                config.OutputViewStream = config.OutputMemoryMappedFile.CreateViewStream(4, rawDataLength);
                outData = new T[outDataLength];

                using (var reader = new BinaryReader(config.OutputViewStream))
                {
                    // Copies in 1 MiB chunks and checks cancellation between chunks; 2.5 MiB
                    // becomes two full chunks and one 0.5 MiB chunk. The stream position doubles
                    // as the byte offset into outData, because the view starts at the payload.
                    while (reader.BaseStream.Position < rawDataLength)
                    {
                        // Returning here skips the output-semaphore release below; the
                        // cancellation callback has already been invoked for the token.
                        if (config.Token.IsCancellationRequested) return false;

                        if (reader.BaseStream.Position + (1024 * 1024) <= rawDataLength)
                        {
                            var chunk = new byte[1024 * 1024];
                            int destinationOffset = (int)reader.BaseStream.Position;
                            chunk = reader.ReadBytes(chunk.Length);
                            // Buffer.BlockCopy counts offsets in bytes for any primitive array, so
                            // destinationOffset needs no scaling by element size.
                            Buffer.BlockCopy(chunk, 0, outData, destinationOffset, chunk.Length);
                        }
                        else if (rawDataLength - reader.BaseStream.Position > 0)
                        {
                            var lastChunk = new byte[rawDataLength - reader.BaseStream.Position];
                            int destinationOffset = (int)reader.BaseStream.Position;
                            lastChunk = reader.ReadBytes(lastChunk.Length);
                            Buffer.BlockCopy(lastChunk, 0, outData, destinationOffset, lastChunk.Length);
                        }
                    }
                }
            }
            catch { readFailed = true; }

            // Runs whether or not the read succeeded. Errors opening or releasing the output
            // semaphore are ignored, so only the read outcome decides the return value.
            try
            {
                config.OutputSemaphore = Semaphore.OpenExisting(config.OutputSemaphoreName);
                config.OutputSemaphore.Release();
            }
            catch { }

            return !readFailed;
        }

        /// <summary>
        /// Ignores missing files and any deletion error, so cleanup in finally never throws.
        /// </summary>
        private static void DeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath)) File.Delete(filePath);
            }
            catch { }
        }

        /// <summary>
        /// Accepts only lines of the exact form progress:N% with N from 0 to 100, strictly above
        /// the last accepted value, and only while output is true. For the lines progress:10%,
        /// progress:5% and progress:20%, the handler receives 10 and then 20. The accepted value is
        /// stored back through progressValue by ref.
        /// </summary>
        private static void OutputDataReceived(DataReceivedEventArgs e, IProgressHandler handler, ref int progressValue, bool output)
        {
            if (!string.IsNullOrEmpty(e.Data))
            {
                var matchValue = Regex.Match(e.Data, @"^progress:(\d+)%$");
                if (
                    matchValue.Success &&
                    StringUtils.TryParseInteger(matchValue.Groups[1].Value, out var progress) &&
                    progress is >= 0 and <= 100 &&
                    progressValue < progress &&
                    output
                    )
                {
                    progressValue = progress;
                    handler.ProgressChange(progress);
                }
            }
        }

        /// <summary>
        /// Releasing the input semaphore wakes a TryReadData blocked in WaitOne, which then sees
        /// the cancelled token and returns false. The process is killed only if it is still
        /// running.
        /// </summary>
        private static void ProcessKill(MemoryMappedConfigure configure, Process process)
        {
            configure.InputSemaphore.Release(1);
            if (!process.HasExited) process.Kill();
        }
    }
}
