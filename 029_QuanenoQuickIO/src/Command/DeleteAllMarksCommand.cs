/*
 * Removes every mark from the file as one undoable DeleteAllMarksAction. Playback is stopped and
 * dropping blocked while it runs. The action goes onto the undo stack only when Execute returns
 * true, and an OutOfMemoryException becomes the E0013 message. The finally block turns AllowDrop
 * back on whichever way the method leaves.
 */
using System;
using System.Windows;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// DeleteAllMarksCommand
    /// </summary>
    class DeleteAllMarksCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeleteAllMarksCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.DeleteAllMarks)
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
            {
                try
                {
                    ViewModel.AllowDrop = false;
                    if (ViewModel.Player != null)
                        ViewModel.Player.Stop();

                    DeleteAllMarksAction action = new DeleteAllMarksAction(ViewModel);
                    // Pushing only on success keeps the undo stack in step with what actually
                    // changed.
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
        }

        /// <summary>
        /// 実行可能判断メソッド(InternalCanExecute)
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected override bool InternalCanExecute(object parameter)
        {
            // Offered only when the loaded file has samples and at least one mark, so there is
            // something to delete.
            return (ViewModel.TelrevanFile != null &&
                    ViewModel.TelrevanFile.SampleDatas.Length > 0 &&
                    ViewModel.TelrevanFile.Marks.Count > 0);
        }

        #endregion
    }
}
