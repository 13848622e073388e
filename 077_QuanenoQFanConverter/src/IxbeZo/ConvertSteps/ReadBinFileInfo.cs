/*
 * Reads the ROM size summary from the kernel's .rom file in the working directory and stores
 * program size plus data size in result.TotalRomSize. A missing .rom file fails the step with a
 * message.
 */
using System;
using Quaneno.Core;
using System.IO;
using System.Text;
using Quaneno.QFan.Converter.Util;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps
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

			IFileService file = ServiceProviderHelper.GetService<IFileService>(provider);
			var fileName = Path.Combine(file.WorkingDirectory, "NY5+_Q_Fan_kernal.rom");
			
			if(!File.Exists(fileName)) {
				result.Ok = false;
				result.Message = "Error reading .bin file!";
				return false;
			}

			int programRomSize;
			int dataRomSize;
			readRomFileContent(fileName, out programRomSize, out dataRomSize);

			result.TotalRomSize = programRomSize + dataRomSize;

			progress.ProgressChange(100);
			return true;
		}

		/// <summary>
		/// 讀取.bin檔案內容
		/// </summary>
		private bool readRomFileContent(string romFileName, out int ProgramRomSizeInWord, out int DataRomSizeInWord)
		{
			if (!File.Exists(romFileName)) {
				ProgramRomSizeInWord = 0;
				DataRomSizeInWord = 0;
				return false;
			}

			string strPath = "0";
			StringBuilder strSize = new StringBuilder(255);

			StringBuilder secondSize = new StringBuilder(255);
			StringBuilder extraSize = new StringBuilder(255);
			// The .rom file is read as INI sections, and a missing key falls back to the default
			// "0".
			INIFile.GetPrivateProfileString("PROM", "Total", strPath, strSize, 255, romFileName);
			ProgramRomSizeInWord = Core.StringUtils.ParseInteger(strSize.ToString());

			INIFile.GetPrivateProfileString("DROM", "Total", strPath, secondSize, 255, romFileName);
			var secondRomSize = Core.StringUtils.ParseInteger(secondSize.ToString());

			// DROM Total is treated as a running total that includes the program ROM, so the data
			// size is the difference. For example, PROM 1000 and DROM 1500 give a data size of
			// 500, which makes TotalRomSize 1500.
			DataRomSizeInWord = secondRomSize - ProgramRomSizeInWord;

			INIFile.GetPrivateProfileString("OTHER", "OVERDROM", strPath, extraSize, 255, romFileName);
			// When OVERDROM matches this text, ignoring case, 8 is added to the data size, so the
			// example above would total 1508.
			if (string.Compare(extraSize.ToString(), "No ROM space for checksum data", true) == 0) {
				DataRomSizeInWord = DataRomSizeInWord + 8;
			}

			return true;
		}
	}
}
