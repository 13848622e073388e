/*
 * Writes the results of a MIDI conversion: the main file through an instrument table outputter,
 * and one listing file per converted table entry under Midi_Lib. Each listing file takes one of
 * three forms chosen by the configuration: SPI flash data, plain text or binary. Both binary forms
 * run every converted event into a RawDataWriter and wrap the bytes in an M5pxFile with one tool
 * version chunk per Result.MinVersion entry. The file is serialized into memory and then copied to
 * the target stream.
 */
namespace Quaneno.MIDIConverter.Core
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using Quaneno.Audio;
    using Quaneno.Audio.Core;
    using Quaneno.Core;
    using Quaneno.MIDIConverter.Collection;
    using Quaneno.MIDIConverter.Utils;
    using Quaneno.Tools;
    using Quaneno.Util;

    internal class M5DXFileConverterResultExporter : AbstractMXXFileConverterResultExporter<IxbeZoQMidiConfig, IxbeZoMidiInfoProvider>
    {
        public M5DXFileConverterResultExporter(AbstractMidiConvertFullResult<IxbeZoQMidiConfig, IxbeZoMidiInfoProvider> result)
            : base(result)
        {
        }

        protected override void ExportMainFile(IOutputStreamProvider outputStreamProvider, IxbeZoQMidiConfig config, IProgressHandler handler)
        {
            // When conversion failed nothing is written and Exported.FileNames is left unchanged.
            if (!this.Result.IsConvertOK)
                return;
            var exporter = new IxbeZoInstrumentTableOutputter(this.Result.UsedPatches, this.Result.ConvertedMidiInfo, config);
            List<string> fileNames;
            exporter.Export(outputStreamProvider, out fileNames, handler);
            // The outputter fills fileNames, and they are stored read-only on the result.
            this.Result.Exported.FileNames = new ReadOnlyCollection<string>(fileNames);
        }

        protected override void ExportListingFile(IOutputStreamProvider outputStreamProvider, IxbeZoQMidiConfig config, IProgressHandler handler)
        {
            // Progress advances by one per listing file, out of the number of converted table
            // entries.
            var ipHandler = new IncrementProgressHandler(handler, this.Result.ConvertedTable.Count);
            foreach (var info in this.Result.ConvertedTable.Keys)
            {
                // Each stream is opened by a name relative to the provider, and it is closed once
                // its file is written and before progress is reported.
                using (var stream = outputStreamProvider.Open("Midi_Lib\\" + IOUtils.CombineExtension(this.Result.ConvertedTable[info].Name, FileType.Mxx)))
                {
                    // IsSPIFlash takes precedence over IsEncrypt, so text output is used only when
                    // neither is set.
                    if (config.IsSPIFlash)
                    {
                        this.ExportMXXDataForSPI(stream, this.Result, this.Result.ConvertedTable[info], config);
                    }
                    else if (!config.IsEncrypt)
                    {
                        this.ExportMXXFile(stream, this.Result.ConvertedTable[info].ConvertEventData, config, string.Empty);
                    }
                    else
                    {
                        this.ExportBinaryMXXFile(stream, this.Result, this.Result.ConvertedTable[info], config, string.Empty);
                    }
                }
                ipHandler.ProgressChange(1);
            }
        }

        /// <summary>
        /// Follows the same steps as the binary export, except that events go through
        /// ConvertToSPIChip and the file is flagged IsSPIFlash.
        /// </summary>
        internal override void ExportMXXDataForSPI(Stream stream, AbstractMidiConvertFullResult<IxbeZoQMidiConfig, IxbeZoMidiInfoProvider> result, MXXFile<IxbeZoQMidiConfig> file, IxbeZoQMidiConfig config)
        {
            using (var writer = new RawDataWriter())
            {
                foreach (var ei in file.ConvertEventData)
                {
                    ei.ConvertToSPIChip(writer, this.Instruments, this.Percussions, config);
                }

                using (var temp = new MemoryStream())
                {
                    var spiData = new M5pxFile(writer.DataListInByte, null);
                    spiData.FileInfo.IsSPIFlash = true;
                    foreach (var toolVersion in this.Result.MinVersion)
                    {
                        spiData.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo() { ToolName = toolVersion.Key.GetDescription(), Version = toolVersion.Value });
                    }

                    // AudioManager writes into a memory buffer first, so the finished bytes reach
                    // the caller's stream in a single Write.
                    AudioManager.Write(spiData, temp);
                    var output = temp.ToArray();

                    stream.Write(output, 0, output.Length);
                }
            }
        }

        protected override void ExportMXXFile(Stream listFile, IEnumerable<AbstractMidiEventConvertDataBase<IxbeZoQMidiConfig>> eventConvertList, IxbeZoQMidiConfig config, string name)
        {
            // Each event renders itself as text through ConvertToChip into a writer that wraps the
            // listing stream, and the writer is disposed at the end of the block.
            using (var writer = new ConvertTextWriter(new StreamWriter(listFile)))
            {
                foreach (var eci in eventConvertList)
                {
                    eci.ConvertToChip(writer, this.Instruments, this.Percussions, config);
                }
            }
        }

        protected override void ExportBinaryMXXFile(Stream stream, AbstractMidiConvertFullResult<IxbeZoQMidiConfig, IxbeZoMidiInfoProvider> result, MXXFile<IxbeZoQMidiConfig> file, IxbeZoQMidiConfig config, string name)
        {
            using (var writer = new RawDataWriter())
            {
                foreach (var ei in file.ConvertEventData)
                {
                    ei.ConvertToChip(writer, this.Instruments, this.Percussions, config);
                }

                using (var temp = new MemoryStream())
                {
                    // The file is not flagged IsSPIFlash here, which is the only difference in the
                    // wrapper from the SPI export.
                    var encData = new M5pxFile(writer.DataListInByte, null);
                    foreach (var toolVersion in this.Result.MinVersion)
                    {
                        encData.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo() { ToolName = toolVersion.Key.GetDescription(), Version = toolVersion.Value });
                    }

                    AudioManager.Write(encData, temp);
                    var output = temp.ToArray();

                    stream.Write(output, 0, output.Length);
                }
            }
        }
    }
}
