/*
 * Builds the NOTEON state section: each assignment statement becomes a named mark state listing
 * paths, and the keyed collection goes to the initializer. Other statement kinds in the section
 * are ignored.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.Builders
{
	/// <summary>NOTEON状態セクションの構築
	/// </summary>
	internal class NoteonStateSectionBuilder: ISectionBuilder
	{
		/// <summary>
		/// 指定したセクションをビルドする
		/// </summary>
		/// <param name="context">ビルドコンテキスト</param>
		/// <param name="section">セクション</param>
		public void Build(BuildContext context, Section section)
		{
			var collection = new QCodeElementCollection<QCodeMarkState>();
			foreach (var stmt in section.Statements.OfType<ExpressionAssignStatement>())
			{
				buildStatement(context, collection, stmt);
			}
			context.Initializer.SetNoteonStateSection(collection);
		}


		/// <summary>文の構築
		/// </summary>
		/// <param name="context">構築コンテキスト</param>
		/// <param name="model">各部分要素</param>
		/// <param name="stmt">文</param>
		private void buildStatement(BuildContext context, IQCodeElementCollection<QCodeMarkState> model, ExpressionAssignStatement stmt)
		{
			// The state's name is the first keyword token. A missing one is a parse error, and a
			// reserved keyword is reported without stopping the build.
			var name = stmt.Children.OfType<IKeywordToken>().FirstOrDefault();
			if (name == null)
			{
				context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
				return;
			}
			if (name.IsReserved)
			{
				context.AddError(name.Location, QCodeErrorId.INVALID_KEYWORD_RESERVED, name.OriginalText);
			}

			// Paths are read from the child expressions of the first expression. Reserved words
			// and identifiers are both kept by name, with no special handling of any reserved
			// word, and non-primitive expressions are skipped.
			var exprs = stmt.Children.OfType<IExpression>().First().Children.OfType<IExpression>();
			var value = new QCodeMarkState { Name = name.OriginalText };
			foreach (var expr in exprs)
			{
				var primitiveExpr = expr as PrimitiveExpression;
				if (primitiveExpr != null)
				{
					if (primitiveExpr.Children.OfType<ReservedWordToken>().Any())
					{
						var token = primitiveExpr.Children.OfType<ReservedWordToken>().First();
						value.Paths.Add(new QCodeStatePath { Name = token.Name, Location = token.Location });
					}
					else if (primitiveExpr.Children.OfType<IdentifierToken>().Any())
					{
						var token = primitiveExpr.Children.OfType<IdentifierToken>().First();
						value.Paths.Add(new QCodeStatePath { Name = token.Name, Location = token.Location });
					}
				}

			}

			// Keys use the keyword's original text rather than Name; on a clash with an existing
			// label or an earlier state, the first one is kept.
			if (context.Model.CheckLabelExists(name.OriginalText)
				|| model.ContainsKey(name.OriginalText)
			)
			{
				context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name);
				return;
			}
			// The location is set only for accepted states and is the keyword's position.
			value.Location = name.Location;
			model.Add(name.OriginalText, value);
		}
	}
}
