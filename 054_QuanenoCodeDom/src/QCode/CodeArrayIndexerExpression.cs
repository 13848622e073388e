/*
 * Represents a two-index table read. ToString joins the three parts by string concatenation, so a
 * null part prints as empty text, as in "T[][c]".
 */
namespace Quaneno.CodeDom.QCode
{
	/// <summary>
	/// 表格取值表达式: Table[Row][Column]
	/// </summary>
	public class CodeArrayIndexerExpression : CodeExpression
	{
		public CodeArrayIndexerExpression(CodeExpression table, CodeExpression row, CodeExpression column)
		{
			Table = table;
			Row = row;
			Column = column;
		}

		public CodeExpression Table { get; set; }

		public CodeExpression Row { get; set; }

		public CodeExpression Column { get; set; }

		public override string ToString()
		{
			return Table + "[" + Row + "][" + Column + "]";
		}
	}
}
