/*
 * Runs a cut on the current selection as an undoable action. Execute stops playback and refuses
 * unless exactly one sync is selected. The CutAction goes onto the undo stack only when it reports
 * success, and running out of memory shows E0013 instead. AllowDrop stays false for the whole
 * call, and the finally block restores it on every exit.
 */
using System;
using System.Windows;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// CutCommand
    /// </summary>
    class CutCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CutCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.Cut)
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


                // With more or fewer than one sync selected, a warning is shown and the cut
                // does not go ahead.
                if (ViewModel.SelectSyncIndexs.Value.Count != 1)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.W0001, FormSingleton.MainForm, MessageBoxButton.OK);
                    return;
                }

                CutAction action = new CutAction(ViewModel);
                // A failed action is not pushed, so Undo never sees a cut that did not happen.
                if (action.Execute())
                    ViewModel.UndoManager.Push(action);
                return;
            }
            catch (OutOfMemoryException)
            {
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
            // Enabled only with a loaded file that has samples and a non-empty selection.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length > 0 &&
                   ViewModel.Selected.Length > 0;
        }

        #endregion
    }
}
