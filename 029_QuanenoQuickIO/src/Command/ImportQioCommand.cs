/*
 * Opens the modal import window. ImportQIOViewModel.Open runs first, and when it returns false
 * Execute stops without initializing or showing anything. Otherwise the view model is initialized
 * and ImportQIOWindow is shown with the main ViewModel as DataContext. Playback is stopped
 * beforehand, and AllowDrop is false until the finally block resets it.
 */
using System.Windows;
using Quaneno.Gui;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// ImportQioCommand
    /// </summary>
    class ImportQioCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImportQioCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.ImportQio)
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

                    // Iinitialization and the window are reached only after Open succeeds.
                    if (!ViewModel.ImportQIOViewModel.Open())
                    {
                        return;
                    }

                    ViewModel.ImportQIOViewModel.Iinitialization();

                    Window windows = new ImportQIOWindow
                    {
                        Owner = Window,
                        Title = GuiFactory.GetXmlDataProviderString("ImportQioSignalTitle"),
                        DataContext = ViewModel,
                        ShowInTaskbar = false,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        ResizeMode = ResizeMode.NoResize
                    };
                    // Blocks until the window closes, so AllowDrop stays off throughout the import
                    // dialog.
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
            // Needs only a loaded file with samples; no selection is required.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length > 0;
        }

        #endregion
    }
}
