/*
 * Encodes audio for NX1 targets into one of six output formats, either as an exported VNX file or
 * as raw SPI data, and also estimates ROM size and checks whether an input is supported. Each
 * public encode entry point reads the raw source and verifies it through VerifyFileSupportResult.
 * It then optionally runs noise-filter EQ and DC removal over the samples and dispatches on
 * TargetFileType to a per-format method. That method fills the settings, calls Encoder_NX1 and
 * packages the bytes. Progress flows through RangeProgressHandler spans carved from the caller's
 * TotalProgress, cancellation is checked on the shared token between stages, and failures travel
 * as FaultException codes that the encode entry points turn into result objects.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Audio.Encode.NX1;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// The class declares no fields, and each per-format method creates its own Encoder_NX1, so the
    /// shown code keeps no encoding state on the instance between calls.
    /// </summary>
    internal class NX1VoiceEncoder : AbstractVoiceEncoder
    {
        /// <summary>
        /// Entry point for file output. Once inside the try, every path returns an IEncodingResult,
        /// including failure and cancel, and the finally block drives TotalProgress to 100.
        /// </summary>
        public override IEncodingResult Encode(IEncodingConfigure configure)
        {
            // This rejection happens before the try block, so the caller receives the plain
            // exception instead of a result.
            if (!(configure is AbstractNX1EncodingConfigure firstConfigure))
                throw new Exception("set configure not support this function.");

            // Encoding progress is confined to the 0–99 span; the finally block reports the final
            // 100 whether the encode succeeds, fails or is cancelled.
            var handler = new RangeProgressHandler(new OnceProgressHandler(firstConfigure.TotalProgress), 0, 99);
            // Declared outside the try so the catch blocks can tell whether reading succeeded:
            // with a source the result is tied to it, otherwise only to FilePath.
            IRawAudioSource source = null;

            try
            {
                // If reading fails, control reaches the catch blocks with source still null.
                source = ReadRawAudioSource(firstConfigure);

                // The already-read source is wrapped in an NX1FileConfig with the NoiseFilterEq
                // flag, which decides whether the 512-sample minimum is enforced in
                // IsQuanenoSupportedAudioFile.
                IEncodingResult code = VerifyFileSupportResult(new NX1FileConfig(source, firstConfigure.NoiseFilterEq));
                // A failed check is turned back into a fault so the catch below builds the result;
                // the Parameter tuples are flattened to an object array, and a null Parameter
                // becomes an empty one.
                if (code.Code != EncodingResultCode.OK)
                {
                    if (code.Exception != null)
                        throw new FaultException<EncodingResultCode>(code.Code, code.Exception, (code.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
                    else
                        throw new FaultException<EncodingResultCode>(code.Code);
                }

                // Splitting applies only to TELREVAN sources; a WAV source with Split set is encoded
                // whole. This class's private Encode is passed in as the per-part encoder.
                if (firstConfigure.Split && source.FileType == FileType.TELREVAN)
                    return SplitEncode(source, firstConfigure, handler, Encode);

                // A fresh EncodeAudioSource wraps the raw source so the filters can replace its
                // SampleDatas. A non-OK result, such as an empty encode, is rethrown as a plain
                // exception and reported through the general catch.
                var result = Encode(new EncodeAudioSource(source), firstConfigure, handler);
                if (result.Code != EncodingResultCode.OK)
                    throw new Exception(result.Message);

                return result;
            }
            catch (FaultException<EncodingResultCode> e)
            {
                // The fault's inner exception is reported when present, otherwise the fault
                // itself.
                return source != null ? new EncodingResult(e.Code, source, null, e.InnerException ?? e, e.Parameter) : new EncodingResult(e.Code, firstConfigure.FilePath, e.InnerException ?? e, e.Parameter);
            }
            catch (Exception e)
            {
                // Any other exception is classified only by the token: a requested cancel yields
                // CANCEL_ENCODING, otherwise VOICE_ENCODING_ERROR, with no parameters.
                return source != null ?
                    new EncodingResult(firstConfigure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.VOICE_ENCODING_ERROR, source, null, e.InnerException ?? e, new object[0]) :
                    new EncodingResult(firstConfigure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.VOICE_ENCODING_ERROR, firstConfigure.FilePath, e.InnerException ?? e, new object[0]);
            }
            finally
            {
                firstConfigure.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// Runs the optional stages in a fixed order, noise-filter EQ then DC removal, gives each
        /// the next 10-point progress slice and hands the rest to the format encoder. Example: with
        /// both stages on, EQ reports in 0–10, DC removal in 10–20 and the format encoder in
        /// 20–100; with only DC removal the slices are 0–10 and 10–100.
        /// </summary>
        private EncodingResult Encode(EncodeAudioSource source, AbstractNX1EncodingConfigure configure, IProgressHandler handler)
        {
            int progress = 0;
            if (configure.NoiseFilterEq)
            {
                // Cancellation is checked before and after each stage, so a cancel raised during a
                // long filter pass stops the work before the next stage starts.
                if (configure.Token.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                var progressNoiseFilter = new RangeProgressHandler(handler, progress, progress + 10);
                progress += 10;
                var configNoiseFilter = new AlgorithmConfigure(configure.Token);
                // The algorithm's own 0–100 progress events are forwarded into this stage's slice.
                configNoiseFilter.ProgressChange += (sender, state) => progressNoiseFilter.ProgressChange(state.ProgressPercentage);
                // The filtered samples replace SampleDatas on the wrapper, so DC removal and the
                // format encoder both work on the filtered signal. The dB list comes from the V3
                // factory for NoiseFilterEqValue.
                source.SampleDatas = Algorithm.NoiseFilterEQ(source.SampleDatas, source.Format.SamplesPerSecond, VoiceEncodingNoiseFilterEqFactory.GetVoiceEncodingNoiseFilterEqDbList(ChipSeries.V3, configure.NoiseFilterEqValue), configNoiseFilter);

                if (configure.Token.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            if (configure.RemoveDC)
            {
                if (configure.Token.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                var progressNoiseFilter = new RangeProgressHandler(handler, progress, progress + 10);
                progress += 10;
                var configNoiseFilter = new AlgorithmConfigure(configure.Token);
                configNoiseFilter.ProgressChange += (sender, state) => progressNoiseFilter.ProgressChange(state.ProgressPercentage);
                // When both stages are enabled, this reads the EQ output, because SampleDatas was
                // already replaced above.
                source.SampleDatas = Algorithm.RemoveDC(source.SampleDatas, source.Format.SamplesPerSecond, configNoiseFilter);
                if (configure.Token.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            // Whatever span the stages consumed, the format encoder gets the range from there to
            // 100.
            var progressAlgorithm = new RangeProgressHandler(handler, progress, 100);
            // Each case casts configure with as. If the concrete configure class does not match
            // TargetFileType, the cast yields null, the first member access in the target method
            // throws, and the public Encode reports VOICE_ENCODING_ERROR or CANCEL_ENCODING.
            switch (configure.TargetFileType)
            {
                case TargetFileType.VNX:
                    return Encode_VNX(source, configure as NX1EncodingConfigure, progressAlgorithm);
                case TargetFileType.ADM:
                    return Encode_ADM(source, configure as NX1ADMEncodingConfigure, progressAlgorithm);
                case TargetFileType.Subband:
                    return Encode_Subband(source, configure as NX1SubbandEncodingConfigure, progressAlgorithm);
                case TargetFileType.Subband2:
                    return Encode_Subband2(source, configure as NX1Subband2EncodingConfigure, progressAlgorithm);
                case TargetFileType.CELP:
                    return Encode_Celp(source, configure as NX1CelpEncodingConfigure, progressAlgorithm);
                case TargetFileType.uLaw:
                    return Encode_ULaw(source, configure as NX1ULawEncodingConfigure, progressAlgorithm);
                default:
                    // An unlisted TargetFileType raises a fault instead of returning a result, and
                    // the cancel state picks the code.
                    throw new FaultException<EncodingResultCode>(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.VOICE_ENCODING_ERROR);
            }
        }

        /// <summary>
        /// Maps sample bit widths to algorithms, with one table for the VNX path and another for
        /// the ADM path.
        /// </summary>
        private static class SampleBitTypeConverter
        {
            /// <summary>
            /// Bit16 and Bit8 map to plain PCM; only Bit4 and Bit5 map to ADPCM.
            /// </summary>
            private static readonly Dictionary<SampleBitType, VoiceEncodingAlgorithm> ADPCM_COLLECTION = new Dictionary<SampleBitType, VoiceEncodingAlgorithm>()
            {
                { SampleBitType.Bit16, VoiceEncodingAlgorithm.PCM_U16 },
                { SampleBitType.Bit8, VoiceEncodingAlgorithm.PCM_U8 },
                { SampleBitType.Bit4, VoiceEncodingAlgorithm.ADPCM_4bit },
                { SampleBitType.Bit5, VoiceEncodingAlgorithm.ADPCM_5bit }
            };
            /// <summary>
            /// The ADM table has no Bit16 or Bit8 entries, so Convert below sends those widths to
            /// the Bit5 entry.
            /// </summary>
            private static readonly Dictionary<SampleBitType, VoiceEncodingAlgorithm> ADM_COLLECTION = new Dictionary<SampleBitType, VoiceEncodingAlgorithm>()
            {
                { SampleBitType.Bit4, VoiceEncodingAlgorithm.DELTA_4bit },
                { SampleBitType.Bit5, VoiceEncodingAlgorithm.DELTA_5bit },
            };

            /// <summary>
            /// Reverse lookup from algorithm to bit width. An algorithm absent from the chosen
            /// table yields default(SampleBitType) from FirstOrDefault instead of throwing.
            /// </summary>
            internal static SampleBitType Convert(VoiceEncodingAlgorithm value, bool isADPCM = true) => (isADPCM ? ADPCM_COLLECTION : ADM_COLLECTION).Where(list => list.Value == value).Select(list => list.Key).FirstOrDefault();
            /// <summary>
            /// Forward lookup with a Bit5 fallback for widths the table lacks. Example: Bit8 with
            /// isADPCM true gives PCM_U8, but Bit8 with isADPCM false is missing from the ADM table
            /// and yields DELTA_5bit.
            /// </summary>
            internal static VoiceEncodingAlgorithm Convert(SampleBitType type, bool isADPCM = true) => (isADPCM ? ADPCM_COLLECTION : ADM_COLLECTION)[(isADPCM ? ADPCM_COLLECTION : ADM_COLLECTION).ContainsKey(type) ? type : SampleBitType.Bit5];
        }

        /// <summary>
        /// Builds the VNX description for sub-band output, runs Encoder_NX1.Encode_Subband and
        /// exports a VNX file. The try/finally makes this stage's handler reach 100 even if
        /// encoding throws or is cancelled.
        /// </summary>
        private EncodingResult Encode_Subband(EncodeAudioSource source, NX1SubbandEncodingConfigure configure, IProgressHandler handler)
        {
            try
            {
                // The output rate is twice the rule table's bandwidth value; a bandwidth valued
                // 8000 would give 16000. The QIO channel list is used only for WAV sources with
                // software QIO enabled, otherwise an empty list is stored.
                VnxFileInfo config = new VnxFileInfo
                {
                    Factor = configure.Factor,
                    Algorithm = VoiceEncodingAlgorithm.SUB_BAND,
                    HasQio = IsSupportedQio(configure.SoftwareQioConfigure.Enable, configure.Split, null, source),
                    HasMarkOnly = IsSupportedMark(configure.SoftwareQioConfigure.Enable, configure.Split, null, source),
                    HasSilence = configure.Silence,
                    SamplesPerSecond = Rule.COLLENCTION_BANDWIDTH.GetBandwidthValue(configure.Bandwidth) * 2,
                    SoftwareQioUsedChannel = configure.SoftwareQioConfigure.Enable && source.FileType == FileType.WAV ? configure.SoftwareQioConfigure.IoUsedChannel : new List<int>(),
                    NoiseFilterEq = configure.NoiseFilterEq,
                    NoiseFilterEqValue = configure.NoiseFilterEqValue,
                    HasHeader = configure.HasHeader,
                    Bandwidth = configure.Bandwidth,
                    Loop = configure.Loop
                };

                // Mark numbers are collected once each and then sorted, so marks numbered 3, 1, 3
                // give MarkIndex 1, 3. A null source falls back to an empty collection.
                if (config.HasQio)
                {
                    foreach (var mark in (source?.Marks ?? new System.Collections.ObjectModel.ObservableCollection<Mark>()))
                    {
                        if (!config.MarkIndex.Contains(mark.Number))
                            config.MarkIndex.Add(mark.Number);
                    }
                    config.MarkIndex.Sort();
                }

                var encoder = new Encoder_NX1();
                // The encoder gets the 0–99 part of this stage's span, and the finally block
                // supplies the last point. Of the returned tuple, Item1 is the byte stream, Item2
                // the header information, Item3 goes to ExportVNX and Item4 replaces HasSilence.
                var encodedInformation = encoder.Encode_Subband(source, config.Factor, config.NoiseFilterEq, config.HasHeader, config.Bandwidth, config.HasQio, configure.SoftwareQioConfigure.FillChannel, config.SoftwareQioUsedChannel, config.Loop, config.HasSilence, new RangeProgressHandler(handler, 0, 99), configure.Token);
                var buffer = encodedInformation.Item1.ToArray();
                config.HeadInformation = encodedInformation.Item2;
                // The encoder's Item4 overrides the requested Silence option, so the version
                // requirement below follows what the encoder returned, not what was asked for.
                config.HasSilence = encodedInformation.Item4;

                // Collects the minimum tool versions the output needs; they are copied onto the
                // result after export.
                var minVersion = new Dictionary<ToolId, ProductVersion>();
                if (config.HasSilence)
                    InsertMinVersion(minVersion, ToolId.NX1V3, new ProductVersion("0", "390", "0", "00"));

                // Cancellation is checked before the empty-buffer test, so a cancelled run reports
                // CANCEL_ENCODING instead of an encoding error.
                if (configure.Token.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                // An empty buffer is reported as VOICE_ENCODING_ERROR, with the source mapped to a
                // null encoded file and nothing exported.
                if (buffer.Length == 0)
                    return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, null } }, null);

                // The export runs inside the dictionary initializer, so an exception from
                // ExportVNX leaves no result and propagates to the public Encode catch blocks.
                var result = new EncodingResult(EncodingResultCode.OK, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, FileOutputer.ExportVNX(source, config, buffer, encodedInformation.Item3, configure, minVersion) } })
                {
                    SizeInByte = buffer.Length
                };
                foreach (var item in minVersion)
                    result.MinVersion.Add(item.Key, item.Value);

                return result;
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Same flow as Encode_Subband but with SUB_BAND_2. The Silence option is not passed to the
        /// encoder and no minimum version is recorded, yet HasSilence is still overwritten from
        /// Item4 before export.
        /// </summary>
        private EncodingResult Encode_Subband2(EncodeAudioSource source, NX1Subband2EncodingConfigure configure, IProgressHandler handler)
        {
            try
            {
                VnxFileInfo config = new VnxFileInfo
                {
                    Factor = configure.Factor,
                    Algorithm = VoiceEncodingAlgorithm.SUB_BAND_2,
                    HasQio = IsSupportedQio(configure.SoftwareQioConfigure.Enable, configure.Split, null, source),
                    HasMarkOnly = IsSupportedMark(configure.SoftwareQioConfigure.Enable, configure.Split, null, source),
                    HasSilence = configure.Silence,
                    SamplesPerSecond = Rule.COLLENCTION_BANDWIDTH.GetBandwidthValue(configure.Bandwidth) * 2,
                    SoftwareQioUsedChannel = configure.SoftwareQioConfigure.Enable && source.FileType == FileType.WAV ? configure.SoftwareQioConfigure.IoUsedChannel : new List<int>(),
                    NoiseFilterEq = configure.NoiseFilterEq,
                    NoiseFilterEqValue = configure.NoiseFilterEqValue,
                    HasHeader = configure.HasHeader,
                    Bandwidth = configure.Bandwidth,
                    Loop = configure.Loop
                };

                if (config.HasQio)
                {
                    foreach (var mark in (source?.Marks ?? new System.Collections.ObjectModel.ObservableCollection<Mark>()))
                    {
                        if (!config.MarkIndex.Contains(mark.Number))
                            config.MarkIndex.Add(mark.Number);
                    }
                    config.MarkIndex.Sort();
                }

                var encoder = new Encoder_NX1();
                var encodedInformation = encoder.Encode_Subband2(source, config.Factor, config.NoiseFilterEq, config.HasHeader, config.Bandwidth, config.HasQio, configure.SoftwareQioConfigure.FillChannel, config.SoftwareQioUsedChannel, config.Loop, new RangeProgressHandler(handler, 0, 99), configure.Token);
                var buffer = encodedInformation.Item1.ToArray();
                config.HeadInformation = encodedInformation.Item2;
                config.HasSilence = encodedInformation.Item4;

                if (configure.Token.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                if (buffer.Length == 0)
                    return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, null } }, null);

                return new EncodingResult(EncodingResultCode.OK, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, FileOutputer.ExportVNX(source, config, buffer, encodedInformation.Item3, configure, new Dictionary<ToolId, ProductVersion>()) } }) { SizeInByte = buffer.Length };
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// CELP variant. The output rate comes from Rule.GetTargetSampleRate for the factor and
        /// source rate, Bandwidth and Loop are not set, and the stage handler goes straight to the
        /// encoder with no finally reporting 100.
        /// </summary>
        private EncodingResult Encode_Celp(EncodeAudioSource source, NX1CelpEncodingConfigure configure, IProgressHandler handler)
        {
            VnxFileInfo config = new VnxFileInfo
            {
                Factor = configure.Factor,
                Algorithm = VoiceEncodingAlgorithm.CELP,
                HasQio = IsSupportedQio(configure.SoftwareQioConfigure.Enable, configure.Split, null, source),
                HasMarkOnly = IsSupportedMark(configure.SoftwareQioConfigure.Enable, configure.Split, null, source),
                HasSilence = configure.Silence,
                SamplesPerSecond = Rule.GetTargetSampleRate(VoiceEncodingAlgorithm.CELP, configure.Factor, source.Format.SamplesPerSecond),
                SoftwareQioUsedChannel = configure.SoftwareQioConfigure.Enable && source.FileType == FileType.WAV ? configure.SoftwareQioConfigure.IoUsedChannel : new List<int>(),
                NoiseFilterEq = configure.NoiseFilterEq,
                NoiseFilterEqValue = configure.NoiseFilterEqValue,
                HasHeader = configure.HasHeader
            };

            if (config.HasQio)
            {
                foreach (var mark in (source?.Marks ?? new System.Collections.ObjectModel.ObservableCollection<Mark>()))
                {
                    if (!config.MarkIndex.Contains(mark.Number))
                        config.MarkIndex.Add(mark.Number);
                }
                config.MarkIndex.Sort();
            }

            var encoder = new Encoder_NX1();
            // Factor is not passed to the CELP encoder; it is only stored in the VnxFileInfo
            // handed to ExportVNX.
            var encodedInformation = encoder.Encode_Celp(source, config.NoiseFilterEq, config.HasHeader, config.HasQio, configure.SoftwareQioConfigure.FillChannel, config.SoftwareQioUsedChannel, handler, configure.Token);
            var buffer = encodedInformation.Item1.ToArray();
            config.HeadInformation = encodedInformation.Item2;
            config.HasSilence = encodedInformation.Item4;

            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            if (buffer.Length == 0)
                return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, null } }, null);

            return new EncodingResult(EncodingResultCode.OK, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, FileOutputer.ExportVNX(source, config, buffer, encodedInformation.Item3, configure, new Dictionary<ToolId, ProductVersion>()) } }) { SizeInByte = buffer.Length };
        }

        /// <summary>
        /// Plain VNX output, PCM or ADPCM according to SampleBit, at the source's own sample rate,
        /// with a minimum version only when silence comes back from the encoder.
        /// </summary>
        private EncodingResult Encode_VNX(EncodeAudioSource source, NX1EncodingConfigure configure, IProgressHandler handler)
        {
            // HasSilence requires both the Silence option and an ADPCM algorithm: Bit4 with
            // Silence gives true, while Bit16 or Bit8 with Silence give false. Bit16 also turns
            // off QIO and marks through IsSupportedQio and IsSupportedMark.
            var config = new VnxFileInfo
            {
                Factor = configure.Factor,
                Algorithm = SampleBitTypeConverter.Convert(configure.SampleBit),
                HasQio = IsSupportedQio(configure.SoftwareQioConfigure.Enable, configure.Split, configure.SampleBit, source),
                HasMarkOnly = IsSupportedMark(configure.SoftwareQioConfigure.Enable, configure.Split, configure.SampleBit, source),
                HasSilence = configure.Silence && new VoiceEncodingAlgorithm[] { VoiceEncodingAlgorithm.ADPCM_4bit, VoiceEncodingAlgorithm.ADPCM_5bit }.Any(algorithm => algorithm == SampleBitTypeConverter.Convert(configure.SampleBit)),
                SamplesPerSecond = source.Format.SamplesPerSecond,
                SoftwareQioUsedChannel = configure.SoftwareQioConfigure.Enable && source.FileType == FileType.WAV ? configure.SoftwareQioConfigure.IoUsedChannel : new List<int>(),
                NoiseFilterEq = configure.NoiseFilterEq,
                NoiseFilterEqValue = configure.NoiseFilterEqValue,
                HasHeader = configure.HasHeader
            };

            if (config.HasQio)
            {
                foreach (var mark in (source?.Marks ?? new System.Collections.ObjectModel.ObservableCollection<Mark>()))
                {
                    if (!config.MarkIndex.Contains(mark.Number))
                        config.MarkIndex.Add(mark.Number);
                }
                config.MarkIndex.Sort();
            }

            var encoder = new Encoder_NX1();
            var encodedInformation = encoder.Encode_VNX(source, configure.SampleBit, config.Factor, config.NoiseFilterEq, config.HasHeader, 2, config.HasQio, configure.SoftwareQioConfigure.FillChannel, config.SoftwareQioUsedChannel, config.HasSilence, handler, configure.Token);
            var buffer = encodedInformation.Item1.ToArray();
            config.HeadInformation = encodedInformation.Item2;
            config.HasSilence = encodedInformation.Item4;
            // An NX1V3 minimum version is recorded only when the encoder's Item4 came back true.
            var minVersion = new Dictionary<ToolId, ProductVersion>();
            if (config.HasSilence)
                InsertMinVersion(minVersion, ToolId.NX1V3, new ProductVersion("0", "370", "0", "00"));

            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            if (buffer.Length == 0)
                return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, null } }, null);

            var result = new EncodingResult(EncodingResultCode.OK, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, FileOutputer.ExportVNX(source, config, buffer, encodedInformation.Item3, configure, minVersion) } })
            {
                SizeInByte = buffer.Length
            };
            foreach (var item in minVersion)
                result.MinVersion.Add(item.Key, item.Value);

            return result;
        }

        /// <summary>
        /// ADM output always sets HasSilence true before encoding and records its NX1V3 minimum
        /// version unconditionally, whatever the options or Item4 say.
        /// </summary>
        private EncodingResult Encode_ADM(EncodeAudioSource source, NX1ADMEncodingConfigure configure, IProgressHandler handler)
        {
            // Algorithm comes from the ADM table, so any width other than Bit4 maps to DELTA_5bit.
            var config = new VnxFileInfo
            {
                Factor = configure.Factor,
                Algorithm = SampleBitTypeConverter.Convert(configure.SampleBit, false),
                HasQio = IsSupportedQio(configure.SoftwareQioConfigure.Enable, configure.Split, configure.SampleBit, source),
                HasMarkOnly = IsSupportedMark(configure.SoftwareQioConfigure.Enable, configure.Split, configure.SampleBit, source),
                HasSilence = true,
                SamplesPerSecond = source.Format.SamplesPerSecond,
                SoftwareQioUsedChannel = configure.SoftwareQioConfigure.Enable && source.FileType == FileType.WAV ? configure.SoftwareQioConfigure.IoUsedChannel : new List<int>(),
                NoiseFilterEq = configure.NoiseFilterEq,
                NoiseFilterEqValue = configure.NoiseFilterEqValue,
                HasHeader = configure.HasHeader
            };

            if (config.HasQio)
            {
                foreach (var mark in (source?.Marks ?? new System.Collections.ObjectModel.ObservableCollection<Mark>()))
                {
                    if (!config.MarkIndex.Contains(mark.Number))
                        config.MarkIndex.Add(mark.Number);
                }
                config.MarkIndex.Sort();
            }

            var encoder = new Encoder_NX1();
            var encodedInformation = encoder.Encode_ADM(source, configure.SampleBit, config.Factor, config.NoiseFilterEq, config.HasHeader, 2, config.HasQio, configure.SoftwareQioConfigure.FillChannel, config.SoftwareQioUsedChannel, config.HasSilence, handler, configure.Token);
            var buffer = encodedInformation.Item1.ToArray();
            config.HeadInformation = encodedInformation.Item2;
            config.HasSilence = encodedInformation.Item4;

            var minVersion = new Dictionary<ToolId, ProductVersion>();
            InsertMinVersion(minVersion, ToolId.NX1V3, new ProductVersion("0", "410", "0", "00"));

            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            if (buffer.Length == 0)
                return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, null } }, null);

            var result = new EncodingResult(EncodingResultCode.OK, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, FileOutputer.ExportVNX(source, config, buffer, encodedInformation.Item3, configure, minVersion) } })
            {
                SizeInByte = buffer.Length
            };
            foreach (var item in minVersion)
                result.MinVersion.Add(item.Key, item.Value);

            return result;
        }

        /// <summary>
        /// uLaw output at the source sample rate. Like CELP, it passes the stage handler straight
        /// to the encoder and has no finally reporting 100.
        /// </summary>
        private EncodingResult Encode_ULaw(EncodeAudioSource source, NX1ULawEncodingConfigure configure, IProgressHandler handler)
        {
            VnxFileInfo config = new VnxFileInfo
            {
                Factor = configure.Factor,
                Algorithm = VoiceEncodingAlgorithm.uLaw,
                HasQio = IsSupportedQio(configure.SoftwareQioConfigure.Enable, configure.Split, null, source),
                HasMarkOnly = IsSupportedMark(configure.SoftwareQioConfigure.Enable, configure.Split, null, source),
                HasSilence = configure.Silence,
                SamplesPerSecond = source.Format.SamplesPerSecond,
                SoftwareQioUsedChannel = configure.SoftwareQioConfigure.Enable && source.FileType == FileType.WAV ? configure.SoftwareQioConfigure.IoUsedChannel : new List<int>(),
                NoiseFilterEq = configure.NoiseFilterEq,
                NoiseFilterEqValue = configure.NoiseFilterEqValue,
                HasHeader = configure.HasHeader
            };

            if (config.HasQio)
            {
                foreach (var mark in (source?.Marks ?? new System.Collections.ObjectModel.ObservableCollection<Mark>()))
                {
                    if (!config.MarkIndex.Contains(mark.Number))
                        config.MarkIndex.Add(mark.Number);
                }
                config.MarkIndex.Sort();
            }

            var encoder = new Encoder_NX1();
            var encodedInformation = encoder.Encode_ULaw(source, config.NoiseFilterEq, config.HasHeader, config.HasQio, configure.SoftwareQioConfigure.FillChannel, config.SoftwareQioUsedChannel, handler, configure.Token);
            var buffer = encodedInformation.Item1.ToArray();
            config.HeadInformation = encodedInformation.Item2;
            config.HasSilence = encodedInformation.Item4;

            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            if (buffer.Length == 0)
                return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, null } }, null);

            return new EncodingResult(EncodingResultCode.OK, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, FileOutputer.ExportVNX(source, config, buffer, encodedInformation.Item3, configure, new Dictionary<ToolId, ProductVersion>()) } }) { SizeInByte = buffer.Length };
        }

        /// <summary>
        /// SPI counterpart of Encode_Subband. The header flag is forced to true and split is passed
        /// as false to the QIO check. Instead of exporting a VNX file, the raw bytes and the factor
        /// are placed on an SPIEncodingResult.
        /// </summary>
        private SPIEncodingResult Encode_Subband_SPI(EncodeAudioSource source, NX1SpiSubbandEncodingConfigure configure, IProgressHandler handler)
        {
            var result = new SPIEncodingResult(EncodingResultCode.OK, configure.FilePath, null);

            bool hasSilence = configure.Silence;

            var encoder = new Encoder_NX1();
            // The channel list depends only on the source being WAV; EnableQio affects only the
            // QIO flag returned by IsSupportedQio.
            var encodedInformation = encoder.Encode_Subband(source, configure.Factor, configure.NoiseFilterEq, true, configure.Bandwidth, IsSupportedQio(configure.EnableQio, false, null, source), configure.FillChannel, source.FileType == FileType.WAV ? configure.IoUsedChannel : new List<int>(), configure.Loop, hasSilence, handler, configure.Token);
            var buffer = encodedInformation.Item1.ToArray();
            // As in the file path, Item4 replaces the requested silence flag before the minimum
            // version is decided.
            hasSilence = encodedInformation.Item4;

            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            // An empty buffer returns VOICE_ENCODING_ERROR with no data, and the OK result created
            // above is dropped.
            if (buffer.Length == 0)
                return new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath, null);

            var minVersion = new Dictionary<ToolId, ProductVersion>();
            if (hasSilence)
                InsertMinVersion(minVersion, ToolId.NX1V3, new ProductVersion("0", "390", "0", "00"));

            // Data receives a list built from the encoded buffer.
            result.Data = buffer.ToList();
            result.Factor = configure.Factor;
            foreach (var item in minVersion)
                result.MinVersion.Add(item.Key, item.Value);

            return result;
        }

        /// <summary>
        /// SPI sub-band-2 output has no silence option and records no minimum version.
        /// </summary>
        private SPIEncodingResult Encode_Subband2_SPI(EncodeAudioSource source, NX1SpiSubband2EncodingConfigure configure, IProgressHandler handler)
        {
            var result = new SPIEncodingResult(EncodingResultCode.OK, configure.FilePath, null);

            var encoder = new Encoder_NX1();
            var encodedInformation = encoder.Encode_Subband2(source, configure.Factor, configure.NoiseFilterEq, true, configure.Bandwidth, IsSupportedQio(configure.EnableQio, false, null, source), configure.FillChannel, source.FileType == FileType.WAV ? configure.IoUsedChannel : new List<int>(), configure.Loop, handler, configure.Token);
            var buffer = encodedInformation.Item1.ToArray();

            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            if (buffer.Length == 0)
                return new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath, null);

            result.Data = buffer.ToList();
            result.Factor = configure.Factor;

            return result;
        }

        /// <summary>
        /// SPI CELP output. Factor is copied onto the result but is not passed to the encoder.
        /// </summary>
        private SPIEncodingResult Encode_Celp_SPI(EncodeAudioSource source, NX1SpiCelpEncodingConfigure configure, IProgressHandler handler)
        {
            var result = new SPIEncodingResult(EncodingResultCode.OK, configure.FilePath, null);

            var encoder = new Encoder_NX1();
            var encodedInformation = encoder.Encode_Celp(source, configure.NoiseFilterEq, true, IsSupportedQio(configure.EnableQio, false, null, source), configure.FillChannel, source.FileType == FileType.WAV ? configure.IoUsedChannel : new List<int>(), handler, configure.Token);
            var buffer = encodedInformation.Item1.ToArray();

            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            if (buffer.Length == 0)
                return new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath, null);

            result.Data = buffer.ToList();
            result.Factor = configure.Factor;

            return result;
        }

        /// <summary>
        /// The silence flag follows the same ADPCM-only rule as Encode_VNX, and a minimum version
        /// is added only when Item4 comes back true.
        /// </summary>
        private SPIEncodingResult Encode_VNX_SPI(EncodeAudioSource source, NX1SpiEncodingConfigure configure, IProgressHandler handler)
        {
            var result = new SPIEncodingResult(EncodingResultCode.OK, configure.FilePath, null);
            bool hasSilence = configure.Silence && new VoiceEncodingAlgorithm[] { VoiceEncodingAlgorithm.ADPCM_4bit, VoiceEncodingAlgorithm.ADPCM_5bit }.Any(algorithm => algorithm == SampleBitTypeConverter.Convert(configure.SampleBit));

            var encoder = new Encoder_NX1();
            var encodedInformation = encoder.Encode_VNX(source, configure.SampleBit, configure.Factor, configure.NoiseFilterEq, true, 80, IsSupportedQio(configure.EnableQio, false, configure.SampleBit, source), configure.FillChannel, source.FileType == FileType.WAV ? configure.IoUsedChannel : new List<int>(), hasSilence, handler, configure.Token);
            var buffer = encodedInformation.Item1.ToArray();
            hasSilence = encodedInformation.Item4;

            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            if (buffer.Length == 0)
                return new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath, null);

            var minVersion = new Dictionary<ToolId, ProductVersion>();
            if (hasSilence)
                InsertMinVersion(minVersion, ToolId.NX1V3, new ProductVersion("0", "370", "0", "00"));

            result.Data = buffer.ToList();
            result.Factor = configure.Factor;
            foreach (var item in minVersion)
                result.MinVersion.Add(item.Key, item.Value);

            return result;
        }

        /// <summary>
        /// SPI ADM output always passes true in the encoder's silence position and always records
        /// its NX1V3 minimum version.
        /// </summary>
        private SPIEncodingResult Encode_ADM_SPI(EncodeAudioSource source, NX1SpiADMEncodingConfigure configure, IProgressHandler handler)
        {
            var result = new SPIEncodingResult(EncodingResultCode.OK, configure.FilePath, null);

            var encoder = new Encoder_NX1();
            var encodedInformation = encoder.Encode_ADM(source, configure.SampleBit, configure.Factor, configure.NoiseFilterEq, true, 80, IsSupportedQio(configure.EnableQio, false, configure.SampleBit, source), configure.FillChannel, source.FileType == FileType.WAV ? configure.IoUsedChannel : new List<int>(), true, handler, configure.Token);
            var buffer = encodedInformation.Item1.ToArray();

            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            if (buffer.Length == 0)
                return new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath, null);

            var minVersion = new Dictionary<ToolId, ProductVersion>();

            InsertMinVersion(minVersion, ToolId.NX1V3, new ProductVersion("0", "410", "0", "00"));

            result.Data = buffer.ToList();
            result.Factor = configure.Factor;
            foreach (var item in minVersion)
                result.MinVersion.Add(item.Key, item.Value);

            return result;
        }

        /// <summary>
        /// SPI uLaw output, with no silence option and no minimum version.
        /// </summary>
        private SPIEncodingResult Encode_ULaw_SPI(EncodeAudioSource source, NX1SpiULawEncodingConfigure configure, IProgressHandler handler)
        {
            var result = new SPIEncodingResult(EncodingResultCode.OK, configure.FilePath, null);

            var encoder = new Encoder_NX1();
            var encodedInformation = encoder.Encode_ULaw(source, configure.NoiseFilterEq, true, IsSupportedQio(configure.EnableQio, false, null, source), configure.FillChannel, source.FileType == FileType.WAV ? configure.IoUsedChannel : new List<int>(), handler, configure.Token);
            var buffer = encodedInformation.Item1.ToArray();

            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            if (buffer.Length == 0)
                return new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath, null);

            result.Data = buffer.ToList();
            result.Factor = configure.Factor;

            return result;
        }

        /// <summary>
        /// SPI entry point that mirrors Encode but runs preprocessing inline and never reads a
        /// Split option. Every outcome, faults included, is reported as an SPIEncodingResult keyed
        /// by FilePath.
        /// </summary>
        public override IEncodingResult SPI_Encode(IEncodingConfigure configure)
        {
            if (!(configure is AbstractNX1SPIEncodingConfigure firstConfigure))
                throw new Exception("set configure not support this function.");

            var handler = new RangeProgressHandler(new OnceProgressHandler(firstConfigure.TotalProgress), 0, 99);
            IRawAudioSource source = null;

            try
            {
                source = ReadRawAudioSource(firstConfigure);

                IEncodingResult code = VerifyFileSupportResult(new NX1FileConfig(source, firstConfigure.NoiseFilterEq));
                if (code.Code != EncodingResultCode.OK)
                {
                    if (code.Exception != null)
                        throw new FaultException<EncodingResultCode>(code.Code, code.Exception, (code.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
                    else
                        throw new FaultException<EncodingResultCode>(code.Code);
                }

                // Uses the same 10-point slicing as the private Encode: with both filters on, EQ
                // takes 0–10, DC removal 10–20 and the format encoder 20–100.
                int progress = 0;
                var targetSource = new EncodeAudioSource(source);
                if (firstConfigure.NoiseFilterEq)
                {
                    var progressNoiseFilter = new RangeProgressHandler(handler, progress, progress + 10);
                    progress += 10;
                    var configNoiseFilter = new AlgorithmConfigure(firstConfigure.Token);
                    configNoiseFilter.ProgressChange += (sender, state) => progressNoiseFilter.ProgressChange(state.ProgressPercentage);
                    targetSource.SampleDatas = Algorithm.NoiseFilterEQ(targetSource.SampleDatas, targetSource.Format.SamplesPerSecond, VoiceEncodingNoiseFilterEqFactory.GetVoiceEncodingNoiseFilterEqDbList(ChipSeries.V3, firstConfigure.NoiseFilterEqValue), configNoiseFilter);
                }
                // Cancellation is checked after each optional stage even when the stage was
                // skipped, so a cancel requested before encoding stops here.
                if (firstConfigure.Token.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                if (firstConfigure.RemoveDC)
                {
                    var progressNoiseFilter = new RangeProgressHandler(handler, progress, progress + 10);
                    progress += 10;
                    var configNoiseFilter = new AlgorithmConfigure(firstConfigure.Token);
                    configNoiseFilter.ProgressChange += (sender, state) => progressNoiseFilter.ProgressChange(state.ProgressPercentage);
                    targetSource.SampleDatas = Algorithm.RemoveDC(targetSource.SampleDatas, targetSource.Format.SamplesPerSecond, configNoiseFilter);
                }
                if (firstConfigure.Token.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                var progressAlgorithm = new RangeProgressHandler(handler, progress, 100);
                // The as casts behave as in the private Encode: a mismatched configure class
                // becomes null, and the resulting exception lands in the general catch below.
                switch (firstConfigure.TargetFileType)
                {
                    case TargetFileType.VNX:
                        return Encode_VNX_SPI(targetSource, firstConfigure as NX1SpiEncodingConfigure, progressAlgorithm);
                    case TargetFileType.ADM:
                        return Encode_ADM_SPI(targetSource, firstConfigure as NX1SpiADMEncodingConfigure, progressAlgorithm);
                    case TargetFileType.CELP:
                        return Encode_Celp_SPI(targetSource, firstConfigure as NX1SpiCelpEncodingConfigure, progressAlgorithm);
                    case TargetFileType.Subband:
                        return Encode_Subband_SPI(targetSource, firstConfigure as NX1SpiSubbandEncodingConfigure, progressAlgorithm);
                    case TargetFileType.Subband2:
                        return Encode_Subband2_SPI(targetSource, firstConfigure as NX1SpiSubband2EncodingConfigure, progressAlgorithm);
                    case TargetFileType.uLaw:
                        return Encode_ULaw_SPI(targetSource, firstConfigure as NX1SpiULawEncodingConfigure, progressAlgorithm);
                    // An unlisted TargetFileType returns a result directly instead of throwing,
                    // and the cancel state picks the code.
                    default:
                        return firstConfigure.Token.IsCancellationRequested ?
                            new SPIEncodingResult(EncodingResultCode.CANCEL_ENCODING, configure.FilePath, null) :
                            new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath, null);
                }
            }
            catch (FaultException<EncodingResultCode> e)
            {
                // Unlike Encode, the inner exception is passed as is and may be null; the fault
                // itself is not used in its place.
                return new SPIEncodingResult(e.Code, configure.FilePath, e.InnerException, e.Parameter);
            }
            catch
            {
                // Any other exception is discarded; only the cancel state decides between
                // CANCEL_ENCODING and VOICE_ENCODING_ERROR.
                return firstConfigure.Token.IsCancellationRequested ?
                    new SPIEncodingResult(EncodingResultCode.CANCEL_ENCODING, configure.FilePath, null) :
                    new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath, null);
            }
            finally
            {
                firstConfigure.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// Delegates to the base helper with two factories. One wraps a source in an NX1FileConfig
        /// carrying NoiseFilterEq; the other builds an NX1SampleCountRomSizeConfig from a sample
        /// count, a rate and the config's algorithm, factor, header flag and bandwidth. A configure
        /// of another type reaches the helper as null.
        /// </summary>
        public override int GetTargetROMSize(IFileRomSizeConfig configure) => GetTargetROMSize(configure as NX1FileRomSizeConfig, (source, config) => new NX1FileConfig(source, config.NoiseFilterEq), (sampleCount, sampleRate, config) => new NX1SampleCountRomSizeConfig(sampleCount, config.Algorithm, config.Factor, sampleRate, config.HasHeader, config.Bandwidth));

        /// <summary>
        /// Returns an estimated byte size for a sample count, or -1 when the config is not an
        /// NX1SampleCountRomSizeConfig or the algorithm is not listed. Every listed case adds 32
        /// when HasHeader is set.
        /// </summary>
        public override int GetTargetROMSize(ISampleCountRomSizeConfig configure)
        {
            if (!(configure is NX1SampleCountRomSizeConfig config))
                return -1;
            switch (config.Algorithm)
            {
                case VoiceEncodingAlgorithm.ADPCM_4bit:
                case VoiceEncodingAlgorithm.ADPCM_5bit:
                case VoiceEncodingAlgorithm.DELTA_4bit:
                case VoiceEncodingAlgorithm.DELTA_5bit:
                    // Multiplies bit rate by sample count and divides by 8000, doing the multiply
                    // in long so large products do not overflow int. Example: a bit rate of 20000
                    // and 16000 samples give 20000 × 16000 / 8000 = 40000, or 40032 with a header.
                    return (int)((long)Rule.GetBitRateValue(config.Algorithm, config.Factor) * config.SampleCount / 8000.0) + (config.HasHeader ? 32 : 0);
                case VoiceEncodingAlgorithm.SUB_BAND:
                case VoiceEncodingAlgorithm.SUB_BAND_2:
                    // Computes bits as bit rate × samples ÷ sample rate, then divides by 8 and
                    // truncates. Example: 16000 bps and 32000 samples at 16000 Hz give 16000 ×
                    // 32000 / 16000 / 8 = 4000 bytes.
                    return (int)((double)((long)Rule.GetBitRateValue(config.Algorithm, config.Factor) * config.SampleCount) / config.SampleRate / 8) + (config.HasHeader ? 32 : 0);
                case VoiceEncodingAlgorithm.CELP:
                    // Uses a fixed 0.6 factor per sample, truncated: 16000 samples give 16000 ×
                    // 0.6 / 8 = 1200 bytes.
                    return (int)(config.SampleCount * 0.6 / 8) + (config.HasHeader ? 32 : 0);
                case VoiceEncodingAlgorithm.uLaw:
                    // One byte per sample for uLaw and PCM_U8, two for PCM_U16.
                    return config.SampleCount + (config.HasHeader ? 32 : 0);
                case VoiceEncodingAlgorithm.PCM_U16:
                    return config.SampleCount * 2 + (config.HasHeader ? 32 : 0);
                case VoiceEncodingAlgorithm.PCM_U8:
                    return config.SampleCount + (config.HasHeader ? 32 : 0);
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Returns true when the file reads and passes the support checks. Otherwise it throws a
        /// plain Exception whose message comes from an EncodingResult built for the failure code; a
        /// non-fault exception is reported as UNKNOWN_FILE_TYPE.
        /// </summary>
        public override bool VerifyFileSupport(IFileConfig configure)
        {
            IRawAudioSource source = null;
            try
            {
                source = ReadRawAudioSource(configure);
                IsQuanenoSupportedAudioFile(configure, source);
                return true;
            }
            catch (FaultException<EncodingResultCode> e)
            {
                // A null source here means the read itself failed, so the message is built from
                // FilePath instead.
                throw new Exception((source != null ? new EncodingResult(e.Code, source, null, e.InnerException, e.Parameter) : new EncodingResult(e.Code, configure.FilePath, e.InnerException, e.Parameter)).Message);
            }
            catch (Exception e)
            {
                throw new Exception((source != null ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, source, null, e) : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, e)).Message);
            }
        }

        /// <summary>
        /// Runs the same checks as VerifyFileSupport but returns the outcome: OK with the source,
        /// the fault's code and parameters, or UNKNOWN_FILE_TYPE for any other exception. The
        /// encode entry points call it on an NX1FileConfig built from the source they already read.
        /// </summary>
        public override IEncodingResult VerifyFileSupportResult(IFileConfig configure)
        {
            IRawAudioSource source = null;
            try
            {
                source = ReadRawAudioSource(configure);
                IsQuanenoSupportedAudioFile(configure, source);
                return new EncodingResult(EncodingResultCode.OK, source);
            }
            catch (FaultException<EncodingResultCode> e)
            {
                return source != null ? new EncodingResult(e.Code, source, null, e.InnerException, e.Parameter) : new EncodingResult(e.Code, configure.FilePath, e.InnerException, e.Parameter);
            }
            catch (Exception e)
            {
                return source != null ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, source, null, e) : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, e);
            }
        }

        /// <summary>
        /// Runs the base checks, then the 512-sample minimum when NoiseFilterEq is set or when
        /// configure is not an NX1FileConfig, because the null result defaults to true. A fault is
        /// rethrown as a new fault with the same code, inner exception and parameters; any other
        /// exception becomes FILE_TYPE_ERR with itself as inner.
        /// </summary>
        protected override void IsQuanenoSupportedAudioFile(IFileConfig configure, IRawAudioSource source)
        {
            try
            {
                base.IsQuanenoSupportedAudioFile(configure, source);
                if ((configure as NX1FileConfig)?.NoiseFilterEq ?? true)
                    IsSupportedSampleCount(source.Format.SampleCount);
            }
            catch (FaultException<EncodingResultCode> e)
            {
                throw new FaultException<EncodingResultCode>(e.Code, e.InnerException, e.Parameter);
            }
            catch (Exception e)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.FILE_TYPE_ERR, e);
            }
        }

        /// <summary>
        /// Accepts 4000 to 48000 Hz inclusive, so 3999 and 48001 fail and both bounds pass; the
        /// limit tuples give the same bounds in kHz. The fault thrown inside the try is caught and
        /// rethrown with itself as inner exception, so callers see NOT_SURPORT_SAMPLE_RATE with the
        /// limit tuples.
        /// </summary>
        protected override void IsSupportedSampleRate(int sampleRate)
        {
            try
            {
                if (sampleRate < 4000 || sampleRate > 48000)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, new Tuple<string, string>("MINIMUM_SAMPLE_RATE", "4.0"), new Tuple<string, string>("MAXIMUM_SAMPLE_RATE", "48.0"));
            }
            catch (Exception e)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, e, new Tuple<string, string>("MINIMUM_SAMPLE_RATE", "4.0"), new Tuple<string, string>("MAXIMUM_SAMPLE_RATE", "48.0"));
            }
        }

        /// <summary>
        /// Requires at least 512 samples: 511 raises SHORT_SAMPLE and 512 passes. As with the
        /// sample-rate check, the inner fault is caught and rewrapped with the same code and the
        /// SAMPLE_COUNT tuple.
        /// </summary>
        private static void IsSupportedSampleCount(int sampleCount)
        {
            try
            {
                if (sampleCount < 512)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.SHORT_SAMPLE, new Tuple<string, string>("SAMPLE_COUNT", "512"));
            }
            catch (Exception e)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.SHORT_SAMPLE, e, new Tuple<string, string>("SAMPLE_COUNT", "512"));
            }
        }

        /// <summary>
        /// QIO is off when it is disabled, for 16-bit samples or when splitting. Otherwise it is on
        /// for any WAV source, and for other sources only if they carry marks. Formats without a
        /// bit setting pass null, so the 16-bit test never rejects them.
        /// </summary>
        private static bool IsSupportedQio(bool enable, bool split, SampleBitType? bit, EncodeAudioSource source)
        {
            if (!enable)
                return false;
            if (bit == SampleBitType.Bit16)
                return false;

            if (split)
                return false;

            if (source.FileType == FileType.WAV || source.Marks.Count != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Shares the first three checks with IsSupportedQio but is true only for non-WAV sources
        /// that have marks. Example: a WAV source with QIO enabled gives HasQio true and
        /// HasMarkOnly false, a marked non-WAV source gives both true, and an unmarked non-WAV
        /// source gives both false.
        /// </summary>
        private static bool IsSupportedMark(bool enable, bool split, SampleBitType? bit, EncodeAudioSource source)
        {
            if (!enable)
                return false;
            if (bit == SampleBitType.Bit16)
                return false;

            if (split)
                return false;

            if (source.FileType != FileType.WAV && source.Marks.Count != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Keeps the highest required version per tool. A new id is added, and an existing entry is
        /// replaced only when it compares lower than the incoming version; equal or higher entries
        /// stay.
        /// </summary>
        private static void InsertMinVersion(Dictionary<ToolId, ProductVersion> minVersion, ToolId id, ProductVersion version)
        {
            if (!minVersion.ContainsKey(id))
                minVersion.Add(id, version);
            else if (minVersion[id].CompareTo(version, false) < 0)
            {
                minVersion.Remove(id);
                minVersion.Add(id, version);
            }
        }
    }
}
