/*
 * Runs a RepeatedlyPasteAction with the clipboard's Quick-IO data as one undoable step. It makes
 * the same checks as a single paste: the format is present, a data object is available, and there
 * is one clipboard entry per selected sync. InternalCanExecute also demands a non-empty selection.
 * Playback is stopped first, and AllowDrop is restored by the finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// RepeatedlyPasteCommand
    /// </summary>
    class RepeatedlyPasteCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RepeatedlyPasteCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.RepeatedlyPaste)
        {
        }

        #endregion

        #region Override Command Methods

        /// <summary>
        /// 実行メソッド
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                if (ViewModel.Player != null)
                    ViewModel.Player.Stop();
                
                // Rechecked because the clipboard may have changed since the command was enabled.
                if (!System.Windows.Clipboard.ContainsData("Quick-IO"))
                    return;

                List<Core.ClipboardData> clipboardSignals = (List<Core.ClipboardData>)System.Windows.Clipboard.GetDataObject()?.GetData("Quick-IO");
                if (clipboardSignals == null)
                    return;

                // For example, three copied signals with one selected sync show E000A with 3, and
                // nothing changes.
                if (clipboardSignals.Count != ViewModel.SelectSyncIndexs.Value.Count)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E000A, FormSingleton.MainForm, MessageBoxButton.OK, new object[] { clipboardSignals.Count });
                    return;
                }

                RepeatedlyPasteAction action = new RepeatedlyPasteAction(ViewModel);
                // Pushed only on success, so undo matches what actually changed.
                if (action.Execute())
                    ViewModel.UndoManager.Push(action);
                return;
            }
            catch (OutOfMemoryException)
            {
                // Running out of memory during the action shows E0013; AllowDrop is still restored
                // by the finally block.
                MessageFactory.MessageBoxShow(ErrorCode.E0013, FormSingleton.MainForm, MessageBoxButton.OK);
                return;
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// 実行可能判断メソッド(InternalCanExecute)
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected override bool InternalCanExecute(object parameter)
        {
            // Unlike a single paste, this also needs a non-empty selection.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length > 0 &&
                   ViewModel.Selected.Length > 0 &&
                   System.Windows.Clipboard.ContainsData("Quick-IO");
        }

        #endregion
    }
}
