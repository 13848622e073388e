/*
 * Writes the project's melody database section from a file the user picks. Run opens a single-file
 * dialog preset with the project's current database and the last-used directory, and stores the
 * chosen directory back into the application settings. It then builds a new section: a file-name
 * statement with the path relative to the project directory, followed by one comment per entry in
 * the database's label table. GenerateComment is public and static, so it can fill such a section
 * from any loaded database.
 */
using Quaneno.QCode.Parser;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.SingleFile;
using Quaneno.QCode.Wpf.ViewModel.SingleFile;
using System;

namespace Quaneno.QCode.Wpf.Command
{
    class IxbeZoMelodyDatabaseCommand : SectionCommand
    {
        public static string SectionName => "Melody Database";



        public override void Run()
        {
            SingleFileViewModel viewModel = new SingleFileViewModel()
            {
                InitDirectory = ApplicationSetting.MdbFileDirectory,
                FilePath = CurrentProject.MelodyDatabase,
                Filter = "Melody Database File (*.qmd)|*.qmd",
                Title = "Melody Database"
            };

            // A cancelled dialog returns before anything changes, including the remembered
            // directory.
            if (!ShowDialog<SingleFileWindow>(viewModel)) return;
            ApplicationSetting.MdbFileDirectory = viewModel.InitDirectory;
            var section = CodeGenerator.CreateSection(SectionName);
            // A blank path skips both the file statement and the load, so the empty section still
            // replaces the old one below.
            if (!string.IsNullOrWhiteSpace(viewModel.FilePath))
            {
                CodeExpressionStatement state = new CodeExpressionStatement(new CodeFileNameExpression(new CodeSnippetExpression(QCodeUtil.GetRelativeFilePath(viewModel.FilePath, CurrentProject.Directory))));
                section.Statements.Add(state);
                // The file-name statement is already in the section, but a load failure returns
                // before ReplaceSection, so the editor keeps its previous section while the new
                // directory setting stays saved.
                try
                {
                    var mdb = new IxbeZoMelodyDatabase(viewModel.FilePath);
                    GenerateComment(section, mdb);
                }
                catch (Exception ex)
                {
                    MessageService.Show(MessageCode.IxbeZoMelodyDatabaseLoadError, ex.StackTrace);
                    return;
                }
            }
            LayoutManager.ReplaceSection(SectionName, section);
        }

        public static void GenerateComment(CodeSection section, IxbeZoMelodyDatabase dataBase)
        {
            foreach (var key in dataBase.MidLabelTable.Keys)
            {
                var item = dataBase.MidLabelTable[key];
                string midName = item.Name;
                // A name with no ".mid" (index -1), or one that starts with it (index 0), gets the
                // extension added: "song" becomes "song.mid", while "Song.MID" has it at index 4
                // and is left as is.
                if (midName.ToLower().LastIndexOf(".mid") <= 0)
                {
                    midName += ".mid";
                }
                // Each line reads key = file, N channel, for example "3 = song.mid, 4 channel".
                var comment = new CodeCommentStatement($"{key} = {midName}, {item.UsedChannel} channel");
                section.Statements.Add(comment);
            }
        }
    }
}
