namespace Quaneno.CodeDom
{
	/// <summary>
	/// 代码位置: 行与列
	/// </summary>
	public class CodeLocation
	{
		/// <summary>
		/// 代码位置
		/// </summary>
		/// <param name="line">行</param>
		/// <param name="column">列</param>
		public CodeLocation(int line, int column)
		{
			Line = line;
			Column = column;
		}

		/// <summary>
		/// 行
		/// </summary>
		public int Line { get; set; }

		/// <summary>
		/// 列
		/// </summary>
		public int Column { get; set; }

		public override string ToString()
		{
			return string.Format("({0},{1})", Line, Column);
		}
	}
}
