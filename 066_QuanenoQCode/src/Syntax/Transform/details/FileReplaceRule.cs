/*
 * Renames filename tokens in voice-file and file statements from an old-to-new map. Each statement
 * is handled on exit, and only its filename token is replaced.
 */
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details
{
	/// <summary>
	/// SyntaxTransformRule for replacing file references in a qcode AST.
	/// </summary>
	class FileReplaceRule : SyntaxTransformRule
	{
		private IDictionary<string, string> filenameMapping;

		/// <summary>Constructor.</summary>
		/// <param name="fileMapping">Mapping of old filename to new filename.</param>
		public FileReplaceRule(IDictionary<string, string> fileMapping)
		{
			this.filenameMapping = fileMapping;
		}

		public override void ExitVoice_file([NotNull] QCodeParser.Voice_fileContext context)
		{
			base.ExitVoice_file(context);

			// A voice-file statement can hold several IDs; only the last is taken as the filename
			// and looked up.
			ITerminalNode filename = context.ID().Last();
			string oldname = filename.GetText();
			// Names missing from the map stay as written. Matching follows the dictionary's own
			// key comparer.
			if (filenameMapping.ContainsKey(oldname))
			{
				Rewriter.Replace(filename.Symbol, filenameMapping[oldname]);
			}
		}

		public override void ExitFile_stmt([NotNull] QCodeParser.File_stmtContext context)
		{
			base.ExitFile_stmt(context);

			var filename = context.ID();
			var oldname = filename.GetText();
			if (filenameMapping.ContainsKey(oldname))
			{
				Rewriter.Replace(filename.Symbol, filenameMapping[oldname]);
			}
		}
	}
}
