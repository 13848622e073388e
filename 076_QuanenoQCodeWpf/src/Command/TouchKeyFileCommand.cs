/*
 * Lets the user pick a *.t9x touch key file and rewrites the TouchKey File section to point at it.
 * The file is read with T9xFileReader so that its key number and scan mode can be written as
 * comments. The file name expression that follows them holds the path relative to the project
 * directory.
 */
using Quaneno.QCode.Parser;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.SingleFile;
using Quaneno.QCode.Wpf.View.SingleFile;
using Quaneno.QFile;
using System;
using Quaneno.QCode.Core;
using Quaneno.CodeDom;

namespace Quaneno.QCode.Wpf.Command
{
	/// <summary>
	/// Represents as Command to require user to choose file.
	/// </summary>
	class TouchKeyFileCommand : SectionCommand
	{
		public static string SectionName { get => "TouchKey File"; }

		/// <summary>
		/// Runs command.
		/// </summary>
		public override void Run()
		{
			var viewmodel = new SingleFileViewModel()
			{
				InitDirectory = ApplicationSetting.TouchKeyFileDirectory,
				FilePath = CurrentProject.TouchKeyFile,
				Filter = "TouchKey File(*.t9x)|*.t9x",
				Title = SectionName,
			};
			if (!ShowDialog<SingleFileWindow>(viewmodel))
				return;

			ApplicationSetting.TouchKeyFileDirectory = viewmodel.InitDirectory;
			var section = CodeGenerator.CreateSection(SectionName);
			// A blank path leaves the new section empty, so replacing it clears the previous file.
			if (!String.IsNullOrWhiteSpace(viewmodel.FilePath))
			{
				try
				{
					T9xFileReader reader = new T9xFileReader(viewmodel.FilePath);
					// A file whose format minor version is below 1 goes to the same catch as a
					// read failure: message M0035 is shown and the section is left unchanged.
					if (reader.FileInfo.FormatVersion.Minor < 1)
					{
						throw new Exception();
					}
					section.Statements.Add(new CodeCommentStatement("TouchKey Number = " + reader.GuiInfo.TouchKeyNumber));
					section.Statements.Add(new CodeCommentStatement("Scan Mode       = " + reader.GuiInfo.ScanMode));
					reader.Close();
				}
				catch (Exception)
				{
					MessageService.Show("M0035");
					return;
				}
				var file = new CodeFileNameExpression(new CodeSnippetExpression(QCodeUtil.GetRelativeFilePath(viewmodel.FilePath, CurrentProject.Directory)));
				section.Statements.Add(new CodeExpressionStatement(file));
			}
			LayoutManager.ReplaceSection(SectionName, section);
		}

		/// <summary>
		/// Builds the same two comment statements for a given file; on failure it shows M0035 and
		/// rethrows, so the caller stops as well.
		/// </summary>
		public static CodeStatement[] GenerateComment(string file)
		{
			try
			{
				T9xFileReader reader = new T9xFileReader(file);
				if (reader.FileInfo.FormatVersion.Minor < 1)
				{
					throw new Exception();
				}
				CodeStatement[] statement =
				{
					new CodeCommentStatement("TouchKey Number = " + reader.GuiInfo.TouchKeyNumber),
					new CodeCommentStatement("Scan Mode       = " + reader.GuiInfo.ScanMode)
				};
				reader.Close();
				return statement;
			}
			catch
			{
				MessageService.Show("M0035");
				throw;
			}
		}
	}
}
