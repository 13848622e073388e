/*
 * Opens the animator dialog for the current sample selection. Execute stops playback and seeds
 * AnimatorViewModel with the selection's start and end addresses. It then shows a modal
 * AnimatorWindow, owned by the base class's Window and bound to the shared ViewModel, with
 * drag-and-drop off until the dialog closes.
 */
using System.Windows;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command {
    internal class AnimatorCommand :
        AbstractMenuItemCommand {
        internal AnimatorCommand( ViewModel viewModel ) :
            base( viewModel, MenuItemType.Animator, false ) {
        }

        /// <summary>
        /// コマンドの実行
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute( object parameter ) {
            // The finally block turns drops back on even if initialization or the dialog throws,
            // so the main window is not left refusing dropped files.
            try {
                ViewModel.AllowDrop = false;
                ViewModel.Player?.Stop();
                ViewModel.AnimatorViewModel.Iinitialization( ViewModel.Selected.StartAddress, ViewModel.Selected.EndAddress );
                AnimatorWindow window = new AnimatorWindow {
                    Owner = Window,
                    DataContext = ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.NoResize
                };
                _ = window.ShowDialog();
            } finally {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// コマンドを実行できるかどうかを判定するかどうか
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行出来る場合はTrue</returns>
        protected override bool InternalCanExecute( object parameter ) {
            // Enabled only with a loaded file that has samples and a non-empty selection, because
            // Execute reads the selection's start and end addresses.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length != 0 &&
                   ViewModel.Selected.Length != 0;
        }
    }
}
