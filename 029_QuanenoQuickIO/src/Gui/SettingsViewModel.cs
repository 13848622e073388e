/*
 * Edits the sync channel settings of the Telrevan file held by the main ViewModel: a signal count
 * option and 32 TelrevanSyncViewModel rows. Changing the signal count enables the first 4, 8, 16,
 * 24 or 32 rows and marks the rest with group "-". Load fills the rows and the count from a
 * TelrevanFile, taken either from the main ViewModel during Iinitialization or from a file that
 * Import reads through a dialog or a drop. Commands take the dialog Window as their parameter. The
 * verify command rejects duplicate colors within a group before Verify confirms the count and
 * records a SettingsAction on the undo stack.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Speech.AudioFormat;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    public class SettingsViewModel
    {
        /// <summary>
        /// Set by Iinitialization; Cancel and Verify return early while it is false and clear it
        /// when they run.
        /// </summary>
        protected bool IsIinitialization { get; private set; }

        protected ViewModel ViewModel { get; }

        /// <summary>
        /// Holds exactly 32 rows, created in the constructor; Load and the signal count handler
        /// index them from 0 to 31.
        /// </summary>
        public ObservableCollection<TelrevanSyncViewModel> Syncs { get; } = new ObservableCollection<TelrevanSyncViewModel>();

        public UndoListOption<QioSignalNumber> QioSignalNumber { get; } = new UndoListOption<QioSignalNumber>(Quick_IO.Core.QioSignalNumber.TwentyFour,
                                                                                                              true, 
                                                                                                              new[]
                                                                                                              {
                                                                                                                  Quick_IO.Core.QioSignalNumber.Four,
                                                                                                                  Quick_IO.Core.QioSignalNumber.Eight,
                                                                                                                  Quick_IO.Core.QioSignalNumber.Sixteen,
                                                                                                                  Quick_IO.Core.QioSignalNumber.TwentyFour,
                                                                                                                  Quick_IO.Core.QioSignalNumber.ThirtyTwo
                                                                                                              });
        
        public SettingsViewModel(ViewModel viewModel)
        {
            this.ViewModel = viewModel;

            // Creates all 32 rows up front; the loops and indexing elsewhere assume this size.
            for (var i = 0; i < 32; i++)
            {
                this.Syncs.Add(new TelrevanSyncViewModel(this.Syncs));
            }

            // The handler runs whenever the option raises ValueChanged.
            this.QioSignalNumber.ValueChanged += this.QioSignalNumberOnValueChanged;
        }

        /// <summary>
        /// Maps the chosen count to a number of rows, enables the rows below that number and
        /// disables the rest. Disabled rows get group "-", so the verify command skips them.
        /// Example: Sixteen gives next = 16, so rows 0 to 15 are enabled and rows 16 to 31 get
        /// group "-". A value not in the switch keeps the default of 8.
        /// </summary>
        private void QioSignalNumberOnValueChanged(QioSignalNumber oldValue, QioSignalNumber newValue)
        {
            var next = 8;
            switch (newValue)
            {
                case Quick_IO.Core.QioSignalNumber.Four:
                    next = 4;
                    break;

                case Quick_IO.Core.QioSignalNumber.Eight:
                    next = 8;
                    break;

                case Quick_IO.Core.QioSignalNumber.Sixteen:
                    next = 16;
                    break;

                case Quick_IO.Core.QioSignalNumber.TwentyFour:
                    next = 24;
                    break;

                case Quick_IO.Core.QioSignalNumber.ThirtyTwo:
                    next = 32;
                    break;
            }

            for (var i = 0; i < 32; i++)
            {
                this.Syncs[i].Enabled = i < next;
                if (this.Syncs[i].Enabled == false)
                    this.Syncs[i].Group.Value = "-";
            }
        }

        #region Public

        /// <summary>Get the <seealso cref="SettingsCancelCommand"/>.</summary>
        public ICommand CancelCommand { get { return new SettingsCancelCommand(this); } }

        /// <summary>Get the <seealso cref="SettingsVerifyCommand"/>.</summary>
        public ICommand VerifyCommand { get { return new SettingsVerifyCommand(this); } }

        /// <summary>Get the <seealso cref="SettingsImportCommand"/>.</summary>
        public ICommand ImportCommand { get { return new SettingsImportCommand(this); } }

        #region Method

        /// <summary>
        /// Imports a path given at construction, such as a dropped file, after asking the user
        /// first. It reuses the base CanExecute, so the parameter must still be a Window.
        /// </summary>
        internal class SettingsOnDropCommand : SettingsImportCommand
        {
            protected string FilePath { get; }

            internal SettingsOnDropCommand(string filePath, ViewModel viewModel) : base(viewModel.SettingsViewModel)
            {
                this.FilePath = filePath;
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter)) return;

                // ファイルのインポートを試すか聞いているか？
                if (MessageFactory.MessageBoxShow(ErrorCode.I0004,
                                                  this.Window,
                                                  MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return;

                // The current override cursor is saved so it can be restored: once before each
                // message box so the box does not appear under the wait cursor, and again in
                // finally.
                var mouse = Mouse.OverrideCursor;
                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    // ファイルの有無を検証する。
                    if (System.IO.File.Exists(this.FilePath) == false)
                    {
                        Mouse.OverrideCursor = mouse;

                        MessageFactory.MessageBoxShow(ErrorCode.E0000,
                                                      this.Window,
                                                      MessageBoxButton.OK,
                                                      this.FilePath);

                        return;
                    }

                    // Item1 false means the file was read but not accepted, and Item2 carries the
                    // error code to show.
                    var result = this.SettingsViewModel.Import(this.FilePath);
                    if (result.Item1 == false)
                    {
                        Mouse.OverrideCursor = mouse;

                        MessageFactory.MessageBoxShow(result.Item2,
                                                      this.Window,
                                                      MessageBoxButton.OK,
                                                      this.FilePath);
                    }
                }
                catch (OutOfMemoryException)
                {
                    Mouse.OverrideCursor = mouse;

                    MessageFactory.MessageBoxShow(ErrorCode.E0013,
                                                  this.Window,
                                                  MessageBoxButton.OK);
                }
                finally
                {
                    Mouse.OverrideCursor = mouse;
                }
            }
        }

        /// <summary>
        /// Lets the user pick a file in an open dialog and imports it into the rows.
        /// </summary>
        internal class SettingsImportCommand : AbstractSettingsCommand
        {
            internal SettingsImportCommand(SettingsViewModel settingsViewModel) : base(settingsViewModel)
            {

            }

            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) return;

                var mouse = Mouse.OverrideCursor;
                try
                {
                    var dialog = new InvokeOpenFileDialog()
                    {
                        Title  = GuiFactory.GetXmlDataProviderString("ImportHeader"),
                        Filter = FilterName,
                    };

                    // Cancelling the dialog returns before the wait cursor is set, and finally
                    // still restores the saved cursor.
                    if (dialog.Invoke(new Wpf32Window(this.Window)) != System.Windows.Forms.DialogResult.OK)
                        return;

                    Mouse.OverrideCursor = Cursors.Wait;

                    // ファイルの有無を検証する。
                    if (System.IO.File.Exists(dialog.InvokeDialog.FileName) == false)
                    {
                        Mouse.OverrideCursor = mouse;

                        MessageFactory.MessageBoxShow(ErrorCode.E0000,
                                                      this.Window,
                                                      MessageBoxButton.OK,
                                                      dialog.InvokeDialog.FileName);
                        return;
                    }

                    var result = this.SettingsViewModel.Import(dialog.InvokeDialog.FileName);
                    if (result.Item1 == false)
                    {
                        Mouse.OverrideCursor = mouse;

                        MessageFactory.MessageBoxShow(result.Item2, this.Window, MessageBoxButton.OK,
                                                      dialog.InvokeDialog.FileName);
                    }
                }
                catch (OutOfMemoryException)
                {
                    // An out-of-memory failure while reading or loading is reported with E0013.
                    MessageFactory.MessageBoxShow(ErrorCode.E0013,
                                                  this.Window,
                                                  MessageBoxButton.OK);
                }
                finally
                {
                    Mouse.OverrideCursor = mouse;
                }
            }

            #region Private

            /// <summary>サポートするファイル形式を取得する。</summary>
            protected static FileType[] SupportFileTpye { get { return new[] { FileType.Telrevan }; } }

            /// <summary>Microsoftファイルダイアログのフィルタリング文章を取得する。</summary>
            private static string FilterName
            {
                // Builds the dialog filter from the AllFile label, followed in parentheses by
                // every supported pattern joined by ", ". Then comes "|" and the same patterns
                // joined by ";", then a "|" and a label and pattern pair from FileName for each
                // type. With the single supported type, no separators are added, since AllFileName
                // inserts one only before the second entry.
                get
                {
                    var outresults = GuiFactory.GetXmlDataProviderString("AllFile") + "(";
                    AllFileName(ref outresults, true);
                    outresults += ")|";
                    AllFileName(ref outresults);

                    outresults = SupportFileTpye.Aggregate(outresults,
                                                        (current, type) => current + "|" + FileName(type));

                    return outresults;
                }
            }

            /// <summary>全ファイルのMicrosoftファイルダイアログのフィルタリング文章を取得する。</summary>
            /// <param name="outstrng">結果出力用変数。</param>
            /// <param name="isShow">表示用かどうか。</param>
            private static void AllFileName(ref string outstrng, bool isShow = false)
            {
                // Appends patterns to outstrng in place; isShow chooses ", " for the visible text
                // and ";" for the pattern list that the dialog matches against.
                for (var i = 0; i < SupportFileTpye.Length; i++)
                {
                    if (i != 0) outstrng += (isShow ? ", " : ";");
                    outstrng += IOUtils.CombineExtension("*", SupportFileTpye[i]);
                }
            }

            /// <summary>指定した拡張子のMicrosoftファイルダイアログのフィルタリング文章を取得する。</summary>
            private static string FileName(FileType type)
            {
                // Produces one filter pair: the upper-cased extension, the localized File label
                // and the pattern in parentheses, then "|" and the bare pattern.
                return EnumEx.GetFileTypeExtension(type).ToUpper() + " " + GuiFactory.GetXmlDataProviderString("File") + "(" + IOUtils.CombineExtension("*", type)+ ")|" + IOUtils.CombineExtension("*", type);
            }

            #endregion Private
        }

        internal class SettingsCancelCommand : AbstractSettingsCommand
        {
            internal SettingsCancelCommand(SettingsViewModel settingsViewModel) : base(settingsViewModel)
            {

            }

            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) return;

                // Cancel runs before the window closes.
                this.SettingsViewModel.Cancel();
                this.Window.Close();
            }
        }

        internal class SettingsVerifyCommand : AbstractSettingsCommand
        {
            internal SettingsVerifyCommand(SettingsViewModel settingsViewModel) : base(settingsViewModel)
            {

            }

            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) return;

                try
                {
                    var outResults = new Dictionary<string, List<Color>>();

                    // Only enabled rows with a group other than "-" take part; rows with group "-"
                    // are never checked for duplicates.
                    foreach (var sync in this.SettingsViewModel.Syncs.Where(sync => sync.Group.Value != "-" && sync.Enabled))
                    {
                        // The first row of a group just starts that group's color list.
                        if (outResults.ContainsKey(sync.Group.Value) == false)
                        {
                            outResults.Add(sync.Group.Value, new List<Color> { sync.Color.Value.Color });
                            continue;
                        }

                        // Rows in the same group must differ in R, G or B, and alpha is not
                        // compared. Example: if rows 2 and 5 are both in group "A" with red 255,
                        // 0, 0, E001C is shown and the method returns, leaving the window open and
                        // nothing confirmed.
                        foreach (var color in outResults[sync.Group.Value].Where(color => color.R == sync.Color.Value.Color.R))
                        {
                            if (color.G != sync.Color.Value.Color.G)
                                continue;

                            if (color.B != sync.Color.Value.Color.B)
                                continue;

                            MessageFactory.MessageBoxShow(ErrorCode.E001C,
                                                          this.Window,
                                                          MessageBoxButton.OK);
                            return;
                        }

                        outResults[sync.Group.Value].Add(sync.Color.Value.Color);
                    }

                    // Reached only when no group holds a repeated color.
                    this.SettingsViewModel.Verify();
                }
                catch (OutOfMemoryException)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E0013,
                                                  this.Window,
                                                  MessageBoxButton.OK);
                }

                // The window closes after a successful confirm or after the out-of-memory message,
                // but not after the duplicate-color message, which returns earlier.
                this.Window.Close();
            }
        }

        /// <summary>
        /// Base for the settings commands, holding the target view model and the Window captured
        /// from the command parameter.
        /// </summary>
        internal abstract class AbstractSettingsCommand : ICommands
        {
            protected System.Windows.Window Window { get; private set; }
            
            /// <summary>Get the <seealso cref="SettingsViewModel"/> content.</summary>
            protected SettingsViewModel SettingsViewModel { get; }

            protected AbstractSettingsCommand(SettingsViewModel settingsViewModel)
            {
                this.SettingsViewModel = settingsViewModel;
            }
            
            public override bool CanExecute(object parameter)
            {
                // Stores the parameter as the Window before testing it, so each Execute calls
                // CanExecute first to get the Window it closes or uses as the message owner.
                this.Window = parameter as System.Windows.Window;

                if (this.SettingsViewModel == null || this.Window == null)
                    return false;

                return true;
            }
        }

        #endregion Method
        
        /// <summary>キャンセル操作。</summary>
        internal void Cancel()
        {
            if (this.IsIinitialization == false) return;
            // Only the signal count option is cancelled here; the rows are left as they are.
            this.QioSignalNumber.Cancel();

            this.IsIinitialization = false;
        }

        /// <summary>確定操作。</summary>
        internal void Verify()
        {
            if (this.IsIinitialization == false) return;
            this.QioSignalNumber.Verify();

            // The action is pushed to the undo manager only when its Execute returns true, and the
            // flag is cleared either way.
            var setting = new SettingsAction(this.ViewModel, true);
            if (setting.Execute())
            {
                this.ViewModel.UndoManager.Push(setting);
            }

            this.IsIinitialization = false;
        }
        
        #region Method

        /// <summary>
        /// Returns success with I0000, or failure with E0005 when the file is not an accepted
        /// TelrevanFile type.
        /// </summary>
        internal Tuple<bool, ErrorCode> Import(string filePath)
        {
            // Reads with a default AudioReadConfigure; any result whose AudioSource is not a
            // TelrevanFile falls through to the final return.
            var source = AudioManager.Read(filePath, new AudioReadConfigure());

            // ファイル確定。
            if ((source.AudioSource as TelrevanFile) is TelrevanFile telrevanFile)
            {
                // 読込を試すファイル形式を確定。

                if (Settings.SupportFileTpye.All(type => telrevanFile.FileType != type))
                {
                    // 読込できないファイル形式。
                    return new Tuple<bool, ErrorCode>(false, ErrorCode.E0005);
                }

                // ファイルの読み込みを実行する。
                this.Load(telrevanFile);
                // Success is returned after Load has replaced the count and every row.
                return new Tuple<bool, ErrorCode>(true, ErrorCode.I0000);
            }

            // 指定されたファイルの形式が違う。
            return new Tuple<bool, ErrorCode>(false, ErrorCode.E0005);
        }
        
        /// <summary>同時読み込み数の初期化を実施する。</summary>
        internal void Iinitialization(bool isIinitialization = true)
        {
            // Passing false loads the current file without arming Cancel and Verify.
            this.IsIinitialization = isIinitialization;
            this.Load(this.ViewModel.TelrevanFile);
            this.QioSignalNumber.Verify();
        }

        /// <summary>ファイル読込を実施する。</summary>
        private void Load(TelrevanFile telrevanFile)
        {
            // Picks the largest count not above SyncCount. Example: a SyncCount of 20 is at least
            // 16 but below 24, so it gives Sixteen, and anything below 8, including 0, gives Four.
            if (telrevanFile.FileInfo.SyncCount >= 32)
                this.QioSignalNumber.Value = Quick_IO.Core.QioSignalNumber.ThirtyTwo;
            else if (telrevanFile.FileInfo.SyncCount >= 24)
                this.QioSignalNumber.Value = Quick_IO.Core.QioSignalNumber.TwentyFour;
            else if (telrevanFile.FileInfo.SyncCount >= 16)
                this.QioSignalNumber.Value = Quick_IO.Core.QioSignalNumber.Sixteen;
            else if (telrevanFile.FileInfo.SyncCount >= 8)
                this.QioSignalNumber.Value = Quick_IO.Core.QioSignalNumber.Eight;
            else
                this.QioSignalNumber.Value = Quick_IO.Core.QioSignalNumber.Four;

            var synckeys = new List<int>();
            foreach (var value in telrevanFile.Syncs)
            {
                // Each key indexes the fixed 32 rows directly, so keys must lie from 0 to 31. The
                // row rate is the file's sample rate divided by the sync's Rate.
                this.Syncs[value.Key].Rate.Value = telrevanFile.Format.SamplesPerSecond / value.Value.Rate;

                this.Syncs[value.Key].Status.Value = value.Value.InvertFlag;

                // Copies each gamma point into a new node list, so the row does not hold the
                // file's point objects.
                var gammaPoints = new ObservableCollection<TelrevanNode>();
                foreach (var gammas in value.Value.Gamma.Points)
                {
                    gammaPoints.Add(new TelrevanNode(gammas.X, (int)gammas.Y));
                }
                this.Syncs[value.Key].Gamma.Value = gammaPoints;

                // Only R, G and B are copied; Color.FromRgb makes the brush fully opaque.
                this.Syncs[value.Key].Color.Value = new SolidColorBrush(Color.FromRgb(value.Value.Color.R, value.Value.Color.G, value.Value.Color.B));

                this.Syncs[value.Key].Group.Value = value.Value.Group;
                
                // Keys recorded here are skipped by the default loop below.
                synckeys.Add(value.Key);
            }

            // Rows the file does not mention get defaults: rate 80, status false, a straight gamma
            // from (0, 0) to (100, 100), red and group "-". This way, values from a previously
            // loaded file do not remain.
            for (var i= 0; i < this.Syncs.Count; i++)
            {
                if (synckeys.IndexOf(i) != -1)
                    continue;

                this.Syncs[i].Rate.Value   = 80;
                this.Syncs[i].Status.Value = false;
                this.Syncs[i].Gamma.Value  = new ObservableCollection<TelrevanNode>
                {
                    new TelrevanNode(0,0),
                    new TelrevanNode(100, 100)
                };
                this.Syncs[i].Color.Value  = new SolidColorBrush(Colors.Red);
                this.Syncs[i].Group.Value  = "-";
            }
        }

        #endregion Method

        #endregion Public
    }
}
