/*
 * Lets the user pick an .md3 or .qmd melody database for an NY7 project, converts unsupported
 * files to a new .qmd file for the VALRATRA family, and rewrites the "Melody Database" section to
 * reference it. Run shows the picker and stores its folder. MelodyDatabaseConverter may swap the
 * path for the converted file or cancel. ReplaceMelodyDatabaseSection builds a new section with
 * the relative file name and comments from GenerateComment, then replaces it and focuses the
 * layout. A blank path clears the section; a failed read leaves the old one.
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
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// 旋律資料庫編輯指令。
    /// </summary>
    class NY7MelodyDatabaseCommand : SectionCommand
    {
        /// <summary>
        /// Gain index to P-P gain text; an index outside 0 to 3 is still written, as its raw
        /// number.
        /// </summary>
        static Dictionary<int, string> GainIndexTable { get; } = new Dictionary<int, string>()
        {
            { 0, "50%" },
            { 1, "66%" },
            { 2, "83%" },
            { 3, "100%" }
        };
        /// <summary>
        /// 區塊名稱
        /// </summary>
        public static new string SectionName => "Melody Database";

        /// <summary>
        /// The picker accepts .md3 and .qmd, while conversion output can only be saved as .qmd.
        /// </summary>
        static string Filter => "Melody Database File (*.md3,*.qmd)|*.md3;*.qmd";


        /// <summary>
        ///  選擇旋律資料庫。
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
            ApplicationSetting.MdbFileDirectory = viewModel.InitDirectory;
            var path = viewModel.FilePath;
            // path may come back as the converted file; false stops before the section is touched.
            if (!MelodyDatabaseConverter(ref path)) return;
            // Focus is handled inside ReplaceMelodyDatabaseSection and happens only when the
            // section was replaced.
            ReplaceMelodyDatabaseSection(path, CurrentProject.Directory);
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
                    // Parsing first means an unreadable file adds nothing and returns before
                    // ReplaceSection.
                    var dataBase = new NY7MelodyDatabase(path);
                    var spExp = new CodeSnippetExpression(QCodeUtil.GetRelativeFilePath(path, Dir));
                    var expression = new CodeFileNameExpression(spExp);
                    var statement = new CodeExpressionStatement(expression);
                    section.Statements.Add(statement);
                    GenerateComment(section, dataBase);
                }
                catch (Exception ex)
                {
                    // Two messages on failure: the exception text with the path appended, then
                    // message 4.
                    MessageService.ShowDialog(ex.Message + path, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MessageService.Show(4, path);
                    return;
                }
            }
            LayoutManager.ReplaceSection(SectionName, section);
            // Not reached after a parse failure, so focus stays where it was.
            LayoutManager.Focus();
        }

        /// <summary>
        /// 將舊格式(.mdb,.md1,.md3)轉成.qmd格式
        /// </summary>
        public bool MelodyDatabaseConverter(ref string path)
        {
            // when exist mid, mdb,md5,md1, need to convert new format
            if (string.IsNullOrWhiteSpace(path)) return true;
            try
            {
                var dataBase = new NY7MelodyDatabase(path);
                // This family is refused with message 4 rather than converted.
                if (dataBase.Family == ChipFamily.NY7T85A1)
                {
                    MessageService.Show(4, path);
                    return false;
                }

                if (!dataBase.IsSupportFormat)    // need to encode only old format is used
                {
                    var uri = new Uri("pack://application:,,,/Quaneno.QCode.Wpf;component/Resource/Image/QCode.ico");
                    // The target family is VALRATRA for both the mapping window and the conversion
                    // below; the file's Families are passed as the sources to map from.
                    var window = new EncodeAlgorithmMappingWindow(dataBase.Families, ChipFamily.VALRATRA)
                    {
                        Owner = Application.Current.MainWindow,
                        Icon = BitmapFrame.Create(uri) as ImageSource,
                    };

                    // Cancelling the mapping window cancels the command.
                    if (window.ShowDialog() != true) return false;
                    var saveFileDialog = new SaveFileDialog()
                    {
                        Filter = "Melody Database File (*.qmd)|*.qmd",
                        InitialDirectory = ApplicationSetting.MdbFileDirectory
                    };

                    // Cancelling the save dialog cancels the command as well.
                    if (saveFileDialog.ShowDialog() != true) return false;

                    // Writes the converted database to the save dialog's file, from the family
                    // picked in the window.
                    IMidiConvertResult result = MIDIConverterManager.ConvertToTargetChipFamily(
                        path,
                        saveFileDialog.FileName,
                        window.ChipFamily,
                        ChipFamily.VALRATRA,
                        window.MappingEncodeAlgorithms);
                    // Message 46 with "VALRATRA series" appears for any returned messages, success
                    // or not; the texts themselves are not shown.
                    if (result.Message.Count > 0)
                    {
                        MessageService.Show(46, "VALRATRA series");
                    }

                    // Set even on failure, but false stops Run before the path is used.
                    path = saveFileDialog.FileName;
                    return result.IsConvertOK;
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception gives message 4 with the path and cancels the command.
                MessageService.Show(4, path);
                return false;
            }
        }


        /// <summary>
        /// 產生註解內容。
        /// </summary>
        public static void GenerateComment(CodeSection section, NY7MelodyDatabase dataBase)
        {
            // Written first, then the gain line, then one line per MIDI label.
            section.Statements.Add(new CodeCommentStatement("Initial Volume = " + dataBase.InitialVolume.ToString()));
            if (GainIndexTable.ContainsKey(dataBase.GainIndex))
            {
                var index = GainIndexTable[dataBase.GainIndex];
                section.Statements.Add(new CodeCommentStatement("P-P Gain = " + index));
            }
            else
            {
                // E.g. GainIndex 5 writes "P-P Gain Index = 5", where 2 would write "P-P Gain =
                // 83%".
                section.Statements.Add(new CodeCommentStatement("P-P Gain Index = " + dataBase.GainIndex.ToString()));
            }
            foreach (var keyString in dataBase.MidLabelTable.Keys)
            {
                var item = dataBase.MidLabelTable[keyString];
                var name = item.Name;
                // "song" becomes "song.mid"; "song.MID" and "a.midi" stay as they are.
                if (name.ToLower().LastIndexOf(".mid") <= 0)
                {
                    name += ".mid";
                }

                // E.g. key K1, name song.mid and UsedChannel 4 give "K1 = song.mid, 4 channel".
                CodeStatement comment = new CodeCommentStatement(string.Format("{0} = {1}, {2} channel", keyString, name, item.UsedChannel));
                section.Statements.Add(comment);
            }
        }

    }
}
