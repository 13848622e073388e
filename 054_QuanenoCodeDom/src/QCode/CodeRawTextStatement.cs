using System;
using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 原样保留的文本行 (如 C 代码段)
	/// </summary>
	public class CodeRawTextStatement : CodeStatement
	{
		readonly List<string> lines = new List<string>();

		/// <summary>
		/// 加入一行文本
		/// </summary>
		/// <param name="text">文本</param>
		public void AddText(string text)
		{
			lines.Add(text);
		}

		/// <summary>
		/// 全部文本, 各行以换行分隔
		/// </summary>
		public string Text
		{
			get
			{
				return string.Join(Environment.NewLine, lines);
			}
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
