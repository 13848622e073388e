/*
 * Builds an output state section into named output states and passes them to the initializer
 * together with the section's id. Assignment statements go to buildStatement, which converts each
 * value expression into a typed value through CreateStateValue. Other statements go to
 * buildEmptyStatement and yield a state without values. Both key states by the label's Name and
 * reject labels already known to the program or defined earlier in the section.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.Builders
{
	/// <summary>出力状態セクションの構築
	/// </summary>
	internal class OutputStateSectionBuilder: ISectionBuilder
	{
		public void Build(BuildContext context, Section section)
		{
			var collection = new QCodeElementCollection<IQCodeOutputState>();
			// Items that are not Statement instances are skipped without an error.
			foreach (var stmt in section.Statements.OfType<IStatement>())
			{
				if (stmt is ExpressionAssignStatement)
				{
					buildStatement(context, (ExpressionAssignStatement)stmt, collection);
				}
				else if (stmt is Statement)
				{
					buildEmptyStatement(context, (Statement)stmt, collection);
				}
			}
			context.Initializer.SetOutputStateSection(section.Id, collection);
		}
		/// <summary>ステート作成
		/// </summary>
		/// <param name="location">名前の位置</param>
		/// <returns></returns>
		protected virtual IQCodeOutputState CreateState(ITextLocation location)
		{
			// Overridable so a subclass can supply another IQCodeOutputState; the caller fills in
			// Name and the values.
			return new QCodeOutputState { Location = location };
		}
		/// <summary>ステートケースの作成
		/// </summary>
		/// <param name="expr">式</param>
		/// <returns></returns>
		private static QCodeOutputStateValue CreateStateValue(PrimitiveExpression expr)
		{
			// Maps one value expression to a state value, or returns null for anything it does not
			// recognise, which the caller reports as a parse error. Numbers accept only 0 (LOW)
			// and 1 (HIGH), so 2 returns null.
			switch (expr.OperandType)
			{
				case OperandId.NUMBER:
				{
					var numToken = expr.Children.OfType<NumberToken>().First();
					if (numToken.Value == 0)
					{
						return new QCodeOutputStateValue
						{
							Type = QCodeOutputStateValueType.LOW,
							Location = numToken.Location
						};
					}
					else if (numToken.Value == 1)
					{
						return new QCodeOutputStateValue
						{
							Type = QCodeOutputStateValueType.HIGH,
							Location = numToken.Location
						};
					}
					else
					{
						return null;
					}
				}
				case OperandId.IDENTIFIER:
				{
					// Reserved words are matched by name ignoring case, so X and x both give
					// NO_CHANGE. A reserved word outside fd, q, x, p and a falls through to VDX
					// with its name kept, just like a plain identifier.
					if (expr.Children.OfType<ReservedWordToken>().Any())
					{
						var token = expr.Children.OfType<ReservedWordToken>().First();
						if ("fd".Equals(token.Name, StringComparison.OrdinalIgnoreCase))
						{
							return new QCodeOutputStateValue
							{
								Type = QCodeOutputStateValueType.FD,
								Location = token.Location
							};
						}
						else if ("q".Equals(token.Name, StringComparison.OrdinalIgnoreCase))
						{
							return new QCodeOutputStateValue
							{
								Type = QCodeOutputStateValueType.QIO,
								Location = token.Location
							};
						}
						else if ("x".Equals(token.Name, StringComparison.OrdinalIgnoreCase))
						{
							return new QCodeOutputStateValue
							{
								Type = QCodeOutputStateValueType.NO_CHANGE,
								Location = token.Location
							};
						}
						else if ("p".Equals(token.Name, StringComparison.OrdinalIgnoreCase))
						{
							return new QCodeOutputStateValue
							{
								Type = QCodeOutputStateValueType.PIO,
								Location = token.Location
							};
						}
						else if ("a".Equals(token.Name, StringComparison.OrdinalIgnoreCase))
						{
							return new QCodeOutputStateValue
							{
								Type = QCodeOutputStateValueType.AIO,
								Location = token.Location
							};
						}
						else
						{
							return new QCodeOutputStateValue
							{
								Type = QCodeOutputStateValueType.VDX,
								NAME = token.Name,
								Location = token.Location
							};
						}

					}
					else if (expr.Children.OfType<IdentifierToken>().Any())
					{
						var token = expr.Children.OfType<IdentifierToken>().First();
						return new QCodeOutputStateValue
						{
							Type = QCodeOutputStateValueType.VDX,
							NAME = token.Name,
							Location = token.Location
						};
					}
					// An identifier operand holding neither token kind cannot be converted.
					return null;
				}
				default:
					return null;
			}
		}

		private void buildEmptyStatement(BuildContext context, Statement stmt, QCodeElementCollection<IQCodeOutputState> collection)
		{
			// An empty statement only needs its identifier; its state carries no values and sits
			// at the label's position.
			var label = stmt.Children.OfType<IdentifierToken>().FirstOrDefault();
			if (label == null)
			{
				context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
				return;
			}

			var state = this.CreateState(label.Location);
			state.Name = label.Name;

			// Keys use Name as assignments do, with the same redefinition check.
			if (context.Model.CheckLabelExists(label.Name) || collection.ContainsKey(label.Name))
			{
				context.AddError(label.Location, QCodeErrorId.REDEFINED_LABEL, label);
				return;
			}

			collection.Add(label.Name, state);
		}
		/// <summary>文の構築
		/// </summary>
		/// <param name="context">構築コンテキスト</param>
		/// <param name="stmt">文</param>
		/// <param name="collection">各部分要素</param>
		private void buildStatement(BuildContext context, ExpressionAssignStatement stmt, QCodeElementCollection<IQCodeOutputState> collection)
		{
			var label = stmt.Children.OfType<IdentifierToken>().FirstOrDefault();
			if (label == null)
			{
				context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
				return;
			}

			// Both the expression and its child list must exist; if either is missing, the whole
			// statement gets one parse error.
			var expr = stmt.Children.OfType<IExpression>().FirstOrDefault();
			var exprs = expr == null ? null : expr.Children.OfType<IExpression>();
			if (exprs == null)
			{
				context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
				return;
			}

			var state = this.CreateState(label.Location);
			state.Name = label.Name;
			// A bad element is reported at its own location and skipped, so the state keeps the
			// remaining values. For example, elements 1, 2 and x give HIGH and NO_CHANGE plus one
			// error for 2.
			foreach (var opeExpr in exprs)
			{
				if (opeExpr is PrimitiveExpression)
				{
					var path = CreateStateValue((PrimitiveExpression)opeExpr);
					if (path == null)
					{
						context.AddError(opeExpr.Location, QCodeErrorId.PARSE_ERROR);
						continue;
					}
					state.Paths.Add(path);
				}
				else
				{
					context.AddError(opeExpr.Location, QCodeErrorId.PARSE_ERROR);
					continue;
				}
			}

			// The duplicate check follows value conversion, so conversion errors are reported even
			// for a label that is then rejected.
			if (context.Model.CheckLabelExists(label.Name) || collection.ContainsKey(label.Name))
			{
				context.AddError(label.Location, QCodeErrorId.REDEFINED_LABEL, label);
				return;
			}

			collection.Add(label.Name, state);
		}
	}

}
