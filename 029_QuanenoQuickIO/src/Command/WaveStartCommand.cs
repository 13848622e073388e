/*
 * Resets the selection through Selected.Clear, after stopping playback and with dropping blocked
 * until the finally block restores it.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// WaveStartCommand
    /// </summary>
    class WaveStartCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaveStartCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.WaveStart)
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

                ViewModel.Selected.Clear();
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
            // Enabled only when a loaded file has samples, the same condition the wave-end command
            // uses.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length > 0;
        }

        #endregion
    }
}
