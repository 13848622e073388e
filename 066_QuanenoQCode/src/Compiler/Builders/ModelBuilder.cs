/*
 * Drives model construction for a syntax tree. For each section it picks a section builder by
 * section id and runs it with a BuildContext that carries the tree, program model, error collector
 * and initializer. It then records the section's location on the program. Builders come through a
 * cache created per Build call, so a repeated section id reuses the same builder instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Builders
{
	/// <summary>モデル構築
	/// </summary>
	internal class ModelBuilder
	{
		public ModelBuilder(IBuilderFactory builderFactory)
		{
			this._builderFactory = builderFactory;
		}
		/// <summary>モデルの構築
		/// </summary>
		/// <param name="ec">エラーコレクタ</param>
		/// <param name="tree">構文木</param>
		/// <param name="prog">プログラムモデル</param>
		/// <param name="initializer">モデル初期化</param>
		public void Build(IErrorCollect ec, Tree tree, IQCodeProgram prog, IModelInitializer initializer)
		{
			BuildContext context =
				new BuildContext
				{
					SyntaxTree = tree,
					Model = prog,
					ErrorCollect = ec,
					Initializer = initializer,
				};
			CachedBuilderFactory factory = new CachedBuilderFactory(this._builderFactory);

			// 構文上エラーがあれば終了
			if (tree == null)
			{
				return;
			}
			foreach (var section in tree.Sections)
			{
				// The set of seen ids lives on the instance, so ids from earlier Build calls on
				// the same builder also count. A repeated section is reported but is still built,
				// and its location is still recorded.
				if (this._processedSection.Contains(section.Id))
				{
					context.AddError(section.Location, QCodeErrorId.REDEFINED_SECTION, section.Id.QcText());
				}
				this._processedSection.Add(section.Id);
				ISectionBuilder sectionBuilder = factory.Create(section.Id);
				// Ids the factory has no builder for are skipped, but their location is still
				// recorded.
				if (sectionBuilder != null)
				{
					sectionBuilder.Build(context, section);
				}
				prog.SetSectionLocation(section.Id, section.Location);
			}

		}
		private HashSet<SectionId> _processedSection = new HashSet<SectionId>();

		private readonly IBuilderFactory _builderFactory;

		/// <summary>
		/// A null result is stored too, so the wrapped factory is asked at most once per id within
		/// a Build call, even for ids that have no builder.
		/// </summary>
		private class CachedBuilderFactory: IBuilderFactory
		{
			private readonly Dictionary<SectionId, ISectionBuilder> _instanceMap;
			private readonly IBuilderFactory _target;

			public CachedBuilderFactory(IBuilderFactory target)
			{
				this._target = target;
				this._instanceMap = new Dictionary<SectionId, ISectionBuilder>();
			}

			public ISectionBuilder Create(SectionId id)
			{
				ISectionBuilder builder;
				if (this._instanceMap.TryGetValue(id, out builder))
				{
					return builder;
				}
				else
				{
					builder = this._target.Create(id);
					this._instanceMap[id] = builder;
					return builder;
				}
			}
		}

	}
}
