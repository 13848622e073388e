/*
 * Writes the NX1 MIDI conversion result to streams from an IOutputStreamProvider. ExportMainFile
 * passes the used patches and the converted MIDI info to an instrument table outputter, and
 * records the file names it reports. ExportListingFile opens one Midi_Lib entry for each converted
 * table item. The config's SPI flash and encrypt flags then choose one of three paths: an MnxFile
 * container, C source text, or the raw converted bytes. Each path feeds every converted event of
 * the file to a writer, along with the inherited Instruments and Percussions tables.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;

// ReSharper disable InconsistentNaming

namespace Quaneno.MIDIConverter.Core {
    /// <summary>
    /// MIDI変換の変換結果
    /// </summary>
    internal class MNXFileConverterResultExporter : AbstractMXXFileConverterResultExporter<NX1QMidiConfig, NX1MidiInfoProvider>
    {

        public MNXFileConverterResultExporter(AbstractMidiConvertFullResult<NX1QMidiConfig, NX1MidiInfoProvider> result) : base(result)
        {
        }

        protected override void ExportMainFile(IOutputStreamProvider outputStreamProvider, NX1QMidiConfig config, IProgressHandler handler)
        {
            var generateList = new List<string>();
            var instrumentWriter = new NX1InstrumentTableOutputter(Result.UsedPatches, Result.ConvertedMidiInfo, config);

            // The outputter assigns generateList through the out parameter, so the empty list
            // created above is replaced. Its contents become the exported file names, wrapped
            // read-only.
            instrumentWriter.Export(outputStreamProvider, out generateList, handler);
            Result.Exported.FileNames = new ReadOnlyCollection<string>(generateList);
        }

        protected override void ExportListingFile(IOutputStreamProvider outputStreamProvider, NX1QMidiConfig config, IProgressHandler handler)
        {
            // Midi_Libフォルダにすべてのファイルを出力する
            var progressHandler = new IncrementProgressHandler(handler, Result.ConvertedTable.Count);
            foreach (var pair in Result.ConvertedTable)
            {
                var fileName = pair.Value.Name;
                // The type is MNX only when both SPI flash and encryption are off. Any other
                // combination gives MNQ; for example, IsSPIFlash false with IsEncrypt true writes
                // the file under Midi_Lib with the MNQ extension.
                var fileType = !config.IsSPIFlash && !config.IsEncrypt ? FileType.MNX : FileType.MNQ;
                using (var stream = outputStreamProvider.Open(@"Midi_Lib\" + fileName + "." + fileType.GetFileTypeExtension()))
                {
                    // SPI flash takes priority over the encrypt flag: with both set, the SPI
                    // container path is used.
                    if (config.IsSPIFlash)
                    {
                        ExportMXXDataForSPI(stream, Result, Result.ConvertedTable[pair.Key], config);
                    }
                    else if (!config.IsEncrypt)
                    {
                        ExportMXXFile(stream, Result.ConvertedTable[pair.Key].ConvertEventData, config, fileName);
                    }
                    else
                    {
                        ExportBinaryMXXFile(stream, Result, Result.ConvertedTable[pair.Key], config, fileName);
                    }
                }
                // Advances by one step per table entry, matching the total given to
                // IncrementProgressHandler above.
                progressHandler.ProgressChange(1);
            }
        }

        /// <summary>
        /// Collects the SPI form of every event in a RawDataWriter and wraps the bytes in an
        /// MnxFile marked as SPI flash, carrying the pitch bend settings. It adds one tool-version
        /// chunk per MinVersion entry and copies the serialised container into the stream. An empty
        /// MinVersion adds no chunks.
        /// </summary>
        internal override void ExportMXXDataForSPI(Stream stream, AbstractMidiConvertFullResult<NX1QMidiConfig, NX1MidiInfoProvider> result, MXXFile<NX1QMidiConfig> file, NX1QMidiConfig config)
        {
            using (var writer = new RawDataWriter())
            {
                foreach (var eventConvert in file.ConvertEventData)
                {
                    eventConvert.ConvertToSPIChip(writer, Instruments, Percussions, config);
                }
                using (var memory = new MemoryStream())
                {
                    var mnxFile = new MnxFile(writer.DataListInByte)
                    {
                        FileInfo =
                        {
                            IsSPIFlash = true,
                            PitchBendFixedFactor = config.PitchBendFixedFactor,
                            UsedPitchbend = Result.ConvertedMidiInfo.UsedPitchbend,
                        },
                    };
                    // 最低必要ツールのバージョン番号をチャンクに追加
                    foreach (var pair in result.MinVersion)
                    {
                        mnxFile.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo() { ToolName = pair.Key.GetDescription(), Version = pair.Value });
                    }
                    // The container is serialised into a memory buffer first, then written to the
                    // target stream as one block.
                    AudioManager.Write(mnxFile, memory);
                    var fileBytes = memory.ToArray();
                    stream.Write(fileBytes, 0, fileBytes.Length);
                }
            }
        }

        protected override void ExportMXXFile(Stream stream, IEnumerable<AbstractMidiEventConvertDataBase<NX1QMidiConfig>> eventConvertList, NX1QMidiConfig config, string name)
        {
            // Each event is written as C code through a ConvertCCodeWriter that wraps a
            // StreamWriter on the target stream and is labelled with the file name.
            using (var writer = new ConvertCCodeWriter(new StreamWriter(stream), name))
            {
                foreach (var eventConvert in eventConvertList)
                {
                    eventConvert.ConvertToChip(writer, Instruments, Percussions, config);
                }
            }
        }

        protected override void ExportBinaryMXXFile(Stream stream, AbstractMidiConvertFullResult<NX1QMidiConfig, NX1MidiInfoProvider> result, MXXFile<NX1QMidiConfig> file, NX1QMidiConfig config, string name)
        {
            using (var writer = new RawDataWriter())
            {
                foreach (var eventConvert in file.ConvertEventData)
                {
                    eventConvert.ConvertToChip(writer, Instruments, Percussions, config);
                }
                // Unlike the SPI path, the raw bytes are written with no container around them.
                stream.Write(writer.DataListInByte.ToArray(), 0, writer.DataListInByte.Count);
            }
        }
    }
}
