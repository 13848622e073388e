/*
 * Builds the piomark state section into named mark states and passes the keyed collection to the
 * initializer once every statement is processed. Assignment statements become states with paths
 * through buildStatement, and any other statement is taken as a bare name through
 * buildEmptyStatement. Both go through the overridable CreateState and reject names already used
 * as program labels or earlier in the section.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.Builders
{
	/// <summary>ピオマーク状態セクションの構築
	/// </summary>
	internal class PiomarkStateSectionBuilder: ISectionBuilder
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
			context.Initializer.SetPiomarkSection(collection);
		}
		
		/// <summary>ステート作成
		/// </summary>
		/// <param name="location">名前の位置</param>
		/// <returns></returns>
		protected virtual IQCodeMarkState CreateState(ITextLocation location)
		{
			// Subclasses may return another IQCodeMarkState; Name is assigned by the caller.
			return new QCodeMarkState { Location = location };
		}


		private void buildEmptyStatement(BuildContext context, Statement stmt, QCodeElementCollection<IQCodeMarkState> collection)
		{
			// The bare form names its state by the first identifier; with none, the statement is a
			// parse error and nothing is added.
			var name = stmt.Children.OfType<IdentifierToken>().FirstOrDefault();
			if (name == null)
			{
				context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
				return;
			}
			if (context.Model.CheckLabelExists(name.Name) || collection.ContainsKey(name.Name))
			{
				context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name.Name);
				return;
			}
			// Here the location is the name's, while buildStatement uses the whole statement's
			// location.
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
			var name = stmt.Children.OfType<IKeywordToken>().FirstOrDefault();
			if (name == null)
			{
				context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
				return;
			}
			// A reserved keyword is reported, but the state is still built and may still be added.
			if (name.IsReserved)
			{
				context.AddError(name.Location, QCodeErrorId.INVALID_KEYWORD_RESERVED, name.OriginalText);
			}

			// Only the first expression's child expressions are read. Primitive ones add a path
			// named by their reserved word or identifier, and anything else adds no path.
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

			// This check runs after the paths are built; on a clash the first definition stays and
			// this one is discarded.
			if (context.Model.CheckLabelExists(name.Name) || collection.ContainsKey(name.Name))
			{
				context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name.Name);
				return;
			}
			collection.Add(name.Name, model);
		}
	}
}
