/*
 * Opens the mark editor to insert a mark at the caret. MarkEditViewModel is initialized with
 * Selected.StartAddress before EditMarkWindow is shown modally. Playback is stopped first, and
 * AllowDrop stays false until the dialog closes.
 */
using System.Linq;
using System.Windows;
using Quaneno.Gui;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// InsertMarkCommand
    /// </summary>
    class InsertMarkCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InsertMarkCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.InsertMark)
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

                    ViewModel.MarkEditViewModel.Iinitialization(ViewModel.Selected.StartAddress);

                    Window windows = new EditMarkWindow
                    {
                        Title = GuiFactory.GetXmlDataProviderString("InsertMarkTitle"),
                        Owner = Window,
                        DataContext = ViewModel,
                        ShowInTaskbar = false,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        ResizeMode = ResizeMode.NoResize
                    };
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
            // Requires a placed caret (StartAddress not -1) and no existing mark at that position,
            // which keeps two marks from sharing a position. With a mark at 500, a caret at 500
            // disables the command and a caret at 501 enables it. A file with no marks passes the
            // last test, because All is true on an empty set.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length > 0 &&
                   !(ViewModel.Selected.StartAddress == -1) &&
                   ViewModel.TelrevanFile.Marks.All(mark => mark.Position != ViewModel.Selected.StartAddress);
        }

        #endregion
    }
}
