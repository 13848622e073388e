/*
 * A WPF user control that takes a tone database file dropped onto it, adds it to the project's
 * tone file list and selects it, and records undo state before and after the change. The drop
 * handler uses only the first dropped path. It locks the GUI while it works, and on an exception
 * it restores the previous selection and shows the error. Validation errors raised inside the
 * control are passed to a command stored in an attached dependency property. The Delete key runs
 * the view model's delete-tone-file command.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;

namespace Quaneno.SpiEncoder.Gui
{
    /// <summary>
    /// Interaction logic for MidiToolBar.xaml
    /// </summary>
    public partial class MidiToolBar : UserControl
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MidiToolBar()
        {
            #region 画面初期処理
            InitializeComponent();
            #endregion

            // Registering for the routed Validation.ErrorEvent on the control catches errors that
            // bubble up from any child binding, not just this element's own.
            AddHandler(Validation.ErrorEvent, new RoutedEventHandler(OnValidationRaised));
        }
        #endregion

        #region ToneFile_OnDrop / MIDIファイルウィンドウにToneデータベースファイルがドロップされた
        private void ToneFile_OnDrop(object sender, DragEventArgs drgevent)
        {
            #region 変数
            var data = drgevent.Data.GetData(DataFormats.FileDrop, false) as string[];
            var viewModel = DataContext as ViewModel;
            var window = GuiFactory.GetWindow(this);
            string oldValue;
            #endregion

            #region ドロップされたファイルにToneデータベースファイルが指定されていない場合
            // The drop is ignored unless there is a host window, at least one dropped path and a
            // ViewModel as DataContext.
            if (window == null ||
                data == null || data.Length < 1 ||
                viewModel == null)
            {
                return;
            }
            else
            {
                #region 変数
                var extension = Path.GetExtension(data[0]);
                #endregion

                // The check uses IndexOf, so the lowercased extension only has to appear as a
                // substring inside one configured entry, not equal it. The configured entries
                // themselves are not lowercased.
                if (string.IsNullOrEmpty(extension) ||
                    Settings.QMidiDatabaseFileExtensions.All(toneExtension => toneExtension.IndexOf(extension.ToLower(), StringComparison.Ordinal) == -1))
                {
                    return;
                }
            }
            #endregion

            // The previous selection is captured before any change so the catch block can restore
            // it.
            oldValue = viewModel.Project.ToneFile.Value;

            #region GUIに対して処理できないように設定する
            // The cursor, drop permission and load timer are restored in reverse order once the
            // update and undo bookkeeping are done.
            Mouse.OverrideCursor = Cursors.Wait;
            viewModel.AllowDrop = false;
            GuiFactory.LoadTimerStop(window);
            #endregion

            #region 変更前(Undo時のため)
            // Sections are snapshotted before the change and again after it, so the two states can
            // be compared and swapped on undo or redo.
            var undoAction = new Normal_MidiSection_Action(viewModel);
            undoAction.BackupUndoSections();
            #endregion

            #region Toneデータベースファイルの更新
            try
            {
                #region Toneデータベースファイルが設定されていない場合
                // An empty-string key stands for "no tone file". It is dropped once a real file is
                // about to be added.
                if (viewModel.Project.ToneFile.List.ContainsKey(string.Empty))
                {
                    viewModel.Project.ToneFile.List.Remove(string.Empty);
                }
                #endregion

                #region 新しいToneデータベースファイル
                // If the path is already listed, nothing is added and the current Value is kept.
                // The list is still sorted and AutoAddStep still runs.
                if (!viewModel.Project.ToneFile.List.ContainsKey(data[0]))
                {
                    viewModel.Project.ToneFile.List.Add(data[0], new BaseOption<ToneFileInfo>(new ToneFileInfo(data[0]), true));
                    viewModel.Project.ToneFile.IsVirtualPath = false;
                    viewModel.Project.ToneFile.Value = data[0];
                }
                #endregion

                #region Toneデータベースファイルをソートする
                viewModel.Project.ToneFile.Sort();
                #endregion

                #region 入力補助を表示する
                GuiFactory.AutoAddStep(viewModel.Project);
                #endregion
            }
            #region 例外
            catch (Exception ex)
            {
                #region Toneデータベースファイルを元に戻す
                if (viewModel.Project.ToneFile.List.ContainsKey(data[0]))
                {
                    viewModel.Project.ToneFile.List.Remove(data[0]);
                }

                // The empty placeholder is put back only when the previous selection was empty,
                // mirroring its removal above.
                if (oldValue == string.Empty && !viewModel.Project.ToneFile.List.ContainsKey(oldValue))
                {
                    viewModel.Project.ToneFile.List.Add(oldValue, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true));
                }

                viewModel.Project.ToneFile.Value = oldValue;
                #endregion

                #region Toneデータベースファイルをソートする
                viewModel.Project.ToneFile.Sort();
                #endregion

                #region エラーメッセージを表示する
                MessageBoxFactory.ErrorMessageBoxShow(window, ex.Message);
                #endregion
            }
            #endregion
            #endregion

            #region 変更後(Undo時のため)
            undoAction.BackupRedoSections();
            #endregion

            #region 変更なしの場合
            // When the before and after snapshots match, nothing is pushed, so the undo stack gets
            // no empty step.
            if (undoAction.CompareSections())
            {
                #region 処理なし
                //None
                #endregion
            }
            #region 変更ありの場合
            else
            {
                #region スタックへプッシュ
                viewModel.UndoManager.Push(undoAction);
                #endregion
            }
            #endregion
            #endregion

            #region GUIに対して処理できるように設定する
            GuiFactory.LoadTimerStart(window);
            viewModel.AllowDrop = true;
            Mouse.OverrideCursor = null;
            #endregion
        }
        #endregion


        internal ICommand ValidationCommand
        {
            get { return (ICommand)GetValue(ValidationCommandProperty); }
            set { SetValue(ValidationCommandProperty, value); }
        }

        /// <summary>
        /// This is registered as an attached property, so XAML can set it on the control. The
        /// instance wrapper reads the same slot.
        /// </summary>
        internal static readonly DependencyProperty ValidationCommandProperty =
            DependencyProperty.RegisterAttached("ValidationCommand", typeof(ICommand), typeof(MidiToolBar));

        private void OnValidationRaised(object sender, RoutedEventArgs e)
        {
            ValidationErrorEventArgs validationErrorArgs = e as ValidationErrorEventArgs;
            if (validationErrorArgs != null)
            {
                // Only newly added errors trigger the command. Removed errors are ignored.
                if (validationErrorArgs.Action == ValidationErrorEventAction.Added)
                {
                    ICommand validationCommand = GetValue(ValidationCommandProperty) as ICommand;
                    if (validationCommand != null)
                    {
                        // CanExecute and Execute both receive the same array holding the error
                        // arguments and this control.
                        var args = new object[] { validationErrorArgs, this };
                        if (validationCommand.CanExecute(args))
                        {
                            validationCommand.Execute(args);
                        }
                    }
                }
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                var gui = DataContext as ViewModel;
                var window = GuiFactory.GetWindow(this);
                // If DataContext is not a ViewModel, the null-conditional result is null, which is
                // not equal to true, so nothing runs.
                if (gui?.Commands[MenuItemType.DeleteToneFile].Command.CanExecute(window) == true)
                    gui.Commands[MenuItemType.DeleteToneFile].Command.Execute(window);
            }
        }
    }
}
