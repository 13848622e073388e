/*
 * Holds one converted M6X output: a name, the converted NY6 event data and its total length. The
 * length is computed once in the constructor by passing an M6XDataLength visitor over every event.
 */
using System.Collections.Generic;

using Quaneno.MIDIConverter.NY6;

namespace Quaneno.MIDIConverter
{

	/// <summary>
	/// M6Xファイルの情報を保持するクラス
	/// </summary>
	public class M6XFile
	{
		private int _length;
		private string _name = string.Empty;
		private readonly List<NY6MidiEventConvertDataBase> _convertEventData = new List<NY6MidiEventConvertDataBase>();

		public M6XFile(string name,
					  IEnumerable<NY6MidiEventConvertDataBase> convertEventDataList)
		{
			_name = name;
			_convertEventData.AddRange(convertEventDataList);
			AnalyzeChannel();
		}

		/// <summary>
		/// コンバートしたイベントデータの長さを計算する
		/// </summary>
		private void AnalyzeChannel()
		{
			// Length is fixed here, so events added later through ConvertEventData do not change
			// it.
			using (var dataLength = new M6XDataLength())
			{
				foreach (NY6MidiEventConvertDataBase t in _convertEventData)
				{
					t.Accept(dataLength);
				}
				_length = dataLength.Length;
			}
		}


		#region Properties
		/// <summary>
		/// コンバートされたイベントデータ
		/// </summary>
		public List<NY6MidiEventConvertDataBase> ConvertEventData
		{
			get { return _convertEventData; }
		}

		/// <summary>
		/// ファイル名
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// イベントデータなどを含んだ長さ
		/// </summary>
		public int Length
		{
			get { return _length; }
		}

		/// <summary>
		/// Set from outside, and null until something assigns it.
		/// </summary>
		public List<ushort> M6XRawData { get; set; }
		#endregion


		public override string ToString()
		{
			return $"Name:\"{Name}\" ";
		}
	}
}
