using System.Text;
using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// QCode 语法生成文字列表
	/// </summary>
	internal class QCodeGenerateCodeFormatter
	{
		StringBuilder text = new StringBuilder();
		/// <summary>
		/// 获取描述的代码
		/// </summary>
		public string Text
		{
			get
			{
				return text.ToString();
			}
		}
		
		/// <summary>
		/// 获取代码长度
		/// </summary>
		public int TextLength
		{
			get
			{
				return text.Length;
			}
		}

		#region Method
		/// <summary>
		/// 输出声明定义
		/// </summary>
		/// <param name="sectionName"></param>
		public void PrintSectionDecl(string sectionName)
		{
			// The header is the name in square brackets, so "Main" becomes "[Main]".
			text.Append(string.Format("[{0}]", sectionName));
		}
		
		/// <summary>
		/// 输出新行
		/// </summary>
		public void PrintNewLine()
		{
			// AppendLine writes Environment.NewLine, so line endings follow the platform.
			text.AppendLine();
		}

		/// <summary>
		/// 输出文字
		/// </summary>
		/// <param name="text"></param>
		public void PrintText(string text)
		{
			this.text.Append(text);
		}
		
		/// <summary>
		/// 输出空格
		/// </summary>
		public void PrintSpace()
		{
			this.text.Append(' ');
		}
		
		/// <summary>
		/// 输出数量的空格
		/// </summary>
		/// <param name="num"></param>
		public void PrintSpace(int num)
		{
			string text = string.Empty;
			// Zero or negative counts append nothing; each call builds a fresh string one space at
			// a time.
			for(int i=0;i<num;i++)
				text += " ";
			this.text.Append(text);
		}
		
		/// <summary>
		/// 清空
		/// </summary>
		public void Clear()
		{
			// Removing the full length empties the builder while keeping the same instance.
			text.Remove(0, text.Length);
		}
		
		/// <summary>
		/// 输出TAB
		/// </summary>
		public void PrintTab()
		{
			this.text.Append("\t");
		}
		#endregion
	}
}
