/*
 * Applies the random Q-color edit as an undoable action when exactly three syncs are selected.
 * Drag-and-drop is off while it runs, and running out of memory is reported as E0013.
 */
using System;
using System.Windows;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command {
    internal class QColorAtRandomCommand :
        AbstractMenuItemCommand {
        internal QColorAtRandomCommand( ViewModel viewModel ) :
            base( viewModel, MenuItemType.AtRandom, false ) {
        }

        /// <summary>
        /// コマンドの実行
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;
                // Any count other than three, more or fewer, shows E0011 with "3" and leaves the
                // data unchanged.
                if ( ViewModel.SelectSyncIndexs.Value.Count != 3 ) {
                    MessageFactory.MessageBoxShow( ErrorCode.E0011, FormSingleton.MainForm, MessageBoxButton.OK, "3" );
                    return;
                }

                QColorAtRandomAction action =
                    new QColorAtRandomAction( ViewModel );
                // Only an action whose Execute returns true goes onto the undo stack.
                if ( action.Execute() ) {
                    ViewModel.UndoManager.Push( action );
                }
            } catch ( OutOfMemoryException ) {
                MessageFactory.MessageBoxShow( ErrorCode.E0013, FormSingleton.MainForm, MessageBoxButton.OK );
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
            // The three-sync rule is checked only in Execute, so the command can be enabled here
            // and still refuse when run.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length != 0 &&
                   ViewModel.Selected.Length != 0;
        }
    }
}
