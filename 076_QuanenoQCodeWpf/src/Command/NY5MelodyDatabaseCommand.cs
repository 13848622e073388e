/*
 * Lets the user pick an .md2 melody database and rewrites the "Melody Database" section to
 * reference it, with no format conversion. Run shows the single-file picker and stores the chosen
 * folder. It then builds a new section with the file name relative to the project directory and
 * one comment per MIDI label from GenerateComment, and replaces the section in the editor. A blank
 * path replaces the section with one that has nothing added.
 */
using Quaneno.QCode.Parser;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.SingleFile;
using Quaneno.QCode.Wpf.ViewModel.SingleFile;
using System.Windows;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// 旋律資料庫編輯指令。
    /// </summary>
    class NY5MelodyDatabaseCommand : SectionCommand
    {
        /// <summary>
        /// 區塊名稱。
        /// </summary>
        public static new string SectionName => "Melody Database";

        /// <summary>
        /// Virtual so a derived command can offer other extensions to the picker.
        /// </summary>
        protected virtual string Filter => "Melody Database File (*.md2)|*.md2";

        public override void Run()
        {
            var viewModel = new SingleFileViewModel()
            {
                InitDirectory = ApplicationSetting.MdbFileDirectory,
                FilePath = CurrentProject.MelodyDatabase,
                Filter = Filter,
                Title = "Melody Database"
            };

            // Cancelling leaves the section and the stored folder unchanged.
            if (!ShowDialog<SingleFileWindow>(viewModel, true)) return;
            ApplicationSetting.MdbFileDirectory = viewModel.InitDirectory;
            var section = CodeGenerator.CreateSection(SectionName);
            if (!string.IsNullOrWhiteSpace(viewModel.FilePath))
            {
                // Added outside the try, but a parse failure still returns before ReplaceSection,
                // so the editor keeps its old section.
                var spExp = new CodeSnippetExpression(QCodeUtil.GetRelativeFilePath(viewModel.FilePath, CurrentProject.Directory));
                var expression = new CodeFileNameExpression(spExp);
                var statement = new CodeExpressionStatement(expression);
                section.Statements.Add(statement);
                try
                {
                    var dataBase = new NY5MelodyDatabase(viewModel.FilePath);
                    GenerateComment(section, dataBase);
                }
                catch (System.Exception ex)
                {
                    // Message 4 gets the exception's stack trace here, not the path.
                    MessageService.Show(4, ex.StackTrace);
                    return;
                }
            }
            LayoutManager.ReplaceSection(SectionName, section);
        }


        /// <summary>
        /// 產生註解內容。
        /// </summary>
        public static void GenerateComment(CodeSection section, NY5MelodyDatabase dataBase)
        {
            // Only the MIDI label lines are written for this family, e.g. "K1 = song.mid, 4
            // channel".
            foreach (var keyString in dataBase.MidLabelTable.Keys)
            {
                var item = dataBase.MidLabelTable[keyString];
                var name = item.Name;
                // Same .mid rule as the other commands: "song" gets ".mid" appended, while
                // "song.MID" or "a.midi" stay as they are.
                if (name.ToLower().LastIndexOf(".mid") <= 0)
                {
                    name += ".mid";
                }
                var comment = new CodeCommentStatement(string.Format("{0} = {1}, {2} channel", keyString, name, item.UsedChannel));
                section.Statements.Add(comment);
            }
        }
    }
}
