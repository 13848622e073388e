/*
 * Reads the assembler's qfan.rom report from the working directory as an INI file and stores the
 * total ROM use in the result. Execute fails if the file is missing. Otherwise readRomFileContent
 * reads the program and data sizes in words, and Execute stores their sum.
 */
using System;
using System.Text;
using System.IO;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NY8.ConvertSteps
{
    class ReadBinFileInfo : IConvertStep
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            progress.ProgressChange(0);

            var fileService = ServiceProviderHelper.GetService<IFileService>(provider);

            string romFilePath = Path.Combine(fileService.WorkingDirectory, "qfan.rom");

            if (!File.Exists(romFilePath))
            {
                result.Ok = false;
                result.Message = "Error reading .bin file!";
                return false;
            }

            int programRomSizeInWord, dataRomSizeInWord;
            readRomFileContent(romFilePath, out programRomSizeInWord, out dataRomSizeInWord);

            result.TotalRomSize = programRomSizeInWord + dataRomSizeInWord;

            progress.ProgressChange(100);
            return true;
        }

        bool readRomFileContent(string romFileName, out int ProgramRomSizeInWord, out int DataRomSizeInWord)
        {
            if (!File.Exists(romFileName))
            {
                ProgramRomSizeInWord = 0;
                DataRomSizeInWord = 0;
                return false;
            }
            // "0" is the default returned for any missing key, so a missing section is read as
            // zero.
            string zero = "0";
            StringBuilder temp = new StringBuilder(255);
            StringBuilder temp1 = new StringBuilder(255);
            StringBuilder temp2 = new StringBuilder(255);

            Util.INIFile.GetPrivateProfileString("PROM", "Total", zero, temp, 255, romFileName);
            ProgramRomSizeInWord = StringUtils.ParseInteger(temp.ToString());
            Util.INIFile.GetPrivateProfileString("DROM", "Total", zero, temp1, 255, romFileName);
            var totalDromSizeInWord = StringUtils.ParseInteger(temp1.ToString());
            
            // The data size is DROM Total minus PROM Total. For example, PROM 1000 and DROM 1500
            // give 500 data words, so the reported total is 1500.
            DataRomSizeInWord = totalDromSizeInWord - ProgramRomSizeInWord;

            Util.INIFile.GetPrivateProfileString("OTHER", "OVERDROM", zero, temp2, 255, romFileName);
            // When this message matches, ignoring case, 8 words are added to the data size.
            if (String.Compare(temp2.ToString(), "No ROM space for checksum data", true) == 0)
            {
                DataRomSizeInWord += 8;
            }
            return true;
        }
    }
}
