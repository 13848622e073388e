/*
 * Prints its items joined by "/". A null item prints as empty, and an empty item gets no
 * separator.
 */
using System.Collections.Generic;

namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 指令选项表达式: 项/项/... (空项不加分隔)
	/// </summary>
	public class CodeIOStateSubExpression : CodeArrayInitializerExpression
	{
		/// <summary>
		/// 指令选项表达式
		/// </summary>
		/// <param name="initializers">各项</param>
		public CodeIOStateSubExpression(IEnumerable<CodeExpression> initializers) : base(initializers)
		{
		}

		public override string ToString()
		{
			string text = string.Empty;
			for(int i = 0; i < Initializers.Count; i++)
			{
				string sub = (Initializers[i] != null) ? Initializers[i].ToString() : string.Empty;
				// Example: "a", null, "b" give "a/b", but "" then "x" give "/x", since only i > 0
				// and the current item decide whether a separator is added.
				if(i > 0 && sub != string.Empty)
				{
					text += "/";
				}
				text += sub;
			}
			return text;
		}
	}
}
