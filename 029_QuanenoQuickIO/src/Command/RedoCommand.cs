/*
 * Reapplies the most recently undone action through UndoManager.Redo, after stopping playback and
 * with dropping blocked until the finally block. The document is then marked as edited.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// RedoCommand
    /// </summary>
    class RedoCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RedoCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.Redo)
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

                ViewModel.UndoManager.Redo();
                ViewModel.Editing.Value = true;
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
            // Enabled only with a loaded file that has samples, an enabled UndoManager and
            // something to redo.
            return (ViewModel.TelrevanFile != null &&
                    ViewModel.TelrevanFile.SampleDatas.Length > 0 &&
                    ViewModel.UndoManager.Enable &&
                    ViewModel.UndoManager.CanRedo);
        }

        #endregion
    }
}
