/*
 * Turns a conversion result into output for the NY7 (VALRATRA) or NY6 chip. The constructor splits
 * the used patches, sorted by Id, into an instrument list and a percussion list, and every data
 * printer receives both. An export first writes the instrument table to the output directory, then
 * one listing file per converted table entry in its Midi_Lib subfolder. Each listing file is
 * either streamed as text into a file or, when IsEncrypt is set, written as bytes through
 * AudioManager. The SPI methods instead render each entry into raw data kept on the result and
 * write nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.MIDIConverter.NY6;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Idb2;
using Quaneno.QFile;

namespace Quaneno.MIDIConverter
{
    class Md3FileConverterResultExporter
    {
        /// <summary>
        /// The result is shared with the caller: exported file names, the listing directory and the
        /// raw data are all added to it.
        /// </summary>
        private readonly Md3FileConvertToM7XFileResult _result;
        private readonly List<IdbFileV2Patch> _instruments = new List<IdbFileV2Patch>();
        private readonly List<IdbFileV2Patch> _percussions = new List<IdbFileV2Patch>();

        public Md3FileConverterResultExporter(Md3FileConvertToM7XFileResult result)
        {
            _result = result;
            // The lists are filled here, so every printer created later sees the patches in Id
            // order within each group.
            SortUsePatchesById(result.UsedPatches);
        }

        /// <summary>
        /// 輸出NY7格式的檔案
        /// </summary>
        public void ExportVALRATRA()
        {
            ExportNY7MainFile();
            ExportNY7ListingFile();
        }

        /// <summary>
        /// 輸出NY6格式的檔案
        /// </summary>
        public void ExportNY6()
        {
            ExportNY6MainFile();
            ExportNY6ListingFile();
        }

        /// <summary>
        /// Creates the directory if it is absent and turns the path exceptions from Directory into
        /// OutputDirectoryEmptyException or OutputDirectoryInvalidException. The Convert methods
        /// record these as result errors.
        /// </summary>
        public void OutputPathHandle(string outputPath)
        {
            try
            {
                if (!Directory.Exists(outputPath))
                {
                    Directory.CreateDirectory(outputPath);
                }
            }
            catch (ArgumentException) //路徑為空白
            {
                throw new OutputDirectoryEmptyException("Output directory is empty.");
            }
            catch (DirectoryNotFoundException) //指定的路徑無效
            {
                throw new OutputDirectoryInvalidException("Output directory is invalid.");
            }
            catch (NotSupportedException) //部支援指定的路徑格式
            {
                throw new OutputDirectoryInvalidException("Output directory is invalid.");
            }
            catch (PathTooLongException) //指定的路徑、檔名或兩者皆超出系統定義的最大長度
            {
                throw new OutputDirectoryInvalidException("Output directory is too long.");
            }
        }

        private void ExportNY7MainFile()
        {
            var outputDirectoryPath = ConversionSettings.OutputPath;
            // Set here because it is a static value read during printing; it has to be assigned
            // before the listing file is written, which is why ExportVALRATRA calls the main file
            // first.
            ConversionSettings.PitchBendSemitone = _result.ConvertedM7XInfo.PitchBendRange;

            Md3InstrumentTableOutputter midFileOutputter = new Md3InstrumentTableOutputter(_result.UsedPatches);
            IEnumerable<string> exportFileNames;
            // The outputter reports the paths it wrote through the out list, which stays empty if
            // it could not create the directory.
            midFileOutputter.Export(outputDirectoryPath, out exportFileNames);

            _result.Exported.FileNames.AddRange(exportFileNames);
        }

        private void ExportNY7ListingFile()
        {
            var outputDirectoryPath = System.IO.Path.Combine(ConversionSettings.OutputPath, "Midi_Lib");
            OutputPathHandle(outputDirectoryPath);
            // Recorded before any file is written, so it is already set even if writing a listing
            // file throws later.
            _result.Exported.OutputM7XDirectoryPath = outputDirectoryPath;

            foreach (var data in _result.M7XConvertedTable.Keys)
            {
                // The name is joined with a backslash by concatenation. An OutputPath of out and
                // an entry named song1 give out\Midi_Lib\song1.m7x.
                var m7XFileName = "\\" + _result.M7XConvertedTable[data].Name + ".m7x";
                var m7XOutputFilePath = outputDirectoryPath + m7XFileName;
                if (ConversionSettings.IsEncrypt)
                {
                    ExportBinaryM7XFile(m7XOutputFilePath, _result.M7XConvertedTable[data].ConvertEventData);
                }
                else
                {
                    // FileMode.Create truncates an existing file of the same name.
                    var outPutFile = new FileStream(m7XOutputFilePath, FileMode.Create, FileAccess.ReadWrite,
                                                    FileShare.None);
                    ExportM7XFile(outPutFile, _result.M7XConvertedTable[data].ConvertEventData);
                }
            }
        }

        /// <summary>
        /// Used in check mode. Each entry gets a fresh printer, and that printer's M7XRawData is
        /// stored on the entry before the printer is disposed.
        /// </summary>
        public void ExportM7XDataForSPI()
        {
            foreach (var data in _result.M7XConvertedTable.Keys)
            {
                using (var m7XDataPrint = new VALRATRA.M7XDataPrint(_instruments, _percussions))
                {
                    foreach (var item in _result.M7XConvertedTable[data].ConvertEventData)
                    {
                        // Each event calls back into the printer through Accept, in list order.
                        item.Accept(m7XDataPrint);
                    }
                    _result.M7XConvertedTable[data].M7XRawData = m7XDataPrint.M7XRawData;
                }
            }
        }

        private void ExportM7XFile(System.IO.FileStream listFile, IEnumerable<VALRATRA.NY7MidiEventConvertDataBase> eventConvertList)
        {
            // This printer writes into the given stream, and the using block disposes the printer
            // once all events are printed.
            using (var m7XDataPrint = new VALRATRA.M7XDataPrint(listFile, _instruments, _percussions))
            {
                foreach (var item in eventConvertList)
                {
                    item.Accept(m7XDataPrint);
                }
            }
        }

        private void ExportBinaryM7XFile(string outPutFilePath, IEnumerable<VALRATRA.NY7MidiEventConvertDataBase> eventConvertList)
        {
            using (var m7XDataPrint = new VALRATRA.M7XDataPrint(_instruments, _percussions))
            {
                foreach (var item in eventConvertList)
                {
                    item.Accept(m7XDataPrint);
                }
                // The bytes are collected in memory first and written only after every event has
                // been printed.
                AudioManager.Write(new M7xFile(m7XDataPrint.M7XRawDataInBytes), outPutFilePath);
            }
        }

        private void ExportNY6MainFile()
        {
            var outputDirectoryPath = ConversionSettings.OutputPath;
            ConversionSettings.PitchBendSemitone = _result.ConvertedM6XInfo.PitchBendRange;

            Md3InstrumentTableOutputter midFileOutputter = new Md3InstrumentTableOutputter(_result.UsedPatches);
            IEnumerable<string> exportFileNames;
            midFileOutputter.Export(outputDirectoryPath, out exportFileNames);

            _result.Exported.FileNames.AddRange(exportFileNames);
        }

        private void ExportNY6ListingFile()
        {
            var outputDirectoryPath = System.IO.Path.Combine(ConversionSettings.OutputPath, "Midi_Lib");
            OutputPathHandle(outputDirectoryPath);

            foreach (var data in _result.M6XConvertedTable.Keys)
            {
                // The .m6x name is built the same way as the NY7 listing name, inside the same
                // Midi_Lib folder.
                var m7XFileName = "\\" + _result.M6XConvertedTable[data].Name + ".m6x";
                var m7XOutputFilePath = outputDirectoryPath + m7XFileName;
                if (ConversionSettings.IsEncrypt)
                {
                    ExportBinaryM6XFile(m7XOutputFilePath, _result.M6XConvertedTable[data].ConvertEventData);
                }
                else
                {
                    var outPutFile = new FileStream(m7XOutputFilePath, FileMode.Create, FileAccess.ReadWrite,
                                                    FileShare.None);
                    ExportM6XFile(outPutFile, _result.M6XConvertedTable[data].ConvertEventData);
                }
            }
        }

        public void ExportM6XDataForSPI()
        {
            foreach (var data in _result.M6XConvertedTable.Keys)
            {
                using (var m6XDataPrint = new NY6.M6XDataPrint(_instruments, _percussions))
                {
                    foreach (var item in _result.M6XConvertedTable[data].ConvertEventData)
                    {
                        item.Accept(m6XDataPrint);
                    }
                    _result.M6XConvertedTable[data].M6XRawData = m6XDataPrint.M6XRawData;
                }
            }
        }

        private void ExportM6XFile(System.IO.FileStream listFile, IEnumerable<NY6.NY6MidiEventConvertDataBase> eventConvertList)
        {
            using (var m6XDataPrint = new NY6.M6XDataPrint(listFile, _instruments, _percussions))
            {
                foreach (var item in eventConvertList)
                {
                    item.Accept(m6XDataPrint);
                }
            }
        }

        private void ExportBinaryM6XFile(string outPutFilePath, IEnumerable<NY6.NY6MidiEventConvertDataBase> eventConvertList)
        {
            using (var m6XDataPrint = new NY6.M6XDataPrint(_instruments, _percussions))
            {
                foreach (var item in eventConvertList)
                {
                    item.Accept(m6XDataPrint);
                }
                // The NY6 bytes are wrapped in the same M7xFile type used for NY7 before they are
                // written.
                AudioManager.Write(new M7xFile(m6XDataPrint.M6XRawDataInBytes), outPutFilePath);
            }
        }

        private void SortUsePatchesById(IEnumerable<IdbFileV2Patch> usedPatches)
        {
            // OrderBy is stable, so patches with equal Id keep their input order; ToList takes a
            // snapshot before the lists are filled.
            foreach (var item in usedPatches.OrderBy(x => x.Id).ToList())
            {
                if (item.IsPercussion)
                {
                    _percussions.Add(item);
                }
                else
                {
                    _instruments.Add(item);
                }
            }
        }
    }
}
