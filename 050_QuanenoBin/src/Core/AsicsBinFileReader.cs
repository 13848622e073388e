/*
 * Parses the options of a bin file for readers of the asics chip family. AnalysisAllOption runs a
 * fixed sequence over the Ev data: it fills the viewed file's Option and Pins through
 * OptionFactory, then runs the subclass's SpecialOptionSetting, then sets the frequency and reads
 * the checksum. A failure carrying a BinFileErrorCode is rethrown as a new fault with the same
 * code. Any other failure becomes a single format error.
 */
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// Asics系列共用的BinFileReader，若有個別處理則繼承並定義衍伸方法
	/// </summary>
	internal abstract class AsicsBinFileReader : BinFileReader
	{
		/// <summary>
		/// Each cast yields null when BinFile does not implement that interface, so callers must
		/// check before use.
		/// </summary>
		protected IQSpeechBinFile QSpeechBinFile => BinFile as IQSpeechBinFile;

		protected IQLightBinFile NorriTecBinFile => BinFile as IQLightBinFile;

		protected IQToneBinFile QToneBinFile => BinFile as IQToneBinFile;
		private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno asics bin file format.");

		protected AsicsBinFileReader(string fileName) : base(fileName)
		{
		}

		protected AsicsBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream)
		{
		}

		protected virtual void AnalysisOption(byte[] datas)
		{
			if (BinFile is BaseViewBinFile binFile)
			{
				binFile.Option = OptionFactory.AnalysisOption(BinFileInfo.ChipSeries, datas, OptionRegister);
			}
		}

		protected virtual void AnalysisPinsOption(byte[] datas)
		{
			if (BinFile is BaseViewBinFile binFile)
			{
				binFile.Pins = OptionFactory.AnalysisPinsOption(BinFileInfo.ChipSeries, datas, PinsOptionRegister);
			}
		}

		protected abstract void SpecialOptionSetting();

		protected override void AnalysisAllOption()
		{
			try
			{
				AnalysisOption(EvData);
				AnalysisPinsOption(EvData);
				SpecialOptionSetting();
				SetFrequencyOption();
				ReadFileChecksum();
			}
			catch (FaultException<BinFileErrorCode> fe)
			{
				throw new FaultException<BinFileErrorCode>(fe.Code);
			}
			catch
			{
				throw ErrorMessageException;
			}
		}
	}
}
