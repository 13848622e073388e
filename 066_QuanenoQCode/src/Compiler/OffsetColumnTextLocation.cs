/*
 * Describes a span within another text location: columns are shifted by an offset from the wrapped
 * start column and cover a given size, while the file and lines pass through unchanged.
 */
using Quaneno.Core;
namespace Quaneno.QCode.Compiler
{
	/// <summary>
	/// Offset column text location.
	/// オフセットを持った制御文字のロケーションを提供する
	/// </summary>
	class OffsetColumnTextLocation:ITextLocation
	{
		readonly ITextLocation _target;
		readonly int _offset;
		readonly int _size;
		
		public OffsetColumnTextLocation(ITextLocation target,int offset,int size)
		{
			_target = target;
			_offset = offset;
			_size = size;
		}

		#region ITextLocation impl

		public int EndCol {
			get {
				// Counted from the start column, not the end: start 10, offset 3 and size 4 give
				// StartCol 13 and EndCol 17.
				return _target.StartCol + _offset + _size;
			}
		}

		public int EndLine {
			get {
				return _target.EndLine; //今のところ変えない
			}
		}

		public string File {
			get {
				return _target.File;
			}
		}

		public int StartCol {
			get {
				return _target.StartCol + _offset; //includes 0th chars,but won't
			}
		}

		public int StartLine {
			get {
				return _target.StartLine;
			}
		}

		#endregion
		public override string ToString()
		{
			return string.Format("[{0},{1}-{2},{3}]",StartLine,StartCol,EndLine,EndCol);
		}
	}
}
