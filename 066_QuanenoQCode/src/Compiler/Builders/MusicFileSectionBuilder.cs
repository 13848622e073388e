/*
 * Collects the file declarations of a music file section into a keyed collection of tone files and
 * passes it to the initializer; other statement kinds are ignored.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Builders
{
	/// <summary>音楽ファイルセクションの構築
	/// </summary>
	internal class MusicFileSectionBuilder: ISectionBuilder
	{

		public void Build(BuildContext context, Section section)
		{
			var collection = new QCodeElementCollection<QCodeToneFile>();
			foreach (var stmt in section.Statements.OfType<DeclarationStatement>())
			{
				buildStatement(context, stmt, collection);
			}
			context.Initializer.SetMusicFileSection(collection);
		}

		/// <summary>文の構築
		/// </summary>
		/// <param name="context">構築コンテキスト</param>
		/// <param name="stmt">文</param>
		/// <param name="collection">各部分要素</param>
		private void buildStatement(BuildContext context, DeclarationStatement stmt, QCodeElementCollection<QCodeToneFile> collection)
		{
			var name = stmt.Identifier;
			var fileName = stmt.Children.OfType<FileNameToken>().FirstOrDefault();
			// A declaration without a file name token is a parse error and is dropped.
			if (fileName == null)
			{
				context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
				return;
			}
			var file = fileName.FileName;
			var model = new QCodeToneFile(name.OriginalText, file)
			{
				Location = stmt.Location
			};
			if (context.Model.CheckLabelExists(name.OriginalText) || collection.ContainsKey(name.OriginalText))
			{
				context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name);
				return;
			}
			// The index is the count before adding, so accepted files are numbered 0, 1, 2 in
			// order and a rejected declaration uses no number. For example, three declarations
			// where the second is a duplicate get 0 and 1.
			model.RegisterPlayIndex = collection.Count;
			collection.Add(name.OriginalText, model);
		}
	}
}
