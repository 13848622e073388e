/*
 * Prints its items joined by four spaces. A null item prints as empty, and an empty item gets no
 * separator.
 */
using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 指令项列表表达式: 项    项 ... (以四个空格分隔, 空项不加分隔)
	/// </summary>
	public class CodeIOStateExpression : CodeArrayInitializerExpression
	{
		/// <summary>
		/// 指令项列表表达式
		/// </summary>
		/// <param name="initializers">各项</param>
		public CodeIOStateExpression(IEnumerable<CodeExpression> initializers) : base(initializers)
		{
		}

		public override string ToString()
		{
			string text = string.Empty;
			for(int i = 0; i < Initializers.Count; i++)
			{
				string sub = (Initializers[i] != null) ? Initializers[i].ToString() : string.Empty;
				// Example: items "A", null, "B" give "A    B". A leading empty item before "B"
				// still gives "    B", because the test looks at the index, not at the text built
				// so far.
				if(i > 0 && sub != string.Empty)
				{
					text += "    ";
				}
				text += sub;
			}
			return text;
		}
	}
}
