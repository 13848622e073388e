/*
 * Runs the level-high edit on the current selection as an undoable action. Execute builds a
 * LevelHighAction over the shared ViewModel, runs it and records it in the UndoManager, with
 * drag-and-drop disabled for the duration.
 */
using System;
using System.Windows;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command {
    internal class LevelHighCommand :
        AbstractMenuItemCommand {
        internal LevelHighCommand( ViewModel viewModel ) :
            base( viewModel, MenuItemType.LevelHigh, false ) {
        }

        /// <summary>
        /// コマンドの実行
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;

                LevelHighAction action =
                    new LevelHighAction( ViewModel );
                // Only an action whose Execute returns true is pushed, so a run that reports
                // failure leaves the undo history untouched.
                if ( action.Execute() ) {
                    ViewModel.UndoManager.Push( action );
                }
            } catch ( OutOfMemoryException ) {
                // Only running out of memory is reported to the user, as E0013; other exceptions
                // propagate after the finally block restores AllowDrop.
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
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length != 0 &&
                   ViewModel.Selected.Length != 0;
        }
    }
}
