/*
 * Moves the selection to the last sample by passing its index to the one-argument Selected.Change,
 * after stopping playback and with dropping blocked until the finally block.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// WaveEndCommand
    /// </summary>
    class WaveEndCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaveEndCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.WaveEnd)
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

                // The index is Length - 1, so 1,000 samples give 999.
                ViewModel.Selected.Change(ViewModel.TelrevanFile.SampleDatas.Length - 1);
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
            // Requiring samples keeps that index from being -1.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length > 0;
        }

        #endregion
    }
}
