/*
 * Drives a MIDI conversion for one chip family: it reads the instrument database, turns its
 * instruments and percussion into patch lists, builds a MIDI reader for each input file, runs the
 * chip-specific event converter, and can then export the output files and project files. The two
 * public Convert overloads differ in where the configuration and data come from: a config that
 * holds file bytes, or a container file read from a path. Both feed the private Convert, which
 * holds the shared convert-then-export sequence. Subclasses supply each chip-specific piece
 * through the abstract factory methods. Progress is reported through nested range handlers that
 * map each stage onto a share of the caller's 0–100 scale.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using Quaneno.QFile;
using SubPatch = Quaneno.Audio.Idb3.SubPatch;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Immutable pair of integers, set once by the constructor and only read afterwards.
    /// </summary>
    internal class VibratoOutputData
    {
        internal int RealCountIndex
        {
            get;
        }

        internal int RealDifferenceIndex
        {
            get;
        }

        internal VibratoOutputData(int count, int difference)
        {
            RealCountIndex = count;
            RealDifferenceIndex = difference;
        }
    }

    /// <summary>
    /// T fixes the chip's config type and V the MIDI reader type, so one subclass per chip family
    /// binds all the factory methods below to matching types.
    /// </summary>
    internal abstract class AbstractMidiConverter<T, V> : IMidiConverter where T : AbstractQMidiConfig where V : AbstractQuanenoMidiFile
    {
        /// <summary>
        /// Factory hooks each subclass implements: the exporter that writes converted files, the
        /// project writer, and the event converter that does the actual conversion.
        /// </summary>
        protected abstract AbstractMXXFileConverterResultExporter<T, V> GetMXXFileConverterResultExporter(AbstractMidiConvertFullResult<T, V> midiConvertFullResult);
        protected abstract IMIDIProjectWriter<T> GetProjectWriter();
        protected abstract AbstractConvertMidiEventData<T> GetConverter(IEnumerable<V> midiFiles, InstrumentDatabaseFileFormat instrumentDatabaseFormat, T config);
        /// <summary>
        /// Called lazily for each input MIDI file with a stream over its bytes and its full file
        /// name; being protected internal, other code in the assembly can also call it.
        /// </summary>
        protected internal abstract V GetMidiInfoProvider(MemoryStream stream, string fileName, AbstractQMidiConfig config);
        /// <summary>
        /// Per-chip hooks used while building sub-patches: the vibrato setting for instrument
        /// sub-patches, and the head and tail encoding algorithms for every sub-patch.
        /// </summary>
        protected abstract VibratoConfig GetVibratoConfig(SubPatch subPatch);
        protected abstract HeadTailEncodingFactor GetEncodingFactor(EncodingFactor encodingFactor);

        /// <summary>
        /// Converts from a config that already holds the instrument database and MIDI file bytes;
        /// when isOutputFile is false no output stream is used and only the conversion result is
        /// returned.
        /// </summary>
        public MessageMidiConvertFullResult Convert(AbstractQMidiConfig config, bool isOutputFile)
        {
            // A config of the wrong chip type is rejected before VerifiyConfig runs; both failures
            // raise the same E0008 message naming the config's chip family.
            if(!(config is T qMidiConfig) || !VerifiyConfig(qMidiConfig))
            {
                throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0008, config.ChipFamily));
            }

            try
            {
                // Progress goes to 1 on entry and 6 once the database is parsed, then the
                // remaining work maps onto 6–99; the finally block always ends at 100, even when
                // an exception escapes.
                config.TotalProgress.ProgressChange(1);
                var inctFile = new Idb3File();
                if(!inctFile.Read(new MemoryStream(config.IdbFile.Datas)))
                {
                    throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0009, config.ChipFamily));
                }

                // The environment files found in the database are copied onto the config before
                // the MIDI readers are built from it.
                var inctFileFormat = GetInstrumentDatabaseFormat(inctFile);
                config.EnvFiles = inctFileFormat.EnvFiles;
                config.TotalProgress.ProgressChange(6);
                // Select is deferred, so readers are created only when the converter enumerates
                // this sequence, and afresh on each enumeration.
                var midiFiles = config.MidiFile.Select(midiFileName => this.GetMidiInfoProvider(new MemoryStream(midiFileName.Datas), midiFileName.FileName.CombineExtension(midiFileName.FileType), config));

                // With output requested, a missing OutputStreamProvider falls back to a new
                // OutputStream; otherwise the provider is null, and isOutputFile false stops the
                // private Convert before export.
                return this.Convert(midiFiles, inctFileFormat, qMidiConfig, isOutputFile ? config.OutputStreamProvider ?? new OutputStream() : default(IOutputStreamProvider), isOutputFile, new RangeProgressHandler(config.TotalProgress, 6, 99));
            }
            finally
            {
                config.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// Converts from a container file on disk: the instrument database, the MIDI files and the
        /// stored per-chip options all come from the file, and selected settings from the passed
        /// config override the stored ones.
        /// </summary>
        public MessageMidiConvertFullResult Convert(QCodeMidiConfig config)
        {
            // The file type is checked before the chip family, so an unsupported file reports
            // E0007 even when the chip family is also Invalid.
            if(!MdFileManner.IsSupportMdConvertFileType(config.QmdFilePath))
            {
                throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0007));
            }
            else if(config.ChipFamily == ChipFamily.Invalid)
            {
                throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0039));
            }

            using(var mdFileConvertReader = new MdConvertFileReader(config.QmdFilePath))
            {
                var idb2File = mdFileConvertReader.Idb2File;
                var inctFile = new Idb3File();
                if(!inctFile.Read(new MemoryStream(idb2File.Datas)))
                {
                    throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0009, config.VirtualChipFamily));
                }

                var inctFileFormat = GetInstrumentDatabaseFormat(inctFile);

                // The stored options for the virtual chip family are cast with as, so options of
                // another type give null; the overrides below are then skipped and the null config
                // is passed on.
                var qMidiConfig = mdFileConvertReader.OptionXmlFile.Options[config.VirtualChipFamily] as T;
                var chipSeriesDict = new Dictionary<ChipFamily, MidiChipSeries>() { { ChipFamily.NX1, MidiChipSeries.NX1 }, { ChipFamily.NX1EF, MidiChipSeries.NX1EF } };
                if(qMidiConfig != null)
                {
                    qMidiConfig.IsEncrypt = config.IsEncrypt;
                    qMidiConfig.IsSPIFlash = config.IsSPIFlash;
                    // A SystemClock of 0 keeps the value stored in the container; any other value
                    // replaces it.
                    qMidiConfig.SystemClock = config.SystemClock == 0 ? qMidiConfig.SystemClock : config.SystemClock;
                    qMidiConfig.SPIAccessMode = config.SPIAccessMode;
                    qMidiConfig.CodeSizeOptimization = config.CodeSizeOptimization;
                    qMidiConfig.PitchBendFixedFactor = config.PitchBendFixedFactor;
                    qMidiConfig.NY5Compatible = config.NY5Compatible;
                    qMidiConfig.DacFIFOCount = config.DacFIFOCount;
                    qMidiConfig.SpiFIFOCount = config.SpiFIFOCount;
                    qMidiConfig.MidiFormatVersion = config.MidiFormatVersion;
                    qMidiConfig.EnvFiles = inctFileFormat.EnvFiles;
                    // Only NX1 and NX1EF have a chip series mapping; for any other family the
                    // stored ChipSeries is left unchanged.
                    if(chipSeriesDict.ContainsKey(config.ChipFamily))
                    {
                        qMidiConfig.ChipSeries = chipSeriesDict[config.ChipFamily];
                    }

                    // The linked source is cancelled when the caller's token is cancelled, and it
                    // can also be cancelled on its own without affecting the caller.
                    qMidiConfig.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(config.Token);
                }

                // Progress is 10 once the container is read; conversion and export then share
                // 10–99 of the caller's scale.
                config.TotalProgress.ProgressChange(10);
                var midiFiles = mdFileConvertReader.MidiFileList.Select(midiFileName => this.GetMidiInfoProvider(new MemoryStream(midiFileName.Datas), midiFileName.FileName.CombineExtension(midiFileName.FileType), qMidiConfig));
                // Output is written unless the caller only wants file information; afterwards the
                // effective config is stored on the result as Option.
                var result = this.Convert(midiFiles, inctFileFormat, qMidiConfig, config.OutputStreamProvider, !config.IsReadInformation, new RangeProgressHandler(config.TotalProgress, 10, 99));
                result.Option = Services.GetQmdFileConfig(qMidiConfig);
                return result;
            }
        }

        /// <summary>
        /// Runs the conversion, then, when output is requested, exports the converted files and
        /// writes the project and define files. On the convert-only path the converter reports on
        /// 0–100 of handler; with output it gets 0–10 and the exporter gets 10–99. Exceptions from
        /// the conversion itself propagate, while failures during export and project writing become
        /// error messages on the returned result.
        /// </summary>
        private MessageMidiConvertFullResult Convert(IEnumerable<V> midiFiles, InstrumentDatabaseFileFormat instrumentDatabaseFormat, T config, IOutputStreamProvider outputStreamProvider, bool isOutputFile, IProgressHandler handler)
        {
            var uiHandler = handler ?? new NullProgressHandler();
            var rangeHandler = new RangeProgressHandler(uiHandler, 0, isOutputFile ? 10 : 100);
            // The converter's result is both the value returned and the input to the exporter
            // below.
            var midiConvertResult = this.GetConverter(midiFiles, instrumentDatabaseFormat, config).Convert(rangeHandler);
            rangeHandler.ProgressChange(100);
            if(!isOutputFile)
            {
                return midiConvertResult;
            }

            rangeHandler.ProgressChange(100);
            try
            {
                // The result is cast with as to the subclass's full-result type, so a result of
                // another type reaches the exporter factory as null.
                var fileExporter = this.GetMXXFileConverterResultExporter(midiConvertResult as AbstractMidiConvertFullResult<T, V>);
                uiHandler = handler ?? new NullProgressHandler();
                rangeHandler = new RangeProgressHandler(uiHandler, 10, 99);
                fileExporter.Export(outputStreamProvider, config, rangeHandler);
                rangeHandler.ProgressChange(100);
                // Project and define files are written to the same provider, after all converted
                // files have been exported.
                var projectWriter = this.GetProjectWriter();
                projectWriter.WriteMIDI_Project(midiConvertResult, outputStreamProvider, config);
                projectWriter.WriteMIDI_Define(midiConvertResult, outputStreamProvider, config);
            }
            catch(Exception err)
            {
                // If cancellation was requested, the caught error is reported as the generic E0036
                // message; otherwise the exception's own message is kept.
                midiConvertResult.AddMessage(config.Token.IsCancellationRequested
                                             ? new MidiConverterError(MessageServices.GetMaessage(MidiErrorCode.E0036), false)
                                             : new MidiConverterError(err.Message, false));
            }
            finally
            {
                // The caller's handler, not the range wrapper, is driven to 100 whether export
                // succeeded or failed.
                if(handler != null)
                {
                    handler.ProgressChange(100);
                }
            }
            return midiConvertResult;
        }

        /// <summary>
        /// Matches any character other than a–z, A–Z or a digit; a new Regex is built on each
        /// access.
        /// </summary>
        private static Regex NamingRuleRegex => new Regex("[^a-zA-Z\\d]");

        /// <summary>
        /// Turns the parsed instrument database into patch lists: one patch per instrument and one
        /// per percussion entry that has at least one sub-patch, plus the database's environment
        /// files. Entries without sub-patches are skipped entirely.
        /// </summary>
        private InstrumentDatabaseFileFormat GetInstrumentDatabaseFormat(Idb3File instrumentDatabaseFile)
        {
            var result = new InstrumentDatabaseFileFormat();
            var inctFile = instrumentDatabaseFile.ReadIdbFile();

            foreach(var instrument in inctFile.Instruments)
            {
                if(instrument.SubPatches.Count == 0)
                    continue;
                var subPatchs = new List<SubPatchDataBase>();
                foreach(var subPatch in instrument.SubPatches)
                {
                    // The name is the instrument name with each non-alphanumeric character
                    // replaced by an underscore, plus the base pitch: "Grand Piano" at base pitch
                    // 60 gives "Grand_Piano_60".
                    var collectionName = $"{AbstractMidiConverter<T, V>.NamingRuleRegex.Replace(instrument.Name, "_")}_{subPatch.BasePitch}";
                    // Names are made unique within the instrument by appending "_1" while an
                    // earlier sub-patch Name contains the candidate as a substring. With earlier
                    // Names "Piano_60" and "Piano_60_1", a third sub-patch at 60 goes Piano_60 →
                    // Piano_60_1 on the first check, then → Piano_60_1_1 on the second.
                    foreach(var subPatchData in subPatchs)
                    {
                        while(subPatchData.Name.Contains(collectionName))
                        {
                            collectionName += "_1";
                        }
                    }
                    // The source file is matched by exact name; with no match, SourceFileInfo is
                    // null.
                    var sourcefileInfo = inctFile.SourceFiles.FirstOrDefault(source => source.Name == subPatch.SourceFile);
                    var encodingFactor = GetEncodingFactor(subPatch.EncodingMode);

                    // The pitches arrive as strings and are parsed with int.Parse, which throws on
                    // non-numeric text.
                    var instrumentSubPatch = new SubPatchDataBase(collectionName)
                    {
                        BasePitch = int.Parse(subPatch.BasePitch),
                        MinPitch = int.Parse(subPatch.MinPitch),
                        MaxPitch = int.Parse(subPatch.MaxPitch),
                        Idb2FilePath = instrumentDatabaseFile,
                        HeadAudioSourceEncodeMode = encodingFactor.HeadEncodingFactor,
                        TailAudioSourceEncodeMode = encodingFactor.TailEncodingFactor,
                        SourceFileInfo = sourcefileInfo,
                        UsedWaveMode = Services.ConvertSourceWaveModeToEnum(subPatch.SynthesizeMode),
                        LoopRange = subPatch.LoopRange,
                        SourceNodes = subPatch.SourceNodes,
                        SynthesizeNodes = subPatch.SynthesizeNodes,
                        ADSR = subPatch.ADSR,
                        Vibrato = GetVibratoConfig(subPatch),
                        EnvFileName = subPatch.EnvFile
                    };
                    subPatchs.Add(instrumentSubPatch);
                }
                var patch = new IdbFileV2Patch(instrument.Number, instrument.Name, subPatchs, false);
                result.InstrumentPatches.Add(patch);
            }

            foreach(var percussion in inctFile.Percussions)
            {
                if(percussion.SubPatches.Count == 0)
                    continue;
                var drumSubPatchs = new List<SubPatchDataBase>();
                // All sub-patches of one percussion entry share a single name built from the
                // cleaned name and the number, for example "Snare_P38" for "Snare" number 38.
                var patchName = $"{AbstractMidiConverter<T, V>.NamingRuleRegex.Replace(percussion.Name, "_")}_P{percussion.Number}";
                foreach(var subPatch in percussion.SubPatches)
                {
                    var sourcefileInfo = inctFile.SourceFiles.FirstOrDefault(source => source.Name == subPatch.SourceFile);
                    var encodingFactor = GetEncodingFactor(subPatch.EncodingMode);
                    // Drum sub-patches play at the percussion number with MinPitch and MaxPitch 0,
                    // and take Vibrato directly from the database rather than through
                    // GetVibratoConfig.
                    var drumSubPatch = new SubPatchDataBase(patchName)
                    {
                        BasePitch = percussion.Number,
                        MinPitch = 0,
                        MaxPitch = 0,
                        Idb2FilePath = instrumentDatabaseFile,
                        HeadAudioSourceEncodeMode = encodingFactor.HeadEncodingFactor,
                        TailAudioSourceEncodeMode = encodingFactor.TailEncodingFactor,
                        SourceFileInfo = sourcefileInfo,
                        UsedWaveMode = Services.ConvertSourceWaveModeToEnum(subPatch.SynthesizeMode),
                        LoopRange = subPatch.LoopRange,
                        SourceNodes = subPatch.SourceNodes,
                        SynthesizeNodes = subPatch.SynthesizeNodes,
                        ADSR = subPatch.ADSR,
                        Vibrato = subPatch.Vibrato
                    };
                    drumSubPatchs.Add(drumSubPatch);
                }
                var percussionPatch = new IdbFileV2Patch(percussion.Number, patchName, drumSubPatchs, true);
                result.PercussionPatches.Add(percussionPatch);
            }

            // A null EnvFiles list in the database adds nothing to the result.
            if(inctFile.EnvFiles != null)
            {
                foreach(var envFile in inctFile.EnvFiles)
                {
                    result.EnvFiles.Add(envFile);
                }
            }
            return result;
        }

        /// <summary>
        /// Override to reject a chip-specific config; returning false makes the first Convert
        /// overload throw E0008. The base accepts every config.
        /// </summary>
        protected virtual bool VerifiyConfig(T config)
        {
            return true;
        }

        /// <summary>
        /// Maps an encoding name from the instrument database to the algorithm enum by exact,
        /// case-sensitive match; "ADPCM" and "DPCM" both give ADPCM. Null or any unlisted name
        /// yields the value -1 cast to the enum.
        /// </summary>
        protected static VoiceEncodingAlgorithm ConvertEncodingFactor(string encoding)
        {
            VoiceEncodingAlgorithm result = (VoiceEncodingAlgorithm)(-1);
            if(encoding != null)
            {
                switch(encoding)
                {
                    case "PCM":
                        result = VoiceEncodingAlgorithm.PCM;
                        break;
                    case "ADPCM":
                    case "DPCM":
                        result = VoiceEncodingAlgorithm.ADPCM;
                        break;
                    case "ADPCM4":
                        result = VoiceEncodingAlgorithm.PCM4;
                        break;
                    case "ADPCM5":
                        result = VoiceEncodingAlgorithm.PCM5;
                        break;
                    case "M_LAW":
                        result = VoiceEncodingAlgorithm.MLAW;
                        break;
                    case "PCM8":
                        result = VoiceEncodingAlgorithm.HDPCM;
                        break;
                }
            }

            return result;
        }
    }
}
