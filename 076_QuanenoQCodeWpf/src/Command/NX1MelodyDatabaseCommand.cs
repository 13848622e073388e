/*
 * Lets the user pick a melody database for an NX1 project and rewrites the project's "Melody
 * Database" section to reference it. Run shows the single-file picker and remembers the chosen
 * folder. It then passes the path through MelodyDatabaseConverter, which may swap it for a newly
 * converted .qmd file or cancel the whole command. ReplaceMelodyDatabaseSection builds a fresh
 * section holding the file name relative to the project directory plus comment lines from
 * GenerateComment, and swaps it into the editor. A blank path skips conversion and replaces the
 * section with one that has nothing added.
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
    class NX1MelodyDatabaseCommand : SectionCommand
    {
        /// <summary>
        /// Maps the database's gain index to the P-P gain text written in the comments; an index
        /// outside 0 to 3 produces no gain line at all.
        /// </summary>
        static Dictionary<int, string> GainIndexTable { get; } = new Dictionary<int, string>
        {
            { 0, "50%" },
            { 1, "66%" },
            { 2, "83%" },
            { 3, "100%" }
        };
        /// <summary>
        /// 區塊名稱，
        /// </summary>
        public static new string SectionName => "Melody Database";

        /// <summary>
        /// Used for the picker only, so only .qmd files can be chosen here.
        /// </summary>
        static string Filter => "Melody Database File(*.qmd)|*.qmd";

        public override void Run()
        {
            var viewModel = new SingleFileViewModel()
            {
                InitDirectory = ApplicationSetting.MdbFileDirectory,
                FilePath = CurrentProject.MelodyDatabase,
                Filter = Filter,
                Title = "Melody Database"
            };

            // Cancelling the picker leaves the section and the stored folder unchanged.
            if (!ShowDialog<SingleFileWindow>(viewModel, true)) return;
            // The folder is saved before conversion, so it is remembered even if conversion is
            // later cancelled or fails.
            ApplicationSetting.MdbFileDirectory = viewModel.InitDirectory;
            var path = viewModel.FilePath;
            // path is passed by reference because a conversion swaps it for the new .qmd file's
            // name; false means cancel or failure, and the section is then left as it was.
            if (!MelodyDatabaseConverter(ref path)) return;

            // The project directory is the base the stored file name is made relative to.
            ReplaceMelodyDatabaseSection(path, CurrentProject.Directory);
            LayoutManager.Focus();
        }



        /// <summary>
        /// Returns true when the path can be used as is or after a successful conversion, and false
        /// when the user cancels or the file can't be read or converted. A supported file returns
        /// true untouched. An unsupported one goes through the mapping window, a save dialog and
        /// ConvertToTargetChipFamily, and path is then set to the saved file.
        /// </summary>
        public bool MelodyDatabaseConverter(ref string path)
        {

            // A blank path means the choice was cleared; there is nothing to convert, so the
            // caller goes on to clear the section.
            if (string.IsNullOrWhiteSpace(path)) return true;
            try
            {
                var dataBase = new NX1MelodyDatabase(path);
                // Files of this family are refused with message 4 instead of being offered for
                // conversion.
                if (dataBase.Family == ChipFamily.NY7T85A1)
                {
                    MessageService.Show(4, path);
                    return false;
                }

                if (!dataBase.IsSupportFormat)
                {
                    var uri = new Uri("pack://application:,,,/Quaneno.QCode.Wpf;component/Resource/Image/QCode.ico");
                    // The window gets the database's Families with NX1 as target; its ChipFamily
                    // and MappingEncodeAlgorithms feed the conversion below.
                    var window = new EncodeAlgorithmMappingWindow(dataBase.Families, ChipFamily.NX1)
                    {
                        Owner = Application.Current.MainWindow,
                        Icon = BitmapFrame.Create(uri) as ImageSource,
                    };

                    // ShowDialog returns a nullable bool; false and null are both treated as
                    // cancel.
                    if (window.ShowDialog() != true) return false;

                    var saveFileDialog = new SaveFileDialog()
                    {
                        Filter = "Melody Database File (*.qmd)|*.qmd",
                        InitialDirectory = ApplicationSetting.MdbFileDirectory
                    };
                    // Cancelling the save dialog cancels the whole command.
                    if (saveFileDialog.ShowDialog() != true) return false;

                    // Converts from the family picked in the mapping window to NX1 with the chosen
                    // algorithm mapping, writing to the save dialog's file.
                    var result = MIDIConverterManager.ConvertToTargetChipFamily(
                        path,
                        saveFileDialog.FileName,
                        window.ChipFamily,
                        ChipFamily.NX1,
                        window.MappingEncodeAlgorithms);
                    // Messages are reported only when the converter returned some; a failed
                    // conversion with no messages returns false silently.
                    if (result.Message.Count > 0)
                    {
                        string message = string.Empty;
                        foreach (var item in result.Message)
                        {
                            // Joins every message with a CRLF after each, e.g. messages A and B
                            // give A, line break, B, line break.
                            message += item + "\r\n";
                        }
                        // On success only the fixed message M0046 naming the NX1 series is shown;
                        // the joined text appears only in the failure dialog.
                        if (result.IsConvertOK)
                        {
                            MessageService.Show("M0046", "NX1 series");
                        }
                        else
                        {
                            MessageService.ShowDialog(message, MessageBoxButton.OK, MessageBoxImage.Hand);
                        }

                    }
                    // path is updated even on failure, but the caller stops on false, so a failed
                    // output name never reaches the section.
                    path = saveFileDialog.FileName;
                    return result.IsConvertOK;
                }
                return true;
            }
            catch
            {
                // Any exception, from parsing, the windows or the converter, lands here: message 4
                // with the path, and the command is cancelled.
                MessageService.Show(4, path);
                return false;
            }
        }

        /// <summary>
        /// 覆寫旋律資料庫指定區段。
        /// </summary>
        public void ReplaceMelodyDatabaseSection(string path, string Dir)
        {
            // The section is built fresh each time, so old statements are dropped when it replaces
            // the current one.
            var section = CodeGenerator.CreateSection(SectionName);
            if (!string.IsNullOrWhiteSpace(path))
            {
                try
                {
                    // The file name statement is added before the database is parsed; if parsing
                    // then fails, the early return discards this half-built section and the editor
                    // keeps its old one.
                    var spExp = new CodeSnippetExpression(QCodeUtil.GetRelativeFilePath(path, Dir));
                    var expression = new CodeFileNameExpression(spExp);
                    var statement = new CodeExpressionStatement(expression);
                    section.Statements.Add(statement);
                    // The database is read again here for the comment values, after a conversion
                    // from the new file that path now names.
                    var dataBase = new NX1MelodyDatabase(path);
                    GenerateComment(section, dataBase);
                }
                catch (Exception ex)
                {
                    // Two messages appear on failure: the exception text with the path appended,
                    // then message 4.
                    MessageService.ShowDialog(ex.Message + path, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MessageService.Show(4, path);
                    return;
                }
            }
            // With a blank path this replaces the section with an empty one, clearing any earlier
            // database reference.
            LayoutManager.ReplaceSection(SectionName, section);
        }
        /// <summary>
        /// 產生註解內容。
        /// </summary>
        public static void GenerateComment(CodeSection section, NX1MelodyDatabase dataBase)
        {
            // Clock shown in MHz, e.g. 32000000 gives "High Clock Frequency = 32MHz".
            section.Statements.Add(new CodeCommentStatement("High Clock Frequency = " + (dataBase.HighClock / 1000000).ToString() + "MHz"));
            section.Statements.Add(new CodeCommentStatement("Initial Volume = " + dataBase.InitialVolume.ToString()));
            section.Statements.Add(new CodeCommentStatement("MIDI Channel = " + dataBase.MIDIChannel.ToString()));
            // Sample rate shown in KHz, e.g. 16000 gives "Output Sample Rate = 16KHz".
            section.Statements.Add(new CodeCommentStatement("Output Sample Rate = " + (dataBase.SampleRate / 1000).ToString() + "KHz"));
            if (GainIndexTable.ContainsKey(dataBase.GainIndex))
            {
                var index = GainIndexTable[dataBase.GainIndex];
                section.Statements.Add(new CodeCommentStatement("P-P Gain = " + index));
            }

            // One comment per MIDI label, in the key order of MidLabelTable.
            foreach (var keyString in dataBase.MidLabelTable.Keys)
            {
                var item = dataBase.MidLabelTable[keyString];
                var name = item.Name;
                // Appends .mid when the lowercased name has no ".mid" or has it only at index 0:
                // "song" becomes "song.mid", "song.MID" and "a.midi" stay, ".mid" becomes
                // ".mid.mid".
                if (name.ToLower().LastIndexOf(".mid") <= 0)
                {
                    name += ".mid";
                }
                // E.g. key K1, name song.mid and UsedChannel 4 give "K1 = song.mid, 4 channel".
                var commentString = string.Format("{0} = {1}, {2} channel",
                    keyString,
                    name,
                    item.UsedChannel);
                section.Statements.Add(new CodeCommentStatement(commentString));
            }
        }
    }
}
