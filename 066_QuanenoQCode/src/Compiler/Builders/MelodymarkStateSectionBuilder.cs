/*
 * Turns the statements of a melody mark state section into named mark states and hands them to the
 * initializer as one collection. Build sends assignment statements to buildStatement and every
 * other statement to buildEmptyStatement. Both create their states through the overridable
 * CreateState and share one collection. A new key is checked against the program's existing labels
 * and against keys added earlier in the same section.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.Builders
{
	/// <summary>メロディマーク状態セクションの構築
	/// </summary>
	internal class MelodymarkStateSectionBuilder: ISectionBuilder
	{
		public void Build(BuildContext context, Section section)
		{
			var collection = new QCodeElementCollection<IQCodeMarkState>();
			foreach (var stmt in section.Statements)
			{
				if (stmt is ExpressionAssignStatement)
				{
					buildStatement(context, (ExpressionAssignStatement)stmt, collection);
				}
				else
				{
					buildEmptyStatement(context, stmt, collection);
				}
			}
			context.Initializer.SetMelodyMarkStateSection(collection);
		}
		
		/// <summary>ステート作成
		/// </summary>
		/// <param name="location">名前の位置</param>
		/// <returns></returns>
		protected virtual IQCodeMarkState CreateState(ITextLocation location)
		{
			// Subclasses can override this to return another IQCodeMarkState; callers set Name
			// afterwards.
			return new QCodeMarkState { Location = location };
		}


		private void buildEmptyStatement(BuildContext context, Statement stmt, QCodeElementCollection<IQCodeMarkState> collection)
		{
			// An empty statement is expected to carry just an identifier naming the state; without
			// one the statement is reported as a parse error and skipped.
			var name = stmt.Children.OfType<IdentifierToken>().FirstOrDefault();
			if (name == null)
			{
				context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
				return;
			}
			// A name that clashes with an existing label or an earlier state in this section is
			// reported, and the first definition is kept.
			if (context.Model.CheckLabelExists(name.Name) || collection.ContainsKey(name.Name))
			{
				context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name.Name);
				return;
			}
			// This state has no paths, and its location is the name token's, unlike assignments,
			// which use the whole statement's location.
			var state = this.CreateState(name.Location);
			state.Name = name.Name;
			collection.Add(name.Name, state);
		}

		/// <summary>文の構築
		/// </summary>
		/// <param name="context">構築コンテキスト</param>
		/// <param name="stmt">文</param>
		/// <param name="collection">各部分要素</param>
		private void buildStatement(BuildContext context, ExpressionAssignStatement stmt, QCodeElementCollection<IQCodeMarkState> collection)
		{
			// Assignments take their name from the first keyword token; a reserved keyword is
			// reported, but the statement is still built.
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

			// Paths come from the child expressions of the first expression. Each primitive
			// expression contributes its reserved word or identifier, and other expressions add
			// nothing.
			var exprs = stmt.Children.OfType<IExpression>().First().Children.OfType<IExpression>();
			var model = this.CreateState(stmt.Location);
			model.Name = name.Name;
			foreach (var expr in exprs)
			{
				var primitiveExpr = expr as PrimitiveExpression;
				if (primitiveExpr != null)
				{
					if (primitiveExpr.Children.OfType<ReservedWordToken>().Any())
					{
						var token = primitiveExpr.Children.OfType<ReservedWordToken>().First();
						var path = new QCodeStatePath(){Name = token.Name, Location = token.Location};
						if(token.Id == ReservedWordId.SWITCH_MASK_X)
						{
							// X は単一のみ
							path.Name = "";
						}
						model.Paths.Add(path);
					}
					else if (primitiveExpr.Children.OfType<IdentifierToken>().Any())
					{
						var token = primitiveExpr.Children.OfType<IdentifierToken>().First();
						model.Paths.Add(new QCodeStatePath { Name = token.Name, Location = token.Location });
					}
				}

			}

			// The duplicate check comes after the paths are built, so a clashing statement's state
			// is discarded along with its paths.
			if (context.Model.CheckLabelExists(name.Name) || collection.ContainsKey(name.Name))
			{
				context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name.Name);
				return;
			}
			collection.Add(name.Name, model);
		}
	}
}
