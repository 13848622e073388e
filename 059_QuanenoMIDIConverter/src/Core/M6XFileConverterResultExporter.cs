/*
 * Writes NY6 conversion results. ExportMainFile writes the instrument tables and records the
 * produced file names on Result.Exported. ExportListingFile writes one Midi_Lib entry per
 * converted MIDI file in one of three forms: serial-flash binary, plain text, or encrypted binary.
 * Each binary form replays the events into a RawDataWriter and wraps the bytes in an M6xFile
 * carrying tool-version chunks from Result.MinVersion. It serializes that file to memory, then
 * copies it to the target stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Core;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.NY6;
using Quaneno.Tools;
using Quaneno.Audio;

namespace Quaneno.MIDIConverter.Core
{
    class M6XFileConverterResultExporter : AbstractMXXFileConverterResultExporter<NY6QMidiConfig, NY6MidiInfoProvider>
    {
        /// <summary>
        /// The serial-flash form differs from ExportBinaryMXXFile in two ways: events go through
        /// ConvertToSPIChip, and the file header is flagged IsSPIFlash.
        /// </summary>
        internal override void ExportMXXDataForSPI(Stream stream, AbstractMidiConvertFullResult<NY6QMidiConfig, NY6MidiInfoProvider> result, MXXFile<NY6QMidiConfig> file, NY6QMidiConfig config)
        {
            using (var rawDataWriter = new RawDataWriter())
            {
                foreach (var ev in file.ConvertEventData)
                {
                    ev.ConvertToSPIChip(rawDataWriter, Instruments, Percussions, config);
                }
                using (var memoryStream = new MemoryStream())
                {
                    // This nested initializer sets properties on the FileInfo the M6xFile already
                    // holds rather than replacing it.
                    var m6xFile = new M6xFile(rawDataWriter.DataListInByte, null) { FileInfo = { IsSPIFlash = true, CodeSizeOptimization = config.CodeSizeOptimization } };
                    // Each minimum tool version becomes an extern chunk, with the tool's
                    // description as its name.
                    foreach (var toolVersion in Result.MinVersion)
                    {
                        m6xFile.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo
                        {
                            ToolName = toolVersion.Key.GetDescription(),
                            Version = toolVersion.Value
                        });
                    }
                    // The whole file is built in memory first, and its bytes are then written to
                    // the caller's stream in one call.
                    AudioManager.Write(m6xFile, memoryStream);

                    var fileBytes = memoryStream.ToArray();
                    stream.Write(fileBytes, 0, fileBytes.Length);
                }
            }            
        }

        public M6XFileConverterResultExporter(AbstractMidiConvertFullResult<NY6QMidiConfig, NY6MidiInfoProvider> result)
            : base(result)
        {
        }

        protected override void ExportMainFile(IOutputStreamProvider outputStreamProvider, NY6QMidiConfig config, IProgressHandler handler)
        {
            List<string> fileNames;
            // The outputter reports the names of the files it wrote through fileNames, and these
            // are exposed read-only on the result.
            new NY6InstrumentTableOutputter(Result.UsedPatches, Result.ConvertedMidiInfo, config).Export(outputStreamProvider, out fileNames, handler);
            Result.Exported.FileNames = new System.Collections.ObjectModel.ReadOnlyCollection<string>(fileNames);
        }

        protected override void ExportListingFile(IOutputStreamProvider outputStreamProvider, NY6QMidiConfig config, IProgressHandler handler)
        {
            // Progress advances by one unit per converted MIDI file.
            var proxy = new IncrementProgressHandler(handler, Result.ConvertedTable.Count);
            foreach (var midiInformation in Result.ConvertedTable.Keys)
            {
                // Each output is named after the converted file's Name with the MML extension,
                // under Midi_Lib.
                using (var stream = outputStreamProvider.Open(@"Midi_Lib\" + IOUtils.CombineExtension(Result.ConvertedTable[midiInformation].Name, FileType.MML)))
                {
                    // Serial flash is checked first, so it takes precedence over IsEncrypt.
                    if (config.IsSPIFlash)
                    {
                        ExportMXXDataForSPI(stream, Result, Result.ConvertedTable[midiInformation], config);
                    }
                    else if (!config.IsEncrypt)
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

        protected override void ExportMXXFile(Stream listFile,
            IEnumerable<AbstractMidiEventConvertDataBase<NY6QMidiConfig>> eventConvertList,
            NY6QMidiConfig config, string name)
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

        protected override void ExportBinaryMXXFile(Stream stream, AbstractMidiConvertFullResult<NY6QMidiConfig, NY6MidiInfoProvider> result,
            MXXFile<NY6QMidiConfig> file, NY6QMidiConfig config, string name)
        {
            using (var rawDataWriter = new RawDataWriter())
            {
                foreach (var ev in file.ConvertEventData)
                {
                    ev.ConvertToChip(rawDataWriter, Instruments, Percussions, config);
                }
                using (var memoryStream = new MemoryStream())
                {
                    // Unlike the serial-flash form, this leaves IsSPIFlash unset and only carries
                    // CodeSizeOptimization.
                    var m6xFile = new M6xFile(rawDataWriter.DataListInByte, null) { FileInfo = { CodeSizeOptimization = config.CodeSizeOptimization } };
                    foreach (var toolVersion in Result.MinVersion)
                    {
                        m6xFile.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo
                        {
                            ToolName = toolVersion.Key.GetDescription(),
                            Version = toolVersion.Value
                        });
                    }
                    AudioManager.Write(m6xFile, memoryStream);

                    var fileBytes = memoryStream.ToArray();
                    stream.Write(fileBytes, 0, fileBytes.Length);
                }
            }
        }
    }
}
