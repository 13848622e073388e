/*
 * An error or warning raised by MIDI conversion. It carries an error number, a source file path
 * and a MIDI location, and formats them into two text forms.
 */
using System.IO;
using System.Security;

namespace Quaneno.MIDIConverter
{
	public class Md3ConverterMidiError : Md3ConverterError
	{
		private MidiLocation _location;
		private string _filePath = string.Empty;



		public Md3ConverterMidiError(int number,string filePath,string description,bool isWarning, MidiLocation location) 
			:base(description,isWarning)
		{
			Number = number;
			_filePath = filePath;
			_location = location;
		}




		/// <summary>
		/// 获取或设置格式为MidiLocation类型的信息
		/// </summary>
		public MidiLocation Location
		{
		    get { return _location; }
		    set { _location = value; }
		}

		/// <summary>
		/// 获取或设置标准格式的文件路径
		/// </summary>
		public string FilePath
		{
		    get { return _filePath; }
		    set { _filePath = value; }
		}

		/// <summary>
		/// 错误号
		/// </summary>
		public int Number { get; set; }


		public override string FullDescription
		{
			get
			{
				string exceptionType = IsWarning ? "Warning" : "Error";
				// Number is padded to three digits and only the file name of the path is shown.
				// For example, a warning numbered 7 at channel 2, measure 3, beat 1, tick 0 in
				// song.mid reads: Warning (007): In file "song.mid" (Channel2-[M3:B1:T0]) followed
				// by the description.
				return string.Format("{0} ({1}): In file \"{2}\" (Channel{3}-[M{4}:B{5}:T{6}]) {7}",
					exceptionType, this.Number.ToString("D3"), Path.GetFileName(_filePath), _location.Channel,
					_location.Measure, _location.Beat, _location.Tick, Description);
			}
		}

		public override string ToString()
		{
			string exceptionType = IsWarning ? "Warning" : "Error";
			// The short form puts the type in brackets first and quotes the description; it leaves
			// out the number and the file.
			return string.Format("[{5}] (Channel{0}-[M{1}:B{2}:T{3}]) \"{4}\"", 
				_location.Channel,_location.Measure, 
				_location.Beat,_location.Tick,Description,exceptionType);
		}
	}
}
