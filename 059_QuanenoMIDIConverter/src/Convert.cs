/*
 * Runs a MIDI conversion end to end for the NY7 (VALRATRA) and NY6 targets. The public methods
 * copy the options into ConversionSettings, create the output directory unless only checking, open
 * the instrument database and wrap each MIDI path in a provider. The internal methods run the
 * converter and then either render the events into memory for a check, or write the instrument
 * table, the listing files and the project files. An MD3 package can also be passed; its listed
 * files are sorted by extension and its XML options are read before the NY7 path runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.NY6;
using Quaneno.QFile;
using Quaneno.MIDIConverter.Files;
using System.IO;

namespace Quaneno.MIDIConverter
{
    public class Convert
    {
        /// <summary>
        /// Return convert result for VALRATRA,
        /// @return Md3FileConvertResult
        /// </summary>
        internal static IMd3FileConvertToM7XFileResult ToM7XFile(IEnumerable<VALRATRA.NY7MidiInfoProvider> midiFiles, IdbFileV2Format idbFile)
        {
            var result = new VALRATRA.NY7ConvertMidiEventData(midiFiles, idbFile).Convert();
            var converterResultExporter = new Md3FileConverterResultExporter(result);
            // In check mode nothing is written to disk: the events are rendered into raw data
            // stored on the result, and the project writers are skipped.
            if (ConversionSettings.IsCheck)
            {
                converterResultExporter.ExportM7XDataForSPI();
                return result;
            }

            try
            {
                converterResultExporter.ExportVALRATRA();
                // The project and definition writers run after ExportVALRATRA, so if exporting throws,
                // neither of them is written.
                NY7DefineMIDIProjectWriter.WriteMIDI_Project(result, ConversionSettings.OutputPath);
                NY7DefineMIDIProjectWriter.WriteMIDI_Define(result, ConversionSettings.OutputPath);
            }
            catch (OutputDirectoryEmptyException outputDirectoryEmptyException)
            {
                result.Errors.Add(new Md3ConverterError(outputDirectoryEmptyException.ToString(), false));
            }
            catch (OutputDirectoryInvalidException outputDirectoryInvalidException)
            {
                result.Errors.Add(new Md3ConverterError(outputDirectoryInvalidException.ToString(), false));
            }
            catch (Exception e)
            {
                result.Errors.Add(new Md3ConverterError(e.Message, false));
            }
            return result;
        }

        /// <summary>
        /// Return convert result for NY6,
        /// @return Md3FileConvertResult
        /// </summary>
        internal static IMd3FileConvertToM7XFileResult ToM6XFile(IEnumerable<NY6.NY6MidiInfoProvider> midiFiles, IdbFileV2Format idbFile)
        {
            var result = new NY6.NY6ConvertMidiEventData(midiFiles, idbFile).Convert();
            var converterResultExporter = new Md3FileConverterResultExporter(result);
            if (ConversionSettings.IsCheck)
            {
                converterResultExporter.ExportM6XDataForSPI();
                return result;
            }

            try
            {
                converterResultExporter.ExportNY6();
                NY6DefineMIDIProjectWriter.WriteMIDI_Project(result, ConversionSettings.OutputPath);
                NY6DefineMIDIProjectWriter.WriteMIDI_Define(result, ConversionSettings.OutputPath);
            }
            catch (OutputDirectoryEmptyException outputDirectoryEmptyException)
            {
                result.Errors.Add(new Md3ConverterError(outputDirectoryEmptyException.ToString(), false));
            }
            catch (OutputDirectoryInvalidException outputDirectoryInvalidException)
            {
                result.Errors.Add(new Md3ConverterError(outputDirectoryInvalidException.ToString(), false));
            }
            catch (Exception e)
            {
                result.Errors.Add(new Md3ConverterError(e.Message, false));
            }
            return result;
        }

        public static IMd3FileConvertToM7XFileResult ToM6XFile(IEnumerable<string> midiFilePath, string idbFilePath, Md3FileConverterOptions options)
        {
            // The chip series is forced to NY6 on the caller's own options object before it is
            // copied, so the caller sees the change as well.
            options.ChipSeries = ChipSeriesEnum.NY6;
            // Settings must be applied before the conversion runs, because the exporter reads
            // OutputPath and IsEncrypt from ConversionSettings and not from options.
            ConversionSettings.Md3FileConverterSetting(options);
            // No directory is created in check mode, since nothing is written.
            if (!options.IsCheck)
                Directory.CreateDirectory(options.OutputPath);

            var idbFile = new InstrumentDataBase(idbFilePath);
            // Select is lazy, so each provider is built only when the converter enumerates the
            // sequence.
            var result = Convert.ToM6XFile(
                    midiFilePath.Select(
                        midiFileName => new NY6.NY6MidiInfoProvider(midiFileName)), idbFile.GetIdbFileV2());
            result.Md3ConverterOptions = options;
            idbFile.Dispose();

            return result;
        }

        public static IMd3FileConvertToM7XFileResult ToM7XFile(IEnumerable<string> midiFilePath, string idbFilePath, Md3FileConverterOptions options)
        {
            ConversionSettings.Md3FileConverterSetting(options);
            if (!options.IsCheck)
                Directory.CreateDirectory(options.OutputPath);

            var idbFile = new InstrumentDataBase(idbFilePath);
            var result = Convert.ToM7XFile(
                    midiFilePath.Select(
                        midiFileName => new VALRATRA.NY7MidiInfoProvider(midiFileName)), idbFile.GetIdbFileV2());
            result.Md3ConverterOptions = options;
            idbFile.Dispose();

            return result;
        }

        /// <summary>
        /// Opens an MD3 package and sorts its listed paths by lowercased extension. The last .idb2
        /// and the last .xml seen win, every .mid is kept in order, and other files are ignored.
        /// For example, the list x.IDB2, a.mid, b.mid, opt.xml gives the database x.IDB2, the MIDI
        /// files [a.mid, b.mid] and the options file opt.xml.
        /// </summary>
        public static IMd3FileConvertToM7XFileResult ToM7XFile(string md3FilePath, string outputFolder, bool check = false)
        {
            var md3File = new Md3FileReader(md3FilePath);
            var idbFileName = string.Empty;
            var optionFileName = string.Empty;
            var midiFileNames = new List<string>();
            foreach (var filePath in md3File.FilePathList)
            {
                switch (Path.GetExtension(filePath).ToLower())
                {
                    case ".idb2":
                        idbFileName = filePath;
                        break;
                    case ".mid":
                        midiFileNames.Add(filePath);
                        break;
                    case ".xml":
                        optionFileName = filePath;
                        break;
                    default:
                        break;
                }
            }
            // If the package lists no .xml file, optionFileName stays empty and ReadMd3Options
            // throws because the file does not exist.
            var md3Option = Md3ConvertOptionService.ReadMd3Options(optionFileName);
            // The output folder and check flag passed in here override whatever the option file
            // says.
            md3Option.OutputPath = outputFolder;
            md3Option.IsCheck = check;
            IMd3FileConvertToM7XFileResult resault = new Md3FileConvertToM7XFileResult();
            // Versions above 2 return a result that holds only an error, without opening the
            // database or any MIDI file.
            if (md3Option.Md3Version > 2)
            {
                resault.Errors.Add(new Md3ConverterError("This MD3 version is not support.", false));
                md3File.Close();
                return resault;
            }
            resault = ToM7XFile(midiFileNames, idbFileName, md3Option);
            md3File.Close();
            return resault;
        }

    }
}
