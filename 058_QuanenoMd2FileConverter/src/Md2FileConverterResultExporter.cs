/*
 * Writes a finished conversion result through the options' output provider. M5X data files are
 * written unless Check is set, listing files are written when Listing is set, and the instrument
 * table is written when any file enables instrument messages. With Check set and Listing unset,
 * nothing is written.
 */
using Quaneno.Md2FileConverter.Outputter;
using Quaneno.Util;
using System.IO;
using System.Linq;

namespace Quaneno.Md2FileConverter
{
    internal class Md2FileConverterResultExporter
    {
        private readonly Md2FileConvertToM5XFileResult result;
        private readonly Md2FileConverterOptions options;

        public Md2FileConverterResultExporter(Md2FileConvertToM5XFileResult result, Md2FileConverterOptions options)
        {
            this.result = result;
            this.options = options;
        }
        public void Export()
        {
            if (!options.Check)
            {
                ExportMainFile();
            }
            if (options.Listing)
            {
                ExportListingFile();
            }
        }

        private void ExportMainFile()
        {
            bool outputInstrumentFile = false;
            // OfType skips infos of other types; each file is written under Midi_Lib with its
            // name's extension changed to the M5X data extension.
            foreach (var m5xFileInfo in result.M5XFileFacts.OfType<M5XFileInfo>())
            {
                var fileNmae = Path.ChangeExtension(m5xFileInfo.Name, Quaneno.Core.FileType.M5X_DATA.GetFileTypeExtension());


                m5xFileInfo.M5XFile.Export(new M5XFileFormatOutputter(
                    new ChangeNameOutputStreamProvider(Path.Combine("Midi_Lib", fileNmae), options.OutputStreamProvider), result.UsedPatches));
                // The OR accumulates, so one file with instrument messages enabled is enough to
                // emit the shared table.
                outputInstrumentFile |= m5xFileInfo.EnableInstrumentMessage;
            }
            result.Exported.OutputM5XDirectoryPath = "Midi_Lib";

            if (outputInstrumentFile)
            {
                var md2InstrumentTableOutputter = new Md2InstrumentTableOutputter(result.UsedPatches);
                md2InstrumentTableOutputter.Export(options.OutputStreamProvider, out var exportedFileNames);
                result.Exported.FileNames.AddRange(exportedFileNames);
            }
        }
        private void ExportListingFile()
        {
            // ConvertedTable pairs each source MIDI file with its M5X file, so the listing can use
            // both; each .dwx stream is closed after its file is written.
            foreach (var midiFile in result.ConvertedTable.Keys)
            {
                var fileNmae = Path.ChangeExtension(result.ConvertedTable[midiFile].Name, ".dwx");
                using (var outStream = options.OutputStreamProvider.Open(Path.Combine("Midi_Lib", fileNmae)))
                {
                    result.ConvertedTable[midiFile].Export(
                        new M5XFileListingFormatOutputter(outStream, midiFile, result.UsedPatches));
                }
            }
        }
    }
}
