/*
 * Provides the shared flow for path sections. Build turns every path statement into a path model
 * and hands the keyed collection to the initializer. Subclasses decide through CreatePath and
 * BuildStep which path and step objects are made.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Builders
{
	/// <summary>パスセクションビルダーの基底クラスです
	/// </summary>
	internal abstract class PathSectionBuilderBase: ISectionBuilder
	{
		/// <summary>パス セクションの構築
		/// </summary>
		/// <param name="context">構築コンテキスト</param>
		/// <param name="section">構文定義：セクション</param>
		public void Build(BuildContext context, Section section)
		{
			var collection = new QCodeElementCollection<IQCodePath>();
			foreach (var stmt in section.Statements.OfType<PathStatement>())
			{
				this.BuildPathStatement(context, stmt, collection);
			}
			context.Initializer.SetPathSection(collection);
		}

		/// <summary>PATH文の構築
		/// </summary>
		/// <param name="context">構築コンテキスト</param>
		/// <param name="stmt">構文定義：PATH文</param>
		/// <param name="collection">PATH要素</param>
		private void BuildPathStatement(BuildContext context, PathStatement stmt, IQCodeElementCollection<IQCodePath> collection)
		{
			var name = stmt.NameToken;
			IQCodePath model = this.CreatePath(name, name.Location);
			foreach (var step in stmt.Steps)
			{
				// BuildStep already receives the parent, but ParentPath is also set here for every
				// step, and steps keep statement order.
				var path = this.BuildStep(step, model);
				path.ParentPath = model;
				model.Steps.Add(path);
			}

			// The check comes after the steps are built, so a redefined path's steps are built and
			// then dropped; keys use the name's original text.
			if (context.Model.CheckLabelExists(name.OriginalText) || collection.ContainsKey(name.OriginalText))
			{
				context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name);
				return;
			}
			collection.Add(name.OriginalText, model);
		}

		protected abstract IQCodeStep BuildStep(IStep step, IQCodePath parent);
		
		protected abstract IQCodePath CreatePath(IToken id, ITextLocation location);
	}
}
