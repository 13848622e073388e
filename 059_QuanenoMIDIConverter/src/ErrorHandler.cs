using System.Collections.Generic;

namespace Quaneno.MIDIConverter
{
	/// <summary>
	/// コンバートにおける変換時における警告群とエラー番号などをエラーハンドリングするクラス
	/// </summary>
	internal class ErrorHandler
	{
		/// <summary>
		/// Entries are kept in the order they are added. Nothing here removes duplicates.
		/// </summary>
		private readonly List<Md3ConverterError> errors = new List<Md3ConverterError>();

		/// <summary>
		/// エラーを登録する
		/// </summary>
		/// <param name="number">エラー番号</param>
		/// <param name="filePath">作成元midiファイルのパス</param>
		/// <param name="description">概要</param>
		/// <param name="isWarning">警告かを示す</param>
		/// <param name="location">小節、拍、クロック、チャンネル等</param>
		public void AddError(int number, string filePath, string description, bool isWarning, MidiLocation location)
		{
			errors.Add(new Md3ConverterMidiError(number, filePath, description, isWarning, location));
		}

		/// <summary>
		/// エラーを登録する
		/// </summary>
		/// <param name="number">エラー番号</param>
		/// <param name="filePath">作成元midiファイルのパス</param>
		/// <param name="description">概要</param>
		/// <param name="location">小節、拍、クロック、チャンネル等</param>
		public void AddError(int number, string filePath, string description, MidiLocation location)
		{
			// This overload always records an error, never a warning.
			errors.Add(new Md3ConverterMidiError(number, filePath, description, false, location));
		}

		#region Properties
		/// <summary>
		/// 最終的なエラー群を取得する
		/// </summary>
		public List<Md3ConverterError> Errors
		{
			get { return errors; }
		}
		#endregion

	}
}
