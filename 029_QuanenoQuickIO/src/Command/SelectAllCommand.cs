/*
 * Selects the whole recording by passing 0 and the last sample index to Selected.Change, after
 * stopping playback and with dropping blocked until the finally block.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// SelectAllCommand
    /// </summary>
    class SelectAllCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectAllCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.SelectAll)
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

                // The end is the last valid index, so 1,000 samples give 0 to 999.
                ViewModel.Selected.Change(0, ViewModel.TelrevanFile.SampleDatas.Length - 1);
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
            // Requiring samples keeps the end index from being -1.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length > 0;
        }

        #endregion
    }
}
