/*
 * Writes VALRATRA conversion results. ExportMainFile writes the instrument tables through
 * NY7InstrumentTableOutputter and records the produced file names. ExportListingFile writes one
 * Midi_Lib entry per converted MIDI file, either as a text listing or, when IsEncrypt is set, as
 * binary. The binary form replays the events into a RawDataWriter and wraps the bytes in an
 * M7xFile with tool-version chunks from Result.MinVersion. It serializes that file to memory and
 * copies it to the stream. There is no serial-flash branch.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.VALRATRA;
using Quaneno.Audio;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Exports VALRATRA results as instrument tables plus one M7X file per converted MIDI file.
    /// </summary>
    class M7XFileConverterResultExporter : AbstractMXXFileConverterResultExporter<NY7QMidiConfig, NY7MidiInfoProvider>
    {
        /// <summary>
        /// All state, including Result, Instruments and Percussions, comes from the base class.
        /// </summary>
        public M7XFileConverterResultExporter(AbstractMidiConvertFullResult<NY7QMidiConfig, NY7MidiInfoProvider> result)
            : base(result)
        {
        }

        protected override void ExportMainFile(IOutputStreamProvider outputStreamProvider, NY7QMidiConfig config, IProgressHandler handler)
        {
            List<string> fileNames;
            // The outputter returns the names of the files it wrote through fileNames, and these
            // are stored read-only on Result.Exported.
            new NY7InstrumentTableOutputter(Result.UsedPatches, Result.ConvertedMidiInfo, config).Export(outputStreamProvider, out fileNames, handler);
            Result.Exported.FileNames = new System.Collections.ObjectModel.ReadOnlyCollection<string>(fileNames);
        }

        protected override void ExportListingFile(IOutputStreamProvider outputStreamProvider, NY7QMidiConfig config, IProgressHandler handler)
        {
            // The handler is advanced one unit per converted MIDI file, after that file's stream
            // is closed.
            var proxy = new IncrementProgressHandler(handler, Result.ConvertedTable.Count);
            foreach (var midiInformation in Result.ConvertedTable.Keys)
            {
                // Each output takes the converted file's Name with the M7X extension, under
                // Midi_Lib.
                using (var stream = outputStreamProvider.Open(@"Midi_Lib\" + IOUtils.CombineExtension(Result.ConvertedTable[midiInformation].Name, FileType.M7X)))
                {
                    // IsSPIFlash is not consulted here, so only IsEncrypt picks between text and
                    // binary.
                    if (!config.IsEncrypt)
                    {
                        ExportMXXFile(stream, Result.ConvertedTable[midiInformation].ConvertEventData, config, string.Empty);
                    }
                    else
                    {
                        ExportBinaryMXXFile(stream, Result, Result.ConvertedTable[midiInformation], config, string.Empty);
                    }
                }
                proxy.ProgressChange(1);
            }
        }

        /// <summary>
        /// VALRATRA has no serial-flash output, so this writes nothing to the stream.
        /// </summary>
        internal override void ExportMXXDataForSPI(Stream stream, AbstractMidiConvertFullResult<NY7QMidiConfig, NY7MidiInfoProvider> result, MXXFile<NY7QMidiConfig> file, NY7QMidiConfig config)
        {
        }

        protected override void ExportMXXFile(Stream listFile,
            IEnumerable<AbstractMidiEventConvertDataBase<NY7QMidiConfig>> eventConvertList,
            NY7QMidiConfig config, string name)
        {
            // Each event writes its own text form through the shared writer, in list order.
            using (var textWriter = new ConvertTextWriter(new StreamWriter(listFile)))
            {
                foreach (var convertEventData in eventConvertList)
                {
                    convertEventData.ConvertToChip(textWriter, Instruments, Percussions, config);
                }
            }
        }

        protected override void ExportBinaryMXXFile(Stream stream, AbstractMidiConvertFullResult<NY7QMidiConfig, NY7MidiInfoProvider> result,
            MXXFile<NY7QMidiConfig> file, NY7QMidiConfig config, string name)
        {
            // Events are converted to chip bytes in order, and the writer's collected bytes become
            // the file body.
            using (var rawDataWriter = new RawDataWriter())
            {
                foreach (var ev in file.ConvertEventData)
                {
                    ev.ConvertToChip(rawDataWriter, Instruments, Percussions, config);
                }
                using (var memoryStream = new MemoryStream())
                {
                    // M7xFile gets no FileInfo settings, unlike the M6X binary form.
                    var m7xFile = new M7xFile(rawDataWriter.DataListInByte, null);
                    // Each minimum tool version is attached as an extern chunk named by the tool's
                    // description.
                    foreach (var toolVersion in Result.MinVersion)
                    {
                        m7xFile.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo
                        {
                            ToolName = toolVersion.Key.GetDescription(),
                            Version = toolVersion.Value
                        });
                    }
                    // The file is serialized to memory first, then copied in full to the target
                    // stream.
                    AudioManager.Write(m7xFile, memoryStream);

                    var fileBytes = memoryStream.ToArray();
                    stream.Write(fileBytes, 0, fileBytes.Length);
                }
            }
        }
    }
}
