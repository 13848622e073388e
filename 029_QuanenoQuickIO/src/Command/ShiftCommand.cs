/*
 * Opens the modal shift window for the current selection. ShiftViewModel is initialized before
 * ShiftWindow is shown with the main ViewModel as its DataContext. Playback is stopped first, and
 * AllowDrop stays false until the dialog closes and the finally block runs.
 */
using System.Windows;
using Quaneno.Gui;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// ShiftCommand
    /// </summary>
    class ShiftCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShiftCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.Shift)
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

                    ViewModel.ShiftViewModel.Iinitialization();

                    Window windows = new ShiftWindow
                    {
                        Owner = Window,
                        Title = GuiFactory.GetXmlDataProviderString("ShiftTitle"),
                        DataContext = ViewModel,
                        ShowInTaskbar = false,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        ResizeMode = ResizeMode.NoResize
                    };
                    // Blocks until the shift window closes; only then does the finally block allow
                    // dropping again.
                    windows.ShowDialog();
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
            // Enabled only when a loaded file has samples and the selection is not empty.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length > 0 &&
                   ViewModel.Selected.Length > 0;
        }

        #endregion
    }
}
