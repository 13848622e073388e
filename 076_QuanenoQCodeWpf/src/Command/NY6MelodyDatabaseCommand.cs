/*
 * Lets the user pick a .qmd melody database for an NY6 project, converts unsupported files to a
 * new .qmd file, and rewrites the "Melody Database" section to reference the result. Run shows the
 * picker and stores its folder. MelodyDatabaseConverter may swap the path for a converted file or
 * cancel. ReplaceMelodyDatabaseSection then builds a new section with the relative file name and
 * the comments from GenerateComment. A read failure leaves the existing section in place.
 */
using Quaneno.QCode.Parser;
using Microsoft.Win32;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.SingleFile;
using Quaneno.QCode.Wpf.ViewModel.SingleFile;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// 旋律資料庫編輯指令。
    /// </summary>
    class NY6MelodyDatabaseCommand : SectionCommand
    {
        /// <summary>
        /// 區塊名稱
        /// </summary>
        public static new string SectionName => "Melody Database";

        /// <summary>
        /// Used both for the picker and for the conversion's save dialog, so both only offer .qmd.
        /// </summary>
        static string Filter => "Melody Database File (*.qmd)|*.qmd";

        /// <summary>
        /// 選擇旋律資料庫。
        /// </summary>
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
            // Saved before conversion, so the folder is kept even if conversion is cancelled.
            ApplicationSetting.MdbFileDirectory = viewModel.InitDirectory;
            var path = viewModel.FilePath;
            // Convert the melody database
            if (!MelodyDatabaseConverter(ref path)) return;
            // Reached only when the path is blank, already supported or just converted; a blank
            // path clears the section.
            ReplaceMelodyDatabaseSection(path, CurrentProject.Directory);
            LayoutManager.Focus();
        }

        /// <summary>
        /// 覆寫旋律資料庫指定區段。
        /// </summary>
        public void ReplaceMelodyDatabaseSection(string path, string Dir)
        {
            var section = CodeGenerator.CreateSection(SectionName);
            if (!string.IsNullOrWhiteSpace(path))
            {
                try
                {
                    // Parsed before any statement is added, so an unreadable file stops here and
                    // the editor keeps its old section.
                    var dataBase = new NY6MelodyDatabase(path);
                    var spExp = new CodeSnippetExpression(QCodeUtil.GetRelativeFilePath(path, Dir));
                    var expression = new CodeFileNameExpression(spExp);
                    var statement = new CodeExpressionStatement(expression);
                    section.Statements.Add(statement);
                    GenerateComment(section, dataBase);
                }
                catch (Exception)
                {
                    // Only message 4 with the path is shown; the exception itself is not reported.
                    MessageService.Show(4, path);
                    return;
                }
            }
            LayoutManager.ReplaceSection(SectionName, section);
        }
        /// <summary>
        /// Returns true when no conversion is needed or conversion succeeded, false on cancel, a
        /// refused family or any exception; after a conversion, path names the saved .qmd file.
        /// </summary>
        public bool MelodyDatabaseConverter(ref string path)
        {
            try
            {
                // Blank means the choice was cleared, so there is nothing to check.
                if (string.IsNullOrWhiteSpace(path)) return true;
                var dataBase = new NY6MelodyDatabase(path);
                // This family is refused with message 4 instead of being converted.
                if (dataBase.Family == ChipFamily.NY7T85A1)
                {
                    MessageService.Show(4, path);
                    return false;
                }

                if (!dataBase.IsSupportFormat)
                {
                    var uri = new Uri("pack://application:,,,/Quaneno.QCode.Wpf;component/Resource/Image/QCode.ico");
                    // The window gets the file's Families with NY6 as target; its ChipFamily and
                    // MappingEncodeAlgorithms drive the conversion.
                    var window = new EncodeAlgorithmMappingWindow(dataBase.Families, ChipFamily.NY6)
                    {
                        Owner = Application.Current.MainWindow,
                        Icon = BitmapFrame.Create(uri) as ImageSource,
                    };

                    // Cancelling either dialog cancels the command.
                    if (window.ShowDialog() != true) return false;

                    var saveFileDialog = new SaveFileDialog()
                    {
                        Filter = Filter,
                        InitialDirectory = ApplicationSetting.MdbFileDirectory
                    };

                    if (saveFileDialog.ShowDialog() != true) return false;

                    // Converts from the chosen family to NY6, into the file picked in the save
                    // dialog.
                    var result = MIDIConverterManager.ConvertToTargetChipFamily(
                        path,
                        saveFileDialog.FileName,
                        window.ChipFamily,
                        ChipFamily.NY6,
                        window.MappingEncodeAlgorithms);
                    // Message 46 is shown whenever the converter returned messages, success or
                    // not; the message texts themselves are not displayed.
                    if (result.Message.Count > 0)
                    {
                        MessageService.Show(46, "NY6 series");
                    }

                    // Set even on failure, but the false result stops Run before the path is used.
                    path = saveFileDialog.FileName;
                    return result.IsConvertOK;
                }
                return true;
            }
            catch (Exception)
            {
                MessageService.Show(4, path);
                return false;
            }
        }

        /// <summary>
        /// 產生註解內容。
        /// </summary>
        public static void GenerateComment(CodeSection section, NY6MelodyDatabase dataBase)
        {
            // NY6 comments hold only the initial volume, then one line per MIDI label, e.g. "K1 =
            // song.mid, 4 channel".
            section.Statements.Add(new CodeCommentStatement("Initial Volume = " + dataBase.InitialVolume.ToString()));
            foreach (var keyString in dataBase.MidLabelTable.Keys)
            {
                var item = dataBase.MidLabelTable[keyString];
                var name = item.Name;
                // "song" becomes "song.mid"; names with .mid after the first character stay
                // unchanged.
                if (name.ToLower().LastIndexOf(".mid") <= 0)
                {
                    name += ".mid";
                }
                CodeStatement comment = new CodeCommentStatement(string.Format("{0} = {1}, {2} channel", keyString, name, item.UsedChannel));
                section.Statements.Add(comment);
            }
        }

    }
}
