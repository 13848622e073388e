/*
 * Copies each statement of a QIO custom section into an assembly block whose lines are that
 * statement's raw text tokens. One block per statement is passed to the initializer, and no names
 * are checked.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Builders
{
	/// <summary>QIO カスタムセクションの構築
	/// </summary>
	internal class QioCustomSectionBuilder: ISectionBuilder
	{
		/// <summary>構築
		/// </summary>
		/// <param name="context">構築コンテキスト</param>
		/// <param name="section">セクション</param>
		public void Build(BuildContext context, Section section)
		{
			foreach (var stmt in section.Statements)
			{
				this.BuildStatement(context, stmt);
			}
		}

		private void BuildStatement(BuildContext context, Statement statement)
		{
			var tokens = statement.Children.OfType<RawTextToken>();
			// Each line keeps its token's original text and location, in token order.
			var model = new QCodeAsm { Location = statement.Location };
			model.Lines.AddRange(
					tokens.Select(o => new QCodeAsmLine { OriginalText = o.OriginalText, Location = o.Location })
			);

			context.Initializer.SetQioCustomSection(model);
		}

	}
}
